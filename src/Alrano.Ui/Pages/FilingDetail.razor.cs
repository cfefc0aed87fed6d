/*
 * Shows one filing batch and lets the user edit its returns, add or remove payees, check it for
 * errors, build the portal CSV upload files or an A2A XML preview, and record a by-hand portal
 * filing. When the optional transmission service is registered, the user can also send the batch
 * to the IRS from here. LoadAsync fills the page's fields, and BuildRenderTree draws everything
 * from those fields in code rather than markup. Grid cells change the loaded records in memory
 * only, and handlers write them with Db.SaveChangesAsync before validating, previewing or
 * transmitting. The longer handlers raise _isWorking to disable the buttons and report through
 * Show, whose message appears in the alert under the heading.
 */
using Alrano.Core.Domain;
using Alrano.Core.Import;
using Alrano.Core.Iris;
using Alrano.Core.Licensing;
using Alrano.Core.Iris.Portal;
using Alrano.Core.Validation;
using Alrano.Data;
using Alrano.Data.Services;
using Alrano.Ui.Abstractions;
using Alrano.Ui.Forms;
using Alrano.Ui.Shared;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.EntityFrameworkCore;
using Microsoft.JSInterop;

using System.Text;
using System.Xml.Linq;

namespace Alrano.Ui.Pages;

/// <summary>
/// Requires an authenticated user. The guid route constraint means a segment that is not a Guid
/// never reaches this page.
/// </summary>
[Authorize]
[Route("/filings/{Id:guid}")]
public class FilingDetail : TenantPageBase
{
    /// <summary>
    /// Bound from the route. Every service call passes this Id, not _batch.Id, so handlers still
    /// name the right batch while _batch is null or being replaced by a reload.
    /// </summary>
    [Parameter] public Guid Id { get; set; }

    /// <summary>
    /// True once the transmitter options say this installation can file now.
    /// </summary>
    private bool FilingIsLive => _irisOptions?.CanFileNow is true;

    /// <summary>
    /// Records changing the Combined Federal/State Filing choice.
    /// </summary>
    private async Task OnCombinedFilingChangedAsync(ChangeEventArgs e)
    {
        // There is nothing to record when the id matched no batch.
        if (_batch is null) return;

        // Any value other than a boolean true counts as unchecked. The choice is saved at once
        // rather than waiting for Save amounts, and ReloadAsync then runs so the page is drawn
        // again from what was stored.
        _batch.CombinedFederalStateFiling = e.Value is bool on && on;

        await Db.SaveChangesAsync();
        await ReloadAsync();
    }

    /// <summary>
    /// Hands generated files to the browser through a JavaScript function named downloadFile, which
    /// is called with a file name, a MIME type and Base64 content.
    /// </summary>
    [Inject] private IJSRuntime Js { get; set; } = null!;
    /// <summary>
    /// Only LoadAsync uses this, to look up the optional filing services.
    /// IServiceProvider.GetService returns null for an unregistered type instead of throwing, which
    /// is what lets those fields stay null.
    /// </summary>
    [Inject] private IServiceProvider Services { get; set; } = null!;
    /// <summary>
    /// Turns a batch that has passed validation into portal CSV files. ExportCsvAsync is its only
    /// caller.
    /// </summary>
    [Inject] private IrisPortalCsvWriter CsvWriter { get; set; } = null!;

    /// <summary>
    /// Grid columns for the loaded batch's form type and tax year. The list is kept empty while no
    /// batch is loaded, so the header and cell loops draw nothing.
    /// </summary>
    private IReadOnlyList<FormGridColumn> _columns = Array.Empty<FormGridColumn>();
    /// <summary>
    /// Loads, validates and changes the batch. Each call it receives names the batch by the route
    /// Id.
    /// </summary>
    [Inject] private FilingBatchService BatchService { get; set; } = null!;

    // The machine-filing services are optional. Resolving them unconditionally would
    // take the whole page down when they are not registered.
    private ILicenseGate? _license;
    /// <summary>
    /// Null when not registered. Whether it is present decides if the page offers the XML preview,
    /// direct filing, the transmit confirmation and the transmissions table.
    /// </summary>
    private TransmissionService? _transmissionService;
    /// <summary>
    /// When this is null, FilingIsLive is false, so direct filing stays disabled. The confirmation
    /// panel then uses its non-live wording with an empty environment name.
    /// </summary>
    private IrisTransmitterOptions? _irisOptions;

    /// <summary>
    /// Null after loading when the Id matched no batch, and the page then renders only its title.
    /// Handlers that dereference it with ! are reached only through buttons drawn after that null
    /// check.
    /// </summary>
    private FilingBatch? _batch;
    /// <summary>
    /// Null until Check for errors or an export runs, because LoadAsync leaves it untouched. While
    /// it is null, the Errors card shows a dash and no batch or row issues are drawn.
    /// </summary>
    private BatchValidationReport? _report;
    /// <summary>
    /// Holds active vendors only, in name order. AvailableVendors filters this list for the
    /// add-payees picker.
    /// </summary>
    private List<Vendor> _allVendors = new();
    /// <summary>
    /// Transmissions for this batch, newest first. The list is left empty when no transmission
    /// service is registered.
    /// </summary>
    private List<Transmission> _transmissions = new();

    /// <summary>
    /// Toggled by Add payees, and cleared by Close or after a successful add.
    /// </summary>
    private bool _showAddPayees;
    /// <summary>
    /// Set by the File directly button. The confirmation panel, not that button, calls
    /// TransmitAsync.
    /// </summary>
    private bool _showTransmitConfirm;
    /// <summary>
    /// The longer handlers raise this for their whole run, and their buttons are disabled while it
    /// is set, so a second click cannot start overlapping work on the same page state.
    /// </summary>
    private bool _isWorking;
    /// <summary>
    /// Non-null while the XML preview is open. DownloadXmlAsync downloads exactly this text, and
    /// Close sets it back to null.
    /// </summary>
    private string? _xmlPreview;
    /// <summary>
    /// Holds the files from the last successful export. The export clears this before it starts, so
    /// a blocked or failed attempt shows no files left over from before.
    /// </summary>
    private IReadOnlyList<PortalCsvFile> _csvFiles = Array.Empty<PortalCsvFile>();
    /// <summary>
    /// Vendor ids ticked in the picker. Because it is a HashSet, ticking the same vendor twice
    /// keeps one entry. The selection survives search changes because the search only hides rows.
    /// </summary>
    private readonly HashSet<Guid> _selectedVendorIds = new();
    private string _payeeSearch = string.Empty;

    /// <summary>
    /// Text for the alert under the heading; when it is null, no alert is shown. Show sets it
    /// together with the alert's Bootstrap class in _messageCss.
    /// </summary>
    private string? _message;
    private string _messageCss = "alert-info";

    /// <summary>
    /// Fills every field the renderer reads, starting from the route Id. It never sets _report,
    /// _csvFiles, _xmlPreview or _message, so LoadAsync leaves those as they were.
    /// </summary>
    protected override async Task LoadAsync()
    {
        // Service provider only, never a field initializer — see the comment on these fields.
        _license = Services.GetService(typeof(ILicenseGate)) as ILicenseGate;
        _transmissionService = Services.GetService(typeof(TransmissionService)) as TransmissionService;
        _irisOptions = Services.GetService(typeof(IrisTransmitterOptions)) as IrisTransmitterOptions;

        // The renderer reads the records, each record's Recipient and StateRecords, and the issuer
        // from this object, so they have to arrive with it. A null result means there is no such
        // batch.
        _batch = await BatchService.LoadFullAsync(Id);
        // No batch means no columns. Otherwise the column set is chosen from both the form type
        // and the tax year.
        _columns = _batch is null
            ? Array.Empty<FormGridColumn>()
            : FormGridColumns.For(_batch.FormType, _batch.TaxYear);

        // Inactive vendors are never offered as payees. The sorting happens in the query, which
        // gives the picker its alphabetical order.
        _allVendors = await Db.Vendors
            .Where(v => v.IsActive)
            .OrderBy(v => v.Name)
            .ToListAsync();

        // Without a transmission service there are no transmissions to list.
        _transmissions = _transmissionService is null
            ? new List<Transmission>()
            : await Db.Transmissions
                .Where(t => t.FilingBatchId == Id)
                .OrderByDescending(t => t.CreatedUtc)
                .ToListAsync();
    }

    // ---- Page --------------------------------------------------------------

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed per call site in this method, and the renderer compares
        // successive renders by them. Calls inside loops reuse one number for each item, which is
        // expected. Giving two different calls the same number, or renumbering one, would make the
        // comparison pair up unrelated output. Gaps in the numbering do no harm.
        builder.OpenComponent<PageTitle>(0);
        // The tab title falls back to Batch when the id matched nothing or loading has not
        // finished.
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(2, _batch?.Name ?? "Batch")));
        builder.CloseComponent();

        // While the base page is still loading, only the title and a placeholder are drawn.
        if (IsLoading)
        {
            builder.AddMarkupContent(3, "<p class=\"text-secondary\">Loading…</p>");
            return;
        }

        // A load failure replaces the whole body with the error text.
        if (LoadError is not null)
        {
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "alert alert-danger");
            builder.AddContent(6, LoadError);
            builder.CloseElement();
            return;
        }

        // A missing batch leaves just the title, so everything below can assume _batch is set.
        if (_batch is null) return;

        // Heading
        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "d-flex justify-content-between align-items-start mb-3");
        builder.OpenElement(9, "div");
        builder.OpenElement(10, "h1");
        builder.AddAttribute(11, "class", "mb-1");
        builder.AddContent(12, _batch.Name);
        builder.CloseElement();
        builder.OpenElement(14, "p");
        builder.AddAttribute(15, "class", "text-secondary mb-0");
        builder.AddContent(16, FilingBatchService.FormLabel(_batch.FormType));
        builder.AddMarkupContent(17, " · tax year ");
        builder.AddContent(18, _batch.TaxYear);
        builder.AddMarkupContent(19, " · ");
        builder.AddContent(20, _batch.Issuer?.Name);
        builder.AddContent(21, " (");
        // An issuer without a TIN type is formatted as an EIN. A missing issuer passes a null TIN
        // to the formatter.
        builder.AddContent(22, TinValidator.Format(_batch.Issuer?.Tin, _batch.Issuer?.TinType ?? TinType.Ein));
        builder.AddMarkupContent(23, ") ");
        // Any correction type other than Original marks this as a correction batch.
        if (_batch.CorrectionType != CorrectionType.Original)
        {
            builder.AddMarkupContent(24, "<span class=\"badge text-bg-info ms-1\">Correction batch</span>");
        }
        builder.CloseElement();
        builder.CloseElement();
        builder.OpenComponent<StatusPill>(26);
        // Passed as the nullable status type that the StatusPill parameter expects. The same
        // component gets a transmission status in the transmissions table.
        builder.AddComponentParameter(27, "Batch", (BatchStatus?)_batch.Status);
        builder.CloseComponent();
        builder.CloseElement();

        // Whatever the last Show call set stays visible until another Show call replaces it,
        // because nothing else clears _message.
        if (_message is not null)
        {
            builder.OpenElement(28, "div");
            builder.AddAttribute(29, "class", $"alert {_messageCss}");
            builder.AddContent(30, _message);
            builder.CloseElement();
        }

        // The correction guidance is shown only while the correction batch can still be edited.
        if (_batch.CorrectionType != CorrectionType.Original && _batch.IsEditable)
        {
            builder.AddMarkupContent(31,
                "<div class=\"alert alert-info\"><h2 class=\"h6 alert-heading\">This batch corrects returns already filed</h2>" +
                "<p class=\"mb-0\">Edit the amounts below to what they should have said — the IRS wants the " +
                "complete corrected return, not only the figures that changed. To undo a " +
                "return that should never have been filed, set every amount to zero. It is " +
                "sent on its own: corrections cannot share a transmission with originals.</p></div>");
        }

        // Combined Federal/State Filing
        if (_batch.IsEditable)
        {
            // The combined filing checkbox exists only while the batch is editable. Once it is
            // not, a one-line note in the else branch reports the choice, but only if it was made.
            builder.OpenElement(32, "div");
            builder.AddAttribute(33, "class", "card mb-4");
            builder.OpenElement(34, "div");
            builder.AddAttribute(35, "class", "card-body");
            builder.OpenElement(36, "div");
            builder.AddAttribute(37, "class", "form-check");
            builder.OpenElement(38, "input");
            builder.AddAttribute(39, "class", "form-check-input");
            builder.AddAttribute(40, "type", "checkbox");
            builder.AddAttribute(41, "id", "cfsf");
            builder.AddAttribute(42, "checked", _batch.CombinedFederalStateFiling);
            // Each change is saved immediately by OnCombinedFilingChangedAsync, not by Save
            // amounts.
            builder.AddAttribute(43, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, OnCombinedFilingChangedAsync));
            builder.CloseElement();
            builder.AddMarkupContent(45,
                "<label class=\"form-check-label\" for=\"cfsf\"><strong>Forward these returns to the states " +
                "(Combined Federal/State Filing)</strong></label>");
            builder.CloseElement();
            builder.OpenElement(47, "p");
            builder.AddAttribute(48, "class", "form-text mb-0");
            builder.AddMarkupContent(49, "The IRS passes each return to the states in its state boxes, for the ");
            // The count comes from the reference list, so the text follows whatever jurisdictions
            // that list holds.
            builder.AddContent(50, ReferenceData.CombinedFederalStateFilingStates.Count);
            builder.AddMarkupContent(51, " jurisdictions in the program. ");
            builder.AddMarkupContent(52,
                "<strong>It does not settle the payer's obligation to those states.</strong> " +
                "Several of them still want their own filing where state tax was withheld, and " +
                "nine income-tax states — including New York and Illinois — are not in the " +
                "program at all. Check each state's rules before relying on this.");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
        else if (_batch.CombinedFederalStateFiling)
        {
            builder.AddMarkupContent(53, "<p class=\"text-secondary small mb-4\">Filed under Combined Federal/State Filing.</p>");
        }

        // Totals
        builder.OpenElement(54, "div");
        // There are four summary cards. Each figure is recomputed from the loaded records on every
        // render.
        builder.AddAttribute(55, "class", "row g-3 mb-4");

        builder.OpenElement(56, "div");
        builder.AddAttribute(57, "class", "col-6 col-lg-3");
        builder.OpenElement(58, "div");
        builder.AddAttribute(59, "class", "card");
        builder.OpenElement(60, "div");
        builder.AddAttribute(61, "class", "card-body py-2");
        builder.AddMarkupContent(62, "<div class=\"small text-secondary\">Returns</div>");
        builder.OpenElement(63, "div");
        builder.AddAttribute(64, "class", "fs-4");
        // Counts every record in the batch, whether or not it has errors.
        builder.AddContent(65, _batch.Records.Count);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(67, "div");
        builder.AddAttribute(68, "class", "col-6 col-lg-3");
        builder.OpenElement(69, "div");
        builder.AddAttribute(70, "class", "card");
        builder.OpenElement(71, "div");
        builder.AddAttribute(72, "class", "card-body py-2");
        builder.AddMarkupContent(73, "<div class=\"small text-secondary\">Total reported</div>");
        builder.OpenElement(74, "div");
        builder.AddAttribute(75, "class", "fs-4");
        // Formatted with the current culture's currency format.
        builder.AddContent(76, _batch.Records.Sum(r => r.TotalAmount).ToString("C"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(78, "div");
        builder.AddAttribute(79, "class", "col-6 col-lg-3");
        builder.OpenElement(80, "div");
        builder.AddAttribute(81, "class", "card");
        builder.OpenElement(82, "div");
        builder.AddAttribute(83, "class", "card-body py-2");
        builder.AddMarkupContent(84, "<div class=\"small text-secondary\">Federal withheld</div>");
        builder.OpenElement(85, "div");
        builder.AddAttribute(86, "class", "fs-4");
        // A missing withholding value adds zero to the sum.
        builder.AddContent(87, _batch.Records.Sum(r => r.FederalIncomeTaxWithheld ?? 0m).ToString("C"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(89, "div");
        builder.AddAttribute(90, "class", "col-6 col-lg-3");
        builder.OpenElement(91, "div");
        builder.AddAttribute(92, "class", "card");
        builder.OpenElement(93, "div");
        builder.AddAttribute(94, "class", "card-body py-2");
        builder.AddMarkupContent(95, "<div class=\"small text-secondary\">Errors</div>");
        builder.OpenElement(96, "div");
        // The danger colour applies only when a report exists and has errors. With no report, the
        // lifted comparison is false and no colour class is added.
        builder.AddAttribute(97, "class", $"fs-4 {(_report?.ErrorCount > 0 ? "text-danger" : null)}");
        // A dash means the batch has not been checked yet, not that it has zero errors.
        builder.AddContent(98, _report is null ? "—" : _report.ErrorCount.ToString());
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();

        // Batch-level issues get their own alert, red when the batch has errors and amber
        // otherwise.
        if (_report is not null && _report.Batch.Issues.Count > 0)
        {
            builder.OpenElement(99, "div");
            builder.AddAttribute(100, "class", $"alert {(_report.Batch.HasErrors ? "alert-danger" : "alert-warning")}");
            builder.AddMarkupContent(101, "<strong>The batch as a whole:</strong> ");
            builder.OpenComponent<IssueList>(102);
            builder.AddComponentParameter(103, "Issues", _report.Batch.Issues);
            builder.CloseComponent();
            builder.CloseElement();
        }

        // Actions
        builder.OpenElement(104, "div");
        // This is the action bar. The editing buttons appear only while the batch is editable; the
        // check and export buttons are always there.
        builder.AddAttribute(105, "class", "d-flex gap-2 flex-wrap mb-3");

        if (_batch.IsEditable)
        {
            builder.OpenElement(106, "button");
            builder.AddAttribute(107, "class", "btn btn-outline-primary btn-sm");
            // Only toggles the add-payees panel; nothing is loaded or saved.
            builder.AddAttribute(108, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _showAddPayees = !_showAddPayees));
            builder.AddContent(109, "Add payees");
            builder.CloseElement();

            builder.OpenElement(111, "button");
            builder.AddAttribute(112, "class", "btn btn-outline-secondary btn-sm");
            // Writes the in-memory grid edits. Cell changes are otherwise held only in the loaded
            // records.
            builder.AddAttribute(113, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveAmountsAsync));
            builder.AddAttribute(114, "disabled", _isWorking);
            builder.AddContent(115, "Save amounts");
            builder.CloseElement();
        }

        builder.OpenElement(116, "button");
        builder.AddAttribute(117, "class", "btn btn-outline-secondary btn-sm");
        // Validation saves first and then reloads the batch, so this button also writes pending
        // edits.
        builder.AddAttribute(118, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ValidateAsync));
        builder.AddAttribute(119, "disabled", _isWorking);
        builder.AddContent(120, "Check for errors");
        builder.CloseElement();

        // The XML preview needs the transmission service, so the button is hidden without one.
        if (_transmissionService is not null)
        {
            builder.OpenElement(121, "button");
            builder.AddAttribute(122, "class", "btn btn-outline-secondary btn-sm");
            builder.AddAttribute(123, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, PreviewXmlAsync));
            builder.AddAttribute(124, "disabled", _isWorking);
            builder.AddContent(125, "Preview the XML");
            builder.CloseElement();
        }

        builder.OpenElement(126, "button");
        builder.AddAttribute(127, "class", "btn btn-primary btn-sm");
        // Always offered, even for a batch that can no longer be edited. The export validates
        // first and writes nothing unless the report allows transmission.
        builder.AddAttribute(128, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ExportCsvAsync));
        builder.AddAttribute(129, "disabled", _isWorking);
        builder.AddContent(130, _isWorking ? "Working…" : "Create the IRS upload file");
        builder.CloseElement();

        // Payee copies need at least one record. The link goes to a separate statements route for
        // this Id.
        if (_batch.Records.Count > 0)
        {
            builder.OpenElement(131, "a");
            builder.AddAttribute(132, "class", "btn btn-outline-primary btn-sm");
            builder.AddAttribute(133, "href", $"filings/{Id}/statements");
            builder.AddContent(134, "Print payee copies");
            builder.CloseElement();
        }

        // Only an Original batch that is no longer editable gets this link, so a correction batch
        // never offers a further correction here.
        if (_batch.CorrectionType == CorrectionType.Original && !_batch.IsEditable)
        {
            builder.OpenElement(135, "a");
            builder.AddAttribute(136, "class", "btn btn-outline-secondary btn-sm");
            builder.AddAttribute(137, "href", $"filings/{Id}/correct");
            builder.AddContent(138, "Correct returns");
            builder.CloseElement();
        }

        // Shown only when the service exists and the batch is editable. The button itself just
        // opens the confirmation panel.
        if (_transmissionService is not null && _batch.IsEditable)
        {
            builder.OpenElement(139, "button");
            builder.AddAttribute(140, "class", "btn btn-danger btn-sm ms-auto");
            builder.AddAttribute(141, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _showTransmitConfirm = true));
            // Disabled unless the user's account may file and the transmitter options allow filing
            // now; neither condition is enough on its own.
            builder.AddAttribute(142, "disabled", _isWorking || !App.CanFile || !FilingIsLive);
            builder.AddContent(143, "File directly with the IRS");
            builder.CloseElement();
        }

        builder.CloseElement();

        // Explains a disabled File directly button. When both conditions fail, only the not-live
        // text is shown, because the first branch wins.
        if (_transmissionService is not null && !FilingIsLive && _batch.IsEditable)
        {
            builder.AddMarkupContent(144,
                "<p class=\"text-secondary small\">Filing opens when this installation goes live with the IRS. " +
                "Everything else works — build the batch, validate it, and download the upload file to send yourself.</p>");
        }
        else if (_transmissionService is not null && !App.CanFile && _batch.IsEditable)
        {
            builder.AddMarkupContent(145,
                "<p class=\"text-secondary small\">Your account can prepare batches but not transmit them. " +
                "You can still create the upload file, or ask someone with filing permission to send it.</p>");
        }

        // Transmit confirmation
        if (_showTransmitConfirm && _transmissionService is not null)
        {
            // IsLiveFiling is a separate option from CanFileNow. Here it picks only the wording
            // and the confirm button's label.
            var isLive = _irisOptions?.IsLiveFiling == true;

            builder.OpenElement(146, "div");
            builder.AddAttribute(147, "class", "card border-danger mb-3");
            builder.OpenElement(148, "div");
            builder.AddAttribute(149, "class", "card-body");
            builder.AddMarkupContent(150, "<h2 class=\"h6 text-danger\">Before you file</h2>");

            // The live wording shows the record count, the total amount, the issuer and the tax
            // year that will be filed.
            if (isLive)
            {
                builder.OpenElement(151, "p");
                builder.AddAttribute(152, "class", "mb-2");
                builder.AddMarkupContent(153, "This goes to the IRS for real. ");
                builder.AddContent(154, _batch.Records.Count);
                builder.AddMarkupContent(155, " return(s) totaling ");
                builder.OpenElement(156, "strong");
                builder.AddContent(157, _batch.Records.Sum(r => r.TotalAmount).ToString("C"));
                builder.CloseElement();
                builder.AddMarkupContent(158, " will be filed against ");
                builder.AddContent(159, _batch.Issuer?.Name);
                builder.AddContent(160, " for tax year ");
                builder.AddContent(161, _batch.TaxYear);
                builder.AddMarkupContent(162, ". Changing a filed return afterward means filing a correction.");
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(163, "p");
                builder.AddAttribute(164, "class", "mb-2");
                builder.AddMarkupContent(165, "This instance is pointed at ");
                builder.OpenElement(166, "strong");
                // Names the configured environment. With null options, this renders empty.
                builder.AddContent(167, _irisOptions?.Environment);
                builder.CloseElement();
                builder.AddMarkupContent(168, ", so nothing is filed with anyone. It exercises the full transmission path.");
                builder.CloseElement();
            }

            builder.OpenElement(169, "div");
            builder.AddAttribute(170, "class", "d-flex gap-2");
            builder.OpenElement(171, "button");
            builder.AddAttribute(172, "class", "btn btn-danger btn-sm");
            // This button, not the one in the action bar, starts the transmission.
            builder.AddAttribute(173, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, TransmitAsync));
            builder.AddAttribute(174, "disabled", _isWorking);
            // The label reads Sending while work runs. Otherwise it reads File it for live filing
            // and Send the test in any other environment.
            builder.AddContent(175, _isWorking ? "Sending…" : isLive ? "File it" : "Send the test");
            builder.CloseElement();
            builder.OpenElement(177, "button");
            builder.AddAttribute(178, "class", "btn btn-outline-secondary btn-sm");
            builder.AddAttribute(179, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _showTransmitConfirm = false));
            builder.AddContent(180, "Cancel");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        // Upload files
        if (_csvFiles.Count > 0)
        {
            // The wording treats more than one file as a batch split at the portal's per-file
            // record limit. Both the heading and the explanation switch on this flag.
            var several = _csvFiles.Count > 1;

            builder.OpenElement(181, "div");
            builder.AddAttribute(182, "class", "card border-primary mb-3");
            builder.OpenElement(183, "div");
            builder.AddAttribute(184, "class", "card-body");
            builder.OpenElement(185, "h2");
            builder.AddAttribute(186, "class", "h6");
            builder.AddContent(187, several ? "Your upload files are ready" : "Your upload file is ready");
            builder.CloseElement();

            if (several)
            {
                builder.OpenElement(192, "p");
                builder.AddAttribute(193, "class", "small mb-2");
                builder.AddMarkupContent(194, "The portal accepts ");
                builder.AddContent(195, IrisPortalCsvColumns.MaxRecordsPerFile);
                builder.AddMarkupContent(196, " records per file, so this batch was split into ");
                builder.AddContent(197, _csvFiles.Count);
                builder.AddMarkupContent(198, ". Upload each one; together they are the whole batch.");
                builder.CloseElement();
            }

            builder.OpenElement(199, "ul");
            builder.AddAttribute(200, "class", "list-group list-group-flush mb-3");
            // Each file gets one row with its record count. Each Download button captures its own
            // file in the lambda.
            foreach (var file in _csvFiles)
            {
                builder.OpenElement(201, "li");
                builder.AddAttribute(202, "class", "list-group-item d-flex justify-content-between align-items-center px-0");
                builder.OpenElement(203, "span");
                builder.OpenElement(204, "code");
                builder.AddContent(205, file.FileName);
                builder.CloseElement();
                builder.AddMarkupContent(206, " ");
                builder.OpenElement(207, "span");
                builder.AddAttribute(208, "class", "text-secondary small ms-2");
                builder.AddContent(209, file.RecordCount);
                builder.AddContent(210, " return(s)");
                builder.CloseElement();
                builder.CloseElement();
                builder.OpenElement(212, "button");
                builder.AddAttribute(213, "class", "btn btn-sm btn-outline-primary");
                builder.AddAttribute(214, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DownloadCsvAsync(file)));
                builder.AddContent(215, "Download");
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.AddMarkupContent(217, "<h3 class=\"h6\">Uploading it</h3>");
            builder.OpenElement(218, "ol");
            builder.AddAttribute(219, "class", "small");
            builder.AddMarkupContent(220, "<li>Sign in to the IRIS Taxpayer Portal with your own TCC.</li>");
            builder.OpenElement(221, "li");
            builder.AddContent(222, "Choose ");
            builder.AddMarkupContent(223, "<strong>Upload CSV with Form Data</strong> and pick the ");
            builder.AddContent(224, FilingBatchService.FormLabel(_batch.FormType));
            builder.AddContent(225, " form type.");
            builder.CloseElement();
            builder.AddMarkupContent(227, "<li>Upload the file, then review the staged returns.</li>");
            builder.AddMarkupContent(228,
                "<li>Submit them. The portal, not this application, is where the filing happens — " +
                "nothing here has been sent to the IRS.</li>");
            builder.CloseElement();

            // The manual filed step is offered only after an export, and only while the batch is
            // still editable.
            if (_batch.IsEditable)
            {
                builder.OpenElement(229, "div");
                builder.AddAttribute(230, "class", "border-top pt-3");
                builder.OpenElement(231, "button");
                builder.AddAttribute(232, "class", "btn btn-outline-success btn-sm");
                // Marks the batch filed and every record accepted without contacting the IRS; see
                // MarkFiledAsync.
                builder.AddAttribute(233, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, MarkFiledAsync));
                builder.AddAttribute(234, "disabled", _isWorking);
                builder.AddContent(235, "I have uploaded and submitted this on the portal");
                builder.CloseElement();
                builder.AddMarkupContent(237,
                    "<div class=\"form-text mb-0\">Closes the batch to further edits and lets you correct a return later. " +
                    "Only say so once the portal has accepted the upload.</div>");
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
        }

        // Adding payees
        if (_showAddPayees)
        {
            builder.OpenElement(238, "div");
            builder.AddAttribute(239, "class", "card mb-3");
            builder.OpenElement(240, "div");
            builder.AddAttribute(241, "class", "card-body");
            builder.AddMarkupContent(242, "<h2 class=\"h6\">Add payees</h2>");
            builder.OpenElement(243, "input");
            builder.AddAttribute(244, "class", "form-control form-control-sm mb-2");
            builder.AddAttribute(245, "placeholder", "Search vendors");
            builder.AddAttribute(246, "value", _payeeSearch);
            builder.AddAttribute(247, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, e =>
            {
                // Updates on every keystroke. Each input event triggers a render, so the picker
                // below is filtered again as the user types.
                _payeeSearch = e.Value?.ToString() ?? string.Empty;
            }));
            builder.CloseElement();

            // Materialised once per render, so the empty check and the loop share one result.
            var vendors = AvailableVendors().ToList();
            if (vendors.Count == 0)
            {
                builder.AddMarkupContent(248,
                    "<p class=\"text-secondary small mb-2\">Every vendor is already in this batch, or none match that search.</p>");
            }
            else
            {
                builder.OpenElement(249, "div");
                builder.AddAttribute(250, "style", "max-height: 16rem; overflow-y: auto;");
                builder.AddAttribute(251, "class", "mb-2");
                builder.OpenElement(252, "table");
                builder.AddAttribute(253, "class", "table table-sm mb-0");
                builder.OpenElement(254, "tbody");
                // At most 200 matching vendors are drawn. The user reaches the rest by narrowing
                // the search.
                foreach (var vendor in vendors.Take(200))
                {
                    builder.OpenElement(255, "tr");
                    builder.OpenElement(256, "td");
                    builder.AddAttribute(257, "style", "width:2rem;");
                    builder.OpenElement(258, "input");
                    builder.AddAttribute(259, "type", "checkbox");
                    builder.AddAttribute(260, "class", "form-check-input");
                    // The checked state comes from the selection set, so ticks persist while the
                    // search hides and shows rows.
                    builder.AddAttribute(261, "checked", _selectedVendorIds.Contains(vendor.Id));
                    // A value that is not a boolean true counts as unticked, which removes the id.
                    builder.AddAttribute(262, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e =>
                        ToggleVendor(vendor.Id, (e.Value as bool?) == true)));
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.OpenElement(264, "td");
                    builder.AddContent(265, vendor.Name);
                    if (vendor.IsExemptFromReporting)
                    {
                        builder.AddMarkupContent(266, "<span class=\"badge text-bg-secondary ms-1\">Exempt</span>");
                    }
                    builder.CloseElement();
                    builder.OpenElement(268, "td");
                    builder.OpenElement(269, "code");
                    builder.AddAttribute(270, "class", "small");
                    builder.AddContent(271, TinValidator.Format(vendor.Tin, vendor.TinType));
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.OpenElement(272, "div");
            builder.AddAttribute(273, "class", "d-flex gap-2");
            builder.OpenElement(274, "button");
            builder.AddAttribute(275, "class", "btn btn-sm btn-primary");
            builder.AddAttribute(276, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AddSelectedAsync));
            // Disabled when nothing is selected. The label shows the count; for example, three
            // ticks read Add 3 payee(s).
            builder.AddAttribute(277, "disabled", _isWorking || _selectedVendorIds.Count == 0);
            builder.AddMarkupContent(278, "Add ");
            builder.AddContent(279, _selectedVendorIds.Count);
            builder.AddMarkupContent(280, " payee(s)");
            builder.CloseElement();
            builder.OpenElement(282, "button");
            builder.AddAttribute(283, "class", "btn btn-sm btn-outline-secondary");
            builder.AddAttribute(284, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _showAddPayees = false));
            builder.AddContent(285, "Close");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        // Returns grid
        if (_batch.Records.Count == 0)
        {
            // An empty batch shows a prompt instead of the grid.
            builder.AddMarkupContent(286, "<div class=\"alert alert-info\">Nothing in this batch yet. Add payees to start.</div>");
        }
        else
        {
            // These two optional columns sit outside the per-form column list and are switched on
            // by form type.
            var hasDirectSales = FormGridColumns.HasDirectSales(_batch.FormType);
            var hasStateReporting = FormGridColumns.HasStateReporting(_batch.FormType);

            builder.OpenElement(287, "div");
            builder.AddAttribute(288, "class", "table-responsive");
            builder.OpenElement(289, "table");
            builder.AddAttribute(290, "class", "table table-sm align-middle");
            builder.OpenElement(291, "thead");
            builder.OpenElement(292, "tr");
            builder.AddMarkupContent(293, "<th style=\"min-width: 14rem;\">Payee</th>");
            builder.AddMarkupContent(294, "<th>TIN</th>");
            // Header cells follow _columns in order. The body loop uses the same list, so each
            // cell lines up with its heading.
            foreach (var column in _columns)
            {
                builder.OpenElement(295, "th");
                // Money and signed money headings align right, checkbox headings are centred, and
                // any other kind gets no class.
                builder.AddAttribute(296, "class",
                    Aligned(column) ? "text-end" : column.Kind == FormGridCell.Check ? "text-center" : null);
                builder.AddAttribute(297, "style", $"min-width:{column.Width};");
                builder.AddContent(298, column.Heading);
                builder.CloseElement();
            }
            if (hasDirectSales)
            {
                builder.AddMarkupContent(299, "<th class=\"text-center\">Direct sales</th>");
            }
            if (hasStateReporting)
            {
                builder.AddMarkupContent(300, "<th>State</th>");
            }
            builder.AddMarkupContent(301, "<th style=\"min-width: 16rem;\">Checks</th><th></th>");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(303, "tbody");
            // Rows are sorted by recipient name on each render, which requires every record's
            // Recipient to be loaded.
            foreach (var record in _batch.Records.OrderBy(r => r.Recipient.Name))
            {
                // A record the report does not mention, and every record before validation, gets
                // an empty issue list.
                IReadOnlyList<ValidationIssue> issues =
                    _report?.Records.GetValueOrDefault(record.Id)?.Issues ?? Array.Empty<ValidationIssue>();

                builder.OpenElement(304, "tr");
                // Only errors colour the row. Warnings still appear in the Checks column.
                builder.AddAttribute(305, "class",
                    issues.Any(i => i.Severity == ValidationSeverity.Error) ? "table-danger" : null);

                builder.OpenElement(306, "td");
                builder.AddContent(307, record.Recipient.Name);
                if (!string.IsNullOrWhiteSpace(record.Recipient.NameLine2))
                {
                    builder.OpenElement(308, "div");
                    builder.AddAttribute(309, "class", "text-secondary small");
                    builder.AddContent(310, record.Recipient.NameLine2);
                    builder.CloseElement();
                }
                // IrsAccepted has three states: false shows a rejected badge, true shows an
                // accepted badge, and null shows no badge.
                if (record.IrsAccepted == false)
                {
                    builder.AddMarkupContent(311, "<div><span class=\"badge text-bg-danger\">IRS rejected</span></div>");
                }
                else if (record.IrsAccepted == true)
                {
                    builder.AddMarkupContent(312, "<div><span class=\"badge text-bg-success\">IRS accepted</span></div>");
                }
                builder.CloseElement();

                builder.OpenElement(314, "td");
                builder.OpenElement(315, "code");
                builder.AddAttribute(316, "class", "small");
                builder.AddContent(317, TinValidator.Format(record.Recipient.Tin, record.Recipient.TinType));
                builder.CloseElement();
                builder.CloseElement();

                foreach (var column in _columns)
                {
                    builder.OpenElement(318, "td");
                    // CellInput picks the control from the column's Kind. Money and SignedMoney go
                    // to MoneyInput, Text goes to TextInput, Check, Date and Year go to their own
                    // inputs, and Count reuses YearInput in count mode. Any other Kind throws
                    // NotSupportedException while rendering. Each column must supply the getter
                    // and setter that match its Kind, because CellInput takes them with the
                    // null-forgiving operator.
                    builder.AddContent(319, CellInput(record, column));
                    builder.CloseElement();
                }

                if (hasDirectSales)
                {
                    builder.OpenElement(320, "td");
                    builder.AddAttribute(321, "class", "text-center");
                    builder.OpenElement(322, "input");
                    builder.AddAttribute(323, "type", "checkbox");
                    builder.AddAttribute(324, "class", "form-check-input");
                    // Disabled like the other cells once the batch is no longer editable.
                    builder.AddAttribute(325, "disabled", !_batch.IsEditable);
                    builder.AddAttribute(326, "checked", record.DirectSalesIndicator);
                    builder.AddAttribute(327, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e =>
                    {
                        // Changes the record in memory only; a later save writes it.
                        record.DirectSalesIndicator = (e.Value as bool?) == true;
                    }));
                    builder.CloseElement();
                    builder.CloseElement();
                }

                if (hasStateReporting)
                {
                    builder.OpenElement(328, "td");
                    builder.AddAttribute(329, "class", "small");
                    // State lines follow each state record's Sequence, not the order in which they
                    // were loaded.
                    foreach (var state in record.StateRecords.OrderBy(s => s.Sequence))
                    {
                        builder.OpenElement(330, "div");
                        builder.AddContent(331, state.State);
                        // This is a nullable comparison, so a missing withheld value compares
                        // false and only a positive amount is shown. The amount appears as whole
                        // currency units; for example, 1234.56 prints as $1,235 in a US culture.
                        if (state.StateTaxWithheld > 0m)
                        {
                            builder.AddMarkupContent(332, " — ");
                            builder.AddContent(333, state.StateTaxWithheld.Value.ToString("C0"));
                            builder.AddContent(334, " w/h");
                        }
                        builder.CloseElement();
                    }
                    builder.CloseElement();
                }

                builder.OpenElement(335, "td");
                builder.OpenComponent<IssueList>(336);
                builder.AddComponentParameter(337, "Issues", issues);
                builder.CloseComponent();
                builder.CloseElement();

                builder.OpenElement(339, "td");
                builder.AddAttribute(340, "class", "text-end");
                if (_batch.IsEditable)
                {
                    builder.OpenElement(341, "button");
                    builder.AddAttribute(342, "class", "btn btn-sm btn-outline-danger");
                    // Each button captures its own record's Id, and RemoveAsync then reloads the
                    // batch.
                    builder.AddAttribute(343, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveAsync(record.Id)));
                    builder.AddContent(344, "Remove");
                    builder.CloseElement();
                }
                builder.CloseElement();

                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        // XML preview
        if (_xmlPreview is not null)
        {
            builder.OpenElement(345, "div");
            builder.AddAttribute(346, "class", "card mt-4");
            builder.OpenElement(347, "div");
            builder.AddAttribute(348, "class", "card-body");
            builder.OpenElement(349, "div");
            builder.AddAttribute(350, "class", "d-flex justify-content-between align-items-center mb-2");
            builder.AddMarkupContent(351, "<h2 class=\"h6 mb-0\">Transmission XML</h2>");
            builder.OpenElement(352, "div");
            builder.AddAttribute(353, "class", "d-flex gap-2");
            builder.OpenElement(354, "button");
            builder.AddAttribute(355, "class", "btn btn-sm btn-outline-secondary");
            // Downloads the preview text as shown, without building the XML again.
            builder.AddAttribute(356, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, DownloadXmlAsync));
            builder.AddContent(357, "Download");
            builder.CloseElement();
            builder.OpenElement(359, "button");
            builder.AddAttribute(360, "class", "btn btn-sm btn-outline-secondary");
            builder.AddAttribute(361, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _xmlPreview = null));
            builder.AddContent(362, "Close");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(364,
                "<p class=\"small text-secondary\">What would be sent over the A2A channel. Element names come from " +
                "the documented IRIS structure and should be reconciled against the IRS schema package before a " +
                "live filing.</p>");
            builder.OpenElement(365, "pre");
            builder.AddAttribute(366, "class", "bg-body-secondary p-3 small");
            builder.AddAttribute(367, "style", "max-height: 28rem; overflow: auto;");
            builder.OpenElement(368, "code");
            // Added as text content, so the renderer escapes it and the XML appears as source
            // rather than being treated as markup.
            builder.AddContent(369, _xmlPreview);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        // Transmissions
        if (_transmissions.Count > 0)
        {
            builder.AddMarkupContent(370, "<h2 class=\"h5 mt-4\">Transmissions</h2>");
            builder.OpenElement(371, "table");
            builder.AddAttribute(372, "class", "table table-sm align-middle");
            builder.AddMarkupContent(373,
                "<thead><tr><th>Sent</th><th>Transmission id</th><th>Receipt</th>" +
                "<th class=\"text-end\">Accepted</th><th class=\"text-end\">Rejected</th>" +
                "<th>Status</th><th></th></tr></thead>");
            builder.OpenElement(374, "tbody");
            foreach (var transmission in _transmissions)
            {
                builder.OpenElement(375, "tr");

                builder.OpenElement(376, "td");
                builder.AddAttribute(377, "class", "small");
                // A transmission that was never sent shows a dash. Otherwise the UTC time is
                // converted to the local time zone of the process running the page and shown in
                // the general short format.
                builder.AddContent(378, transmission.SentUtc?.ToLocalTime().ToString("g") ?? "—");
                builder.CloseElement();

                builder.OpenElement(380, "td");
                builder.OpenElement(381, "code");
                builder.AddAttribute(382, "class", "small");
                builder.AddContent(383, transmission.UniqueTransmissionId);
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(385, "td");
                builder.OpenElement(386, "code");
                builder.AddAttribute(387, "class", "small");
                builder.AddContent(388, transmission.ReceiptId);
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(390, "td");
                builder.AddAttribute(391, "class", "text-end");
                builder.AddContent(392, transmission.AcceptedRecordCount);
                builder.CloseElement();

                builder.OpenElement(394, "td");
                builder.AddAttribute(395, "class", "text-end");
                builder.AddContent(396, transmission.RejectedRecordCount);
                builder.CloseElement();

                builder.OpenElement(398, "td");
                builder.OpenComponent<StatusPill>(399);
                // The same StatusPill as in the heading, this time given the transmission status.
                builder.AddComponentParameter(400, "Transmission", (TransmissionStatus?)transmission.Status);
                builder.CloseComponent();
                builder.CloseElement();

                builder.OpenElement(402, "td");
                builder.AddAttribute(403, "class", "text-end");
                builder.OpenElement(404, "a");
                builder.AddAttribute(405, "class", "btn btn-sm btn-outline-secondary");
                builder.AddAttribute(406, "href", $"transmissions/{transmission.Id}");
                builder.AddContent(407, "Details");
                builder.CloseElement();
                builder.CloseElement();

                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
        }
    }

    // ---- Row editing -------------------------------------------------------

    /// <summary>Money columns are right-aligned.</summary>
    private static bool Aligned(FormGridColumn column)
        => column.Kind is FormGridCell.Money or FormGridCell.SignedMoney;

    /// <summary>Renders one editable cell.</summary>
    private RenderFragment CellInput(FormRecord record, FormGridColumn column) => column.Kind switch
    {
        FormGridCell.Money => MoneyInput(record, column.GetMoney!, column.SetMoney!),
        FormGridCell.SignedMoney => MoneyInput(record, column.GetMoney!, column.SetMoney!, allowNegative: true),
        FormGridCell.Text => TextInput(record, column.GetText!, column.SetText!, column.TextLength),
        FormGridCell.Check => CheckInput(record, column.GetCheck!, column.SetCheck!),
        FormGridCell.Date => DateInput(record, column.GetDate!, column.SetDate!),
        FormGridCell.Year => YearInput(record, column.GetYear!, column.SetYear!),
        FormGridCell.Count => YearInput(record, column.GetYear!, column.SetYear!, count: true),
        _ => throw new NotSupportedException($"No control for {column.Kind}."),
    };

    /// <summary>
    /// Text cell. It trims the entered text and stores null when nothing remains, so a cell
    /// containing only spaces clears the field. The maxlength attribute limits typing in the
    /// browser only.
    /// </summary>
    private RenderFragment TextInput(
        FormRecord record, Func<FormRecord, string?> get, Action<FormRecord, string?> set, int maxLength)
        => builder =>
        {
            builder.OpenElement(0, "input");
            builder.AddAttribute(1, "type", "text");
            builder.AddAttribute(2, "maxlength", maxLength.ToString());
            builder.AddAttribute(3, "class", "form-control form-control-sm");
            builder.AddAttribute(4, "value", get(record));
            // Every cell builder disables itself unless a batch is loaded and editable.
            builder.AddAttribute(5, "disabled", _batch?.IsEditable != true);
            builder.AddAttribute(6, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e =>
            {
                var text = e.Value?.ToString()?.Trim();
                set(record, string.IsNullOrEmpty(text) ? null : text);
            }));
            builder.CloseElement();
        };

    private RenderFragment CheckInput(
        FormRecord record, Func<FormRecord, bool> get, Action<FormRecord, bool> set)
        => builder =>
        {
            builder.OpenElement(0, "input");
            builder.AddAttribute(1, "type", "checkbox");
            builder.AddAttribute(2, "class", "form-check-input");
            builder.AddAttribute(3, "checked", get(record));
            builder.AddAttribute(4, "disabled", _batch?.IsEditable != true);
            // Anything other than a boolean true stores false.
            builder.AddAttribute(5, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e =>
                set(record, (e.Value as bool?) == true)));
            builder.CloseElement();
        };

    private RenderFragment DateInput(
        FormRecord record, Func<FormRecord, DateOnly?> get, Action<FormRecord, DateOnly?> set)
        => builder =>
        {
            builder.OpenElement(0, "input");
            builder.AddAttribute(1, "type", "date");
            builder.AddAttribute(2, "class", "form-control form-control-sm");
            // Date inputs need the yyyy-MM-dd form. A missing date leaves the input empty.
            builder.AddAttribute(3, "value", get(record) is { } d ? d.ToString("yyyy-MM-dd") : null);
            builder.AddAttribute(4, "disabled", _batch?.IsEditable != true);
            // An empty or unparseable value stores null, which clears the date. DateOnly.TryParse
            // reads the posted text with the current culture.
            builder.AddAttribute(5, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e =>
                set(record, DateOnly.TryParse(e.Value?.ToString(), out var v) ? v : null)));
            builder.CloseElement();
        };

    /// <summary>
    /// Number cell for years or, with count set, for non-negative counts. Years get min 1900 and
    /// max 2999; counts get min 0 and no max. These limits are browser attributes only: the handler
    /// stores any value int.TryParse accepts, and null for anything else, such as an empty box or
    /// 12.5.
    /// </summary>
    private RenderFragment YearInput(
        FormRecord record, Func<FormRecord, int?> get, Action<FormRecord, int?> set,
        bool count = false)
        => builder =>
        {
            builder.OpenElement(0, "input");
            builder.AddAttribute(1, "type", "number");
            builder.AddAttribute(2, "min", count ? "0" : "1900");
            builder.AddAttribute(3, "max", count ? null : "2999");
            builder.AddAttribute(4, "step", "1");
            builder.AddAttribute(5, "class", "form-control form-control-sm text-end");
            builder.AddAttribute(6, "value", get(record)?.ToString());
            builder.AddAttribute(7, "disabled", _batch?.IsEditable != true);
            builder.AddAttribute(8, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e =>
                set(record, int.TryParse(e.Value?.ToString(), out var v) ? v : null)));
            builder.CloseElement();
        };


    /// <summary>
    /// Money cell. It displays the stored amount with two decimals, so 5 shows as 5.00. Min 0 marks
    /// negative entries invalid in the browser unless allowNegative is set, which is the signed
    /// money case.
    /// </summary>
    private RenderFragment MoneyInput(
        FormRecord record, Func<FormRecord, decimal?> get, Action<FormRecord, decimal?> set,
        bool allowNegative = false) => builder =>
    {
        builder.OpenElement(0, "input");
        builder.AddAttribute(1, "type", "number");
        builder.AddAttribute(2, "step", "0.01");
        builder.AddAttribute(3, "min", allowNegative ? null : "0");
        builder.AddAttribute(4, "class", "form-control form-control-sm text-end");
        builder.AddAttribute(5, "value", get(record) is { } v ? v.ToString("0.00") : null);
        builder.AddAttribute(6, "disabled", _batch?.IsEditable != true);
        builder.AddAttribute(7, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e =>
        {
            // Parsed text is rounded to cents with decimal.Round, which rounds halves to even:
            // 12.345 becomes 12.34 and 12.355 becomes 12.36. Empty or unparseable text stores
            // null.
            var text = e.Value?.ToString();
            set(record, decimal.TryParse(text, out var amount) ? decimal.Round(amount, 2) : null);
        }));
        builder.CloseElement();
    };

    private RenderFragment TtocInput(FormRecord record) => builder =>
    {
        builder.OpenElement(0, "input");
        builder.AddAttribute(1, "type", "text");
        builder.AddAttribute(2, "maxlength", "7");
        builder.AddAttribute(3, "placeholder", "000");
        builder.AddAttribute(4, "class", "form-control form-control-sm");
        builder.AddAttribute(5, "value", record.TtocCodes);
        builder.AddAttribute(6, "disabled", _batch?.IsEditable != true);
        builder.AddAttribute(7, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e =>
        {
            var text = e.Value?.ToString()?.Trim();
            record.TtocCodes = string.IsNullOrEmpty(text) ? null : text;
        }));
        builder.CloseElement();
    };

    // ---- Adding payees -----------------------------------------------------

    private IEnumerable<Vendor> AvailableVendors()
    {
        // Vendor ids already in the batch. With no batch the set is empty, and every loaded vendor
        // qualifies.
        var inBatch = _batch?.Records.Select(r => r.VendorId).ToHashSet() ?? new();

        // A deferred query over the in-memory list; nothing is filtered until the caller
        // enumerates it.
        var candidates = _allVendors.Where(v => !inBatch.Contains(v.Id));

        if (!string.IsNullOrWhiteSpace(_payeeSearch))
        {
            var term = _payeeSearch.Trim();
            // A case-insensitive substring match on the trimmed term; for example, a search of "
            // hard " finds Riverside Hardware.
            candidates = candidates.Where(v => v.Name.Contains(term, StringComparison.OrdinalIgnoreCase));
        }

        return candidates;
    }

    /// <summary>
    /// Adds or removes one id. Adding an id that is already present, or removing one that is
    /// absent, changes nothing.
    /// </summary>
    private void ToggleVendor(Guid vendorId, bool selected)
    {
        if (selected) _selectedVendorIds.Add(vendorId);
        else _selectedVendorIds.Remove(vendorId);
    }

    /// <summary>
    /// Adds every selected vendor as a payee, then reloads.
    /// </summary>
    private async Task AddSelectedAsync()
    {
        _isWorking = true;

        try
        {
            // The selection is cleared and the panel closed only after this call succeeds. On
            // failure both stay as they were, so the user can retry.
            await BatchService.AddVendorsAsync(Id, _selectedVendorIds);
            _selectedVendorIds.Clear();
            _showAddPayees = false;
            await ReloadAsync();
        }
        catch (Exception ex)
        {
            Show(ex.Message, "alert-danger");
        }
        finally
        {
            _isWorking = false;
        }
    }

    /// <summary>
    /// Removes one record from the batch and then reloads; a failure is shown as an alert. Unlike
    /// the other service calls, it does not raise _isWorking.
    /// </summary>
    private async Task RemoveAsync(Guid recordId)
    {
        try
        {
            await BatchService.RemoveRecordAsync(Id, recordId);
            await ReloadAsync();
        }
        catch (Exception ex)
        {
            Show(ex.Message, "alert-danger");
        }
    }

    /// <summary>Saves edits to amounts and flags. Vendor identity is never changed here.</summary>
    private async Task SaveAmountsAsync()
    {
        _isWorking = true;

        try
        {
            // Only saves. It does not validate, so a saved amount can still fail the next check.
            await Db.SaveChangesAsync();
            Show("Amounts saved.", "alert-success");
        }
        catch (Exception ex)
        {
            Show(ex.Message, "alert-danger");
        }
        finally
        {
            _isWorking = false;
        }
    }

    // ---- Validation and export --------------------------------------------

    private async Task<BatchValidationReport> ValidateInternalAsync()
    {
        // Persist first so the validator reads exactly what is on screen.
        await Db.SaveChangesAsync();

        // Validation reads from storage by Id, which is why the save above has to come first.
        _report = await BatchService.ValidateAsync(Id);
        // Reloads the batch after validating so the grid draws the stored state. The columns are
        // then rebuilt from the reloaded batch, or emptied if the batch is gone.
        _batch = await BatchService.LoadFullAsync(Id);
        _columns = _batch is null
            ? Array.Empty<FormGridColumn>()
            : FormGridColumns.For(_batch.FormType, _batch.TaxYear);

        return _report;
    }

    /// <summary>
    /// Runs validation and summarises the result. For example, 3 errors across 2 returns read "3
    /// error(s) across 2 return(s)". With no errors, the message counts warnings instead.
    /// </summary>
    private async Task ValidateAsync()
    {
        _isWorking = true;

        try
        {
            var report = await ValidateInternalAsync();
            Show(
                report.CanTransmit
                    ? $"No errors. {report.WarningCount} thing(s) worth a look."
                    : $"{report.ErrorCount} error(s) across {report.RecordsWithErrors} return(s).",
                report.CanTransmit ? "alert-success" : "alert-danger");
        }
        catch (Exception ex)
        {
            Show(ex.Message, "alert-danger");
        }
        finally
        {
            _isWorking = false;
        }
    }

    /// <summary>
    /// Records that the batch has been uploaded and submitted on the IRIS portal by hand.
    /// Moves it to Filed, which is what unlocks corrections, so it is deliberately a
    /// separate, plainly worded step rather than something that happens automatically.
    /// </summary>
    private async Task MarkFiledAsync()
    {
        _isWorking = true;

        try
        {
            // The status and every record's acceptance flag are set in memory and written together
            // by the single save below.
            _batch!.Status = BatchStatus.Filed;

            foreach (var record in _batch.Records)
            {
                // Every record is marked accepted at once, whatever the portal decided for each
                // return.
                record.IrsAccepted = true;
            }

            // The page is not reloaded afterwards; it redraws from the changed objects.
            await Db.SaveChangesAsync();
            Show("Marked as filed. The returns can now be corrected if anything was wrong.", "alert-success");
        }
        catch (Exception ex)
        {
            Show(ex.Message, "alert-danger");
        }
        finally
        {
            _isWorking = false;
        }
    }

    /// <summary>
    /// Produces the portal CSV files in a fixed order: license check, then save and validate, then
    /// write. Each early exit leaves _csvFiles empty.
    /// </summary>
    private async Task ExportCsvAsync()
    {
        _isWorking = true;
        _csvFiles = Array.Empty<PortalCsvFile>();

        try
        {
            // With no license gate registered this stays null and nothing blocks. Otherwise any
            // non-null reason for the batch's tax year stops the export, shown as a warning.
            var whyBlocked = _license?.WhyBlocked(_batch!.TaxYear);
            if (whyBlocked is not null)
            {
                Show(whyBlocked, "alert-warning");
                return;
            }

            // Validation also saves pending edits and reloads the batch, so the writer below sees
            // stored data.
            var report = await ValidateInternalAsync();
            // Blocked on any error; for example, two errors show "2 error(s) have to be fixed",
            // and nothing is written.
            if (report is null || !report.CanTransmit)
            {
                Show(
                    $"{report?.ErrorCount ?? 0} error(s) have to be fixed before the file will " +
                    "be accepted. Nothing was written.",
                    "alert-danger");
                return;
            }

            // The issuer comes from the reloaded batch. The writer decides how many files result.
            _csvFiles = CsvWriter.Write(_batch!, _batch!.Issuer);
            Show(
                _csvFiles.Count == 1
                    ? "Your upload file is ready."
                    : $"Ready — split into {_csvFiles.Count} files for the portal's per-file limit.",
                "alert-success");
        }
        catch (Exception ex)
        {
            Show(ex.Message, "alert-danger");
        }
        finally
        {
            _isWorking = false;
        }
    }

    /// <summary>
    /// Sends one file to the browser as Base64 through downloadFile. The bytes come from the
    /// exported file object, so the download matches the export.
    /// </summary>
    private async Task DownloadCsvAsync(PortalCsvFile file)
        => await Js.InvokeVoidAsync(
            "downloadFile", file.FileName, "text/csv", Convert.ToBase64String(file.ToBytes()));

    /// <summary>Produces the A2A XML file for review without sending anything.</summary>
    private async Task PreviewXmlAsync()
    {
        // Does nothing without the transmission service, since the button is hidden in that case.
        if (_transmissionService is null) return;

        _isWorking = true;

        try
        {
            // Saved first so the preview reflects on-screen edits, because the service builds the
            // XML from the batch Id.
            await Db.SaveChangesAsync();
            var xml = await _transmissionService.BuildPreviewAsync(Id);
            // The XML is kept as text, and DownloadXmlAsync encodes this same string.
            _xmlPreview = xml.ToString();
        }
        catch (Exception ex)
        {
            Show(ex.Message, "alert-danger");
        }
        finally
        {
            _isWorking = false;
        }
    }

    private async Task DownloadXmlAsync()
    {
        if (_xmlPreview is null) return;

        // Takes the UTF-8 bytes of the exact text shown in the preview.
        var bytes = Encoding.UTF8.GetBytes(_xmlPreview);

        // The file name is the tax year, the form label and the first eight characters of the
        // batch Id. For example, an Id starting 3f2a9c1e ends the name in -3f2a9c1e.xml.
        await Js.InvokeVoidAsync(
            "downloadFile",
            $"{_batch?.TaxYear}-{FilingBatchService.FormLabel(_batch!.FormType)}-{Id.ToString()[..8]}.xml",
            "application/xml",
            Convert.ToBase64String(bytes));
    }

    /// <summary>
    /// Saves pending edits, then sends the batch through the transmission service.
    /// </summary>
    private async Task TransmitAsync()
    {
        if (_transmissionService is null) return;

        _isWorking = true;
        // The confirmation closes before the send starts, so its button cannot be pressed again
        // while the send runs.
        _showTransmitConfirm = false;

        try
        {
            await Db.SaveChangesAsync();
            // A Failed status is a reported outcome, not an exception; thrown errors are handled
            // by the catch blocks below.
            var transmission = await _transmissionService.TransmitAsync(Id);

            Show(
                transmission.Status == TransmissionStatus.Failed
                    ? "The transmission did not go through: " + transmission.ErrorMessage
                    : "Sent. The IRS acknowledges separately; this page updates when it does.",
                transmission.Status == TransmissionStatus.Failed ? "alert-danger" : "alert-success");

            // Reloads whether or not the status is Failed. A thrown exception skips the reload.
            await ReloadAsync();
        }
        catch (TransmissionBlockedException ex)
        {
            // A blocked transmission shows the service's message as it is. Any other exception is
            // prefixed with a note that sending went wrong.
            Show(ex.Message, "alert-danger");
        }
        catch (Exception ex)
        {
            Show("Something went wrong sending this batch: " + ex.Message, "alert-danger");
        }
        finally
        {
            _isWorking = false;
        }
    }

    /// <summary>
    /// Sets the alert text and its Bootstrap class together, and the next render shows them.
    /// </summary>
    private void Show(string message, string css)
    {
        _message = message;
        _messageCss = css;
    }
}
