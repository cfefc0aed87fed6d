/*
 * Renders one copy of an information return as HTML: a header with the payer's address and the
 * form's OMB number, tax year, form number, title and copy label, then both TINs, the recipient's
 * address, a row of account and checkbox cells, the numbered boxes, a two-row state table and a
 * closing notice. FormBoxLayout supplies every part that depends on the form, from FormType and
 * TaxYear. TinValidator formats the TINs, and RecipientStatementText supplies the copy label and
 * the instruction paragraphs. Record, Issuer, FormType and TaxYear are read directly with no null
 * checks, so all four must be set before the first render. Copy decides how the recipient TIN is
 * shown and which notice ends the statement.
 */
using Microsoft.AspNetCore.Components;

using Alrano.Core.Domain;
using Alrano.Core.Forms;
using Alrano.Core.Validation;

namespace Alrano.Ui.Shared;

/// <summary>
/// One copy of an information return: the payer block, the recipient block, the boxes,
/// the state rows and the notice that goes with the copy.
/// </summary>
public class FormStatement : ComponentBase
{
    /// <summary>
    /// The first argument of each builder call is a sequence number fixed to that call's place in
    /// the method. Blazor's diffing matches elements across renders by these numbers, so they must
    /// stay constant for each call site, including calls inside loops and branches. Any new call
    /// needs a literal number of its own, never a computed one.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "section");
        __builder.AddAttribute(1, "class", "statement");
        __builder.OpenElement(2, "header");
        __builder.AddAttribute(3, "class", "statement-head");
        __builder.OpenElement(4, "div");
        __builder.AddAttribute(5, "class", "statement-payer");
        __builder.AddMarkupContent(6, "<div class=\"statement-caption\">PAYER\'S name, street address, city or town, state, ZIP code, and telephone no.</div>\n            ");
        __builder.OpenElement(7, "div");
        __builder.AddAttribute(8, "class", "statement-value");
        __builder.OpenElement(9, "strong");
        __builder.AddContent(10, Issuer.Name);
        __builder.CloseElement();
        // Each optional line (second name line, second address line, phone) adds its own line
        // break only when its value is non-blank, so a missing value leaves no empty line in the
        // block.
        if (!string.IsNullOrWhiteSpace(Issuer.NameLine2))
        {
            __builder.AddMarkupContent(11, "<br>");
            __builder.AddContent(12, Issuer.NameLine2);
        }
        __builder.AddMarkupContent(13, "<br>");
        __builder.AddContent(14, Issuer.AddressLine1);
        if (!string.IsNullOrWhiteSpace(Issuer.AddressLine2))
        {
            __builder.AddMarkupContent(15, "<br>");
            __builder.AddContent(16, Issuer.AddressLine2);
        }
        // For the payer, the comma between city and state is always written, even when City or
        // State is empty. The recipient block below adds the comma only when a state is present.
        __builder.AddMarkupContent(17, "<br>");
        __builder.AddContent(18, Issuer.City);
        __builder.AddContent(19, ", ");
        __builder.AddContent(20, Issuer.State);
        __builder.AddContent(21, " ");
        __builder.AddContent(22, Issuer.PostalCode);
        if (!string.IsNullOrWhiteSpace(Issuer.Phone))
        {
            __builder.AddMarkupContent(23, "<br>");
            __builder.AddContent(24, Issuer.Phone);
        }
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.AddMarkupContent(25, "\n\n        ");
        __builder.OpenElement(26, "div");
        __builder.AddAttribute(27, "class", "statement-title");
        __builder.OpenElement(28, "div");
        __builder.AddAttribute(29, "class", "statement-omb");
        __builder.AddContent(30, "OMB No. ");
        // The OMB number, form number and title are derived from FormType alone. The year shown
        // next to them is TaxYear as given.
        __builder.AddContent(31, Alrano.Core.Forms.FormBoxLayout.OmbNumber(FormType));
        __builder.CloseElement();
        __builder.AddMarkupContent(32, "\n            ");
        __builder.OpenElement(33, "div");
        __builder.AddAttribute(34, "class", "statement-year");
        __builder.AddContent(35, TaxYear);
        __builder.CloseElement();
        __builder.AddMarkupContent(36, "\n            ");
        __builder.OpenElement(37, "div");
        __builder.AddAttribute(38, "class", "statement-form");
        __builder.AddContent(39, "Form ");
        __builder.AddContent(40, Alrano.Core.Forms.FormBoxLayout.FormNumber(FormType));
        __builder.CloseElement();
        __builder.AddMarkupContent(41, "\n            ");
        __builder.OpenElement(42, "div");
        __builder.AddAttribute(43, "class", "statement-formtitle");
        __builder.AddContent(44, Alrano.Core.Forms.FormBoxLayout.FormTitle(FormType));
        __builder.CloseElement();
        __builder.AddMarkupContent(45, "\n            ");
        __builder.OpenElement(46, "div");
        __builder.AddAttribute(47, "class", "statement-copy");
        __builder.AddContent(48, Alrano.Core.Forms.RecipientStatementText.CopyLabel(Copy));
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.AddMarkupContent(49, "\n\n    ");
        __builder.OpenElement(50, "div");
        __builder.AddAttribute(51, "class", "statement-parties");
        __builder.OpenElement(52, "div");
        __builder.AddAttribute(53, "class", "statement-cell");
        __builder.AddMarkupContent(54, "<div class=\"statement-caption\">PAYER\'S TIN</div>\n            ");
        __builder.OpenElement(55, "div");
        __builder.AddAttribute(56, "class", "statement-value");
        // The payer's TIN is always shown in full, formatted according to Issuer.TinType.
        __builder.AddContent(57, Alrano.Core.Validation.TinValidator.Format(Issuer.Tin, Issuer.TinType));
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.AddMarkupContent(58, "\n        ");
        __builder.OpenElement(59, "div");
        __builder.AddAttribute(60, "class", "statement-cell");
        __builder.AddMarkupContent(61, "<div class=\"statement-caption\">RECIPIENT\'S TIN</div>\n            ");
        __builder.OpenElement(62, "div");
        __builder.AddAttribute(63, "class", "statement-value");
        // Only the recipient's own copy masks the recipient TIN, through TinValidator.Truncate.
        // Every other Copy value shows the full TIN, formatted according to its TinType.
        __builder.AddContent(64, Copy == Alrano.Core.Forms.FormCopy.Recipient ? Alrano.Core.Validation.TinValidator.Truncate(Record.Recipient.Tin, Record.Recipient.TinType) : Alrano.Core.Validation.TinValidator.Format(Record.Recipient.Tin, Record.Recipient.TinType));
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.AddMarkupContent(65, "\n\n    ");
        __builder.OpenElement(66, "div");
        __builder.AddAttribute(67, "class", "statement-recipient");
        __builder.AddMarkupContent(68, "<div class=\"statement-caption\">RECIPIENT\'S name, street address, city or town, state, ZIP code</div>\n        ");
        __builder.OpenElement(69, "div");
        __builder.AddAttribute(70, "class", "statement-value statement-address");
        __builder.OpenElement(71, "strong");
        __builder.AddContent(72, Record.Recipient.Name);
        __builder.CloseElement();
        if (!string.IsNullOrWhiteSpace(Record.Recipient.NameLine2))
        {
            __builder.AddMarkupContent(73, "<br>");
            __builder.AddContent(74, Record.Recipient.NameLine2);
        }
        __builder.AddMarkupContent(75, "<br>");
        __builder.AddContent(76, Record.Recipient.AddressLine1);
        if (!string.IsNullOrWhiteSpace(Record.Recipient.AddressLine2))
        {
            __builder.AddMarkupContent(77, "<br>");
            __builder.AddContent(78, Record.Recipient.AddressLine2);
        }
        __builder.AddMarkupContent(79, "<br>\n            ");
        __builder.AddContent(80, Record.Recipient.City);
        // ", " and the state are added only when State is non-blank, so an address with only a
        // city gets no dangling comma. The whitespace markup before the postal code renders as a
        // single space on the same line.
        __builder.AddContent(81, string.IsNullOrWhiteSpace(Record.Recipient.State) ? "" : ", " + Record.Recipient.State);
        __builder.AddMarkupContent(82, "\n            ");
        __builder.AddContent(83, Record.Recipient.PostalCode);
        // The province and country lines appear only for recipients outside the US, as decided by
        // IsDomestic. A domestic address ends at the postal code.
        if (!IsDomestic)
        {
            if (!string.IsNullOrWhiteSpace(Record.Recipient.ForeignProvince))
            {
                __builder.AddMarkupContent(84, "<br>");
                __builder.AddContent(85, Record.Recipient.ForeignProvince);
            }
            __builder.AddMarkupContent(86, "<br>");
            __builder.AddContent(87, CountryName);
        }
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.AddMarkupContent(88, "\n\n    ");
        __builder.OpenElement(89, "div");
        __builder.AddAttribute(90, "class", "statement-meta");
        __builder.OpenElement(91, "div");
        __builder.AddAttribute(92, "class", "statement-cell");
        __builder.AddMarkupContent(93, "<div class=\"statement-caption\">Account number</div>\n            ");
        __builder.OpenElement(94, "div");
        __builder.AddAttribute(95, "class", "statement-value");
        __builder.AddContent(96, Record.Recipient.AccountNumber);
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.AddMarkupContent(97, "\n        ");
        __builder.OpenElement(98, "div");
        __builder.AddAttribute(99, "class", "statement-cell");
        __builder.AddMarkupContent(100, "<div class=\"statement-caption\">2nd TIN not.</div>\n            ");
        __builder.OpenElement(101, "div");
        __builder.AddAttribute(102, "class", "statement-value");
        // Checkbox cells show "X" when the flag is set and stay empty otherwise, so the cell and
        // its caption are always present.
        __builder.AddContent(103, Record.Recipient.SecondTinNotice ? "X" : "");
        __builder.CloseElement();
        __builder.CloseElement();
        // The FATCA cell is added only when FormBoxLayout reports that this form and year have the
        // checkbox, so the number of cells in this row can vary.
        if (Alrano.Core.Forms.FormBoxLayout.HasFatcaCheckbox(FormType, TaxYear))
        {
            __builder.OpenElement(104, "div");
            __builder.AddAttribute(105, "class", "statement-cell");
            __builder.AddMarkupContent(106, "<div class=\"statement-caption\">FATCA filing requirement</div>\n                ");
            __builder.OpenElement(107, "div");
            __builder.AddAttribute(108, "class", "statement-value");
            __builder.AddContent(109, Record.FatcaFilingRequirement ? "X" : "");
            __builder.CloseElement();
            __builder.CloseElement();
        }
        // Any correction type other than Original adds a marked cell. Void is captioned VOID, and
        // every other non-original type is captioned CORRECTED.
        if (Record.CorrectionType != Alrano.Core.Domain.CorrectionType.Original)
        {
            __builder.OpenElement(110, "div");
            __builder.AddAttribute(111, "class", "statement-cell");
            __builder.OpenElement(112, "div");
            __builder.AddAttribute(113, "class", "statement-caption");
            __builder.AddContent(114, Record.CorrectionType == Alrano.Core.Domain.CorrectionType.Void ? "VOID" : "CORRECTED");
            __builder.CloseElement();
            __builder.AddMarkupContent(115, "\n                ");
            __builder.AddMarkupContent(116, "<div class=\"statement-value\">X</div>");
            __builder.CloseElement();
        }
        __builder.CloseElement();
        __builder.AddMarkupContent(117, "\n\n    ");
        __builder.OpenElement(118, "div");
        __builder.AddAttribute(119, "class", "statement-boxes");
        // The list and order of boxes, and each box's number, label, kind and value, all come from
        // FormBoxLayout for this record, form and year. This loop only lays them out.
        var boxes = Alrano.Core.Forms.FormBoxLayout.For(Record, FormType, TaxYear);
        
        foreach (var box in boxes)
        {
            __builder.OpenElement(120, "div");
            // When the flag is false, the concatenation appends null, which leaves the class as
            // "statement-box " with a trailing space instead of adding the modifier class.
            __builder.AddAttribute(121, "class", "statement-box " + (box.IsCheckbox ? "statement-box-check" : null));
            __builder.OpenElement(122, "div");
            __builder.AddAttribute(123, "class", "statement-caption");
            // The number span is written only for boxes with a non-empty number, so an unnumbered
            // box shows just its label.
            if (!string.IsNullOrEmpty(box.Number))
            {
                __builder.OpenElement(124, "span");
                __builder.AddAttribute(125, "class", "statement-boxnum");
                __builder.AddContent(126, box.Number);
                __builder.CloseElement();
            }
            __builder.AddContent(127, box.Label);
            __builder.CloseElement();
            __builder.AddMarkupContent(128, "\n                ");
            __builder.OpenElement(129, "div");
            __builder.AddAttribute(130, "class", "statement-value " + (box.IsMoney ? "statement-amount" : null));
            // Money boxes get a "$ " prefix in front of the value. A box without a value still
            // renders its empty value div, so the layout keeps the cell in place.
            if (box.HasValue && box.IsMoney)
            {
                __builder.AddContent(131, "$ ");
                __builder.AddContent(132, box.Value);
            }
            else if (box.HasValue)
            {
                __builder.AddContent(133, box.Value);
            }
            __builder.CloseElement();
            __builder.CloseElement();
        }
        __builder.CloseElement();
        // The state columns depend only on FormType. The header row and both body rows use the
        // same list, so their cells line up.
        var stateColumns = Alrano.Core.Forms.FormBoxLayout.StateColumns(FormType);
        __builder.OpenElement(134, "table");
        __builder.AddAttribute(135, "class", "statement-states");
        __builder.OpenElement(136, "thead");
        __builder.OpenElement(137, "tr");
        
        foreach (var column in stateColumns)
        {
            __builder.OpenElement(138, "th");
            __builder.AddContent(139, column.Number);
            __builder.AddContent(140, " ");
            __builder.AddContent(141, column.Label);
            __builder.CloseElement();
        }
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.AddMarkupContent(142, "\n        ");
        __builder.OpenElement(143, "tbody");
        // Exactly two state rows are drawn, for sequences 1 and 2, whether or not records exist
        // for them. Records with any other sequence number are never shown. When two records share
        // a sequence, only the first one in StateRecords is used.
        var sequence = 1;
        Alrano.Core.Domain.StateTaxRecord state;

        while (sequence <= 2)
        {
            // state is null when no record has this sequence, and in that case each column's Value
            // is called with null.
            state = Record.StateRecords.FirstOrDefault(s => s.Sequence == sequence);
            __builder.OpenElement(144, "tr");
            
            foreach (var column in stateColumns)
            {
                __builder.OpenElement(145, "td");
                __builder.AddContent(146, column.Value(state));
                __builder.CloseElement();
            }
            __builder.CloseElement();
            sequence++;
        }
        __builder.CloseElement();
        __builder.CloseElement();
        // The recipient's copy ends with the IRS notice and the instruction paragraphs for this
        // form and year. Every other copy ends only with the notice to retain the copy.
        if (Copy == FormCopy.Recipient)
        {
            __builder.OpenElement(147, "p");
            __builder.AddAttribute(148, "class", "statement-notice");
            __builder.AddContent(149, "This is important tax information and is being furnished to the IRS. If you are required to file a return, a negligence penalty or other sanction may be imposed on you if this income is taxable and the IRS determines that it has not been reported.");
            __builder.CloseElement();
            __builder.OpenElement(150, "div");
            __builder.AddAttribute(151, "class", "statement-instructions");
            __builder.AddMarkupContent(152, "<h3>Instructions for Recipient</h3>");
            
            foreach (var paragraph in Alrano.Core.Forms.RecipientStatementText.InstructionsFor(FormType, TaxYear))
            {
                __builder.OpenElement(153, "p");
                // A paragraph with a heading starts with the heading in bold, followed by a
                // period. The body follows in the same paragraph element.
                if (paragraph.HasHeading)
                {
                    __builder.OpenElement(154, "strong");
                    __builder.AddContent(155, paragraph.Heading);
                    __builder.AddContent(156, ".");
                    __builder.CloseElement();
                }
                __builder.AddContent(157, paragraph.Body);
                __builder.CloseElement();
            }
            __builder.CloseElement();
        }
        else
        {
            __builder.OpenElement(158, "p");
            __builder.AddAttribute(159, "class", "statement-notice");
            __builder.AddContent(160, "Retain this copy for your records. Keep it for at least four years from the due date of the return.");
            __builder.CloseElement();
        }
        __builder.CloseElement();
    }

    /// <summary>
    /// One recipient's information return.
    /// </summary>
    [Parameter, EditorRequired] public FormRecord Record { get; set; } = null!;

    /// <summary>
    /// The payer shown on the statement.
    /// </summary>
    [Parameter, EditorRequired] public Issuer Issuer { get; set; } = null!;

    /// <summary>
    /// Selects the OMB number, form number, title, boxes, state columns and instruction text.
    /// </summary>
    [Parameter, EditorRequired] public FormType FormType { get; set; }

    /// <summary>
    /// Printed in the header. It is also passed to FormBoxLayout and RecipientStatementText, where
    /// it decides the boxes, whether the FATCA cell appears, and which instructions are shown.
    /// </summary>
    [Parameter, EditorRequired] public int TaxYear { get; set; }

    /// <summary>
    /// The copy this is. Defaults to the recipient's copy.
    /// </summary>
    [Parameter] public FormCopy Copy { get; set; }

    /// <summary>
    /// A blank country code counts as domestic, as does "US" in any case: "us" is domestic and "CA"
    /// is not. CountryName is read only when this is false, so its lookup always gets a non-blank
    /// code. A code that is missing from ReferenceData.CommonCountries is printed as it stands.
    /// </summary>
    private bool IsDomestic =>
        string.IsNullOrWhiteSpace(Record.Recipient.CountryCode) ||
        Record.Recipient.CountryCode.Equals("US", StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// The recipient's country of residence, spelled out.
    /// </summary>
    private string CountryName =>
        ReferenceData.CommonCountries.TryGetValue(Record.Recipient.CountryCode, out var name)
            ? name
            : Record.Recipient.CountryCode;
}
