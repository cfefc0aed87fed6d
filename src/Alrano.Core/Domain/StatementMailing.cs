using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Alrano.Core.Domain;

/// <summary>
/// One statement queued for printing and posting, with the address it goes to as it stood
/// when ordered.
/// </summary>
public class StatementMailing
{
    public Guid Id { get; set; } = Guid.NewGuid();

    public Guid OrganizationId { get; set; }
    public Organization? Organization { get; set; }

    public Guid FilingBatchId { get; set; }
    public FilingBatch? FilingBatch { get; set; }

    public Guid FormRecordId { get; set; }
    public FormRecord? FormRecord { get; set; }

    /// <summary>
    /// The name and address are copied when the mailing is ordered and kept with it.
    /// </summary>
    [Required, MaxLength(80)]
    public string RecipientName { get; set; } = string.Empty;

    [MaxLength(80)]
    public string? RecipientNameLine2 { get; set; }

    [MaxLength(80)]
    public string? AddressLine1 { get; set; }

    [MaxLength(80)]
    public string? AddressLine2 { get; set; }

    [MaxLength(60)]
    public string? City { get; set; }

    [MaxLength(30)]
    public string? State { get; set; }

    [MaxLength(20)]
    public string? PostalCode { get; set; }

    /// <summary>
    /// Two-letter code, nullable here, unlike the snapshot it may be taken from.
    /// </summary>
    [MaxLength(2)]
    public string? CountryCode { get; set; }

    /// <summary>
    /// Only Queued makes IsRefundable true. Any later status keeps the charge.
    /// </summary>
    public MailingStatus Status { get; set; }

    [MaxLength(200)]
    public string? Note { get; set; }

    /// <summary>
    /// Defaults to the moment the object is built.
    /// </summary>
    public DateTimeOffset RequestedUtc { get; set; } = DateTimeOffset.UtcNow;
    public DateTimeOffset? PrintedUtc { get; set; }
    public DateTimeOffset? MailedUtc { get; set; }

    /// <summary>True while it is still only queued: nothing printed, so the charge can be given back.</summary>
    [NotMapped]
    public bool IsRefundable => Status == MailingStatus.Queued;
}
