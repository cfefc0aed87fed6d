/*
 * Renders the vendor listing page for the current tenant. LoadAsync pulls active vendors ordered
 * by name, records an audit entry with the count, and then ApplyFilter derives the visible list.
 * The search box and the filter dropdown each update their own field and rerun ApplyFilter over
 * the full loaded list, so _filtered is always rebuilt from _all rather than narrowed further.
 * BuildRenderTree shows a loading, error, empty or table state, caps the table at 500 rows, and
 * uses ProblemsFor to choose each row's status badge. ProblemsFor combines TIN validation errors
 * with address checks, and applies the state and ZIP rules only to US vendors.
 */
using Alrano.Core.Domain;
using Alrano.Core.Validation;
using Alrano.Ui.Abstractions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.EntityFrameworkCore;

namespace Alrano.Ui.Pages
{
    /// <summary>
    /// Only authenticated users reach this page, which answers the /vendors route.
    /// </summary>
    [Authorize]
    [Route("/vendors")]
    public class Vendors : TenantPageBase
    {
        /// <summary>
        /// Each builder call takes a sequence number fixed by its position, so every row in the
        /// loop reuses 55 to 94. Blazor's diff matches elements by these numbers, so they must stay
        /// constant and never depend on data.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder) {
            __builder.OpenComponent<Microsoft.AspNetCore.Components.Web.PageTitle>(0);
            __builder.AddAttribute(1, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) => {
                __builder2.AddContent(2, "Vendors");
            }));
            __builder.CloseComponent();
            __builder.AddMarkupContent(3, "\n\n");
            __builder.AddMarkupContent(4, "<div class=\"d-flex justify-content-between align-items-center mb-3\"><div><h1 class=\"mb-1\">Vendors</h1>\n        <p class=\"text-secondary mb-0\">\n            Everyone you might file a 1099 for. The list carries over year to year.\n        </p></div>\n    <div class=\"d-flex gap-2\"><a class=\"btn btn-outline-primary\" href=\"upload\">Upload a file</a>\n        <a class=\"btn btn-primary\" href=\"vendors/new\">Add a vendor</a></div></div>\n\n");
            __builder.OpenElement(5, "div");
            __builder.AddAttribute(6, "class", "row g-2 mb-3");
            __builder.AddAttribute(7, "style", "max-width: 48rem;");
            __builder.OpenElement(8, "div");
            __builder.AddAttribute(9, "class", "col-md-7");
            __builder.OpenElement(10, "input");
            __builder.AddAttribute(11, "class", "form-control");
            __builder.AddAttribute(12, "placeholder", "Search by name, TIN, or vendor ID");
            // The value comes from _search and oninput writes back to it, so the list refilters on
            // every keystroke rather than when the box loses focus.
            __builder.AddAttribute(13, "value", _search);
            __builder.AddAttribute<ChangeEventArgs>(14, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, OnSearchChanged));
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(15, "\n    ");
            __builder.OpenElement(16, "div");
            __builder.AddAttribute(17, "class", "col-md-5");
            __builder.OpenElement(18, "select");
            __builder.AddAttribute(19, "class", "form-select");
            __builder.AddAttribute(20, "value", _filter);
            // The option values are the keys matched by the switch in ApplyFilter. A value missing
            // there falls through to showing everything.
            __builder.AddAttribute<ChangeEventArgs>(21, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, OnFilterChanged));
            __builder.OpenElement(22, "option");
            __builder.AddAttribute(23, "value", "all");
            __builder.AddContent(24, "All vendors");
            __builder.CloseElement();
            __builder.AddMarkupContent(25, "\n            ");
            __builder.OpenElement(26, "option");
            __builder.AddAttribute(27, "value", "problems");
            __builder.AddContent(28, "Needs attention");
            __builder.CloseElement();
            __builder.AddMarkupContent(29, "\n            ");
            __builder.OpenElement(30, "option");
            __builder.AddAttribute(31, "value", "now9");
            __builder.AddContent(32, "Missing or invalid TIN");
            __builder.CloseElement();
            __builder.AddMarkupContent(33, "\n            ");
            __builder.OpenElement(34, "option");
            __builder.AddAttribute(35, "value", "exempt");
            __builder.AddContent(36, "Marked exempt");
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            // Loading is checked before the error, and the error before the empty message, so a
            // failed load never shows the "no vendors" text.
            if (IsLoading) {
                __builder.AddMarkupContent(37, "<p class=\"text-secondary\">Loading…</p>");
            }
            else if (LoadError is not null) {
                __builder.OpenElement(38, "div");
                __builder.AddAttribute(39, "class", "alert alert-danger");
                __builder.AddContent(40, LoadError);
                __builder.CloseElement();
            }
            else if (_filtered.Count == 0) {
                __builder.OpenElement(41, "div");
                __builder.AddAttribute(42, "class", "alert alert-info");
                // An empty _all means nothing was loaded, which gets the upload hint. Any other
                // empty result, including one caused only by the dropdown, gets the search
                // wording.
                __builder.AddContent(43, _all.Count == 0 ? "No vendors yet. Upload a file or add one by hand." : "No vendors match that search.");
                __builder.CloseElement();
            }
            else {
                __builder.OpenElement(44, "p");
                __builder.AddAttribute(45, "class", "text-secondary small");
                __builder.AddMarkupContent(46, "\n        Showing ");
                // These counts cover the whole filtered list and all loaded vendors, not the
                // rendered rows. For example, 730 matches out of 900 shows "Showing 730 of 900"
                // while only 500 rows appear.
                __builder.AddContent(47, _filtered.Count);
                __builder.AddContent(48, " of ");
                __builder.AddContent(49, _all.Count);
                __builder.AddMarkupContent(50, " vendors.\n    ");
                __builder.CloseElement();
                __builder.OpenElement(51, "table");
                __builder.AddAttribute(52, "class", "table table-sm align-middle");
                __builder.AddMarkupContent(53, "<thead><tr><th>Name</th>\n                <th>TIN</th>\n                <th>Type</th>\n                <th>Location</th>\n                <th>Vendor ID</th>\n                <th>Status</th>\n                <th></th></tr></thead>\n        ");
                __builder.OpenElement(54, "tbody");
                // Rendering stops at 500 rows. ProblemsFor runs once per rendered row, and its
                // result is reused for the badge.
                foreach (var vendor in _filtered.Take(500)) {
                    var problems = ProblemsFor(vendor);
                    __builder.OpenElement(55, "tr");
                    __builder.OpenElement(56, "td");
                    __builder.OpenElement(57, "a");
                    __builder.AddAttribute(58, "href", "vendors/" + vendor.Id);
                    __builder.AddContent(59, vendor.Name);
                    __builder.CloseElement();
                    if (!string.IsNullOrWhiteSpace(vendor.NameLine2)) {
                        __builder.OpenElement(60, "div");
                        __builder.AddAttribute(61, "class", "text-secondary small");
                        __builder.AddContent(62, vendor.NameLine2);
                        __builder.CloseElement();
                    }
                    __builder.CloseElement();
                    __builder.AddMarkupContent(63, "\n                    ");
                    __builder.OpenElement(64, "td");
                    __builder.OpenElement(65, "code");
                    __builder.AddContent(66, TinValidator.Format(vendor.Tin, vendor.TinType));
                    __builder.CloseElement();
                    __builder.CloseElement();
                    __builder.AddMarkupContent(67, "\n                    ");
                    __builder.OpenElement(68, "td");
                    __builder.AddContent(69, TinTypeLabel(vendor.TinType));
                    __builder.CloseElement();
                    __builder.AddMarkupContent(70, "\n                    ");
                    __builder.OpenElement(71, "td");
                    __builder.AddContent(72, vendor.City);
                    // The comma and state are added only when State is non-empty. City is written
                    // as it is, so a blank city with state "TX" shows ", TX".
                    __builder.AddContent(73, string.IsNullOrEmpty(vendor.State) ? "" : ", " + vendor.State);
                    __builder.CloseElement();
                    __builder.AddMarkupContent(74, "\n                    ");
                    __builder.OpenElement(75, "td");
                    __builder.AddAttribute(76, "class", "text-secondary small");
                    __builder.AddContent(77, vendor.ExternalId);
                    __builder.CloseElement();
                    __builder.AddMarkupContent(78, "\n                    ");
                    __builder.OpenElement(79, "td");
                    // Exempt outranks problems, so an exempt vendor with a bad TIN still shows
                    // Exempt. The tooltip joins all problem messages with spaces, and the badge
                    // pluralizes: 2 problems shows "2 issues", 1 shows "1 issue".
                    if (vendor.IsExemptFromReporting) {
                        __builder.AddMarkupContent(80, "<span class=\"badge text-bg-secondary\">Exempt</span>");
                    }
                    else if (problems.Count > 0) {
                        __builder.OpenElement(81, "span");
                        __builder.AddAttribute(82, "class", "badge text-bg-warning");
                        __builder.AddAttribute(83, "title", string.Join(" ", problems));
                        __builder.AddContent(84, problems.Count);
                        __builder.AddContent(85, " issue");
                        __builder.AddContent(86, problems.Count == 1 ? "" : "s");
                        __builder.CloseElement();
                    }
                    else {
                        __builder.AddMarkupContent(87, "<span class=\"badge text-bg-success\">Ready</span>");
                    }
                    __builder.CloseElement();
                    __builder.AddMarkupContent(88, "\n                    ");
                    __builder.OpenElement(89, "td");
                    __builder.AddAttribute(90, "class", "text-end");
                    __builder.OpenElement(91, "a");
                    __builder.AddAttribute(92, "class", "btn btn-sm btn-outline-secondary");
                    __builder.AddAttribute(93, "href", "vendors/" + vendor.Id);
                    __builder.AddContent(94, "Edit");
                    __builder.CloseElement();
                    __builder.CloseElement();
                    __builder.CloseElement();
                }
                __builder.CloseElement();
                __builder.CloseElement();
                // The notice appears only when the Take(500) above actually cut rows.
                if (_filtered.Count > 500) {
                    __builder.AddMarkupContent(95, "<p class=\"text-secondary small\">\n            Showing the first 500. Narrow the search to see the rest.\n        </p>");
                }
            }
        }

        /// <summary>
        /// _all holds the full active list as loaded. _filtered is always recomputed from it by
        /// ApplyFilter and is what the page renders.
        /// </summary>
        private List<Vendor> _all = [];
        private List<Vendor> _filtered = [];

        private string _search = string.Empty;
        /// <summary>
        /// "all" matches the first option's value, so the dropdown and the filter start in
        /// agreement.
        /// </summary>
        private string _filter = "all";

        protected override async Task LoadAsync()
        {
            // Only active vendors are loaded, ordered by name. The Where calls in ApplyFilter keep
            // that order.
            _all = await Db.Vendors
                .Where(v => v.IsActive)
                .OrderBy(v => v.Name)
                .ToListAsync();

            // The listing is audited with the number of vendors loaded, before any search or
            // filter is applied.
            await Audit.RecordAsync(Core.Domain.AuditAction.Listed, "Vendor",
                count: _all.Count);

            // ApplyFilter must run after _all is replaced, or _filtered would still hold the
            // previous list, which starts empty.
            ApplyFilter();
        }

        private void OnSearchChanged(ChangeEventArgs e)
        {
            // A null value is treated as a cleared search.
            _search = e.Value?.ToString() ?? string.Empty;
            ApplyFilter();
        }

        private void OnFilterChanged(ChangeEventArgs e)
        {
            // A null value falls back to "all", the unfiltered view.
            _filter = e.Value?.ToString() ?? "all";
            ApplyFilter();
        }

        private void ApplyFilter()
        {
            IEnumerable<Vendor> result = _all;

            // A whitespace-only search is ignored entirely.
            if (!string.IsNullOrWhiteSpace(_search))
            {
                var term = _search.Trim();
                // TINs are matched using the TinValidator.Normalize form of the trimmed term, and
                // only when that form has at least four characters. A short term like "12" can
                // match names and IDs but never TINs. The TIN comparison is ordinal, while the
                // text fields ignore case.
                var digits = TinValidator.Normalize(term);

                // Name is read without a null check, while a null NameLine2 or ExternalId simply
                // counts as no match.
                result = result.Where(v =>
                    v.Name.Contains(term, StringComparison.OrdinalIgnoreCase)
                    || (v.NameLine2?.Contains(term, StringComparison.OrdinalIgnoreCase) ?? false)
                    || (v.ExternalId?.Contains(term, StringComparison.OrdinalIgnoreCase) ?? false)
                    || (digits.Length >= 4 && v.Tin.Contains(digits, StringComparison.Ordinal)));
            }

            // The dropdown filter runs after the search, so the two narrow the list together.
            // "problems" leaves out exempt vendors even when they have issues, while "now9" checks
            // only TIN errors and keeps exempt vendors. Any unrecognized value returns the
            // searched list unchanged.
            result = _filter switch
            {
                "problems" => result.Where(v => ProblemsFor(v).Count > 0 && !v.IsExemptFromReporting),
                "now9" => result.Where(v =>
                    TinValidator.Validate(v.Tin, v.TinType).Any(i => i.Severity == ValidationSeverity.Error)),
                "exempt" => result.Where(v => v.IsExemptFromReporting),
                _ => result,
            };

            // The result is materialized once, so the counts and the table do not rerun the
            // filters. ProblemsFor still runs again for each rendered row.
            _filtered = result.ToList();
        }

        /// <summary>
        /// Builds the messages that drive the status badge and the "problems" filter: TIN
        /// validation errors first, with warnings ignored, then any address gaps.
        /// </summary>
        private static List<string> ProblemsFor(Vendor vendor)
        {
            var problems = TinValidator
                .Validate(vendor.Tin, vendor.TinType)
                .Where(i => i.Severity == ValidationSeverity.Error)
                .Select(i => i.Message)
                .ToList();

            if (string.IsNullOrWhiteSpace(vendor.AddressLine1))
            {
                problems.Add("No street address.");
            }

            if (string.IsNullOrWhiteSpace(vendor.City))
            {
                problems.Add("No city.");
            }

            // The country code is compared case-insensitively. Non-US vendors skip the state and
            // ZIP checks but still need a street and a city, so CountryCode "ca" with no state
            // adds no state problem.
            var usVendor = vendor.CountryCode.Equals("US", StringComparison.OrdinalIgnoreCase);

            if (usVendor && !ReferenceData.IsValidState(vendor.State))
            {
                problems.Add("No valid state.");
            }

            if (usVendor && string.IsNullOrWhiteSpace(vendor.PostalCode))
            {
                problems.Add("No ZIP code.");
            }

            return problems;
        }

        /// <summary>
        /// Gives the label for the Type column. Any TinType value not listed shows "Not set".
        /// </summary>
        private static string TinTypeLabel(TinType type) => type switch
        {
            TinType.Ein => "EIN",
            TinType.Ssn => "SSN",
            TinType.Itin => "ITIN",
            TinType.Atin => "ATIN",
            _ => "Not set",
        };
    }
}
