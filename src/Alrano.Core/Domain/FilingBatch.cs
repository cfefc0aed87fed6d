using System.ComponentModel.DataAnnotations;

namespace Alrano.Core.Domain;

/// <summary>
/// A unit of e-filing: the records a single submission covers. IRS 1099 e-files group by
/// issuer (the filer), so an issuer owns many batches over time. Walks the status machine:
/// Draft → Validated → Submitted → Accepted/Rejected.
/// </summary>
public class FilingBatch
{
    public Guid Id { get; set; } = Guid.NewGuid();
    public Guid OrganizationId { get; set; }
    public Organization? Organization { get; set; }

    public Guid IssuerId { get; set; }
    public Issuer? Issuer { get; set; }

    [Required, MaxLength(120)]
    public string Name { get; set; } = string.Empty;

    public int TaxYear { get; set; }
    public FormType FormType { get; set; }

    /// <summary>
    /// Only Draft and ReadyToFile make IsEditable true; Transmitting and every later status,
    /// including the user-marked Filed, lock the records.
    /// </summary>
    public BatchStatus Status { get; set; }
    public CorrectionType CorrectionType { get; set; }

    public bool CombinedFederalStateFiling { get; set; }

    /// <summary>Broker variant for the batch, where one applies.</summary>
    public BrokerVariant? BrokerVariant { get; set; }

    /// <summary>IRIS Submission ID returned on upload; the batch's link to its Transmission.</summary>
    [MaxLength(30)]
    public string? SubmissionId { get; set; }

    public DateTimeOffset? ValidatedUtc { get; set; }
    public DateTimeOffset? SubmittedUtc { get; set; }
    public DateTimeOffset CreatedUtc { get; set; } = DateTimeOffset.UtcNow;

    /// <summary>
    /// Both collections start empty rather than null, so records can be added to a new batch
    /// straight away.
    /// </summary>
    public ICollection<FormRecord> Records { get; set; } = new List<FormRecord>();
    public ICollection<Transmission> Transmissions { get; set; } = new List<Transmission>();

    /// <summary>True while the records may still be edited (Draft/Validated), not yet on the wire.</summary>
    public bool IsEditable => Status is BatchStatus.Draft or BatchStatus.ReadyToFile;
}
