using Alrano.Core.Domain;

namespace Alrano.Core.Iris;

/// <summary>
/// Everything needed to build one transmission: the batch, its issuer, the transmission and
/// submission ids, and the time stamp.
/// </summary>
public record IrisTransmissionRequest(
    FilingBatch Batch,
    Issuer Issuer,
    string UniqueTransmissionId,
    string SubmissionId,
    DateTimeOffset TimestampUtc);

/// <summary>
/// One submission within a transmission: the batch, its issuer and the submission id.
/// </summary>
public record IrisSubmission(
    FilingBatch Batch,
    Issuer Issuer,
    string SubmissionId);
