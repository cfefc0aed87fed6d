using System.ComponentModel.DataAnnotations;

namespace Alrano.Core.Domain;

/// <summary>
/// An uploaded vendor file, staged: its columns, the column map chosen for it, and its rows,
/// kept until the import is committed or discarded.
/// </summary>
public class VendorImport
{
    public Guid Id { get; set; } = Guid.NewGuid();
    /// <summary>
    /// Tenant key held directly, without a navigation property.
    /// </summary>
    public Guid OrganizationId { get; set; }

    [Required, MaxLength(260)]
    public string FileName { get; set; } = string.Empty;

    /// <summary>
    /// long, so sizes past int's roughly 2 GiB limit are kept.
    /// </summary>
    public long FileSizeBytes { get; set; }

    public ImportStatus Status { get; set; }

    /// <summary>The file's column headers, in file order.</summary>
    public List<string> SourceColumns { get; set; } = [];

    /// <summary>Field key to source column.</summary>
    public Dictionary<string, string> ColumnMap { get; set; } = [];

    public int RowCount { get; set; }
    public int ErrorCount { get; set; }
    public int CreatedVendorCount { get; set; }
    public int UpdatedVendorCount { get; set; }

    /// <summary>
    /// At most 2000 characters.
    /// </summary>
    [MaxLength(2000)]
    public string? FailureReason { get; set; }

    public DateTimeOffset CreatedUtc { get; set; } = DateTimeOffset.UtcNow;
    public DateTimeOffset? CommittedUtc { get; set; }

    /// <summary>
    /// Each row keys its cells by the column header, so a field's value is found through ColumnMap
    /// to the header, then through the row's Values to the cell. The header strings must match
    /// exactly.
    /// </summary>
    public ICollection<VendorImportRow> Rows { get; set; } = new List<VendorImportRow>();
}
