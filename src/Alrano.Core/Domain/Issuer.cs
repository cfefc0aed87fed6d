using System.ComponentModel.DataAnnotations;

namespace Alrano.Core.Domain;

/// <summary>
/// The payer (filer) named on the returns: the business whose name and TIN the IRS files
/// them under. One organization can file for several.
/// </summary>
public class Issuer
{
    /// <summary>
    /// Set when the object is built, so the id is known before the row is saved.
    /// </summary>
    public Guid Id { get; set; } = Guid.NewGuid();
    /// <summary>
    /// Tenant key. An issuer belongs to exactly one organization, which may hold several issuers.
    /// </summary>
    public Guid OrganizationId { get; set; }
    public Organization? Organization { get; set; }

    [Required, MaxLength(200)]
    public string Name { get; set; } = string.Empty;

    [MaxLength(200)]
    public string? NameLine2 { get; set; }

    /// <summary>
    /// Nine characters fits only the bare digits. A hyphenated EIN is ten characters and would not
    /// fit.
    /// </summary>
    [Required, MaxLength(9)]
    public string Tin { get; set; } = string.Empty;

    public TinType TinType { get; set; }

    [Required, MaxLength(100)]
    public string AddressLine1 { get; set; } = string.Empty;

    [MaxLength(100)]
    public string? AddressLine2 { get; set; }

    [Required, MaxLength(50)]
    public string City { get; set; } = string.Empty;

    [MaxLength(2)]
    public string? State { get; set; }

    [MaxLength(10)]
    public string? PostalCode { get; set; }

    /// <summary>
    /// Defaults to "US". Vendor and RecipientSnapshot have no default and must be given a code.
    /// </summary>
    [Required, MaxLength(2)]
    public string CountryCode { get; set; } = "US";

    [MaxLength(20)]
    public string? Phone { get; set; }

    [MaxLength(100)]
    public string? ContactName { get; set; }

    [MaxLength(256)]
    public string? ContactEmail { get; set; }

    /// <summary>The issuer files as a transfer agent on behalf of the payer.</summary>
    public bool IsTransferAgent { get; set; }

    /// <summary>
    /// A new issuer starts active.
    /// </summary>
    public bool IsActive { get; set; } = true;

    public DateTimeOffset CreatedUtc { get; set; } = DateTimeOffset.UtcNow;

    public ICollection<FilingBatch> Batches { get; set; } = new List<FilingBatch>();
}
