using System.Collections.Generic;

namespace Alrano.Data.Services;

/// <summary>
/// What a send is about to do - counted out before anything is sent.
///
/// A send reports what it did per-payee (sent / already sent
/// this year / skipped - no consent), and that means the preview has to be
/// computed before the send, not reconstructed from the results afterwards.
/// </summary>
public record DeliveryPreview(
    int Consented,
    int AlreadySent,
    IReadOnlyList<string> NoConsent,
    IReadOnlyList<string> NoEmail)
{
    /// <summary>Anything at all for the model to go and fetch?</summary>
    public bool HasAnythingToSend => Consented > 0;

    /// <summary>How many payees COULD be asked now that a model is up.</summary>
    public int CouldBeAsked => NoConsent.Count;
}
