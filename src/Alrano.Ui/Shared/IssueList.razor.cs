/*
 * Renders validation issues as a compact list in which each row holds a coloured severity badge,
 * the field name in readable form when one is given, and the message. The issues are sorted by
 * Severity in descending order, and an empty collection renders nothing at all.
 */
using System.Text.RegularExpressions;

using Microsoft.AspNetCore.Components;

using Alrano.Core.Domain;
using Alrano.Core.Validation;

namespace Alrano.Ui.Shared;

/// <summary>
/// The issues found in a form record or a batch, listed with their severity, most severe first.
/// </summary>
public class IssueList : ComponentBase
{
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        if (System.Linq.Enumerable.Any<Alrano.Core.Validation.ValidationIssue>(Issues))
        {
            __builder.OpenElement(0, "ul");
            __builder.AddAttribute(1, "class", "list-unstyled mb-0 small");
            
            // The order comes from the numeric values of ValidationSeverity, so errors come first
            // only if Error has the highest value. OrderByDescending is stable, so issues with
            // equal severity keep their input order.
            foreach (var issue in System.Linq.Enumerable.OrderByDescending<Alrano.Core.Validation.ValidationIssue, Alrano.Core.Domain.ValidationSeverity>(Issues, (Alrano.Core.Validation.ValidationIssue i) =>
            {
                return i.Severity;
            }))
            {
                __builder.OpenElement(2, "li");
                __builder.AddAttribute(3, "class", "d-flex gap-2 align-items-start py-1");
                __builder.OpenElement(4, "span");
                __builder.AddAttribute(5, "class", "badge rounded-pill " + Css(issue.Severity) + " flex-shrink-0");
                __builder.AddContent(6, Label(issue.Severity));
                __builder.CloseElement();
                __builder.AddMarkupContent(7, "\n                ");
                __builder.OpenElement(8, "span");
                // FriendlyField is called only for non-blank field names, so the string it indexes
                // always has a first character.
                if (!string.IsNullOrWhiteSpace(issue.Field))
                {
                    __builder.OpenElement(9, "strong");
                    __builder.AddContent(10, FriendlyField(issue.Field));
                    __builder.AddContent(11, ":");
                    __builder.CloseElement();
                }
                __builder.AddContent(12, issue.Message);
                __builder.CloseElement();
                __builder.CloseElement();
            }
            __builder.CloseElement();
        }
    }

    [Parameter, EditorRequired] public IEnumerable<ValidationIssue> Issues { get; set; } = Array.Empty<ValidationIssue>();

    /// <summary>
    /// Warnings are labelled "Check". Any severity other than Error or Warning falls back to "Note"
    /// here and to the secondary colour in Css.
    /// </summary>
    private static string Label(ValidationSeverity severity) => severity switch
    {
        ValidationSeverity.Error => "Error",
        ValidationSeverity.Warning => "Check",
        _ => "Note"
    };

    private static string Css(ValidationSeverity severity) => severity switch
    {
        ValidationSeverity.Error => "text-bg-danger",
        ValidationSeverity.Warning => "text-bg-warning",
        _ => "text-bg-secondary"
    };

    /// <summary>
    /// Turns a CamelCase field name into something fit to put in front of someone.
    /// </summary>
    private static string FriendlyField(string field)
    {
        // A space is inserted before every capital except the first character, then the first
        // character is upper-cased. For example, "accountNumber" becomes "Account Number" and
        // "RecipientTin" becomes "Recipient Tin". Runs of capitals are split letter by letter, so
        // "TIN" becomes "T I N".
        return Regex.Replace(field, "(?<!^)([A-Z])", " $1") switch
        {
            var s => char.ToUpperInvariant(s[0]) + s.Substring(1)
        };
    }
}
