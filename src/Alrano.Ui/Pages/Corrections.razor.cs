/*
 * Lets a user pick correctable records from a filing batch and create a correction of a chosen
 * type. LoadAsync reads the batch and its candidates for Id, and the checkbox handlers keep
 * _selected in step. CreateAsync sends the selected ids and type to CorrectionService, then opens
 * the new filing or shows why the correction was blocked.
 */
#pragma warning disable ASP0006
using Alrano.Core.Domain;
using Alrano.Core.Validation;
using Alrano.Data.Services;
using Alrano.Ui.Abstractions;
using Alrano.Ui.Shared;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;

namespace Alrano.Ui.Pages;

[Authorize]
public partial class Corrections : TenantPageBase
{
    [Parameter] public Guid Id { get; set; }

    [Inject] private NavigationManager Navigation { get; set; } = null!;
    [Inject] private CorrectionService CorrectionService { get; set; } = null!;
    [Inject] private FilingBatchService BatchService { get; set; } = null!;

    private FilingBatch? _batch;
    private IReadOnlyList<CorrectableRecord> _candidates = Array.Empty<CorrectableRecord>();
    /// <summary>
    /// Holds record ids, so checking the same record twice keeps a single entry.
    /// </summary>
    private readonly HashSet<Guid> _selected = new();

    private CorrectionType _correctionType = CorrectionType.CorrectedType1;

    private bool _isWorking;
    private string? _message;
    private string _messageClass = "alert-info";

    /// <summary>
    /// False on an empty candidate list, so the header checkbox starts unchecked when there is
    /// nothing to select.
    /// </summary>
    private bool AllSelected => _candidates.Count > 0 && _selected.Count == _candidates.Count;

    protected override async Task LoadAsync()
    {
        _batch = await BatchService.LoadFullAsync(Id);
        _candidates = await CorrectionService.CorrectableAsync(Id);
    }

    private void Select(Guid recordId, ChangeEventArgs e)
    {
        // Only a boxed true counts as checked, and null or any other value removes the id.
        if (e.Value is true) _selected.Add(recordId);
        else _selected.Remove(recordId);
    }

    private void ToggleAll(ChangeEventArgs e)
    {
        // Clearing first means checking the header box replaces the selection with every
        // candidate, and unchecking it leaves nothing selected.
        _selected.Clear();
        if (e.Value is true)
            foreach (var candidate in _candidates) _selected.Add(candidate.Record.Id);
    }

    private async Task CreateAsync()
    {
        _isWorking = true;
        _message = null;

        try
        {
            // The selection is sent even when it is empty, so the service decides whether that is
            // allowed.
            var correction = await CorrectionService.CreateAsync(Id, _selected.ToArray(), _correctionType);
            Navigation.NavigateTo($"filings/{correction.Id}");
        }
        catch (CorrectionBlockedException ex)
        {
            _message = ex.Message;
            _messageClass = "alert-danger";
        }
        finally
        {
            // Runs on success, on a blocked correction and on any other exception, so the working
            // flag never stays set.
            _isWorking = false;
        }
    }
}
#pragma warning restore ASP0006
