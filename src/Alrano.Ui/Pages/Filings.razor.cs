/*
 * Lists the organization's filing batches and lets the user open a form to create a new batch for
 * one payer, form type, tax year and correction type. LoadAsync fills the payer and batch lists
 * from Db, and BuildRenderTree draws the page from those lists and the new-batch fields. The
 * select boxes write straight into the _new* fields through binders. CreateAsync hands those
 * fields and OrganizationId to FilingBatchService and then moves to the new batch's page.
 * IsLoading, LoadError, Db, OrganizationId and Navigation come from TenantPageBase.
 */
using Alrano.Core.Domain;
using Alrano.Core.Forms;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.EntityFrameworkCore;
using Alrano.Data.Services;
using Alrano.Ui.Abstractions;
using Alrano.Ui.Shared;

namespace Alrano.Ui.Pages;

[Authorize]
[Route("/filings")]
public class Filings : TenantPageBase
{
    /// <summary>
    /// Toggled by the header button and cleared by Cancel. The card is drawn only while this is
    /// true and at least one payer exists.
    /// </summary>
    private bool _showNew;
    /// <summary>
    /// True while CreateAsync awaits the service, so the Create button is disabled.
    /// </summary>
    private bool _isWorking;
    /// <summary>
    /// Message from the last failed create, cleared at the start of each new attempt.
    /// </summary>
    private string? _error;

    private List<FilingBatch> _batches = new();
    private List<Issuer> _issuers = new();
    /// <summary>
    /// Selected payer for the new batch. LoadAsync resets it to the first listed payer, or
    /// Guid.Empty when there are none.
    /// </summary>
    private Guid _newIssuerId;
    private FormType _newFormType = FormCatalog.All[0].Type;
    private int _newTaxYear = Alrano.Core.Forms.TaxYears.Default();
    private CorrectionType _newCorrectionType = CorrectionType.Original;

    [Inject] private IServiceProvider Services { get; set; } = default!;
    [Inject] private FilingBatchService BatchService { get; set; } = default!;

    /// <summary>
    /// The forms offered on this deployment, depending on whether transmission is available.
    /// </summary>
    private IEnumerable<FormDescription> AvailableForms =>
        FormCatalog.For(Services.GetService(typeof(Data.Services.TransmissionService)) is null);

    /// <summary>The tax years offered for a new batch.</summary>
    private static IReadOnlyList<int> TaxYears => Alrano.Core.Forms.TaxYears.Selectable();

    /// <summary>
    /// Each Open, Add and Close call carries a fixed sequence number tied to its place in this
    /// method, not to a loop pass. Rows built in a loop reuse the same numbers, and the renderer
    /// diffs them by position. A new or moved call needs its own unused constant, or diffing
    /// between renders can go wrong.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(2, "Filings")));
        builder.CloseComponent();
        builder.AddMarkupContent(3, "\n\n");

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "d-flex justify-content-between align-items-center mb-3");
        builder.AddMarkupContent(6, "<div><h1 class=\"mb-1\">Filings</h1>\n        <p class=\"text-secondary mb-0\">\n            A batch is one payer's returns of one form type for one tax year.\n        </p></div>\n    ");
        builder.OpenElement(7, "button");
        builder.AddAttribute(8, "class", "btn btn-primary");
        // The lambda flips the flag, and the event callback re-renders the page so the card
        // appears or disappears.
        builder.AddAttribute(9, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _showNew = !_showNew));
        // With no payers a batch can't be created, so the toggle is disabled rather than opening
        // an empty form.
        builder.AddAttribute(10, "disabled", _issuers.Count == 0);
        builder.AddMarkupContent(11, "\n        New batch\n    ");
        builder.CloseElement();
        builder.CloseElement();

        if (_error != null)
        {
            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "alert alert-danger");
            builder.AddContent(14, _error);
            builder.CloseElement();
        }

        // The !IsLoading check keeps this hint from showing while _issuers is still the empty
        // initial list.
        if (_issuers.Count == 0 && !IsLoading)
        {
            builder.AddMarkupContent(15, "<div class=\"alert alert-info\">\n        Add a payer before creating a batch. <a href=\"payers/new\">Add one now</a>.\n    </div>");
        }

        // The card is drawn before the loading, error and empty checks below, so their early
        // returns never hide it.
        if (_showNew && _issuers.Count > 0)
        {
            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "card mb-4");
            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "card-body");
            builder.AddMarkupContent(20, "<h2 class=\"h6\">New batch</h2>\n            ");
            builder.OpenElement(21, "div");
            builder.AddAttribute(22, "class", "row g-2 align-items-end");

            // Payer
            builder.OpenElement(23, "div");
            builder.AddAttribute(24, "class", "col-md-4");
            builder.AddMarkupContent(25, "<label class=\"form-label small\">Payer</label>\n                    ");
            builder.OpenElement(26, "select");
            builder.AddAttribute(27, "class", "form-select form-select-sm");
            // BindConverter turns the Guid into the string the browser select compares against
            // each option value.
            builder.AddAttribute(28, "value", BindConverter.FormatValue(_newIssuerId));
            // CreateBinder parses the changed option's string back into a Guid and stores it in
            // _newIssuerId.
            builder.AddAttribute(29, "onchange", EventCallback.Factory.CreateBinder<Guid>(this, value => _newIssuerId = value, _newIssuerId));
            // Marks "value" as the attribute the binder updates, so the renderer keeps the
            // browser's current selection in step with the field.
            builder.SetUpdatesAttributeName("value");
            foreach (var issuer in _issuers)
            {
                builder.OpenElement(30, "option");
                builder.AddAttribute(31, "value", issuer.Id);
                builder.AddContent(32, issuer.Name);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(33, "\n                ");

            // Form
            builder.OpenElement(34, "div");
            builder.AddAttribute(35, "class", "col-md-3");
            builder.AddMarkupContent(36, "<label class=\"form-label small\">Form</label>\n                    ");
            builder.OpenElement(37, "select");
            builder.AddAttribute(38, "class", "form-select form-select-sm");
            builder.AddAttribute(39, "value", BindConverter.FormatValue(_newFormType));
            builder.AddAttribute(40, "onchange", EventCallback.Factory.CreateBinder<FormType>(this, value => _newFormType = value, _newFormType));
            builder.SetUpdatesAttributeName("value");
            // Only forms for this deployment are listed, but _newFormType starts from the first
            // entry of FormCatalog.All.
            foreach (var form in AvailableForms)
            {
                builder.OpenElement(41, "option");
                builder.AddAttribute(42, "value", form.Type);
                builder.AddContent(43, form.Label);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(44, "\n                ");

            // Tax year
            builder.OpenElement(45, "div");
            builder.AddAttribute(46, "class", "col-md-2");
            builder.AddMarkupContent(47, "<label class=\"form-label small\">Tax year</label>\n                    ");
            builder.OpenElement(48, "select");
            builder.AddAttribute(49, "class", "form-select form-select-sm");
            builder.AddAttribute(50, "value", BindConverter.FormatValue(_newTaxYear));
            builder.AddAttribute(51, "onchange", EventCallback.Factory.CreateBinder<int>(this, value => _newTaxYear = value, _newTaxYear));
            builder.SetUpdatesAttributeName("value");
            foreach (var year in TaxYears)
            {
                builder.OpenElement(52, "option");
                builder.AddAttribute(53, "value", year);
                builder.AddContent(54, year);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(55, "\n                ");

            // Correction type
            builder.OpenElement(56, "div");
            builder.AddAttribute(57, "class", "col-md-3");
            builder.AddMarkupContent(58, "<label class=\"form-label small\">Type</label>\n                    ");
            builder.OpenElement(59, "select");
            builder.AddAttribute(60, "class", "form-select form-select-sm");
            builder.AddAttribute(61, "value", BindConverter.FormatValue(_newCorrectionType));
            // The three options below are fixed in markup, so any other CorrectionType member is
            // not offered here.
            builder.AddAttribute(62, "onchange", EventCallback.Factory.CreateBinder<CorrectionType>(this, value => _newCorrectionType = value, _newCorrectionType));
            builder.SetUpdatesAttributeName("value");
            builder.OpenElement(63, "option");
            builder.AddAttribute(64, "value", CorrectionType.Original);
            builder.AddContent(65, "Original returns");
            builder.CloseElement();
            builder.AddMarkupContent(66, "\n                        ");
            builder.OpenElement(67, "option");
            builder.AddAttribute(68, "value", CorrectionType.CorrectedType1);
            builder.AddMarkupContent(69, "Corrections — amounts wrong");
            builder.CloseElement();
            builder.AddMarkupContent(70, "\n                        ");
            builder.OpenElement(71, "option");
            builder.AddAttribute(72, "value", CorrectionType.CorrectedType2);
            builder.AddMarkupContent(73, "Corrections — name or TIN wrong");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(74, "\n                ");

            // Actions
            builder.OpenElement(75, "div");
            builder.AddAttribute(76, "class", "col-12 d-flex gap-2 mt-2");
            builder.OpenElement(77, "button");
            builder.AddAttribute(78, "class", "btn btn-sm btn-primary");
            // Create runs CreateAsync. On success the user leaves this page, and on failure _error
            // shows above the list.
            builder.AddAttribute(79, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CreateAsync));
            builder.AddAttribute(80, "disabled", _isWorking);
            builder.AddContent(81, "Create");
            builder.CloseElement();
            builder.AddMarkupContent(82, "\n                    ");
            builder.OpenElement(83, "button");
            builder.AddAttribute(84, "class", "btn btn-sm btn-outline-secondary");
            // Cancel only hides the card. The chosen payer, form, year and correction type stay
            // for the next time it opens.
            builder.AddAttribute(85, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _showNew = false));
            builder.AddContent(86, "Cancel");
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        // Returning here leaves out the table while data loads. The header, error alert and
        // new-batch card above have already been added.
        if (IsLoading)
        {
            builder.AddMarkupContent(87, "<p class=\"text-secondary\">Loading…</p>");
            return;
        }

        // A load failure replaces the whole list. The return keeps the empty _batches from also
        // showing "No batches yet".
        if (LoadError != null)
        {
            builder.OpenElement(88, "div");
            builder.AddAttribute(89, "class", "alert alert-danger");
            builder.AddContent(90, LoadError);
            builder.CloseElement();
            return;
        }

        if (_batches.Count == 0)
        {
            builder.AddMarkupContent(91, "<div class=\"alert alert-info\">No batches yet.</div>");
            return;
        }

        builder.OpenElement(92, "table");
        builder.AddAttribute(93, "class", "table align-middle");
        builder.AddMarkupContent(94, "<thead><tr><th>Batch</th>\n                <th>Payer</th>\n                <th>Form</th>\n                <th>Year</th>\n                <th>Due to the IRS</th>\n                <th class=\"text-end\">Returns</th>\n                <th class=\"text-end\">Reported</th>\n                <th class=\"text-end\">Withheld</th>\n                <th>Status</th></tr></thead>\n        ");
        builder.OpenElement(95, "tbody");
        foreach (var batch in _batches)
        {
            builder.OpenElement(96, "tr");

            builder.OpenElement(97, "td");
            builder.OpenElement(98, "a");
            // Relative link. Its target is the same route CreateAsync navigates to after creating
            // a batch.
            builder.AddAttribute(99, "href", "filings/" + batch.Id);
            builder.AddContent(100, batch.Name);
            builder.CloseElement();
            // Any type other than Original, whether amounts or name/TIN corrections, gets the same
            // badge.
            if (batch.CorrectionType != CorrectionType.Original)
            {
                builder.AddMarkupContent(101, "<span class=\"badge text-bg-info ms-2\">Correction</span>");
            }
            builder.CloseElement();
            builder.AddMarkupContent(102, "\n                    ");

            builder.OpenElement(103, "td");
            builder.AddAttribute(104, "class", "small");
            // The null-conditional leaves the cell empty if the Issuer navigation was not loaded
            // or is null.
            builder.AddContent(105, batch.Issuer?.Name);
            builder.CloseElement();
            builder.AddMarkupContent(106, "\n                    ");

            builder.OpenElement(107, "td");
            builder.AddContent(108, FilingBatchService.FormLabel(batch.FormType));
            builder.CloseElement();
            builder.AddMarkupContent(109, "\n                    ");

            builder.OpenElement(110, "td");
            builder.AddContent(111, batch.TaxYear);
            builder.CloseElement();
            builder.AddMarkupContent(112, "\n                    ");

            builder.OpenElement(113, "td");
            builder.AddAttribute(114, "class", "small");
            builder.OpenComponent<DueDate>(115);
            builder.AddComponentParameter(116, "FormType", batch.FormType);
            builder.AddComponentParameter(117, "TaxYear", batch.TaxYear);
            // Transmitting, Accepted and Filed all count as filed for the due-date display. Every
            // other status counts as not yet filed.
            builder.AddComponentParameter(118, "Filed", batch.Status is BatchStatus.Transmitting or BatchStatus.Accepted or BatchStatus.Filed);
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(119, "\n                    ");

            builder.OpenElement(120, "td");
            builder.AddAttribute(121, "class", "text-end");
            // Records was eagerly loaded with Include in LoadAsync, so counting and summing here
            // need no further queries.
            builder.AddContent(122, batch.Records.Count);
            builder.CloseElement();
            builder.AddMarkupContent(123, "\n                    ");

            builder.OpenElement(124, "td");
            builder.AddAttribute(125, "class", "text-end");
            // "C0" formats the sum as currency in the current culture with no decimals. For
            // example, amounts 1200.50 and 300.25 sum to 1500.75, shown as $1,501 under en-US.
            builder.AddContent(126, batch.Records.Sum(r => r.TotalAmount).ToString("C0"));
            builder.CloseElement();
            builder.AddMarkupContent(127, "\n                    ");

            builder.OpenElement(128, "td");
            builder.AddAttribute(129, "class", "text-end");
            // Records with no withheld amount count as zero through GetValueOrDefault. A batch
            // with withholding 100 and null shows $100.
            builder.AddContent(130, batch.Records.Sum(r => r.FederalIncomeTaxWithheld.GetValueOrDefault()).ToString("C0"));
            builder.CloseElement();
            builder.AddMarkupContent(131, "\n                    ");

            builder.OpenElement(132, "td");
            builder.OpenComponent<StatusPill>(133);
            // Cast to the nullable type because the parameter is passed by name and must match the
            // component's nullable property type.
            builder.AddComponentParameter(134, "Batch", (BatchStatus?)batch.Status);
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Overrides the base class's load step. Only active payers are offered, sorted by name so the
    /// first one becomes the default choice.
    /// </summary>
    protected override async Task LoadAsync()
    {
        _issuers = await Db.Issuers.Where(i => i.IsActive).OrderBy(i => i.Name).ToListAsync();
        // Picks the first payer, so the select's initial display and _newIssuerId agree. With no
        // payers it falls back to Guid.Empty, but the form is then hidden.
        _newIssuerId = _issuers.FirstOrDefault()?.Id ?? Guid.Empty;
        // Newest tax year first, and within a year the most recently created batch first. Issuer
        // and Records are included because the table reads both on every row.
        _batches = await Db.FilingBatches.Include(b => b.Issuer).Include(b => b.Records)
            .OrderByDescending(b => b.TaxYear).ThenByDescending(b => b.CreatedUtc).ToListAsync();
    }

    /// <summary>
    /// The async handler re-renders at its first await, so the Create button shows as disabled
    /// while the service call is in flight.
    /// </summary>
    private async Task CreateAsync()
    {
        _isWorking = true;
        // Cleared before the call so an older failure message does not stay up beside a new
        // attempt.
        _error = null;
        try
        {
            // The organization comes from the base page, so a batch is always created for the
            // current tenant with the four values from the card.
            var batch = await BatchService.CreateAsync(OrganizationId, _newIssuerId, _newTaxYear, _newFormType,
                correctionType: _newCorrectionType);
            // The user moves to the new batch's page, so the local _batches list is not refreshed
            // here.
            Navigation.NavigateTo($"filings/{batch.Id}");
        }
        catch (Exception ex) { _error = ex.Message; }
        finally { _isWorking = false; }
    }
}
