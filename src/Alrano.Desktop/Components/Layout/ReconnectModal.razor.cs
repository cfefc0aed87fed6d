/*
 * Renders the reconnection UI for an interactive server session: a module script, followed by a
 * static dialog. The dialog holds messages for a first rejoin attempt, repeated attempts with a
 * seconds counter, a final failure, a server-side pause and a failed resume, along with Retry and
 * Resume buttons. This component writes all of that as fixed markup and attaches no handlers of
 * its own. The ids and class names are the hooks other code uses to find and toggle these parts,
 * so they must stay unchanged.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Alrano.Core.Domain;
using Alrano.Core.Validation;
using Alrano.Data.Services;
using Alrano.Core.Forms;
namespace Alrano.Desktop.Components.Layout
{
public class ReconnectModal : Microsoft.AspNetCore.Components.ComponentBase
{
/// <inheritdoc />
protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
	{
		__builder.OpenElement(0, "script");
		__builder.AddAttribute(1, "type", "module");
		// Assets maps the script's path to the URL the app actually serves it under, so the
		// reference keeps working if the served file name differs from the source path.
		__builder.AddAttribute(2, "src", Assets["Components/Layout/ReconnectModal.razor.js"]);
		__builder.AddAttribute(3, "b-bvtam9vd6y");
		__builder.CloseElement();
		__builder.AddMarkupContent(4, "\r\n\r\n");
		// The seconds span is left empty, because this component never sets its content. The
		// message paragraphs and buttons carry the classes that decide when each one is shown.
		__builder.AddMarkupContent(5, "<dialog id=\"components-reconnect-modal\" data-nosnippet b-bvtam9vd6y><div class=\"components-reconnect-container\" b-bvtam9vd6y><div class=\"components-rejoining-animation\" aria-hidden=\"true\" b-bvtam9vd6y><div b-bvtam9vd6y></div>\r\n            <div b-bvtam9vd6y></div></div>\r\n        <p class=\"components-reconnect-first-attempt-visible\" b-bvtam9vd6y>\r\n            Rejoining the server...\r\n        </p>\r\n        <p class=\"components-reconnect-repeated-attempt-visible\" b-bvtam9vd6y>\r\n            Rejoin failed... trying again in <span id=\"components-seconds-to-next-attempt\" b-bvtam9vd6y></span> seconds.\r\n        </p>\r\n        <p class=\"components-reconnect-failed-visible\" b-bvtam9vd6y>\r\n            Failed to rejoin.<br b-bvtam9vd6y>Please retry or reload the page.\r\n        </p>\r\n        <button id=\"components-reconnect-button\" class=\"components-reconnect-failed-visible\" b-bvtam9vd6y>\r\n            Retry\r\n        </button>\r\n        <p class=\"components-pause-visible\" b-bvtam9vd6y>\r\n            The session has been paused by the server.\r\n        </p>\r\n        <p class=\"components-resume-failed-visible\" b-bvtam9vd6y>\r\n            Failed to resume the session.<br b-bvtam9vd6y>Please retry or reload the page.\r\n        </p>\r\n        <button id=\"components-resume-button\" class=\"components-pause-visible components-resume-failed-visible\" b-bvtam9vd6y>\r\n            Resume\r\n        </button></div></dialog>");
	}
}
}
