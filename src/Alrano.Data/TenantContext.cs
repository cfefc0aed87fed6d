using Alrano.Core;

namespace Alrano.Data;

/// <summary>
/// Scoped holder for the organization of the current request or job. Set once per scope;
/// setting it again to a different organization is refused.
/// </summary>
public class TenantContext : ITenantAccessor
{
    /// <summary>
    /// Null until Set is first called in this scope.
    /// </summary>
    public Guid? OrganizationId { get; private set; }

    public void Set(Guid organizationId)
    {
        // Setting the same organization again changes nothing; only a different one throws.
        if (OrganizationId is not null && OrganizationId != organizationId)
            throw new InvalidOperationException("The tenant for this scope is already set to a different organization.");
        OrganizationId = organizationId;
    }
}
