using Alrano.Core.Domain;

namespace Alrano.Core.TinMatching;

/// <summary>
/// A payee that could not be sent for TIN matching, and the reason why. Surfaced so the user can fix the record rather than have it silently dropped from the batch.
/// </summary>
public record SkippedPayee(Guid VendorId, string Name, string Reason);

/// <summary>
/// A TIN Matching request document and the number of payee records it holds.
/// </summary>
public record BulkTinMatchDocument(string FileName, string Content, int RecordCount);
