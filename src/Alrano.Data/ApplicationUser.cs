using Alrano.Core.Domain;
using Microsoft.AspNetCore.Identity;

namespace Alrano.Data;

public class ApplicationUser : IdentityUser
{
    /// <summary>
    /// The firm this user belongs to; Organization is its navigation and may be null when not
    /// loaded.
    /// </summary>
    public Guid OrganizationId { get; set; }
    public Organization? Organization { get; set; }
    public string? DisplayName { get; set; }

    /// <summary>
    /// Whether this user may create IRS transmissions. False for staff and, by default, for owners:
    /// transmitting is authority, and authority is an audit distinction. A firm with one filer must
    /// still be able to grant or deny who can transmit.
    /// </summary>
    public bool CanTransmit { get; set; }

    /// <summary>
    /// A person at the platform operator, not in a firm. Grants cross-tenant operator access, and only
    /// the operator sets it. Being an owner of one firm does not confer it on another.
    /// </summary>
    public bool IsPlatformAdmin { get; set; }

    /// <summary>
    /// Stamped in UTC at construction; when a user is loaded from the store, the stored value
    /// replaces it.
    /// </summary>
    public DateTimeOffset CreatedUtc { get; set; } = DateTimeOffset.UtcNow;
}
