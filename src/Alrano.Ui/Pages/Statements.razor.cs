/*
 * Renders every payee statement of one filing batch for printing and offers a toolbar to pick
 * copies and payees, print in the browser, download one PDF or a per-payee zip, queue paid
 * posting, and send statements by email. LoadAsync loads the batch by the route Id, builds the
 * pre-print warnings and sheet count, then resolves the optional mailing and delivery services and
 * loads their previews. The render methods only read shared fields, and each event handler changes
 * those fields, calls a service and then reloads the preview it affects. Ordered and Selected feed
 * the on-screen statements, the sheet count and both downloads, so all of them use the same
 * selection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Alrano.Core.Domain;
using Alrano.Core.Forms;
using Alrano.Core.Forms.Pdf;
using Alrano.Data.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;

namespace Alrano.Ui.Pages;

/// <summary>
/// Prints every payee statement in a batch, or downloads the set as a PDF.
/// </summary>
/// <remarks>
/// <para>Selecting one payee prints only that payee's statement.</para>
/// </remarks>
[Authorize]
[Route("/filings/{Id:guid}/statements")]
[Layout(typeof(Shared.PrintLayout))]
public class Statements : Abstractions.TenantPageBase
{
    /// <summary>
    /// Batch id from the route; every service call and the back link use it.
    /// </summary>
    [Parameter] public Guid Id { get; set; }

    [Inject] private IJSRuntime Js { get; set; } = default!;
    /// <summary>
    /// Used in LoadAsync to resolve the mailing and delivery services with GetService, which
    /// returns null when a service is not registered, so both features are optional.
    /// </summary>
    [Inject] private IServiceProvider Services { get; set; } = default!;
    [Inject] private StatementPdfRenderer Pdf { get; set; } = default!;
    [Inject] private FilingBatchService BatchService { get; set; } = default!;

    /// <summary>
    /// Null until LoadAsync finishes; BuildRenderTree renders nothing past the status messages
    /// while it is null.
    /// </summary>
    private FilingBatch? _batch;
    /// <summary>
    /// Set while a mailing, delivery or download action runs; the toolbar disables its action
    /// buttons and changes the PDF label to "Working…".
    /// </summary>
    private bool _isWorking;
    /// <summary>
    /// Cleared at the start of each action and set from a caught exception; shown as a red alert
    /// under the toolbar.
    /// </summary>
    private string? _error;

    /// <summary>recipient | payer | both.</summary>
    private string _copies = "recipient";

    /// <summary>Empty for every payee.</summary>
    private string _recordFilter = string.Empty;

    /// <summary>
    /// Shared by two uses: BuildWarnings fills it with pre-print checks, and each mailing or
    /// delivery action clears it and writes its own outcome messages instead.
    /// </summary>
    private readonly List<string> _warnings = new();

    // ---- statement delivery -------------------------------------------------

    private StatementDeliveryService? _delivery;
    /// <summary>
    /// Null when the delivery service is absent; its counts decide which email buttons appear and
    /// what they say.
    /// </summary>
    private DeliveryPreview? _deliveryPreview;
    /// <summary>
    /// Every delivery record for the batch, grouped by status into badges in RenderNotices.
    /// </summary>
    private List<StatementDelivery> _deliveries = new();

    // ---- mailed statements --------------------------------------------------

    private StatementMailingService? _mailing;
    /// <summary>
    /// Null when the mailing service is absent; it gates the post button and the
    /// unaddressable-payee notice.
    /// </summary>
    private MailingPreview? _preview;
    /// <summary>
    /// Every mailing record for the batch, shown as status badges.
    /// </summary>
    private List<StatementMailing> _mailings = new();

    /// <summary>Sheets the current selection will print, shown in the toolbar.</summary>
    private int _sheets;

    // ---- markup -------------------------------------------------------------

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Render-tree sequence numbers are fixed per source position so Blazor can diff renders; a
        // new element needs its own unused number, not a count computed at runtime.
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(2, "Payee statements")));
        builder.CloseComponent();
        builder.AddMarkupContent(3, "\n\n");
        builder.OpenComponent<HeadContent>(4);
        builder.AddAttribute(5, "ChildContent", (RenderFragment)(head =>
            head.AddMarkupContent(6, "<link rel=\"stylesheet\" href=\"_content/Alrano.Ui/statements.css\">")));
        builder.CloseComponent();

        // IsLoading and LoadError are inherited from the base page; each ends the render early so
        // the toolbar never sees a missing batch.
        if (IsLoading)
        {
            builder.AddMarkupContent(7, "<p class=\"p-4 text-secondary\">Loading…</p>");
            return;
        }

        if (LoadError is not null)
        {
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "alert alert-danger m-4");
            builder.AddContent(10, LoadError);
            builder.CloseElement();
            return;
        }

        if (_batch is null) return;

        // The toolbar, notices and statements are rendered in this order, so messages appear
        // between the controls and the printed forms.
        RenderToolbar(builder, _batch);
        RenderNotices(builder);
        RenderStatements(builder, _batch);
    }

    private void RenderToolbar(RenderTreeBuilder builder, FilingBatch batch)
    {
        builder.OpenElement(11, "div");
        builder.AddAttribute(12, "class", "statement-toolbar");

        builder.OpenElement(13, "a");
        builder.AddAttribute(14, "class", "btn btn-sm btn-outline-secondary");
        // Relative link back to the batch page for the same Id.
        builder.AddAttribute(15, "href", "filings/" + Id);
        builder.AddContent(16, "Back to the batch");
        builder.CloseElement();
        builder.AddMarkupContent(17, "\n\n        ");
        builder.AddMarkupContent(18, "<span class=\"ms-2 me-1 small text-secondary\">Print</span>\n        ");

        // Which copies to print.
        builder.OpenElement(19, "select");
        builder.AddAttribute(20, "class", "form-select form-select-sm w-auto");
        // The select is one-way bound: the value is written here and OnCopiesChanged updates the
        // field and recounts sheets.
        builder.AddAttribute(21, "value", _copies);
        builder.AddAttribute(22, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, OnCopiesChanged));
        builder.OpenElement(23, "option");
        builder.AddAttribute(24, "value", "recipient");
        builder.AddMarkupContent(25, "Copy B — for the payee");
        builder.CloseElement();
        builder.AddMarkupContent(26, "\n            ");
        builder.OpenElement(27, "option");
        builder.AddAttribute(28, "value", "payer");
        builder.AddMarkupContent(29, "Copy C — for your records");
        builder.CloseElement();
        builder.AddMarkupContent(30, "\n            ");
        builder.OpenElement(31, "option");
        builder.AddAttribute(32, "value", "both");
        builder.AddContent(33, "Both copies");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(34, "\n\n        ");

        // Which payees to print.
        builder.OpenElement(35, "select");
        builder.AddAttribute(36, "class", "form-select form-select-sm w-auto");
        builder.AddAttribute(37, "value", _recordFilter);
        builder.AddAttribute(38, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, OnRecordChanged));
        builder.OpenElement(39, "option");
        // The "All" option has an empty value, which OnRecordChanged stores as an empty filter
        // meaning every payee.
        builder.AddAttribute(40, "value");
        builder.AddContent(41, "All ");
        // The count comes from the batch's records, which is the same set that Ordered lists
        // below.
        builder.AddContent(42, batch.Records.Count);
        builder.AddContent(43, " payee(s)");
        builder.CloseElement();
        // Options follow Ordered, so the list is sorted by payee name without regard to case;
        // sequence numbers 44 to 46 repeat for each option, as loops in a render tree expect.
        foreach (var record in Ordered)
        {
            builder.OpenElement(44, "option");
            // The value is the record Id, which Selected later compares as a string against
            // _recordFilter.
            builder.AddAttribute(45, "value", record.Id);
            builder.AddContent(46, record.Recipient.Name);
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.AddMarkupContent(47, "\n\n        ");

        builder.OpenElement(48, "button");
        builder.AddAttribute(49, "class", "btn btn-sm btn-primary");
        // Calls the browser's print dialog on this page, so what prints is whatever
        // RenderStatements rendered for the current selection.
        builder.AddAttribute(50, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, PrintAsync));
        builder.AddContent(51, "Print");
        builder.CloseElement();
        builder.AddMarkupContent(52, "\n\n        ");

        builder.OpenElement(53, "button");
        builder.AddAttribute(54, "class", "btn btn-sm btn-outline-primary");
        builder.AddAttribute(55, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, DownloadPdfAsync));
        builder.AddAttribute(56, "disabled", _isWorking);
        builder.AddContent(57, _isWorking ? "Working…" : "Download PDF");
        builder.CloseElement();

        // The zip is offered only for the whole batch with at least two payees; with one payee
        // selected, or a single record, the PDF download covers the same content.
        if (string.IsNullOrEmpty(_recordFilter) && batch.Records.Count > 1)
        {
            builder.OpenElement(58, "button");
            builder.AddAttribute(59, "class", "btn btn-sm btn-outline-primary");
            builder.AddAttribute(60, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, DownloadZipAsync));
            builder.AddAttribute(61, "disabled", _isWorking);
            builder.AddMarkupContent(62, "\n                One PDF per payee (.zip)\n            ");
            builder.CloseElement();
        }

        // Shown only when the mailing service is registered and its preview has loaded.
        if (_mailing is not null && _preview is not null)
        {
            builder.OpenElement(63, "button");
            builder.AddAttribute(64, "class", "btn btn-sm btn-outline-primary");
            // Disabled while another action runs or when the preview reports nothing left to post.
            builder.AddAttribute(65, "disabled", _isWorking || !_preview.HasAnythingToDo);
            builder.AddAttribute(66, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, RequestMailingAsync));
            if (_preview.HasAnythingToDo)
            {
                builder.AddContent(67, "Print and post ");
                // The label shows the chargeable count, which can be lower than the payee count
                // when some have no address.
                builder.AddContent(68, _preview.Chargeable);
                builder.AddContent(69, " statement(s)");
            }
            else
            {
                builder.AddContent(70, "Nothing left to post");
            }
            builder.CloseElement();
        }

        // The email controls need the delivery service to report that electronic furnishing is
        // possible, plus a loaded preview.
        if (_delivery is { CanFurnishElectronically: true } && _deliveryPreview is not null)
        {
            // The consent button appears only while some payees can still be asked; the email
            // button below is always shown with these controls.
            if (_deliveryPreview.CouldBeAsked > 0)
            {
                builder.OpenElement(71, "button");
                builder.AddAttribute(72, "class", "btn btn-sm btn-outline-primary");
                builder.AddAttribute(73, "disabled", _isWorking);
                builder.AddAttribute(74, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AskForConsentAsync));
                builder.AddMarkupContent(75, "\n                    Ask ");
                builder.AddContent(76, _deliveryPreview.CouldBeAsked);
                builder.AddMarkupContent(77, " payee(s) to go paperless\n                ");
                builder.CloseElement();
            }

            builder.OpenElement(78, "button");
            builder.AddAttribute(79, "class", "btn btn-sm btn-outline-primary");
            builder.AddAttribute(80, "disabled", _isWorking || !_deliveryPreview.HasAnythingToSend);
            builder.AddAttribute(81, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, DeliverAsync));
            if (_deliveryPreview.HasAnythingToSend)
            {
                builder.AddContent(82, "Email ");
                // Only payees who have consented are counted for email.
                builder.AddContent(83, _deliveryPreview.Consented);
                builder.AddContent(84, " statement(s)");
            }
            else
            {
                builder.AddContent(85, "Nothing left to email");
            }
            builder.CloseElement();
        }

        builder.OpenElement(86, "span");
        builder.AddAttribute(87, "class", "ms-auto small text-secondary");
        // Example: three payees, no filter and "both" copies give 6 sheets; one payee with a
        // single copy gives 1.
        builder.AddContent(88, _sheets);
        builder.AddMarkupContent(89, " sheet(s) · ");
        builder.AddContent(90, FilingBatchService.FormLabel(batch.FormType));
        builder.AddMarkupContent(91, " · ");
        builder.AddContent(92, batch.TaxYear);
        builder.CloseElement();

        builder.CloseElement();
    }

    private void RenderNotices(RenderTreeBuilder builder)
    {
        // The pattern match both null-checks the preview and binds the list only when it has
        // entries.
        if (_preview?.Unaddressable is { Count: > 0 } unaddressable)
        {
            builder.OpenElement(93, "div");
            builder.AddAttribute(94, "class", "alert alert-warning py-2 small");
            builder.OpenElement(95, "strong");
            builder.AddContent(96, unaddressable.Count);
            builder.AddContent(97, " payee(s) have no address to post to");
            builder.CloseElement();
            builder.AddMarkupContent(98, "\n            — ");
            // Shows at most five names; with seven payees the first five are shown, followed by ",
            // …".
            builder.AddContent(99, string.Join(", ", unaddressable.Take(5)));
            builder.AddContent(100, unaddressable.Count > 5 ? ", …" : "");
            builder.AddMarkupContent(101, ".\n            They are not charged for and not queued. Add a street, town and ZIP and ask again.\n        ");
            builder.CloseElement();
        }

        // Same pattern as the address notice, applied to payees that have no email address.
        if (_deliveryPreview?.NoEmail is { Count: > 0 } noEmail)
        {
            builder.OpenElement(102, "div");
            builder.AddAttribute(103, "class", "alert alert-warning py-2 small");
            builder.OpenElement(104, "strong");
            builder.AddContent(105, noEmail.Count);
            builder.AddContent(106, " payee(s) have no email address");
            builder.CloseElement();
            builder.AddMarkupContent(107, "\n            — ");
            builder.AddContent(108, string.Join(", ", noEmail.Take(5)));
            builder.AddContent(109, noEmail.Count > 5 ? ", …" : "");
            builder.AddMarkupContent(110, ".\n            They cannot be furnished electronically. Add an address on the payee, or post\n            their copies.\n        ");
            builder.CloseElement();
        }

        if (_deliveries.Count > 0)
        {
            builder.OpenElement(111, "div");
            builder.AddAttribute(112, "class", "small text-secondary mb-2");
            // One badge per status, sorted by status value, each showing how many delivery records
            // have it.
            foreach (var group in _deliveries.GroupBy(d => d.Status).OrderBy(g => g.Key))
            {
                builder.OpenElement(113, "span");
                builder.AddAttribute(114, "class", "badge text-bg-light border me-1");
                builder.AddContent(115, group.Key);
                builder.AddContent(116, " ");
                builder.AddContent(117, group.Count());
                builder.CloseElement();
            }
            builder.AddMarkupContent(118, "            An emailed statement is furnished on the day the notice goes out. One marked\n            undeliverable is ");
            builder.AddMarkupContent(119, "<strong>not</strong> furnished and has to go on paper.\n        ");
            builder.CloseElement();
        }

        if (_mailings.Count > 0)
        {
            builder.OpenElement(120, "div");
            builder.AddAttribute(121, "class", "small text-secondary mb-2");
            // Same grouping for mailing records.
            foreach (var group in _mailings.GroupBy(m => m.Status).OrderBy(g => g.Key))
            {
                builder.OpenElement(122, "span");
                builder.AddAttribute(123, "class", "badge text-bg-light border me-1");
                builder.AddContent(124, group.Key);
                builder.AddContent(125, " ");
                builder.AddContent(126, group.Count());
                builder.CloseElement();
            }
            builder.AddMarkupContent(127, "            Posted statements are furnished on the date they go out, which is a separate\n            deadline from filing.\n        ");
            builder.CloseElement();
        }

        builder.AddMarkupContent(128, "<div class=\"d-none\"></div>");

        // Action errors are shown after the delivery and mailing notices and before the warning
        // list.
        if (_error is not null)
        {
            builder.OpenElement(129, "div");
            builder.AddAttribute(130, "class", "alert alert-danger m-3");
            builder.AddContent(131, _error);
            builder.CloseElement();
        }

        // The header says "before mailing", but after an action this list holds that action's
        // outcome messages.
        if (_warnings.Count > 0)
        {
            builder.OpenElement(132, "div");
            builder.AddAttribute(133, "class", "alert alert-warning m-3");
            builder.AddMarkupContent(134, "<strong>Check these before mailing:</strong>\n            ");
            builder.OpenElement(135, "ul");
            builder.AddAttribute(136, "class", "mb-0 small");
            foreach (var warning in _warnings)
            {
                builder.OpenElement(137, "li");
                builder.AddContent(138, warning);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
        }
    }

    private void RenderStatements(RenderTreeBuilder builder, FilingBatch batch)
    {
        // Each selected record renders its payee copy first and its payer copy second when "both"
        // is chosen, so the two copies of one payee sit next to each other.
        foreach (var record in Selected)
        {
            // A _copies value other than the three known values renders no statements.
            if (_copies is "recipient" or "both")
            {
                builder.OpenComponent<Shared.FormStatement>(139);
                builder.AddComponentParameter(140, "Record", record);
                builder.AddComponentParameter(141, "Issuer", batch.Issuer);
                builder.AddComponentParameter(142, "FormType", batch.FormType);
                builder.AddComponentParameter(143, "TaxYear", batch.TaxYear);
                builder.AddComponentParameter(144, "Copy", FormCopy.Recipient);
                builder.CloseComponent();
            }

            if (_copies is "payer" or "both")
            {
                builder.OpenComponent<Shared.FormStatement>(145);
                builder.AddComponentParameter(146, "Record", record);
                builder.AddComponentParameter(147, "Issuer", batch.Issuer);
                builder.AddComponentParameter(148, "FormType", batch.FormType);
                builder.AddComponentParameter(149, "TaxYear", batch.TaxYear);
                builder.AddComponentParameter(150, "Copy", FormCopy.Payer);
                builder.CloseComponent();
            }
        }
    }

    private async Task RequestMailingAsync()
    {
        // Does nothing when the mailing service is not registered.
        if (_mailing is null) return;
        _isWorking = true;
        _error = null;
        try
        {
            // The returned count of queued statements replaces the pre-print warnings as the only
            // message.
            var queued = await _mailing.RequestAsync(Id);
            _warnings.Clear();
            _warnings.Add($"{queued} statement(s) queued for printing and posting.");
        }
        catch (MailingBlockedException ex)
        {
            _error = ex.Message;
        }
        catch (Core.Billing.InsufficientCreditsException ex)
        {
            _error = ex.Message + " Buy print and mail credits on the billing page.";
        }
        finally
        {
            // Reloading in finally refreshes the preview and status badges after success or
            // failure, and _isWorking is cleared only after that reload so the buttons stay
            // disabled until the counts are current.
            await LoadMailingAsync();
            _isWorking = false;
        }
    }

    private async Task AskForConsentAsync()
    {
        if (_delivery is null) return;
        _isWorking = true;
        _error = null;
        try
        {
            // Returns how many payees were asked and the names that could not be reached.
            var (asked, unreachable) = await _delivery.RequestConsentForBatchAsync(Id);
            _warnings.Clear();
            // Zero asked means nobody new was asked, so a different message is shown.
            _warnings.Add(asked == 0
                ? "Nobody new to ask — everyone with an email address has already been asked."
                : $"Asked {asked} payee(s) whether they want statements by email.");
            // Unreachable names are added as a second warning with a suggestion to post to them.
            if (unreachable.Count > 0)
                _warnings.Add("Could not reach " + string.Join(", ", unreachable)
                              + ". Post to them instead.");
        }
        catch (DeliveryBlockedException ex)
        {
            _error = ex.Message;
        }
        finally
        {
            await LoadDeliveryAsync();
            _isWorking = false;
        }
    }

    private async Task DeliverAsync()
    {
        if (_delivery is null) return;
        _isWorking = true;
        _error = null;
        try
        {
            // Each result carries a status; any status other than Undeliverable counts as sent.
            var results = await _delivery.DeliverAsync(Id);
            var sent = results.Count(d => d.Status != DeliveryStatus.Undeliverable);
            // Example: ten results with two Undeliverable give 8 sent and 2 failed, and the failed
            // line is added only when that count is above zero.
            var failed = results.Count - sent;

            _warnings.Clear();
            _warnings.Add($"{sent} statement(s) furnished electronically.");
            if (failed > 0)
                _warnings.Add($"{failed} notice(s) could not be sent. Those payees are not " +
                              "furnished and need a paper copy.");
        }
        catch (DeliveryBlockedException ex)
        {
            _error = ex.Message;
        }
        finally
        {
            // Refreshes the preview and delivery badges so the email button reflects what is left
            // to send.
            await LoadDeliveryAsync();
            _isWorking = false;
        }
    }

    private async Task LoadDeliveryAsync()
    {
        if (_delivery is null) return;
        // The preview is loaded before the delivery list, one call after the other.
        _deliveryPreview = await _delivery.PreviewAsync(Id);
        _deliveries = await _delivery.ForBatchAsync(Id);
    }

    private async Task LoadMailingAsync()
    {
        // Same sequence as LoadDeliveryAsync, for postal mailing.
        if (_mailing is null) return;
        _preview = await _mailing.PreviewAsync(Id);
        _mailings = await _mailing.ForBatchAsync(Id);
    }

    /// <summary>
    /// Sorted by recipient name with an ordinal, case-insensitive comparison; empty while the batch
    /// is not loaded.
    /// </summary>
    private IEnumerable<FormRecord> Ordered => _batch is null
        ? Array.Empty<FormRecord>()
        : _batch.Records.OrderBy(r => r.Recipient.Name, StringComparer.OrdinalIgnoreCase);

    private IEnumerable<FormRecord> Selected
    {
        get
        {
            // With a filter set, only the record whose Id string equals the stored option value is
            // kept, so the result has at most one record when ids are unique.
            if (!string.IsNullOrEmpty(_recordFilter))
                return Ordered.Where(r => r.Id.ToString() == _recordFilter);
            return Ordered;
        }
    }

    protected override async Task LoadAsync()
    {
        // The batch has to be loaded first because BuildWarnings and CountSheets both read it.
        _batch = await BatchService.LoadFullAsync(Id);
        BuildWarnings();
        CountSheets();

        // Each optional service is resolved and then its data loaded; if it is missing, the load
        // method returns at once and its toolbar controls are not rendered.
        _mailing = Services.GetService<StatementMailingService>();
        await LoadMailingAsync();

        _delivery = Services.GetService<StatementDeliveryService>();
        await LoadDeliveryAsync();
    }

    private void OnCopiesChanged(ChangeEventArgs e)
    {
        // A null value falls back to the payee copy.
        _copies = e.Value?.ToString() ?? "recipient";
        CountSheets();
    }

    private void OnRecordChanged(ChangeEventArgs e)
    {
        // A null value falls back to the empty filter, meaning every payee.
        _recordFilter = e.Value?.ToString() ?? string.Empty;
        CountSheets();
    }

    private void CountSheets()
        => _sheets = Selected.Count() * (_copies == "both" ? 2 : 1);

    /// <summary>Things worth checking <em>before</em> printing. Not validation.</summary>
    private void BuildWarnings()
    {
        // Cleared before the null check, so a missing batch leaves no warnings from an earlier
        // load.
        _warnings.Clear();
        if (_batch is null) return;

        // A statement with no mailing address cannot go in an envelope.
        int unmailable = _batch.Records.Count(r =>
            string.IsNullOrWhiteSpace(r.Recipient.AddressLine1) ||
            string.IsNullOrWhiteSpace(r.Recipient.City));

        // Counts payees missing either the first address line or the city; a payee missing both is
        // counted once.
        if (unmailable > 0)
            _warnings.Add($"{unmailable} payee(s) have no complete mailing address, so " +
                          "those statements cannot be mailed as printed.");

        // The null-conditional treats a missing issuer the same as a blank phone number.
        if (string.IsNullOrWhiteSpace(_batch.Issuer?.Phone))
            _warnings.Add("Your phone number is blank. It is printed on the payee's copy so they " +
                          "have someone to call about the form.");

        // A null result, when the form has neither a date nor a note, adds no deadline line.
        var deadline = RecipientDeadline(_batch);
        if (deadline is not null) _warnings.Add(deadline);
    }

    private static string? RecipientDeadline(FilingBatch batch)
    {
        // Statements are furnished in the year after the tax year; tax year 2024 gives the year
        // 2025.
        int filing = batch.TaxYear + 1;
        if (batch.FormType == FormType.Form1099NEC)
        {
            return $"Payee copies of a {batch.TaxYear} 1099-NEC are due to recipients by " +
                   $"January 31, {filing} — the next business day when that falls on a weekend.";
        }
        // Amounts in box 8 or box 10 of a MISC move its deadline to February 15.
        // This check cannot know which box type each record used, so it warns
        // when any record carries those amounts.
        bool extended = batch.FormType == FormType.Form1099MISC && batch.Records.Any(r =>
            r.SubstitutePayments > 0 || r.GrossProceedsToAttorney > 0);
        // Applies only to MISC batches where at least one record has a positive amount in either
        // field, and the message covers the whole batch.
        if (extended)
            return $"This batch reports box 8 or box 10 amounts, which move the payee deadline to " +
                   $"February 15, {filing} for every statement in it. Without those boxes it would be January 31.";

        // Otherwise the form's own date, or the note saying why there is none.
        var deadlines = FormDueDates.For(batch.FormType, batch.TaxYear);
        // Formats a known date, for example "February 28, 2025"; without a date it returns the
        // note, which may itself be null.
        return deadlines.FurnishToRecipient is { } due
            ? $"Payee copies of a {batch.TaxYear} {FormCatalog.Label(batch.FormType)} are due to recipients by " +
              $"{due:MMMM d, yyyy}."
            : deadlines.Note;
    }

    // ---- print --------------------------------------------------------------

    private async Task PrintAsync()
        => await Js.InvokeVoidAsync("window.print");

    /// <summary>
    /// Example: "both" gives the payee copy and then the payer copy, and any unknown value gives
    /// the payee copy alone.
    /// </summary>
    private FormCopy[] SelectedCopies => _copies switch
    {
        "payer" => [FormCopy.Payer],
        "both" => [FormCopy.Recipient, FormCopy.Payer],
        _ => [FormCopy.Recipient],
    };

    private async Task DownloadPdfAsync()
    {
        // The null-forgiving operator relies on the toolbar, which is the only caller, rendering
        // only after the batch has loaded. The name is built from the tax year and the form label,
        // for example tax year 2024 gives "2024-<label>-statements.pdf".
        var name = $"{_batch!.TaxYear}-{FilingBatchService.FormLabel(_batch.FormType)}-statements.pdf";
        await RenderAsync(name, "application/pdf", () =>
        {
            // Builds one request per record and copy in Selected order; with two payees and
            // "both", the order is A payee copy, A payer copy, B payee copy, B payer copy.
            var requests = Selected
                .SelectMany(record => SelectedCopies.Select(copy => new StatementRequest(record, copy)))
                .ToList();
            return Pdf.Render(requests, _batch.Issuer, _batch.FormType, _batch.TaxYear);
        });
    }

    private async Task DownloadZipAsync()
    {
        var name = $"{_batch!.TaxYear}-{FilingBatchService.FormLabel(_batch.FormType)}-statements.zip";
        // The zip renderer gets the selected records and the chosen copies and produces one PDF
        // per payee.
        await RenderAsync(name, "application/zip", () => Pdf.RenderPerPayeeZip(
            Selected.ToList(), _batch.Issuer, _batch.FormType, _batch.TaxYear, SelectedCopies));
    }

    private async Task RenderAsync(string fileName, string contentType, Func<byte[]> build)
    {
        // StateHasChanged runs before the build so the disabled buttons and "Working…" label show
        // while the document is created.
        _isWorking = true;
        _error = null;
        StateHasChanged();
        try
        {
            // Task.Run moves the PDF build off the calling context, so the component can keep
            // handling events while it runs.
            var bytes = await Task.Run(build);
            using var stream = new MemoryStream(bytes);
            // With leaveOpen set, disposing the reference leaves the stream open; the using on the
            // stream disposes it after the JavaScript download call finishes.
            using var streamRef = new DotNetStreamReference(stream, leaveOpen: true);
            await Js.InvokeVoidAsync("downloadStream", fileName, contentType, streamRef);
        }
        catch (Exception ex)
        {
            _error = $"The document could not be created: {ex.Message}";
        }
        finally
        {
            // Cleared in finally and followed by a render, so the buttons become usable again
            // after success or failure.
            _isWorking = false;
            StateHasChanged();
        }
    }
}
