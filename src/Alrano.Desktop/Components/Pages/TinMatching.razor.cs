/*
 * Lists the active vendors that are not exempt from reporting, builds the bulk TIN Matching upload
 * file from them, and reads the IRS results file back onto the same vendors. LoadAsync fills
 * _vendors. The base page calls it after clearing the change tracker, and the download, the
 * results reading and the rendered table all work from that list. _isWorking disables the button
 * and the file input while either action runs. _message and _messageCss hold the outcome of the
 * last action until the next one replaces it. Results are written onto the loaded vendor instances
 * and saved through the page's Db.
 */
using Alrano.Core.Domain;
using Alrano.Core.TinMatching;
using Alrano.Core.Validation;
using Alrano.Ui.Abstractions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.EntityFrameworkCore;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace Alrano.Desktop.Components.Pages
{
    /// <summary>
    /// The bulk TIN Matching file for the vendors, and the IRS results read back onto them. The user
    /// uploads the file to IRS e-Services; nothing is checked or sent from this computer.
    /// </summary>
    [Authorize]
    [Route("/tin-matching")]
    public class TinMatching : TenantPageBase
    {
        /// <summary>
        /// 20 × 1024 × 1024 = 20,971,520 bytes. A larger results file makes OpenReadStream throw,
        /// and that lands in the catch as a danger message with nothing saved.
        /// </summary>
        private const long MaxResultsBytes = 20 * 1024 * 1024;

        [Inject] private IJSRuntime Js { get; set; } = default!;

        /// <summary>
        /// These are the instances the results are written onto, so Db.SaveChangesAsync persists
        /// them. Vendors that are inactive or exempt are not in this list, so their results lines
        /// match nothing.
        /// </summary>
        private List<Vendor> _vendors = new();
        /// <summary>
        /// Stays empty until the first download, then keeps that download's left-out vendors for
        /// the table below the button.
        /// </summary>
        private IReadOnlyList<SkippedPayee> _skipped = Array.Empty<SkippedPayee>();
        private bool _isWorking;
        private string? _message;
        private string _messageCss = "alert-info";

        protected override async Task LoadAsync()
        {
            // The same filter decides who can go in the file and who can take results. Ordering by
            // name orders both the export input and the table.
            _vendors = await Db.Vendors
                .Where(v => v.IsActive && !v.IsExemptFromReporting)
                .OrderBy(v => v.Name)
                .ToListAsync();
        }

        private async Task DownloadAsync()
        {
            _isWorking = true;
            _message = null;

            try
            {
                // The file is built from today's local date. One export can hold several
                // documents, and each one reaches the browser as UTF-8 text encoded to base64 for
                // the downloadFile script.
                var export = BulkTinMatchFile.Build(_vendors, DateOnly.FromDateTime(DateTime.Now));
                _skipped = export.Skipped;

                foreach (var document in export.Documents)
                {
                    await Js.InvokeVoidAsync(
                        "downloadFile",
                        document.FileName,
                        "text/plain",
                        Convert.ToBase64String(Encoding.UTF8.GetBytes(document.Text)));
                }

                // An audit entry is made only when at least one vendor went into the file.
                if (export.SubmittedCount > 0)
                {
                    await Audit.RecordAsync(AuditAction.Exported, nameof(Vendor), count: export.SubmittedCount);
                }

                // When no vendor could go in, the message points at the left-out table, which
                // _skipped has just filled.
                _message = export.SubmittedCount == 0
                    ? "No vendor could go in the file. Fix the ones listed below first."
                    : $"{export.SubmittedCount} vendor(s) are in the file. Upload it to TIN Matching in IRS e-Services.";
                _messageCss = export.SubmittedCount == 0 ? "alert-warning" : "alert-success";
            }
            catch (Exception ex)
            {
                // This catches failures both from building the file and from the script calls.
                // _skipped may already hold this attempt's list.
                _message = "The file could not be made: " + ex.Message;
                _messageCss = "alert-danger";
            }
            finally
            {
                // This runs on success, failure and early return alike, so the controls always
                // come back.
                _isWorking = false;
            }
        }

        // Each results line carries the reference the file gave the vendor; a line is only
        // recorded while the vendor still has the TIN and name it was checked under.
        private async Task OnResultsSelectedAsync(InputFileChangeEventArgs e)
        {
            _isWorking = true;
            _message = null;

            try
            {
                string text;
                using (var reader = new StreamReader(e.File.OpenReadStream(maxAllowedSize: MaxResultsBytes)))
                {
                    text = await reader.ReadToEndAsync();
                }

                // An empty list means no line was recognised. Returning here skips
                // SaveChangesAsync, and the finally block still clears _isWorking.
                var rows = BulkTinMatchFile.ReadResults(text);
                if (rows.Count == 0)
                {
                    _message = "That is not a TIN Matching results file: no line ends in a match code. Nothing was changed.";
                    _messageCss = "alert-danger";
                    return;
                }

                // Keys are the references the file gave each vendor, derived from the vendor Id,
                // so a row can be traced back without relying on its name.
                var byReference = _vendors.ToDictionary(v => BulkTinMatchFile.Reference(v.Id));
                // Every row recorded in this read gets the same timestamp.
                var now = DateTimeOffset.UtcNow;
                var updated = 0;

                foreach (var row in rows)
                {
                    // All three checks must pass. For example, if a vendor's TIN was edited after
                    // the file was made, the normalized TIN no longer equals the row's TIN, so
                    // that answer is not stored.
                    if (!byReference.TryGetValue(row.Reference, out var vendor)
                        || TinValidator.Normalize(vendor.Tin) != row.Tin
                        || BulkTinMatchFile.SanitizeName(vendor.Name) != row.Name)
                    {
                        continue;
                    }

                    vendor.TinMatchOutcome = row.Outcome;
                    vendor.TinMatchedUtc = now;
                    vendor.TinMatchedValue = vendor.TinMatchFingerprint;
                    // If two lines name the same vendor, both count and the later line's outcome
                    // stays.
                    updated++;
                }

                // Changes are saved even when nothing was updated; in that case there are no
                // changes to write.
                await Db.SaveChangesAsync();

                // For example, 5 lines with 3 updated gives "3 vendor(s) updated from 5 result
                // line(s)." followed by the sentence about the other lines.
                _message = $"{updated} vendor(s) updated from {rows.Count} result line(s)."
                    + (updated < rows.Count ? " The other lines match no vendor here with that TIN and name." : "");
                _messageCss = updated == 0 ? "alert-warning" : "alert-success";
            }
            catch (Exception ex)
            {
                _message = "The results file could not be read: " + ex.Message;
                _messageCss = "alert-danger";
            }
            finally
            {
                _isWorking = false;
            }
        }

        /// <summary>
        /// The stored outcome is shown only while it is current. A missing TinMatchedUtc is passed
        /// as DateTimeOffset.MinValue so From still gets a date.
        /// </summary>
        private static string Describe(Vendor vendor) => vendor.TinMatchIsCurrent && vendor.TinMatchOutcome is { } outcome
            ? TinMatchResult.From((int)outcome, vendor.TinMatchedUtc ?? DateTimeOffset.MinValue).Message
            : "Not checked";

        /// <summary>
        /// Sequence numbers are fixed per source position, and the loops reuse the same numbers for
        /// every row. Rendering stops early while loading or after a load error, so the actions are
        /// not shown then.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageTitle>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(2, "TIN matching")));
            builder.CloseComponent();

            builder.AddMarkupContent(3, "<h1>TIN matching</h1>\n");
            builder.AddMarkupContent(4, "<p class=\"text-secondary\">\n    Download the file, upload it to TIN Matching in IRS e-Services, then read the\n    results file back here. The IRS does the checking; nothing is sent from this computer.\n</p>");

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

            if (_message != null)
            {
                builder.OpenElement(9, "div");
                builder.AddAttribute(10, "class", "alert " + _messageCss);
                builder.AddContent(11, _message);
                builder.CloseElement();
            }

            // The file
            builder.AddMarkupContent(12, "<h2 class=\"h5\">1. Download the file</h2>\n");
            builder.OpenElement(13, "button");
            builder.AddAttribute(14, "class", "btn btn-primary btn-sm");
            builder.AddAttribute(15, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, DownloadAsync));
            // The button is disabled while an action runs or when no vendor qualifies.
            builder.AddAttribute(16, "disabled", _isWorking || _vendors.Count == 0);
            builder.AddContent(17, $"Download the file for {_vendors.Count} vendor(s)");
            builder.CloseElement();

            // This only appears after a download that left someone out.
            if (_skipped.Count > 0)
            {
                builder.AddMarkupContent(18, "<p class=\"small text-secondary mt-3 mb-1\">Left out of the file:</p>");
                builder.OpenElement(19, "table");
                builder.AddAttribute(20, "class", "table table-sm");
                builder.OpenElement(21, "tbody");
                foreach (var skipped in _skipped)
                {
                    builder.OpenElement(22, "tr");
                    builder.OpenElement(23, "td");
                    builder.AddContent(24, skipped.Name);
                    builder.CloseElement();
                    builder.OpenElement(25, "td");
                    builder.AddContent(26, skipped.Reason);
                    builder.CloseElement();
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.CloseElement();
            }

            // The results
            builder.AddMarkupContent(27, "<h2 class=\"h5 mt-4\">2. Read the results file</h2>\n");
            builder.OpenComponent<InputFile>(28);
            builder.AddAttribute(29, "class", "form-control");
            builder.AddAttribute(30, "accept", ".txt");
            // The input is disabled while an action runs, so a second file can't be picked
            // mid-read.
            builder.AddAttribute(31, "disabled", _isWorking);
            builder.AddAttribute(32, "OnChange", EventCallback.Factory.Create<InputFileChangeEventArgs>(this, OnResultsSelectedAsync));
            builder.CloseComponent();

            builder.OpenElement(33, "table");
            builder.AddAttribute(34, "class", "table table-sm mt-4");
            builder.AddMarkupContent(35, "<thead><tr><th>Vendor</th><th>IRS answer</th><th>Read back</th></tr></thead>");
            builder.OpenElement(36, "tbody");
            foreach (var vendor in _vendors)
            {
                builder.OpenElement(37, "tr");
                builder.OpenElement(38, "td");
                builder.AddContent(39, vendor.Name);
                builder.CloseElement();
                builder.OpenElement(40, "td");
                builder.AddContent(41, Describe(vendor));
                builder.CloseElement();
                builder.OpenElement(42, "td");
                // The date appears only beside a current answer. A null value renders nothing, and
                // "d" gives the short date of the current culture.
                builder.AddContent(43, vendor.TinMatchIsCurrent ? vendor.TinMatchedUtc?.ToLocalTime().ToString("d") : null);
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
