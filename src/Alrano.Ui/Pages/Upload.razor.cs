using Alrano.Core.Domain;
using Alrano.Core.Forms;
using Alrano.Core.Import;
using Alrano.Data.Services;
using Alrano.Ui.Abstractions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.EntityFrameworkCore;
using Microsoft.JSInterop;

namespace Alrano.Ui.Pages;

[Authorize]
[Route("/upload")]
public partial class Upload : TenantPageBase
{
    private const long MaxFileSizeMb = 25;
    /// <summary>
    /// 25 MB is 25 × 1024 × 1024 = 26,214,400 bytes. OpenReadStream throws once a file goes past
    /// this, and the general catch below reports it as an unreadable file.
    /// </summary>
    private const long MaxFileSizeBytes = MaxFileSizeMb * 1024 * 1024;

    [Inject] private IServiceProvider Services { get; set; } = default!;
    [Inject] private IJSRuntime Js { get; set; } = default!;
    [Inject] private CsvTemplateService Templates { get; set; } = default!;
    [Inject] private FilingBatchService BatchService { get; set; } = default!;
    [Inject] private VendorImportService ImportService { get; set; } = default!;

    // Which step the wizard is showing.
    private int _step = 1;

    // What the next file is filed as - the dropdown on the first step changes it.
    private FormType _formType = FormCatalog.All[0].Type;

    private VendorImport? _import;

    // The column matched to each field. This is what the page edits (each field is a <select>).
    private Dictionary<string, string> _columnMap = new();

    private List<MappedVendorRow> _preview = new();

    // Vendors already on file, brought back once at the preview step and matched to the incoming
    // rows in memory.
    private List<Vendor> _existingVendors = new();

    private List<Issuer> _issuers = new();

    // Filing the file in the same step is the point - the user just uploaded it and now wants to
    // send it.
    private bool _createBatch = true;
    private Guid _batchIssuerId;
    private int _batchTaxYear = Alrano.Core.Forms.TaxYears.Default();
    private static IReadOnlyList<int> TaxYears => Alrano.Core.Forms.TaxYears.Selectable();
    private ImportCommitResult? _result;
    private Guid? _createdBatchId;

    private bool _isUploading;
    private bool _isWorking;
    private bool _showOnlyProblems;
    private string? _error;

    // The forms a file can feed - the e-file ones only while nothing is sent that way.
    private IEnumerable<FormDescription> AvailableForms =>
        FormCatalog.For(Services.GetService(typeof(TransmissionService)) is null);

    protected override async Task LoadAsync()
    {
        _issuers = await Db.Issuers.Where(i => i.IsActive).OrderBy(i => i.Name).ToListAsync();
        // Guid.Empty when no issuer is active, and CommitAsync then skips building a batch.
        _batchIssuerId = _issuers.FirstOrDefault()?.Id ?? Guid.Empty;
    }

    private string StepCss(int step) =>
        step == _step ? "active" : step < _step ? "text-success" : "text-secondary";

    private void OnFormTypeChanged(ChangeEventArgs e)
    {
        // A value that does not parse leaves the previous form type in place.
        if (Enum.TryParse<FormType>(e.Value?.ToString(), out var form)) _formType = form;
    }

    // ---- step 1: the file -------------------------------------------------

    private async Task OnFileSelectedAsync(InputFileChangeEventArgs e)
    {
        _error = null;
        _isUploading = true;
        try
        {
            var file = e.File;
            await using var source = file.OpenReadStream(maxAllowedSize: MaxFileSizeBytes);

            // The read side wants a seekable stream - Excel in particular reads the package
            // central directory from the end. Buffer once rather than teach two parsers that.
            await using var buffer = new MemoryStream();
            await source.CopyToAsync(buffer);
            // CopyToAsync leaves the position at the end; staging must read from the first byte.
            buffer.Position = 0;

            var import = await ImportService.StageAsync(
                buffer, file.Name, file.Size, OrganizationId, _formType);

            _import = import;
            // A copy, so editing the mapping on the page leaves import.ColumnMap as staged.
            _columnMap = new Dictionary<string, string>(import.ColumnMap);
            _step = 2;
        }
        catch (FileReadException ex)
        {
            _error = ex.Message;
        }
        catch (Exception ex)
        {
            _error = "The file could not be read: " + ex.Message;
        }
        finally
        {
            _isUploading = false;
        }
    }

    // ---- step 2: match the columns ----------------------------------------

    private void SetMapping(string fieldKey, string? column)
    {
        // Choosing the empty option removes the field, so MissingRequiredFields counts it as
        // missing again.
        if (string.IsNullOrEmpty(column))
            _columnMap.Remove(fieldKey);
        else
            _columnMap[fieldKey] = column;
    }

    /// <summary>
    /// Distinct shows each group once, in the order its first field appears.
    /// </summary>
    private IEnumerable<FieldGroup> GroupsToShow() =>
        VendorImportFields.ForForm(_formType).Select(f => f.Group).Distinct();

    /// <summary>
    /// Three amount groups share the label "Amounts"; any other group falls back to its enum name.
    /// </summary>
    private static string GroupLabel(FieldGroup group) => group switch
    {
        FieldGroup.Identity => "Who the payee is",
        FieldGroup.Address => "Address",
        FieldGroup.Contact => "Contact and filing details",
        FieldGroup.NecAmounts => "Amounts",
        FieldGroup.MiscAmounts => "Amounts",
        FieldGroup.IntAmounts => "Amounts",
        FieldGroup.TipsAndOvertime => "Tips and overtime",
        FieldGroup.StateTax => "State withholding",
        _ => group.ToString(),
    };

    private IEnumerable<VendorImportField> MissingRequiredFields() =>
        VendorImportFields.ForForm(_formType)
            .Where(f => f.Required && !_columnMap.ContainsKey(f.Key));

    private async Task PreviewAsync()
    {
        if (_import is null) return;
        _isWorking = true;
        _error = null;
        try
        {
            var rows = await ImportService.PreviewAsync(_import.Id, _columnMap, _formType);
            _preview = rows.ToList();
            // Loaded once per preview. MatchFor works against this snapshot, so vendors changed
            // afterwards are only seen after previewing again.
            _existingVendors = await Db.Vendors.ToListAsync();
            _step = 3;
        }
        catch (Exception ex)
        {
            _error = ex.Message;
        }
        finally
        {
            _isWorking = false;
        }
    }

    // ---- step 3: what will happen -----------------------------------------

    // An incoming row is an update rather than a create when its ExternalId matches one on file,
    // or - failing that - when the TIN it carries is the one on file. ExternalId is checked first.
    private Vendor? MatchFor(MappedVendorRow row)
    {
        if (!string.IsNullOrWhiteSpace(row.Vendor.ExternalId))
        {
            var byExternalId = _existingVendors.FirstOrDefault(v =>
                string.Equals(v.ExternalId, row.Vendor.ExternalId, StringComparison.OrdinalIgnoreCase));
            if (byExternalId is not null) return byExternalId;
        }
        // The TIN fallback runs only for a nine-character TIN, so blank or short TINs never match.
        // ExternalId compares ignoring case; the TIN must match exactly.
        return row.Vendor.Tin.Length == 9
            ? _existingVendors.FirstOrDefault(v => v.Tin == row.Vendor.Tin)
            : null;
    }

    private IEnumerable<MappedVendorRow> RowsToShow()
    {
        var rows = _showOnlyProblems ? _preview.Where(r => r.Issues.Count > 0) : _preview;
        // The problem filter runs before the cap, so problem rows past the first 1000 still show
        // when filtering.
        return rows.Take(1000);
    }

    private async Task CommitAsync()
    {
        if (_import is null) return;
        _isWorking = true;
        _error = null;
        try
        {
            // The vendors are committed before any batch is built, and _result is set first. If
            // batch creation then fails, the vendors stay saved, the error shows and the page
            // stays on step 3.
            var vendorResult = await ImportService.CommitAsync(_import.Id, _formType);
            _result = vendorResult;

            // The vendors exist now whatever happens next; the batch is only built when asked
            // for, with a payer chosen and something to put in it.
            if (_createBatch && _batchIssuerId != Guid.Empty && vendorResult.VendorIds.Count > 0)
            {
                var batch = await BatchService.CreateAsync(
                    OrganizationId, _batchIssuerId, _batchTaxYear, _formType);

                var amounts = await ImportService.GetAmountsByVendorAsync(_import.Id, _formType);

                // A vendor marked exempt from reporting is left out of the batch it would go in.
                var exempt = await Db.Vendors.Where(v => v.IsExemptFromReporting).Select(v => v.Id).ToListAsync();
                // Except also drops duplicate ids, so each vendor is added to the batch at most
                // once.
                await BatchService.AddVendorsAsync(batch.Id, vendorResult.VendorIds.Except(exempt), amounts);
                _createdBatchId = batch.Id;
            }

            _step = 4;
        }
        catch (Exception ex)
        {
            _error = ex.Message;
        }
        finally
        {
            _isWorking = false;
        }
    }

    private void StartOver()
    {
        // The form type, batch choices and problem filter are kept for the next file.
        _step = 1;
        _import = null;
        _columnMap = new Dictionary<string, string>();
        _preview = new List<MappedVendorRow>();
        _result = null;
        _createdBatchId = null;
        _error = null;
    }

    private async Task DownloadTemplateAsync()
    {
        var csv = Templates.BuildTemplate(_formType, includeExample: true);
        var bytes = System.Text.Encoding.UTF8.GetBytes(csv);
        // The file goes to the "downloadFile" script as base64 text, with no byte-order mark
        // added.
        await Js.InvokeVoidAsync("downloadFile",
            Templates.FileName(_formType),
            "text/csv",
            Convert.ToBase64String(bytes));
    }
}
