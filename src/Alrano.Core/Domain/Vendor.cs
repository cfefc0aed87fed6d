using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Alrano.Core.TinMatching;

namespace Alrano.Core.Domain;

/// <summary>
/// A payee the organization pays: the profile a return's recipient is copied from.
/// </summary>
public class Vendor
{
    public Guid Id { get; set; } = Guid.NewGuid();
    public Guid OrganizationId { get; set; }
    public Organization? Organization { get; set; }

    /// <summary>The organization's own identifier for the vendor, matched on re-import.</summary>
    [MaxLength(50)]
    public string? ExternalId { get; set; }

    /// <summary>
    /// Part of TinMatchFingerprint, compared exactly. Any change to the name, even to case or
    /// spacing, makes the last TIN check stale.
    /// </summary>
    [Required, MaxLength(200)]
    public string Name { get; set; } = string.Empty;

    [MaxLength(200)]
    public string? NameLine2 { get; set; }

    /// <summary>
    /// Also part of the fingerprint, so a new TIN makes TinMatchIsCurrent false until it is checked
    /// again.
    /// </summary>
    [Required, MaxLength(9)]
    public string Tin { get; set; } = string.Empty;

    /// <summary>
    /// Not part of the fingerprint, so a match can settle the type without making the check stale.
    /// </summary>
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

    [MaxLength(100)]
    public string? ForeignProvince { get; set; }

    /// <summary>
    /// Required, with no default, unlike Issuer's "US". RecipientSnapshot.From copies it as is.
    /// </summary>
    [Required, MaxLength(2)]
    public string CountryCode { get; set; } = string.Empty;

    [MaxLength(20)]
    public string? Phone { get; set; }

    [MaxLength(256)]
    public string? Email { get; set; }

    [MaxLength(20)]
    public string? AccountNumber { get; set; }

    /// <summary>The IRS has twice told the payer within three years that this TIN was wrong.</summary>
    public bool SecondTinNotice { get; set; }

    public bool HasW9OnFile { get; set; }

    public bool IsExemptFromReporting { get; set; }

    [MaxLength(500)]
    public string? Notes { get; set; }

    /// <summary>
    /// A new vendor starts active.
    /// </summary>
    public bool IsActive { get; set; } = true;

    /// <summary>The outcome of the last TIN check, if one was made.</summary>
    public TinMatchOutcome? TinMatchOutcome { get; set; }

    /// <summary>
    /// Stamped with each check. Whether the check still applies is judged from TinMatchedValue, not
    /// from this time. TinMatchedValue's 220 characters hold the longest fingerprint: 9 TIN + 1
    /// separator + 200 name = 210.
    /// </summary>
    public DateTimeOffset? TinMatchedUtc { get; set; }

    /// <summary>The <see cref="TinMatchFingerprint"/> the last TIN check was made for.</summary>
    [MaxLength(220)]
    public string? TinMatchedValue { get; set; }

    public DateTimeOffset CreatedUtc { get; set; } = DateTimeOffset.UtcNow;
    public DateTimeOffset? UpdatedUtc { get; set; }

    /// <summary>
    /// Each form record keeps its own copy of the payee fields (see RecipientSnapshot), so editing
    /// the vendor leaves existing records as filed.
    /// </summary>
    public ICollection<FormRecord> FormRecords { get; set; } = new List<FormRecord>();

    /// <summary>
    /// What a TIN check is made on: the TIN and the name. A check stays current only while
    /// these are unchanged (a match may settle an unknown TIN type without making it stale).
    /// </summary>
    [NotMapped]
    public string TinMatchFingerprint => $"{Tin}|{Name}";

    /// <summary>True when the last TIN check was made on the TIN and name the vendor has now.</summary>
    [NotMapped]
    public bool TinMatchIsCurrent => TinMatchOutcome is not null && TinMatchedValue == TinMatchFingerprint;
}
