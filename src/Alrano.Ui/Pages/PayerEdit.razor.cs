/*
 * Edits one payer for the current workspace, keeping a hyphenated TIN for display while storing
 * its normalised form. LoadAsync fetches the existing issuer or seeds a new EIN payer. Edits flow
 * through TinInput. SaveAsync re-normalises, validates, adds new records, saves and navigates
 * back, turning failures into a message.
 */
using Alrano.Core.Domain;
using Alrano.Core.Validation;
using Alrano.Ui.Abstractions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.EntityFrameworkCore;

namespace Alrano.Ui.Pages;

[Authorize]
[Route("/payers/new")]
[Route("/payers/{Id:guid}")]
public partial class PayerEdit : TenantPageBase
{
    /// <summary>
    /// Starts as an empty instance so the page has an object before LoadAsync replaces it.
    /// </summary>
    private Issuer _issuer = new();
    private string? _saveError;
    private string _tinDisplay = string.Empty;
    private List<ValidationIssue> _issues = [];
    private bool _isSaving;

    [Parameter]
    public Guid? Id { get; set; }

    /// <summary>
    /// What the keyboard is currently typing, which carries the hyphen. It
    /// goes through the normaliser, because a pasted EIN and a typed one
    /// have to land on the same bytes.
    /// </summary>
    private string TinInput
    {
        get => _tinDisplay;
        set
        {
            _tinDisplay = value;
            _issuer.Tin = TinValidator.Normalize(value);
        }
    }

    private bool IsNew => Id is null;

    protected override async Task LoadAsync()
    {
        if (Id is Guid id)
        {
            _issuer = await Db.Issuers.FirstOrDefaultAsync(i => i.Id == id)
                ?? throw new InvalidOperationException("That payer was not found.");
            // The display text is rebuilt from the stored digits and TIN type, so the input shows
            // the formatted form.
            _tinDisplay = TinValidator.Format(_issuer.Tin, _issuer.TinType);
            // Validating on load shows issues on an existing record before any edit.
            Validate();
        }
        else
        {
            _issuer = new Issuer
            {
                OrganizationId = OrganizationId,
                TinType = TinType.Ein
            };
        }
    }

    private void Validate()
    {
        _issues = [.. TinValidator.Validate(_issuer.Tin, _issuer.TinType, nameof(Issuer.Tin), false)];
    }

    private async Task SaveAsync()
    {
        _isSaving = true;
        _saveError = null;

        try
        {
            // Normalising again from the display text makes the saved value follow what was last
            // shown.
            _issuer.Tin = TinValidator.Normalize(_tinDisplay);
            Validate();

            // Only errors block saving; issues of any other severity still let the save go
            // through.
            if (_issues.Any(i => i.Severity == ValidationSeverity.Error))
            {
                _isSaving = false;
                return;
            }

            if (IsNew)
            {
                // Existing records keep the organisation they were loaded with.
                _issuer.OrganizationId = OrganizationId;
                Db.Issuers.Add(_issuer);
            }

            await Db.SaveChangesAsync();
            Navigation.NavigateTo("payers");
        }
        catch (DbUpdateException)
        {
            // Every database update failure is reported with this duplicate-EIN message.
            _saveError = "Another payer in this workspace already uses that EIN.";
        }
        catch (Exception ex)
        {
            _saveError = ex.Message;
        }
        finally
        {
            // The busy flag is cleared on every path, including failures.
            _isSaving = false;
        }
    }
}
