/*
 * Holds a customer account's name, optional contact details, an active flag and its creation time,
 * plus the issuers, vendors and batches that belong to it.
 */
using System.ComponentModel.DataAnnotations;

namespace Alrano.Core.Domain;

/// <summary>
/// A customer account: the tenant every issuer, vendor, batch and balance belongs to.
/// </summary>
public class Organization
{
    public Guid Id { get; set; } = Guid.NewGuid();

    [Required, MaxLength(200)]
    public string Name { get; set; } = string.Empty;

    [MaxLength(100)]
    public string? ContactName { get; set; }

    [MaxLength(256)]
    public string? ContactEmail { get; set; }

    [MaxLength(20)]
    public string? ContactPhone { get; set; }

    public bool IsActive { get; set; } = true;

    public DateTimeOffset CreatedUtc { get; set; } = DateTimeOffset.UtcNow;

    /// <summary>
    /// Each collection starts as an empty list, so a new organization can take children without a
    /// null check.
    /// </summary>
    public ICollection<Issuer> Issuers { get; set; } = new List<Issuer>();
    public ICollection<Vendor> Vendors { get; set; } = new List<Vendor>();
    public ICollection<FilingBatch> Batches { get; set; } = new List<FilingBatch>();
}
