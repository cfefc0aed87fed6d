using System.Xml.Linq;
using Alrano.Core.Domain;

namespace Alrano.Core.Iris.A2A;

/// <summary>
/// Supplies the access token used to authenticate with IRIS.
/// </summary>
public interface IIrisAccessTokenProvider
{
    Task<string> GetTokenAsync(CancellationToken cancellationToken = default);
}

/// <summary>
/// A transport to one IRIS environment: transmits a payload and retrieves
/// acknowledgements.
/// </summary>
public interface IIrisTransport
{
    IrisEnvironment Environment { get; }

    /// <summary>
    /// The same uniqueTransmissionId goes back into GetAcknowledgementAsync along with the receipt
    /// id, so keep both together.
    /// </summary>
    Task<IrisTransmitResult> TransmitAsync(
        XDocument payload,
        string uniqueTransmissionId,
        CancellationToken cancellationToken = default);

    Task<IrisAckResult> GetAcknowledgementAsync(
        string receiptId,
        string uniqueTransmissionId,
        CancellationToken cancellationToken = default);
}
