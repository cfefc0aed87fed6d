/*
 * Wraps the routed page body in a statement-page div and adds Blazor's error bar, with no
 * navigation or footer around the content.
 */
using Microsoft.AspNetCore.Components;

namespace Alrano.Ui.Shared;

/// <summary>
/// The layout used when printing, without the navigation bar and the footer.
/// </summary>
public class PrintLayout : LayoutComponentBase
{
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "statement-page");
        __builder.AddContent(2, Body);
        __builder.CloseElement();
        __builder.AddMarkupContent(3, "\n\n");
        // The Blazor runtime finds this element by its id blazor-error-ui to show an unhandled
        // error, so the id must stay as written.
        __builder.AddMarkupContent(4, "<div id=\"blazor-error-ui\" data-nosnippet>\n    An unhandled error has occurred.\n    <a href=\".\" class=\"reload\">Reload</a>\n    <span class=\"dismiss\">🗙</span></div>");
    }
}
