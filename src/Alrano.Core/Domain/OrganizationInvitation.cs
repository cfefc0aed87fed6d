using System.ComponentModel.DataAnnotations;

namespace Alrano.Core.Domain;

/// <summary>
/// An invitation to join an organization, sent by email. Only a hash of its token is kept.
/// </summary>
public class OrganizationInvitation
{
    public Guid Id { get; set; } = Guid.NewGuid();

    public Guid OrganizationId { get; set; }
    public Organization? Organization { get; set; }

    [Required, MaxLength(256)]
    public string Email { get; set; } = string.Empty;

    /// <summary>
    /// Only the hash is kept, so the token itself cannot be read back from this row. A lookup must
    /// hash the presented token first.
    /// </summary>
    [Required, MaxLength(64)]
    public string TokenHash { get; set; } = string.Empty;

    /// <summary>Whether the person who joins may transmit returns.</summary>
    public bool CanTransmit { get; set; }

    [Required, MaxLength(200)]
    public string InvitedBy { get; set; } = string.Empty;

    public DateTimeOffset CreatedUtc { get; set; } = DateTimeOffset.UtcNow;
    /// <summary>
    /// This has no default. Unset, it stays at DateTimeOffset.MinValue and IsOpen is false from the
    /// start.
    /// </summary>
    public DateTimeOffset ExpiresUtc { get; set; }

    public DateTimeOffset? AcceptedUtc { get; set; }

    [MaxLength(450)]
    public string? AcceptedByUserId { get; set; }

    /// <summary>
    /// Once set, this closes the invitation in IsOpen whatever ExpiresUtc says, as AcceptedUtc
    /// does.
    /// </summary>
    public DateTimeOffset? RevokedUtc { get; set; }

    /// <summary>True while the invitation can still be accepted: not used, revoked, or expired.</summary>
    public bool IsOpen(DateTimeOffset now) => AcceptedUtc is null && RevokedUtc is null && ExpiresUtc > now;
}
