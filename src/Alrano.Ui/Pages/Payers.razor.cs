/*
 * Shows a table of payers (issuers) with each one's tax ID, location, contact email and number of
 * filing batches, plus a link to add a new payer. LoadAsync runs two database queries: one gets
 * the payers sorted by name, and one counts batches per payer. It stores both in fields that
 * BuildRenderTree reads. The render uses IsLoading and LoadError from the base page to choose
 * between a loading notice, an error alert, an empty-state message and the table.
 */
using Alrano.Ui.Abstractions;
using Alrano.Core.Domain;
using Alrano.Core.Validation;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.EntityFrameworkCore;

namespace Alrano.Ui.Pages;

[Authorize]
[Route("/payers")]
public class Payers : TenantPageBase
{
    /// <summary>
    /// Payers in name order, replaced as a whole by each LoadAsync call.
    /// </summary>
    List<Issuer> _issuers = new();
    /// <summary>
    /// Batch counts keyed by issuer Id; only payers with at least one batch have an entry.
    /// </summary>
    Dictionary<Guid, int> _batchCounts = new();

    /// <summary>
    /// Sequence numbers are fixed literals, so the diff can match frames between renders. Changing
    /// the order of these calls means renumbering them.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(2, "Payers")));
        builder.CloseComponent();
        builder.AddMarkupContent(3, "\n\n");
        builder.AddMarkupContent(4,
            "<div class=\"d-flex justify-content-between align-items-center mb-3\"><div><h1 class=\"mb-1\">Payers</h1>\n" +
            "        <p class=\"text-secondary mb-0\">\n" +
            "            The business whose name and EIN go on the forms. Add one for each EIN you file under.\n" +
            "        </p></div>\n" +
            "    <a class=\"btn btn-primary\" href=\"payers/new\">Add a payer</a></div>");

        // The heading and the Add button are emitted before these checks, so they show in every
        // state. Loading is checked before errors, and errors before the empty list.
        if (IsLoading)
        {
            builder.AddMarkupContent(5, "<p class=\"text-secondary\">Loading…</p>");
            return;
        }

        if (LoadError is not null)
        {
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "alert alert-danger");
            builder.AddContent(8, LoadError);
            builder.CloseElement();
            return;
        }

        if (_issuers.Count == 0)
        {
            builder.AddMarkupContent(9, "<div class=\"alert alert-info\">No payers yet. Add one to start filing.</div>");
            return;
        }

        builder.OpenElement(10, "table");
        builder.AddAttribute(11, "class", "table align-middle");
        builder.AddMarkupContent(12,
            "<thead><tr><th>Name</th>\n" +
            "                <th>EIN</th>\n" +
            "                <th>Location</th>\n" +
            "                <th>Contact</th>\n" +
            "                <th class=\"text-end\">Batches</th>\n" +
            "                <th></th></tr></thead>\n        ");
        builder.OpenElement(13, "tbody");
        // Each row reuses the same sequence numbers and sets no key, so rows are matched by
        // position when the list changes.
        foreach (var issuer in _issuers)
        {
            builder.OpenElement(14, "tr");

            builder.OpenElement(15, "td");
            builder.OpenElement(16, "a");
            builder.AddAttribute(17, "href", "payers/" + issuer.Id);
            builder.AddContent(18, issuer.Name);
            builder.CloseElement();
            // A payer can get both the Inactive and Transfer agent badges after its name.
            if (!issuer.IsActive)
            {
                builder.AddMarkupContent(19, "<span class=\"badge text-bg-secondary ms-2\">Inactive</span>");
            }
            if (issuer.IsTransferAgent)
            {
                builder.AddMarkupContent(20, "<span class=\"badge text-bg-info ms-2\">Transfer agent</span>");
            }
            builder.CloseElement();
            builder.AddMarkupContent(21, "\n                    ");

            builder.OpenElement(22, "td");
            builder.OpenElement(23, "code");
            // The raw Tin is shown through TinValidator.Format, which is given the payer's TinType
            // as well.
            builder.AddContent(24, TinValidator.Format(issuer.Tin, issuer.TinType));
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(25, "\n                    ");

            builder.OpenElement(26, "td");
            builder.AddContent(27, issuer.City);
            // The comma is added only when State has text: City "Austin" with State "TX" gives
            // "Austin, TX", and with an empty State gives just "Austin".
            builder.AddContent(28, string.IsNullOrEmpty(issuer.State) ? "" : ", " + issuer.State);
            builder.CloseElement();
            builder.AddMarkupContent(29, "\n                    ");

            builder.OpenElement(30, "td");
            builder.AddAttribute(31, "class", "small");
            // An email that is only whitespace counts as missing and shows the red warning.
            if (string.IsNullOrWhiteSpace(issuer.ContactEmail))
            {
                builder.AddMarkupContent(32, "<span class=\"text-danger\">No contact email</span>");
            }
            else
            {
                builder.AddContent(33, issuer.ContactEmail);
            }
            builder.CloseElement();
            builder.AddMarkupContent(34, "\n                    ");

            builder.OpenElement(35, "td");
            builder.AddAttribute(36, "class", "text-end");
            // A payer with no batches has no dictionary entry, so GetValueOrDefault shows 0.
            builder.AddContent(37, _batchCounts.GetValueOrDefault(issuer.Id));
            builder.CloseElement();
            builder.AddMarkupContent(38, "\n                    ");

            builder.OpenElement(39, "td");
            builder.AddAttribute(40, "class", "text-end");
            builder.OpenElement(41, "a");
            builder.AddAttribute(42, "class", "btn btn-sm btn-outline-secondary");
            builder.AddAttribute(43, "href", "payers/" + issuer.Id);
            builder.AddContent(44, "Edit");
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();
    }

    protected override async Task LoadAsync()
    {
        _issuers = await Db.Issuers.OrderBy(i => i.Name).ToListAsync();
        // The grouping and counting are written as one query and materialised into a dictionary,
        // so per-payer counts are not fetched row by row.
        _batchCounts = await Db.FilingBatches
            .GroupBy(b => b.IssuerId)
            .Select(g => new { g.Key, Count = g.Count() })
            .ToDictionaryAsync(x => x.Key, x => x.Count);
    }
}
