using System.Linq.Expressions;
using Alrano.Core.Domain;
using Alrano.Core.Validation;
using Alrano.Ui.Abstractions;
using Alrano.Ui.Shared;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.EntityFrameworkCore;

namespace Alrano.Ui.Pages;

/// <summary>
/// Adding a vendor and editing one. A vendor table on its own is useless — there must be a way to
/// put a name and a TIN into it without going around the application.
///
/// <para>The place a vendor record goes wrong is the TIN and the name going in together: a valid
/// TIN next to the wrong name is exactly the mismatch the IRS matches on, and it files anyway. So
/// this page checks both when the record is saved, rather than leaving it to be caught later.</para>
/// </summary>
[Authorize]
[Route("/vendors/new")]
[Route("/vendors/{Id:guid}")]
public partial class VendorEdit : TenantPageBase
{
    private Vendor _vendor = new();
    private string _tinDisplay = string.Empty;
    private string? _saveError;
    private List<ValidationIssue> _issues = new();
    private bool _isSaving;

    /// <summary>Form records referencing this vendor, in any tax year.</summary>
    private int _formRecordCount;

    [Parameter] public Guid? Id { get; set; }

    private bool IsNew => !Id.HasValue;

    /// <summary>
    /// Whether the US-only state and ZIP fields apply. A vendor outside the US keeps a province
    /// and postal code instead.
    /// </summary>
    private bool IsDomestic =>
        string.IsNullOrWhiteSpace(_vendor.CountryCode) ||
        _vendor.CountryCode.Equals("US", StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// The TIN is shown with its dashes — 123-45-6789, 12-3456789 — which is how it is read out and
    /// how it is written on a form. The stored value is the bare digits, so this keeps the two apart.
    /// </summary>
    private string TinInput
    {
        get => _tinDisplay;
        set
        {
            _tinDisplay = value;
            // Every edit normalizes into _vendor.Tin, while the field keeps what was typed, dashes
            // included.
            _vendor.Tin = TinValidator.Normalize(value);
        }
    }

    protected override async Task LoadAsync()
    {
        if (Id is { } id)
        {
            _vendor = await Db.Vendors.FirstOrDefaultAsync(v => v.Id == id)
                ?? throw new InvalidOperationException("That vendor was not found.");

            // On load the display is built from the stored digits, so the field shows the dashed
            // form.
            _tinDisplay = TinValidator.Format(_vendor.Tin, _vendor.TinType);

            _formRecordCount = await Db.FormRecords.CountAsync(r => r.VendorId == id);

            // Every open of an existing vendor writes a view to the audit log, even with no edit.
            await Audit.RecordAsync(AuditAction.Viewed, nameof(Vendor), id);

            Validate();
        }
        else
        {
            _vendor = new Vendor { OrganizationId = OrganizationId, CountryCode = "US" };
        }
    }

    /// <summary>
    /// Runs the TIN checks plus the name check, and warns when no W-9 is on file.
    /// </summary>
    private void Validate()
    {
        // Re-normalized from what is on screen, so the checked TIN is always the one the field
        // shows.
        _vendor.Tin = TinValidator.Normalize(_tinDisplay);

        var issues = TinValidator.Validate(_vendor.Tin, _vendor.TinType, nameof(Vendor.Tin)).ToList();

        if (string.IsNullOrWhiteSpace(_vendor.Name))
        {
            issues.Add(ValidationIssue.Error(
                "NAME_MISSING",
                nameof(Vendor.Name),
                "A recipient name is required."));
        }

        // No W-9 on file is not a missing form yet, but it is the first thing an examiner will ask
        // for, and chasing it later costs more than a reminder now. An exempt payee gets the same
        // warning.
        if (!_vendor.HasW9OnFile && _vendor.TinType != TinType.Unknown)
        {
            issues.Add(ValidationIssue.Warning(
                "NO_W9",
                nameof(Vendor.HasW9OnFile),
                "No Form W-9 is on file. Without one you have nothing backing the name and TIN on " +
                "the return, and backup withholding may be required."));
        }

        _issues = issues;
    }

    private async Task SaveAsync()
    {
        _isSaving = true;
        _saveError = null;
        try
        {
            Validate();

            // Only errors block saving; warnings such as NO_W9 let the record save.
            if (_issues.Any(i => i.Severity == ValidationSeverity.Error))
            {
                _isSaving = false;
                return;
            }

            if (IsNew)
            {
                _vendor.OrganizationId = OrganizationId;
                Db.Vendors.Add(_vendor);
            }
            else
            {
                // UpdatedUtc is stamped only on edits, never when a vendor is first added.
                _vendor.UpdatedUtc = DateTimeOffset.UtcNow;
            }

            await Db.SaveChangesAsync();

            Navigation.NavigateTo("vendors");
        }
        catch (Exception ex)
        {
            _saveError = ex.Message;
        }
        finally
        {
            _isSaving = false;
        }
    }

    private async Task DeleteAsync()
    {
        Db.Vendors.Remove(_vendor);
        await Db.SaveChangesAsync();

        Navigation.NavigateTo("vendors");
    }
}
