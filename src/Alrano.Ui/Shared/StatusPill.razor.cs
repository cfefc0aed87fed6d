/*
 * Renders a single coloured badge whose text and colour describe either a batch status or a
 * transmission status. Label and CssClass check the two parameters in the same order, so the text
 * and the colour always describe the same status.
 */
using Microsoft.AspNetCore.Components;

using Alrano.Core.Domain;

namespace Alrano.Ui.Shared;

/// <summary>
/// A coloured pill showing where a thing is in its life. Batches and transmissions have
/// different vocabularies.
/// </summary>
public class StatusPill : ComponentBase
{
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "span");
        __builder.AddAttribute(1, "class", "badge rounded-pill " + CssClass);
        __builder.AddContent(2, Label);
        __builder.CloseElement();
    }

    [Parameter] public BatchStatus? Batch { get; set; }

    [Parameter] public TransmissionStatus? Transmission { get; set; }

    /// <summary>
    /// Batch takes precedence when both parameters are set. With neither set, the pill reads
    /// "Unknown" in the secondary colour.
    /// </summary>
    private string Label =>
        Batch is { } b ? BatchLabel(b)
        : Transmission is { } t ? TransmissionLabel(t)
        : "Unknown";

    private string CssClass =>
        Batch is { } b ? BatchCss(b)
        : Transmission is { } t ? TransmissionCss(t)
        : "text-bg-secondary";

    /// <summary>
    /// A status not listed here falls back to its enum member name, and BatchCss gives it the
    /// secondary colour, so a new status still renders.
    /// </summary>
    private static string BatchLabel(BatchStatus status) => status switch
    {
        BatchStatus.Draft => "Draft",
        BatchStatus.ReadyToFile => "Ready to file",
        BatchStatus.Transmitting => "Sent, awaiting IRS",
        BatchStatus.Accepted => "Accepted",
        BatchStatus.PartiallyAccepted => "Partly accepted",
        BatchStatus.Rejected => "Rejected",
        BatchStatus.Filed => "Filed",
        _ => status.ToString()
    };

    private static string BatchCss(BatchStatus status) => status switch
    {
        BatchStatus.Draft => "text-bg-secondary",
        BatchStatus.ReadyToFile => "text-bg-primary",
        BatchStatus.Transmitting => "text-bg-warning",
        BatchStatus.Accepted => "text-bg-success",
        BatchStatus.PartiallyAccepted => "text-bg-warning",
        BatchStatus.Rejected => "text-bg-danger",
        BatchStatus.Filed => "text-bg-success",
        _ => "text-bg-secondary"
    };

    /// <summary>
    /// Failed is shown as "Not sent". Created reaches the default colour in TransmissionCss, since
    /// it has no case of its own there.
    /// </summary>
    private static string TransmissionLabel(TransmissionStatus status) => status switch
    {
        TransmissionStatus.Created => "Preparing",
        TransmissionStatus.Sent => "Sent",
        TransmissionStatus.Processing => "Awaiting IRS",
        TransmissionStatus.Accepted => "Accepted",
        TransmissionStatus.AcceptedWithErrors => "Accepted with errors",
        TransmissionStatus.Rejected => "Rejected",
        TransmissionStatus.Failed => "Not sent",
        _ => status.ToString()
    };

    /// <summary>
    /// Sent, Processing and AcceptedWithErrors all use the warning colour, so only the label tells
    /// them apart. Failed and Rejected both use danger.
    /// </summary>
    private static string TransmissionCss(TransmissionStatus status) => status switch
    {
        TransmissionStatus.Accepted => "text-bg-success",
        TransmissionStatus.AcceptedWithErrors => "text-bg-warning",
        TransmissionStatus.Rejected => "text-bg-danger",
        TransmissionStatus.Failed => "text-bg-danger",
        TransmissionStatus.Sent or TransmissionStatus.Processing => "text-bg-warning",
        _ => "text-bg-secondary"
    };
}
