using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Alrano.Core.Domain;

/// <summary>
/// A payee's consent to receive statements electronically, at one email address. One per
/// vendor; asking again replaces it.
/// </summary>
public class RecipientConsent
{
    public Guid Id { get; set; } = Guid.NewGuid();

    public Guid OrganizationId { get; set; }
    public Organization? Organization { get; set; }

    public Guid VendorId { get; set; }
    public Vendor? Vendor { get; set; }

    /// <summary>The address the consent was asked about and applies to.</summary>
    [Required, MaxLength(200)]
    public string Email { get; set; } = string.Empty;

    /// <summary>
    /// AppliesTo counts only Given. TokenIsLive counts only Requested. AppliesTo compares Email as
    /// stored with the argument trimmed and case ignored, so Email must be stored already trimmed.
    /// </summary>
    public ConsentStatus Status { get; set; }

    /// <summary>The payee opened the sample statement before answering.</summary>
    public bool ProvedAccess { get; set; }

    /// <summary>The version of the disclosures the payee agreed to.</summary>
    [MaxLength(20)]
    public string? DisclosureVersion { get; set; }

    /// <summary>The link the request was sent with; cleared once answered.</summary>
    [MaxLength(64)]
    public string? Token { get; set; }

    /// <summary>
    /// A null expiry makes TokenIsLive false, because the lifted comparison with null is false.
    /// </summary>
    public DateTimeOffset? TokenExpiresUtc { get; set; }

    public DateTimeOffset RequestedUtc { get; set; } = DateTimeOffset.UtcNow;
    public DateTimeOffset? AnsweredUtc { get; set; }

    /// <summary>
    /// 45 characters fits the longest textual form of an IPv6 address.
    /// </summary>
    [MaxLength(45)]
    public string? AnsweredFromIp { get; set; }

    [MaxLength(300)]
    public string? AnsweredUserAgent { get; set; }

    /// <summary>
    /// AppliesTo reads only Status, not this stamp, so a withdrawal must also move Status off Given
    /// to stop the consent applying.
    /// </summary>
    public DateTimeOffset? WithdrawnUtc { get; set; }

    /// <summary>True when the payee has agreed, and at this address.</summary>
    public bool AppliesTo(string? email) =>
        Status == ConsentStatus.Given &&
        string.Equals(Email, email?.Trim(), StringComparison.OrdinalIgnoreCase);

    /// <summary>True while the request's link can still be answered.</summary>
    public bool TokenIsLive(DateTimeOffset now) =>
        Status == ConsentStatus.Requested && Token is not null && TokenExpiresUtc > now;
}
