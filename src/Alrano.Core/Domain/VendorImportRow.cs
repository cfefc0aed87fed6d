namespace Alrano.Core.Domain;

/// <summary>
/// One row of a staged import, with its cells as read and what the review found.
/// </summary>
public class VendorImportRow
{
    public Guid Id { get; set; } = Guid.NewGuid();

    public Guid VendorImportId { get; set; }
    public VendorImport? VendorImport { get; set; }

    /// <summary>
    /// The row's number within the uploaded file.
    /// </summary>
    public int RowNumber { get; set; }

    /// <summary>Each cell, keyed by the column header.</summary>
    public Dictionary<string, string> Values { get; set; } = [];

    /// <summary>False when the reviewer left the row out of the import.</summary>
    public bool Include { get; set; } = true;

    public bool HasErrors { get; set; }

    /// <summary>
    /// Never null: it starts empty.
    /// </summary>
    public List<string> Messages { get; set; } = [];

    /// <summary>The existing vendor the row will update, when it matched one.</summary>
    public Guid? MatchedVendorId { get; set; }
}
