/*
 * Renders a form's filing deadline as a date span for a given form type and tax year, plus
 * optional lines for days remaining, the payee-copy date and a not-yet-confirmed flag.
 * OnParametersSet looks up the deadlines and caches the day difference. BuildRenderTree and the
 * Css property both read those cached fields, so the colour and the countdown text always come
 * from the same lookup.
 */
#pragma warning disable 1591

namespace Alrano.Ui.Shared
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Threading.Tasks;
    using global::Microsoft.AspNetCore.Components;
    using Alrano.Core.Forms;

    public class DueDate : global::Microsoft.AspNetCore.Components.ComponentBase
    {
        private FormDeadlines _deadlines;
        /// <summary>
        /// Whole days from the reference date to the electronic filing date; negative once that
        /// date has passed, null when there is no such date.
        /// </summary>
        private int? _days;

        protected override void BuildRenderTree(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // With no deadlines loaded, only a muted dash is shown.
            if (_deadlines is null)
            {
                __builder.AddMarkupContent(0, "<span class=\"text-secondary small\">—</span>");
                return;
            }

            // Without a filing date, a muted hint is shown instead, with the note as its tooltip.
            if (!_deadlines.HasFilingDate)
            {
                __builder.OpenElement(1, "span");
                __builder.AddAttribute(2, "class", "text-secondary small");
                __builder.AddAttribute(3, "title", _deadlines.Note);
                __builder.AddContent(4, "Check the instructions");
                __builder.CloseElement();
                return;
            }

            __builder.OpenElement(5, "span");
            __builder.AddAttribute(6, "class", Css);
            __builder.AddContent(7, _deadlines.FileElectronically.Value.ToString("d MMM yyyy"));
            __builder.CloseElement();

            // Filed items get no countdown. For example, a due day number of 100 against today's
            // 103 gives -3, shown as "3 day(s) late".
            if (!Filed && _days is { } d)
            {
                __builder.OpenElement(8, "span");
                __builder.AddAttribute(9, "class", "d-block small " + Css);
                __builder.AddContent(10,
                    d < 0 ? $"{-d} day(s) late"
                    : d == 0 ? "due today"
                    : $"in {d} day(s)");
                __builder.CloseElement();
            }

            // The payee-copy line appears only when enabled and a furnishing date exists.
            if (ShowFurnishing && _deadlines.FurnishToRecipient is { } g)
            {
                __builder.OpenElement(11, "span");
                __builder.AddAttribute(12, "class", "d-block small text-secondary");
                __builder.AddMarkupContent(13, "\n            Payee copies ");
                __builder.AddContent(14, g.ToString("d MMM"));
                __builder.CloseElement();
            }

            if (_deadlines.Provisional)
            {
                __builder.OpenElement(15, "span");
                __builder.AddAttribute(16, "class", "d-block small text-warning");
                __builder.AddAttribute(17, "title", _deadlines.Note);
                __builder.AddContent(18, "Not yet confirmed");
                __builder.CloseElement();
            }
        }

        [global::Microsoft.AspNetCore.Components.ParameterAttribute(), global::Microsoft.AspNetCore.Components.EditorRequiredAttribute()]
        public global::Alrano.Core.Domain.FormType FormType { get; set; }
        [global::Microsoft.AspNetCore.Components.ParameterAttribute(), global::Microsoft.AspNetCore.Components.EditorRequiredAttribute()]
        public int TaxYear { get; set; }
        [global::Microsoft.AspNetCore.Components.ParameterAttribute()]
        public bool Filed { get; set; }
        [global::Microsoft.AspNetCore.Components.ParameterAttribute()]
        public bool ShowFurnishing { get; set; } = true;
        [global::Microsoft.AspNetCore.Components.ParameterAttribute()]
        public DateOnly? Today { get; set; }

        protected override void OnParametersSet()
        {
            // This runs on every parameter change. Today can pin the reference date; otherwise the
            // local system date is used.
            _deadlines = FormDueDates.For(FormType, TaxYear);
            _days = _deadlines.FileElectronically is { } due
                ? due.DayNumber - (Today ?? DateOnly.FromDateTime(DateTime.Today)).DayNumber
                : null;
        }

        /// <summary>
        /// Colour bands: negative is danger, 0 to 14 is warning, and anything later is unstyled.
        /// Filed items and a null count stay muted.
        /// </summary>
        private string Css => Filed
            ? "text-secondary"
            : _days switch
            {
                null => "text-secondary",
                < 0 => "text-danger fw-semibold",
                <= 14 => "text-warning fw-semibold",
                _ => string.Empty,
            };
    }
}
#pragma warning restore 1591
