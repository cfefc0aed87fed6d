/*
 * Dashboard for signed-in users at the root route. LoadAsync, which overrides a hook on
 * TenantPageBase, fills private counters and batch lists from Db using EF Core. BuildRenderTree
 * then draws the page from those fields. Rendering first shows the title and intro. It then stops
 * early with a loading note while IsLoading is set, or with an error box when LoadError is
 * non-null. Otherwise it shows at most one first-run prompt, four summary cards, a recent-batches
 * table, fixed help text, and an UpcomingDeadlines panel fed with open batches. Until LoadAsync
 * assigns them, the fields keep their zero or empty defaults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Authorization;
using Microsoft.EntityFrameworkCore;
using Alrano.Core.Domain;
using Alrano.Core.Validation;
using Alrano.Data.Services;
using Alrano.Core.Forms;
namespace Alrano.Desktop.Components.Pages
{
/// <summary>
/// Only authenticated users can reach the page. The "/" route makes it the target of the menu's
/// empty Home href.
/// </summary>
[Authorize]
[Route("/")]
public class Home : Alrano.Ui.Abstractions.TenantPageBase
{
/// <inheritdoc />
protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
	{
		__builder.OpenComponent<global::Microsoft.AspNetCore.Components.Web.PageTitle>(0);
		__builder.AddAttribute(1, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
			__builder2.AddContent(2, "1099-Help");
		}
		));
		__builder.CloseComponent();
		__builder.AddMarkupContent(3, "\n\n");
		__builder.AddMarkupContent(4, "<h1>1099-Help</h1>\n");
		__builder.AddMarkupContent(5, "<p class=\"text-secondary\">\n    Prepare your returns here, then upload the file to the IRIS\n    Taxpayer Portal under your own TCC.\n</p>");
// Returning from BuildRenderTree ends the tree at this point, so only the title, heading, intro
// and this note are drawn while loading.
if (IsLoading)
{
		__builder.AddMarkupContent(6, "<p class=\"text-secondary\">Loading…</p>");
    return;
}
else if (LoadError is not null)
{
		// The error text is added with AddContent, so it is shown as encoded text rather than
		// parsed as markup.
		__builder.OpenElement(7, "div");
		__builder.AddAttribute(8, "class", "alert alert-danger");
		__builder.AddContent(9, LoadError);
		__builder.CloseElement();
    return;
}
// --- First-run guidance: the two steps the user MUST do before anything works.
// Shown only until they're done, and only next to the work they block.
if (_issuerCount == 0)
{
		// Only active issuers are counted, so deactivating the last business brings this prompt
		// back even though a record still exists.
		__builder.AddMarkupContent(10, "<div class=\"alert alert-info\"><h2 class=\"h5 alert-heading\">Start with your business details</h2>\n            <p class=\"mb-2\">\n                These go on every form as the payer — the name and EIN the IRS has on file\n                for you. You only enter them once.\n            </p>\n            <a class=\"btn btn-primary btn-sm\" href=\"payers/new\">Add your business</a></div>");
}
else if (_vendorCount == 0)
{
		// Reached only when at least one active issuer exists. For example, 1 issuer and 0 active
		// vendors shows this prompt, while 0 issuers shows only the business prompt above.
		__builder.AddMarkupContent(11, "<div class=\"alert alert-info\"><h2 class=\"h5 alert-heading\">Now add the people you paid</h2>\n            <p class=\"mb-2\">\n                Upload a list from your accounting system, or enter them one at a time.\n            </p>\n            <a class=\"btn btn-primary btn-sm me-2\" href=\"upload\">Upload a list</a>\n            <a class=\"btn btn-outline-primary btn-sm\" href=\"vendors/new\">Add one vendor</a></div>");
}
		// Bootstrap grid classes place the four cards two per row on small screens and four across
		// on large ones.
		__builder.OpenElement(12, "div");
		__builder.AddAttribute(13, "class", "row g-3 mb-4");
		__builder.OpenElement(14, "div");
		__builder.AddAttribute(15, "class", "col-6 col-lg-3");
		__builder.OpenElement(16, "div");
		__builder.AddAttribute(17, "class", "card h-100");
		__builder.OpenElement(18, "div");
		__builder.AddAttribute(19, "class", "card-body");
		__builder.AddMarkupContent(20, "<div class=\"text-secondary small\">Vendors</div>\n                ");
		__builder.OpenElement(21, "div");
		__builder.AddAttribute(22, "class", "fs-3");
		__builder.AddContent(23, _vendorCount);
		__builder.CloseElement();
		__builder.AddMarkupContent(24, "\n                ");
		__builder.AddMarkupContent(25, "<a class=\"small\" href=\"vendors\">View all</a>");
		__builder.CloseElement();
		__builder.CloseElement();
		__builder.CloseElement();
		__builder.AddMarkupContent(26, "\n        ");
		__builder.OpenElement(27, "div");
		__builder.AddAttribute(28, "class", "col-6 col-lg-3");
		__builder.OpenElement(29, "div");
		__builder.AddAttribute(30, "class", "card h-100");
		__builder.OpenElement(31, "div");
		__builder.AddAttribute(32, "class", "card-body");
		__builder.AddMarkupContent(33, "<div class=\"text-secondary small\">Missing a TIN or address</div>\n                ");
		__builder.OpenElement(34, "div");
		// A count of 3 yields "fs-3 text-warning". A count of 0 concatenates null and leaves just
		// "fs-3 " with a trailing space.
		__builder.AddAttribute(35, "class", "fs-3 " + (_vendorsNeedingAttention > 0 ? "text-warning" : null));
		__builder.AddContent(36, _vendorsNeedingAttention);
		__builder.CloseElement();
		__builder.AddMarkupContent(37, "\n                ");
		__builder.AddMarkupContent(38, "<a class=\"small\" href=\"vendors\">Review</a>");
		__builder.CloseElement();
		__builder.CloseElement();
		__builder.CloseElement();
		__builder.AddMarkupContent(39, "\n        ");
		__builder.OpenElement(40, "div");
		__builder.AddAttribute(41, "class", "col-6 col-lg-3");
		__builder.OpenElement(42, "div");
		__builder.AddAttribute(43, "class", "card h-100");
		__builder.OpenElement(44, "div");
		__builder.AddAttribute(45, "class", "card-body");
		__builder.AddMarkupContent(46, "<div class=\"text-secondary small\">Batches in progress</div>\n                ");
		__builder.OpenElement(47, "div");
		__builder.AddAttribute(48, "class", "fs-3");
		__builder.AddContent(49, _openBatchCount);
		__builder.CloseElement();
		__builder.AddMarkupContent(50, "\n                ");
		__builder.AddMarkupContent(51, "<a class=\"small\" href=\"filings\">View filings</a>");
		__builder.CloseElement();
		__builder.CloseElement();
		__builder.CloseElement();
		__builder.AddMarkupContent(52, "\n        ");
		__builder.OpenElement(53, "div");
		__builder.AddAttribute(54, "class", "col-6 col-lg-3");
		__builder.OpenElement(55, "div");
		__builder.AddAttribute(56, "class", "card h-100");
		__builder.OpenElement(57, "div");
		__builder.AddAttribute(58, "class", "card-body");
		__builder.AddMarkupContent(59, "<div class=\"text-secondary small\">Returns prepared</div>\n                ");
		__builder.OpenElement(60, "div");
		__builder.AddAttribute(61, "class", "fs-3");
		__builder.AddContent(62, _recordCount);
		__builder.CloseElement();
		__builder.CloseElement();
		__builder.CloseElement();
		__builder.CloseElement();
		__builder.CloseElement();
		__builder.OpenElement(63, "div");
		__builder.AddAttribute(64, "class", "row g-4");
		__builder.OpenElement(65, "div");
		__builder.AddAttribute(66, "class", "col-lg-7");
		__builder.AddMarkupContent(67, "<h2 class=\"h5\">Recent batches</h2>");
            // An empty list, which is also the default before loading, shows a one-line message
            // instead of an empty table.
            if (_recentBatches.Count == 0)
            {
		__builder.AddMarkupContent(68, "<p class=\"text-secondary\">Nothing prepared yet.</p>");
            }
            else
            {
		__builder.OpenElement(69, "table");
		__builder.AddAttribute(70, "class", "table table-sm align-middle");
		__builder.AddMarkupContent(71, "<thead><tr><th>Batch</th>\n                            <th>Form</th>\n                            <th>Year</th>\n                            <th class=\"text-end\">Returns</th>\n                            <th class=\"text-end\">Reported</th></tr></thead>\n                    ");
		__builder.OpenElement(72, "tbody");
                         foreach (var b in _recentBatches)
                        {
		__builder.OpenElement(73, "tr");
		__builder.OpenElement(74, "td");
		__builder.OpenElement(75, "a");
		// Each batch name links to its detail route, built from the batch Id, for example
		// "filings/42".
		__builder.AddAttribute(76, "href", "filings/" + b.Id.ToString());
		__builder.AddContent(77, b.Name);
		__builder.CloseElement();
		__builder.CloseElement();
		__builder.AddMarkupContent(78, "\n                                ");
		__builder.OpenElement(79, "td");
		// FormLabel is a static helper that turns the batch's FormType into the text shown in this
		// column.
		__builder.AddContent(80, FilingBatchService.FormLabel(b.FormType));
		__builder.CloseElement();
		__builder.AddMarkupContent(81, "\n                                ");
		__builder.OpenElement(82, "td");
		__builder.AddContent(83, b.TaxYear);
		__builder.CloseElement();
		__builder.AddMarkupContent(84, "\n                                ");
		__builder.OpenElement(85, "td");
		__builder.AddAttribute(86, "class", "text-end");
		// This relies on LoadAsync's Include having loaded the Records collection for each batch.
		// Without it, the counts and totals here would not reflect the stored records.
		__builder.AddContent(87, b.Records.Count);
		__builder.CloseElement();
		__builder.AddMarkupContent(88, "\n                                ");
		__builder.OpenElement(89, "td");
		__builder.AddAttribute(90, "class", "text-end");
		// Sums TotalAmount over the batch's records and formats it as currency with no decimals in
		// the current culture. For example, 1234.56 becomes "$1,235" under en-US, and a batch with
		// no records shows the zero amount.
		__builder.AddContent(91, b.Records.Sum(r => r.TotalAmount).ToString("C0"));
		__builder.CloseElement();
		__builder.CloseElement();
                        }
		__builder.CloseElement();
		__builder.CloseElement();
            }
		__builder.CloseElement();
		__builder.AddMarkupContent(92, "\n\n        ");
		__builder.OpenElement(93, "div");
		__builder.AddAttribute(94, "class", "col-lg-5");
		__builder.AddMarkupContent(95, @"<div class=""card""><div class=""card-body""><h2 class=""h6"">How filing works here</h2>
                    <ol class=""small ps-3 mb-0""><li class=""mb-2"">Enter your business once, as the payer.</li>
                        <li class=""mb-2"">Add the people and businesses you paid.</li>
                        <li class=""mb-2"">Build a batch for the tax year and enter the amounts.</li>
                        <li class=""mb-2"">
                            Check for errors. Anything the IRS would reject is caught here rather
                            than on the portal's upload screen.
                        </li>
                        <li>
                            Create the upload file and submit it on the IRIS portal with your own
                            TCC. Nothing is sent to the IRS from this computer.
                        </li></ol></div></div>

            ");
		__builder.OpenElement(96, "div");
		__builder.AddAttribute(97, "class", "card mt-3");
		__builder.OpenElement(98, "div");
		__builder.AddAttribute(99, "class", "card-body");
		// The deadline panel gets the draft and ready-to-file batches along with the year fixed
		// when the page was created.
		__builder.OpenComponent<global::Alrano.Ui.Shared.UpcomingDeadlines>(100);
		__builder.AddComponentParameter(101, "Batches", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.Generic.IReadOnlyList<Alrano.Core.Domain.FilingBatch>>(_dueSoon));
		__builder.AddComponentParameter(102, "TaxYear", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(_deadlineYear));
		__builder.CloseComponent();
		__builder.CloseElement();
		__builder.CloseElement();
		__builder.CloseElement();
		__builder.CloseElement();
	}
 
    /// <summary>
    /// Counts only active vendors, and it is taken from the list loaded in LoadAsync rather than
    /// from a separate query.
    /// </summary>
    private int _vendorCount;
    /// <summary>
    /// Counts active issuers, and zero triggers the first-run business prompt.
    /// </summary>
    private int _issuerCount;
    /// <summary>
    /// Counts batches in Draft or ReadyToFile status. Batches in any other status are left out.
    /// </summary>
    private int _openBatchCount;
    /// <summary>
    /// Counts every form record, with no filter on batch status.
    /// </summary>
    private int _recordCount;
    /// <summary>
    /// Counts active, non-exempt vendors with a TIN error or a blank first address line or city.
    /// </summary>
    private int _vendorsNeedingAttention;
    private List<FilingBatch> _dueSoon = new();
    /// <summary>
    /// Set once when the component is constructed, and LoadAsync never refreshes it.
    /// </summary>
    private readonly int _deadlineYear = TaxYears.Default();
    /// <summary>
    /// Holds at most eight batches, newest first, across all statuses.
    /// </summary>
    private List<FilingBatch> _recentBatches = new();

    /// <summary>
    /// The queries run one at a time with await. An EF Core DbContext does not support concurrent
    /// operations, so running them in parallel on the same Db would fail.
    /// </summary>
    protected override async Task LoadAsync()
    {
        _issuerCount = await Db.Issuers.CountAsync(i => i.IsActive);
        _recordCount = await Db.FormRecords.CountAsync();
        _openBatchCount = await Db.FilingBatches.CountAsync(b =>
            b.Status == BatchStatus.Draft || b.Status == BatchStatus.ReadyToFile);

        // Active vendors are loaded into memory because the attention check calls TinValidator,
        // which cannot be translated to SQL. The list size also gives the vendor count without a
        // second query.
        var vendors = await Db.Vendors.Where(v => v.IsActive).ToListAsync();
        _vendorCount = vendors.Count;
        // A vendor is flagged when it is not exempt and either its TIN has any Error-severity
        // issue, or AddressLine1 or City is null or whitespace. Warnings alone don't count. For
        // example, a valid TIN with an empty City is flagged, while an exempt vendor with no TIN
        // is not.
        _vendorsNeedingAttention = vendors.Count(v => !v.IsExemptFromReporting &&
            (TinValidator.Validate(v.Tin, v.TinType).Any(i => i.Severity == ValidationSeverity.Error)
             || string.IsNullOrWhiteSpace(v.AddressLine1)
             || string.IsNullOrWhiteSpace(v.City)));

        // Include loads each batch's records so the table can count and sum them. The batches are
        // ordered by CreatedUtc descending, and Take(8) limits the table to eight rows.
        _recentBatches = await Db.FilingBatches.Include(b => b.Records)
            .OrderByDescending(b => b.CreatedUtc).Take(8).ToListAsync();

        // Deadlines apply to finished-but-unsubmitted work.
        _dueSoon = await Db.FilingBatches
            .Where(b => b.Status == BatchStatus.Draft
                     || b.Status == BatchStatus.ReadyToFile)
            .ToListAsync();
    }
}
}
