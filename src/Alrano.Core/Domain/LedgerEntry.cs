using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Alrano.Core.Domain;

/// <summary>
/// One movement of a meter's balance.
/// </summary>
public class LedgerEntry
{
    public Guid Id { get; set; } = Guid.NewGuid();

    /// <summary>
    /// Tenant key the entry is scoped by, as on the other tenant-owned rows.
    /// </summary>
    public Guid OrganizationId { get; set; }

    public Organization? Organization { get; set; }

    public BillingMeter Meter { get; set; }

    public LedgerEntryKind Kind { get; set; }

    /// <summary>
    /// Positive into the balance, negative out of it.
    /// </summary>
    public int Quantity { get; set; }

    /// <summary>The meter balance once this entry is applied.</summary>
    public int BalanceAfter { get; set; }

    /// <summary>
    /// What the entry cost the organization, in cents.
    /// </summary>
    public long AmountCents { get; set; }

    /// <summary>
    /// Sized for a three-letter currency code and nullable.
    /// </summary>
    [MaxLength(3)]
    public string? Currency { get; set; }

    /// <summary>Unique token so retries collapse instead of double-crediting.</summary>
    [Required]
    [MaxLength(120)]
    public string IdempotencyKey { get; set; } = string.Empty;

    /// <summary>
    /// Never null: it defaults to empty and holds at most 200 characters.
    /// </summary>
    [MaxLength(200)]
    public string Memo { get; set; } = string.Empty;

    /// <summary>
    /// Optional free reference, up to 120 characters.
    /// </summary>
    [MaxLength(120)]
    public string? Reference { get; set; }

    /// <summary>
    /// Defaults to the moment the object is built, in UTC. Set it explicitly when recording a
    /// movement that happened earlier.
    /// </summary>
    public DateTimeOffset OccurredUtc { get; set; } = DateTimeOffset.UtcNow;

    /// <summary>
    /// <see cref="Quantity"/> with its sign made explicit for display.
    /// </summary>
    [NotMapped]
    public string SignedQuantity => Quantity > 0 ? $"+{Quantity}" : Quantity.ToString();
}
