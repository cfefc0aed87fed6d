/*
 * Exposes an organization identifier that may be absent (a nullable Guid).
 */
using System;

namespace Alrano.Data
{
    public interface ITenantAccessor
    {
        Guid? OrganizationId { get; }
    }
}
