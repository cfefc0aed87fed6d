/*
 * Records one audit entry asynchronously for an action on an entity type; if omitted, the entity
 * id and detail are null and the count is one.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Alrano.Core.Domain;

namespace Alrano.Data.Services;

public interface IAuditLog
{
    Task RecordAsync(AuditAction action, string entityType, Guid? entityId = null,
        int count = 1, string detail = null, CancellationToken cancellationToken = default);
}
