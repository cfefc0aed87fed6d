/*
 * Status and kind enums for filing seasons, environments, transmissions, batches, corrections,
 * consent, delivery, mailing and recipient TINs, each member given an explicit number, so moving a
 * line never changes its numeric value.
 */
namespace Alrano.Core.Domain;

public enum FilingSeason
{
    Winter = 0,
    Spring = 1,
}

public enum IrisEnvironment
{
    Mock = 0,
    Ats = 1,
    Production = 2,
}

public enum TransmissionStatus
{
    Created = 0,
    Sent = 1,
    Processing = 2,
    Accepted = 3,
    AcceptedWithErrors = 4,
    Rejected = 5,
    Failed = 6,
}

public enum BatchStatus
{
    /// <summary>
    /// Draft is 0, so an unset BatchStatus reads as Draft.
    /// </summary>
    Draft = 0,
    ReadyToFile = 1,
    Transmitting = 2,
    Accepted = 3,
    PartiallyAccepted = 4,
    Rejected = 5,

    /// <summary>Marked filed by the user after uploading the portal CSV.</summary>
    Filed = 6,
}

public enum CorrectionType
{
    Original = 0,
    CorrectedType1 = 1,
    CorrectedType2 = 2,
    Void = 3,
}

/// <summary>
/// Numbering starts at 1, so default(BrokerVariant) is 0 and names no member.
/// </summary>
public enum BrokerVariant
{
    Stock = 1,
    RegulatedFutures = 2,
    Bartering = 3,
}

public enum ConsentStatus
{
    Requested = 0,
    Given = 1,
    Withdrawn = 2,
    Declined = 3,
}

public enum DeliveryStatus
{
    Notified = 0,
    Viewed = 1,
    Undeliverable = 2,
    Superseded = 3,
}

public enum MailingStatus
{
    Queued = 0,
    Printed = 1,
    Mailed = 2,
    Returned = 3,
    Canceled = 4,
}

public enum TinType
{
    /// <summary>
    /// Unknown is 0, so an unset TinType reads as Unknown.
    /// </summary>
    Unknown = 0,
    Ein = 1,
    Ssn = 2,
    Itin = 3,
    Atin = 4,
}
