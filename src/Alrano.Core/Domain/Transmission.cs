using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Alrano.Core.Domain;

/// <summary>
/// One send of a batch to IRIS, and what came back: the request as sent, the receipt, and
/// the acknowledgement once it arrives.
/// </summary>
public class Transmission
{
    public Guid Id { get; set; } = Guid.NewGuid();
    /// <summary>
    /// Tenant key held directly, without a navigation property.
    /// </summary>
    public Guid OrganizationId { get; set; }

    /// <summary>
    /// One row per send, so a batch can have several transmissions, each under its own UTID.
    /// </summary>
    public Guid FilingBatchId { get; set; }
    public FilingBatch? FilingBatch { get; set; }

    /// <summary>The UTID the transmission was sent under; unique for all time.</summary>
    [Required, MaxLength(120)]
    public string UniqueTransmissionId { get; set; } = string.Empty;

    [Required, MaxLength(30)]
    public string SubmissionId { get; set; } = string.Empty;

    /// <summary>The receipt id IRIS returned on upload; what the acknowledgement is asked for by.</summary>
    [MaxLength(60)]
    public string? ReceiptId { get; set; }

    public IrisEnvironment Environment { get; set; }

    [Required, MaxLength(20)]
    public string SchemaVersion { get; set; } = string.Empty;

    /// <summary>
    /// IsTerminal treats Accepted, AcceptedWithErrors, Rejected and Failed as final. Any other
    /// status is still waiting for something to come back.
    /// </summary>
    public TransmissionStatus Status { get; set; }

    /// <summary>
    /// Counts of records sent, accepted and rejected in this send.
    /// </summary>
    public int RecordCount { get; set; }
    public int AcceptedRecordCount { get; set; }
    public int RejectedRecordCount { get; set; }

    /// <summary>
    /// Unbounded text holding the whole request and acknowledgement documents.
    /// </summary>
    public string? RequestXml { get; set; }
    public string? AcknowledgementXml { get; set; }

    /// <summary>
    /// At most 2000 characters, so a longer message must be cut to fit before saving.
    /// </summary>
    [MaxLength(2000)]
    public string? ErrorMessage { get; set; }

    /// <summary>
    /// Poll bookkeeping for the acknowledgement.
    /// </summary>
    public int PollAttempts { get; set; }
    public DateTimeOffset? LastPolledUtc { get; set; }

    public DateTimeOffset CreatedUtc { get; set; } = DateTimeOffset.UtcNow;
    public DateTimeOffset? SentUtc { get; set; }
    public DateTimeOffset? AcknowledgedUtc { get; set; }

    public ICollection<TransmissionError> Errors { get; set; } = new List<TransmissionError>();

    /// <summary>True once nothing more will come back for it: acknowledged, or failed to send.</summary>
    [NotMapped]
    public bool IsTerminal => Status is TransmissionStatus.Accepted or TransmissionStatus.AcceptedWithErrors
        or TransmissionStatus.Rejected or TransmissionStatus.Failed;
}
