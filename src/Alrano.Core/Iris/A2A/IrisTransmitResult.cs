namespace Alrano.Core.Iris.A2A;

/// <summary>
/// What IRIS said to an upload: accepted for processing with a receipt id, or refused with
/// a reason. The acknowledgement comes later, by the receipt id.
/// </summary>
/// <param name="RawResponse">The response text as received, when there was one.</param>
public record IrisTransmitResult(bool Accepted, string? ReceiptId, string? ErrorMessage, string? RawResponse)
{
    /// <summary>
    /// A Success always carries a receipt id and no error. A Failure never carries a receipt id, so
    /// nothing can be polled from it.
    /// </summary>
    public static IrisTransmitResult Success(string receiptId, string rawResponse) =>
        new(true, receiptId, null, rawResponse);

    public static IrisTransmitResult Failure(string message, string? rawResponse) =>
        new(false, null, message, rawResponse);
}
