/*
 * Renders the app's top navigation bar as one nav element holding eight NavLink components, each
 * with the nav-link class and a relative route. The links are emitted in a fixed order: Home,
 * Vendors, TIN matching, Upload, Your business, Filings and Settings, then a spacer span, then
 * License. Each NavLink receives its visible text through a ChildContent render fragment. Plain
 * whitespace markup separates the links. No state or parameters are involved, so every render
 * produces the same tree.
 */
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Alrano.Core.Domain;
using Alrano.Core.Validation;
using Alrano.Data.Services;
using Alrano.Core.Forms;
namespace Alrano.Desktop.Components.Layout
{
/// <summary>
/// Has no fields, parameters or lifecycle overrides, so the output depends only on the render tree
/// built below.
/// </summary>
public class NavMenu : Microsoft.AspNetCore.Components.ComponentBase
{
/// <inheritdoc />
protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
	{
		// The first argument of each builder call is a sequence number the renderer uses to match
		// frames between renders. The numbers must stay unique and in a fixed order within this
		// method, so a new link needs numbers that collide with none of the existing ones.
		__builder.OpenElement(0, "nav");
		__builder.AddAttribute(1, "class", "appnav");
		// A value-less attribute like this is Blazor's CSS isolation marker, which lets the
		// component's scoped styles reach this element.
		__builder.AddAttribute(2, "b-74g9nmk41z");
		__builder.OpenComponent<global::Microsoft.AspNetCore.Components.Routing.NavLink>(3);
		__builder.AddComponentParameter(4, "class", "nav-link");
		// An empty href resolves to the app's base URI, which is the "/" route the Home page
		// declares.
		__builder.AddComponentParameter(5, "href", "");
		// With NavLinkMatch.All, Home is marked active only when the whole URL matches. The
		// default prefix match on an empty href would match every page and keep Home highlighted
		// everywhere.
		__builder.AddComponentParameter(6, "Match", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.Routing.NavLinkMatch>(Microsoft.AspNetCore.Components.Routing.NavLinkMatch.All));
		__builder.AddAttribute(7, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
			__builder2.AddContent(8, "Home");
		}
		));
		__builder.CloseComponent();
		__builder.AddMarkupContent(9, "\n    ");
		__builder.OpenComponent<global::Microsoft.AspNetCore.Components.Routing.NavLink>(10);
		__builder.AddComponentParameter(11, "class", "nav-link");
		// The remaining links keep the default prefix match, so "vendors" also stays active on
		// sub-routes such as vendors/new.
		__builder.AddComponentParameter(12, "href", "vendors");
		__builder.AddAttribute(13, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
			__builder2.AddContent(14, "Vendors");
		}
		));
		__builder.CloseComponent();
		__builder.AddMarkupContent(15, "\n    ");
		__builder.OpenComponent<global::Microsoft.AspNetCore.Components.Routing.NavLink>(16);
		__builder.AddComponentParameter(17, "class", "nav-link");
		__builder.AddComponentParameter(18, "href", "tin-matching");
		__builder.AddAttribute(19, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
			__builder2.AddContent(20, "TIN matching");
		}
		));
		__builder.CloseComponent();
		__builder.AddMarkupContent(21, "\n    ");
		__builder.OpenComponent<global::Microsoft.AspNetCore.Components.Routing.NavLink>(22);
		__builder.AddComponentParameter(23, "class", "nav-link");
		__builder.AddComponentParameter(24, "href", "upload");
		__builder.AddAttribute(25, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
			__builder2.AddContent(26, "Upload");
		}
		));
		__builder.CloseComponent();
		__builder.AddMarkupContent(27, "\n    ");
		__builder.OpenComponent<global::Microsoft.AspNetCore.Components.Routing.NavLink>(28);
		__builder.AddComponentParameter(29, "class", "nav-link");
		__builder.AddComponentParameter(30, "href", "payers");
		__builder.AddAttribute(31, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
			__builder2.AddContent(32, "Your business");
		}
		));
		__builder.CloseComponent();
		__builder.AddMarkupContent(33, "\n    ");
		__builder.OpenComponent<global::Microsoft.AspNetCore.Components.Routing.NavLink>(34);
		__builder.AddComponentParameter(35, "class", "nav-link");
		__builder.AddComponentParameter(36, "href", "filings");
		__builder.AddAttribute(37, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
			__builder2.AddContent(38, "Filings");
		}
		));
		__builder.CloseComponent();
		__builder.AddMarkupContent(39, "\n    ");
		__builder.OpenComponent<global::Microsoft.AspNetCore.Components.Routing.NavLink>(40);
		__builder.AddComponentParameter(41, "class", "nav-link");
		__builder.AddComponentParameter(42, "href", "settings");
		__builder.AddAttribute(43, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
			__builder2.AddContent(44, "Settings");
		}
		));
		__builder.CloseComponent();
		// The spacer is written as raw markup, so its isolation attribute has to appear in the
		// string itself. The span sits between Settings and License in the bar.
		__builder.AddMarkupContent(45, "\n    <span class=\"spacer\" b-74g9nmk41z></span>\n    ");
		__builder.OpenComponent<global::Microsoft.AspNetCore.Components.Routing.NavLink>(46);
		__builder.AddComponentParameter(47, "class", "nav-link");
		__builder.AddComponentParameter(48, "href", "license");
		__builder.AddAttribute(49, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
			__builder2.AddContent(50, "License");
		}
		));
		__builder.CloseComponent();
		// Closes the nav opened at the top, and every Open call above is paired with a Close in
		// the same nesting order.
		__builder.CloseElement();
	}
}
}
