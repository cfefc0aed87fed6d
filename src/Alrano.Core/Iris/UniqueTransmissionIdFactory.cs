/*
 * Builds and parses transmission ids made of five colon-separated fields: a UUID, the application
 * id, the upper-cased transmitter control code, an empty field and the request type.
 */
namespace Alrano.Core.Iris;

public readonly record struct UniqueTransmissionIdParts(Guid Uuid, string ApplicationId, string TransmitterControlCode, string RequestType);

public static class UniqueTransmissionIdFactory
{
    public const string ApplicationId = "IRIS";
    public const string RequestType = "A";

    public static string Create(string transmitterControlCode) => Create(Guid.NewGuid(), transmitterControlCode);

    /// <summary>
    /// The "D" format writes the UUID as 36 hyphenated characters, and the doubled colon leaves the
    /// fourth field empty.
    /// </summary>
    public static string Create(Guid uuid, string transmitterControlCode)
        => $"{uuid:D}:{ApplicationId}:{transmitterControlCode.ToUpperInvariant()}::{RequestType}";

    public static bool TryParse(string? value, out UniqueTransmissionIdParts parts)
    {
        parts = default;
        if (string.IsNullOrWhiteSpace(value)) return false;

        var fields = value.Split(':');
        // Parsing checks only the field count and the UUID. The empty fourth field is ignored, and
        // fields 1 and 4 are not compared with the constants.
        if (fields.Length != 5 || !Guid.TryParse(fields[0], out var uuid)) return false;

        parts = new UniqueTransmissionIdParts(uuid, fields[1], fields[2], fields[4]);
        return true;
    }

    /// <summary>
    /// The comparison ignores case and trims only the supplied code, not the parsed one.
    /// </summary>
    public static bool MatchesTcc(string? utid, string transmitterControlCode)
        => TryParse(utid, out var parts)
        && !string.IsNullOrWhiteSpace(transmitterControlCode)
        && string.Equals(parts.TransmitterControlCode, transmitterControlCode.Trim(), StringComparison.OrdinalIgnoreCase);
}
