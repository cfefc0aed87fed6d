using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Alrano.Core.Domain;

/// <summary>
/// A party a form names besides the payee: the insured on a Form 1099-LPS or 1099-LTC, the
/// corporation whose stock is transferred on a Form 3921, and the like.
/// </summary>
public class RelatedParty
{
    /// <summary>
    /// Required, but an empty name is how an absent party is shown. Callers test HasValue, not
    /// null, and an empty party prints nothing.
    /// </summary>
    [Required, MaxLength(200)]
    public string Name { get; set; } = string.Empty;

    /// <summary>
    /// Optional, unlike the payee's TIN; up to nine characters.
    /// </summary>
    [MaxLength(9)]
    public string? Tin { get; set; }

    /// <summary>
    /// Not nullable, so an absent party still carries the enum's default value.
    /// </summary>
    public TinType TinType { get; set; }

    [MaxLength(100)]
    public string? AddressLine1 { get; set; }

    [MaxLength(50)]
    public string? City { get; set; }

    [MaxLength(2)]
    public string? State { get; set; }

    [MaxLength(10)]
    public string? PostalCode { get; set; }

    /// <summary>True when a party is actually named; an empty one prints nothing.</summary>
    [NotMapped]
    public bool HasValue => !string.IsNullOrWhiteSpace(Name);
}
