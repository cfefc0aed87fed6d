using System.ComponentModel.DataAnnotations;

namespace Alrano.Core.Domain;

/// <summary>
/// One statement furnished electronically: the payee was told it is ready, and reads it
/// through the link the token makes.
/// </summary>
public class StatementDelivery
{
    public Guid Id { get; set; } = Guid.NewGuid();

    public Guid OrganizationId { get; set; }
    public Organization? Organization { get; set; }

    /// <summary>
    /// The batch and record the statement was furnished for.
    /// </summary>
    public Guid FilingBatchId { get; set; }
    public FilingBatch? FilingBatch { get; set; }

    public Guid FormRecordId { get; set; }
    public FormRecord? FormRecord { get; set; }

    /// <summary>
    /// Holds at most 80 characters, while Vendor.Name allows 200.
    /// </summary>
    [Required, MaxLength(80)]
    public string RecipientName { get; set; } = string.Empty;

    [Required, MaxLength(200)]
    public string Email { get; set; } = string.Empty;

    /// <summary>
    /// The link token itself is stored here, not a hash as on OrganizationInvitation.
    /// </summary>
    [Required, MaxLength(64)]
    public string Token { get; set; } = string.Empty;

    /// <summary>
    /// Superseded and Undeliverable close the link in IsReadable. Every other status leaves it
    /// readable until AvailableUntilUtc.
    /// </summary>
    public DeliveryStatus Status { get; set; }

    [MaxLength(200)]
    public string? Note { get; set; }

    /// <summary>
    /// Defaults to the moment the object is built. IsReadable compares with a strict less-than
    /// against AvailableUntilUtc, so the deadline instant itself is already closed.
    /// </summary>
    public DateTimeOffset NotifiedUtc { get; set; } = DateTimeOffset.UtcNow;

    /// <summary>Until when the payee can open the statement.</summary>
    public DateTimeOffset AvailableUntilUtc { get; set; }

    public DateTimeOffset? FirstViewedUtc { get; set; }
    public DateTimeOffset? LastViewedUtc { get; set; }
    public int ViewCount { get; set; }

    /// <summary>True while the link opens the statement: still available, and not replaced or bounced.</summary>
    public bool IsReadable(DateTimeOffset now) =>
        now < AvailableUntilUtc && Status is not (DeliveryStatus.Superseded or DeliveryStatus.Undeliverable);

    /// <summary>
    /// The end of 31 October of the year after the tax year, which the disclosures promise the
    /// statement stays available until.
    /// </summary>
    public static DateTimeOffset AvailabilityDeadline(int taxYear) =>
        new(taxYear + 1, 11, 1, 0, 0, 0, TimeSpan.Zero);
}
