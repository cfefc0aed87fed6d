/*
 * Renders a fixed not-found heading and message inside the main layout at the not-found route,
 * with no state, no services and no Authorize attribute.
 */
using Alrano.Ui.Abstractions;
using Alrano.Desktop.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;

namespace Alrano.Desktop.Components.Pages
{
    [Layout(typeof(Layout.MainLayout))]
    [Route("/not-found")]
    public class NotFound : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<h3>Not Found</h3>\r\n");
            builder.AddMarkupContent(1, "<p>Sorry, the content you are looking for does not exist.</p>");
        }
    }
}
