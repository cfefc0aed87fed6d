/*
 * Checks AuditLog.RecordAsync, which writes an AuditEvent for the ICurrentUser it is given. The
 * event carries the user's organization, id and email, the action, the entity and the count. A
 * user without an organization leaves no row. A write that fails is swallowed, and it must not
 * block a later save on the same context.
 */
using Alrano.Core.Domain;
using Alrano.Data.Services;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging.Abstractions;

namespace Alrano.Tests.Data;

public class AuditLogTests
{
    /// <summary>
    /// A minimal ICurrentUser with fixed values, so each test picks the organization and identity
    /// the log sees.
    /// </summary>
    private sealed record User(Guid? OrganizationId, string UserId, string Email) : ICurrentUser;

    [Fact]
    public async Task Records_who_did_what_and_only_for_a_known_user()
    {
        using var t = new TestDb();
        await new AuditLog(t.Db, new User(t.Org.Id, "user-1", "u@example.com"), NullLogger<AuditLog>.Instance)
            .RecordAsync(AuditAction.Viewed, "Vendor", t.Alice.Id, detail: "TIN shown");
        // The same user, but with no organization. SingleAsync below proves that this export wrote
        // no row.
        await new AuditLog(t.Db, new User(null, "user-1", "u@example.com"), NullLogger<AuditLog>.Instance)
            .RecordAsync(AuditAction.Exported, "Vendor", count: 2);

        using var later = t.Later();
        var audit = await later.AuditEvents.SingleAsync();
        // Count was not passed to the first call and is stored as 1.
        Assert.Equal((t.Org.Id, "user-1", "u@example.com", AuditAction.Viewed, "Vendor", t.Alice.Id, 1, "TIN shown"),
            (audit.OrganizationId, audit.UserId, audit.UserEmail, audit.Action, audit.EntityType, audit.EntityId, audit.Count, audit.Detail));
    }

    /// <summary>Slip: the failed row stayed tracked, so the page's next save tried to insert it again and failed.</summary>
    [Fact]
    public async Task A_failed_audit_write_does_not_break_the_next_save()
    {
        using var t = new TestDb();
        var log = new AuditLog(t.Db, new User(t.Org.Id, "user-1", "u@example.com"), NullLogger<AuditLog>.Instance);

        await log.RecordAsync(AuditAction.Edited, null!); // the column is required: this write fails, and is swallowed

        t.Alice.Notes = "Edited after the failed audit";
        await t.Db.SaveChangesAsync();
        using var later = t.Later();
        Assert.Equal("Edited after the failed audit", (await later.Vendors.SingleAsync(v => v.Id == t.Alice.Id)).Notes);
        // The later save stores the vendor's edit but does not bring back the failed audit row.
        Assert.Empty(later.AuditEvents);
    }
}
