namespace Alrano.Core.TinMatching;

/// <summary>One file headed for a TIN Matching upload. Bulk only; real time needs no file.</summary>
public record BulkTinMatchDocument(
    string FileName,
    string Text,
    int RecordCount);

/// <summary>A payee that could not be included, with the reason.</summary>
public record SkippedPayee(Guid VendorId, string Name, string Reason);

/// <summary>The export for a set of payees, possibly split across several files.</summary>
public record BulkTinMatchExport(
    IReadOnlyList<BulkTinMatchDocument> Documents,
    IReadOnlyList<SkippedPayee> Skipped)
{
    /// <summary>The number of records the IRS will be asked about in total.</summary>
    public int SubmittedCount => Documents.Sum(d => d.RecordCount);
}

/// <summary>One returned record, joined back to its payee by the control field.</summary>
public record BulkTinMatchResultRow(
    string Reference,
    string Tin,
    string Name,
    TinMatchOutcome Outcome,
    int Code);
