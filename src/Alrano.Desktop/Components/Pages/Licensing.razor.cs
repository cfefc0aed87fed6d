/*
 * Renders the license page from a status snapshot taken from the injected license service on each
 * render, and lets the user paste a key to install, replace or remove it. Install and Remove call
 * the service, then store a message and an alert style in fields that the next render shows above
 * the cards. The entered key lives in a field bound to the textarea on every input event, and that
 * field also decides whether the install button is enabled. The status card, the terms table, the
 * key-entry title and the remove button all depend on the status read at the start of rendering.
 */
using Alrano.Core.Licensing;
using Alrano.Desktop.Services;
using System.Collections.Generic;
using System.Threading.Tasks;
using Alrano.Ui.Abstractions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.Authorization;

namespace Alrano.Desktop.Components.Pages
{
    [Authorize]
    [Route("/license")]
    public class Licensing : TenantPageBase
    {
        /// <summary>
        /// Source of both actions and of the status shown; its Status is read afresh each time the
        /// tree is built, so a change made by Install or Remove appears on the re-render that
        /// follows the click.
        /// </summary>
        [Inject] private DesktopLicenseService LicenseService { get; set; } = default!;

        /// <summary>
        /// Text bound to the textarea; it stays as typed until an install reports a licensed state,
        /// so a rejected key can be corrected in place.
        /// </summary>
        private string _entered = string.Empty;
        /// <summary>
        /// Null means no alert is shown; only Install or Remove set it, and it stays until the next
        /// of them replaces it.
        /// </summary>
        private string? _message;
        private string _messageClass = "alert-info";

        /// <summary>
        /// Nothing to fetch ahead of rendering, since the status comes from the service during each
        /// render.
        /// </summary>
        protected override Task LoadAsync() => Task.CompletedTask;

        private void Install()
        {
            // The returned status supplies both the message and, through its state, the alert
            // style chosen below.
            var status = LicenseService.Install(_entered);
            _message = status.Message;
            // Valid gives success and Expired a warning; Missing or any other state falls to
            // danger.
            _messageClass = status.State switch
            {
                LicenseState.Valid => "alert-success",
                LicenseState.Expired => "alert-warning",
                _ => "alert-danger"
            };

            // The box is cleared only after a licensed result, so a rejected key stays for
            // editing, and the now empty text disables the install button again.
            if (status.IsLicensed)
            {
                _entered = string.Empty;
            }
        }

        private void Remove()
        {
            LicenseService.Remove();
            _message = "The license was removed. Everything you have entered is still here.";
            _messageClass = "alert-info";
        }

        /// <summary>
        /// Maps the state to the card heading; any state besides the three named ones reads as a
        /// license problem.
        /// </summary>
        private static string Heading(LicenseStatus status) => status.State switch
        {
            LicenseState.Valid => "Licensed",
            LicenseState.Expired => "License expired",
            LicenseState.Missing => "No license",
            _ => "License problem"
        };

        /// <summary>
        /// The numbers passed to the builder are sequence numbers Blazor uses to diff renders; each
        /// must stay unique and fixed for its place in this method, including inside the if blocks,
        /// so new markup needs new numbers.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Read once so every part of this render reflects the same status.
            var status = LicenseService.Status;

            builder.OpenComponent<PageTitle>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(2, "License")));
            builder.CloseComponent();

            builder.AddMarkupContent(3, "<h1>License</h1>\n");
            builder.AddMarkupContent(4, "<p class=\"text-secondary\">\n    Your key is checked on this computer. 1099-Help never contacts a licensing server, so\n    it keeps working on a machine with no internet access or a firewall that blocks it.\n</p>");

            if (_message != null)
            {
                builder.OpenElement(5, "div");
                builder.AddAttribute(6, "class", "alert " + _messageClass);
                builder.AddContent(7, _message);
                builder.CloseElement();
            }

            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "row g-4");

            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "col-lg-7");

            // Current status
            builder.OpenElement(12, "div");
            // Adds the green border only when licensed; otherwise null is concatenated and the
            // class is just "card mb-3 ".
            builder.AddAttribute(13, "class", "card mb-3 " + (status.IsLicensed ? "border-success" : null));
            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "card-body");

            builder.OpenElement(16, "h2");
            builder.AddAttribute(17, "class", "h6");
            builder.AddContent(18, Heading(status));
            builder.CloseElement();

            builder.OpenElement(19, "p");
            builder.AddAttribute(20, "class", "mb-0");
            builder.AddContent(21, status.Message);
            builder.CloseElement();

            var terms = status.Terms;
            // Terms are shown only when the status carries them; without them the card holds the
            // heading and message alone.
            if (terms != null)
            {
                builder.OpenElement(22, "table");
                builder.AddAttribute(23, "class", "table table-sm mt-3 mb-0");
                builder.OpenElement(24, "tbody");

                builder.OpenElement(25, "tr");
                builder.AddMarkupContent(26, "<th style=\"width:10rem;\">Licensed to</th>");
                builder.OpenElement(27, "td");
                builder.AddContent(28, terms.Licensee);
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(29, "tr");
                builder.AddMarkupContent(30, "<th>Tax years</th>");
                builder.OpenElement(31, "td");
                // Years are joined with a comma and space, so two years read "first, second"; an
                // empty list leaves the cell blank.
                builder.AddContent(32, string.Join(", ", terms.TaxYears));
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(33, "tr");
                builder.AddMarkupContent(34, "<th>Payers</th>");
                builder.OpenElement(35, "td");
                // A null limit reads "unlimited"; a limit of 50 reads "up to 50".
                builder.AddContent(36, terms.MaxPayers is int max ? $"up to {max}" : "unlimited");
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(37, "tr");
                builder.AddMarkupContent(38, "<th>Expires</th>");
                builder.OpenElement(39, "td");
                // Formatted with the current culture's short date pattern; a null expiry shows
                // "never".
                builder.AddContent(40, terms.ExpiresUtc?.ToString("d") ?? "never");
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(41, "tr");
                builder.AddMarkupContent(42, "<th>License id</th>");
                builder.OpenElement(43, "td");
                builder.OpenElement(44, "code");
                builder.AddAttribute(45, "class", "small");
                builder.AddContent(46, terms.Id);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();

                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();

            // Key entry
            builder.OpenElement(47, "div");
            builder.AddAttribute(48, "class", "card");
            builder.OpenElement(49, "div");
            builder.AddAttribute(50, "class", "card-body");

            builder.OpenElement(51, "h2");
            builder.AddAttribute(52, "class", "h6");
            // The title switches to "Replace" whenever a licensed status exists, because
            // installing then overwrites the current key.
            builder.AddContent(53, status.IsLicensed ? "Replace the key" : "Enter your key");
            builder.CloseElement();

            builder.AddMarkupContent(54, "<p class=\"small text-secondary\">\n                    Paste the whole block from your license email, including the\n                    <code>1099HELP-</code> at the front. Line breaks do not matter.\n                </p>\n\n                ");

            builder.OpenElement(55, "textarea");
            builder.AddAttribute(56, "class", "form-control font-monospace small");
            builder.AddAttribute(57, "rows", "4");
            builder.AddAttribute(58, "placeholder", "1099HELP-1.…");
            // Hand-written two-way binding: the field goes out as the value, the oninput binder
            // writes each keystroke back into _entered, and SetUpdatesAttributeName marks value as
            // the attribute this event updates so the renderer keeps it in step with the browser.
            builder.AddAttribute(59, "value", BindConverter.FormatValue(_entered));
            builder.AddAttribute(60, "oninput", EventCallback.Factory.CreateBinder(this, value => _entered = value, _entered));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();

            builder.OpenElement(61, "div");
            builder.AddAttribute(62, "class", "d-flex gap-2 mt-2");

            builder.OpenElement(63, "button");
            builder.AddAttribute(64, "class", "btn btn-primary btn-sm");
            // Passing this as receiver makes the page re-render after Install, showing the new
            // message and status.
            builder.AddAttribute(65, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Install));
            // Blank or whitespace-only input keeps the button disabled; because binding runs on
            // every input event, it enables as soon as real text is typed.
            builder.AddAttribute(66, "disabled", string.IsNullOrWhiteSpace(_entered));
            builder.AddMarkupContent(67, "\n                        Install this key\n                    ");
            builder.CloseElement();

            // Any state other than Missing shows the remove button, so an expired or otherwise
            // faulty license can be removed too.
            if (status.State != LicenseState.Missing)
            {
                builder.OpenElement(68, "button");
                builder.AddAttribute(69, "class", "btn btn-outline-secondary btn-sm");
                builder.AddAttribute(70, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Remove));
                builder.AddMarkupContent(71, "\n                            Remove the current license\n                        ");
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();

            // Side column
            builder.OpenElement(72, "div");
            builder.AddAttribute(73, "class", "col-lg-5");

            builder.AddMarkupContent(74, "<div class=\"card\"><div class=\"card-body\"><h2 class=\"h6\">What a license covers</h2>\n                <ul class=\"small ps-3 mb-0\"><li class=\"mb-2\"><strong>Named tax years.</strong> The forms and the IRS templates change\n                        every year, so each filing season is licensed separately.\n                    </li>\n                    <li class=\"mb-2\"><strong>Producing the upload file.</strong> Everything else — vendors,\n                        batches, checking for errors, payee copies — works without a license.\n                        Nothing you have entered is ever locked away.\n                    </li>\n                    <li><strong>This computer.</strong> The key is a file; copying it to another\n                        machine works. We are trusting you, and the license id in every key says\n                        who it was issued to.\n                    </li></ul></div></div>\n\n        ");

            builder.OpenElement(75, "div");
            builder.AddAttribute(76, "class", "card mt-3");
            builder.OpenElement(77, "div");
            builder.AddAttribute(78, "class", "card-body");
            builder.AddMarkupContent(79, "<h2 class=\"h6\">Keeping it</h2>\n                <p class=\"small mb-1\">The key is stored at:</p>\n                ");
            builder.OpenElement(80, "p");
            builder.AddAttribute(81, "class", "small font-monospace text-break mb-2");
            // Shows the service's key location as text, broken anywhere if long, so the user can
            // find the key file.
            builder.AddContent(82, LicenseService.KeyPath);
            builder.CloseElement();
            builder.AddMarkupContent(83, "<p class=\"small text-secondary mb-0\">\n                    It survives updates and uninstalling. Keep the original email as well —\n                    it is the easiest way to reinstall on a new computer.\n                </p>");
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();

            builder.CloseElement();
        }
    }
}
