using Alrano.Core;
using Alrano.Core.Domain;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace Alrano.Data.Services;

/// <summary>
/// Appends an audit row and saves it through the shared context. A failure here is logged and
/// swallowed on purpose: a filing action must not fail because its bookkeeping did. The gap should
/// be visible in logs, not fatal.
/// </summary>
public class AuditLog(AppDbContext db, ICurrentUser user, ILogger<AuditLog> logger) : IAuditLog
{
    public async Task RecordAsync(AuditAction action, string entityType, Guid? entityId = null,
        int count = 1, string? detail = null, CancellationToken cancellationToken = default)
    {
        var orgId = user.OrganizationId;
        var userId = user.UserId;
        // This return writes no log line, so calls made without an organization or signed-in user
        // leave no trace.
        if (orgId is null || string.IsNullOrWhiteSpace(userId))
        {
            // Nothing to attribute to; nothing recorded.
            return;
        }

        var audit = new AuditEvent
        {
            OrganizationId = orgId.Value,
            UserId = userId,
            UserEmail = user.Email,
            Action = action,
            EntityType = entityType,
            EntityId = entityId,
            Count = count,
            Detail = detail
        };

        try
        {
            db.AuditEvents.Add(audit);
            // This save flushes every pending change on the shared context, not only the audit
            // row. Any failure from those changes, cancellation included, ends in the catch below.
            await db.SaveChangesAsync(cancellationToken);
        }
        catch (Exception ex)
        {
            // Detached, or the next save of the shared context would try to insert it again and fail the page's own action.
            db.Entry(audit).State = EntityState.Detached;
            logger.LogWarning(ex, "Could not record {Action} on {EntityType} by {UserId}. The action went ahead; the audit row did not.", action, entityType, userId);
        }
    }
}
