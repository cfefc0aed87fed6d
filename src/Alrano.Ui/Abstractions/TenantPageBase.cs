using Alrano.Data;
using Alrano.Data.Services;
using Microsoft.AspNetCore.Components;

namespace Alrano.Ui.Abstractions;

/// <summary>
/// The base of every page that works on one organization's data. It hands the page the
/// request's database context — the same instance the services are given, so an entity a
/// service loaded can be edited on the page and saved here — and runs the page's
/// <see cref="LoadAsync"/>, showing what it threw rather than breaking the circuit.
/// </summary>
public abstract class TenantPageBase : ComponentBase
{
    [Inject] protected AppDbContext Db { get; set; } = default!;
    [Inject] protected IAuditLog Audit { get; set; } = default!;
    [Inject] protected NavigationManager Navigation { get; set; } = default!;
    [Inject] protected IAppContext App { get; set; } = default!;
    /// <summary>
    /// Private: pages reach the tenant only through OrganizationId, which throws when no
    /// organization is set.
    /// </summary>
    [Inject] private ITenantAccessor Tenant { get; set; } = default!;

    /// <summary>The organization whose data this page shows.</summary>
    protected Guid OrganizationId =>
        Tenant.OrganizationId ?? throw new InvalidOperationException("No organization is set for this session.");

    /// <summary>True until the first load has finished, whether it worked or not.</summary>
    protected bool IsLoading { get; private set; } = true;

    /// <summary>The message of what the last load threw, or null.</summary>
    protected string? LoadError { get; private set; }

    /// <summary>Reads what the page shows. Whatever it throws becomes <see cref="LoadError"/>.</summary>
    protected abstract Task LoadAsync();

    /// <summary>
    /// A page starts from what the database holds: what an earlier page changed and did not save
    /// (cancelled, or refused) is dropped here, before the page and its services read anything.
    /// </summary>
    protected override Task OnParametersSetAsync()
    {
        // The scoped context lives as long as the circuit, not a single page. Clearing it here
        // stops an entity one page left edited and unsaved from being saved by the next page.
        Db.ChangeTracker.Clear();
        return ReloadAsync();
    }

    /// <summary>Runs <see cref="LoadAsync"/> again, after the page changed something.</summary>
    protected async Task ReloadAsync()
    {
        // Cleared first, so a reload that succeeds removes the earlier error.
        LoadError = null;
        try
        {
            await LoadAsync();
        }
        catch (Exception ex)
        {
            // Only the message is kept for the page to show. The exception does not reach the
            // renderer, so the circuit stays up.
            LoadError = ex.Message;
        }
        finally
        {
            // Set false on failure too, so a failed first load shows its error instead of a
            // loading state.
            IsLoading = false;
        }
    }
}
