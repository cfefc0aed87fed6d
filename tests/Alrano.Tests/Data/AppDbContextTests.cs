/*
 * Checks AppDbContext's per-organization query filter through the TestDb fixture. A context built
 * for an organization returns only that organization's vendors and issuers, and a context with an
 * empty TenantContext returns none of them. IgnoreQueryFilters still sees every row, and
 * Organizations is not filtered at all. A second test checks that DateTimeOffset columns sort in
 * the database and come back unchanged.
 */
using Alrano.Core.Domain;
using Alrano.Data;
using Microsoft.EntityFrameworkCore;

namespace Alrano.Tests.Data;

public class AppDbContextTests
{
    [Fact]
    public async Task An_organization_sees_only_its_own_rows_and_no_organization_sees_none()
    {
        using var t = new TestDb();
        // Adds a third vendor owned by the other organization, beside the two vendors of the
        // fixture's own organization.
        t.Db.Vendors.Add(t.NewVendor("Other Payee", "556789012", null, t.OtherOrg.Id));
        await t.Db.SaveChangesAsync();

        // Later opens a new context, so the results are read from the database and not from
        // entities already tracked.
        using var own = t.Later();
        Assert.Equal(["Alice Able", "Bob Baker"], await own.Vendors.OrderBy(v => v.Name).Select(v => v.Name).ToListAsync());
        Assert.Single(own.Issuers);

        using var other = t.Context(TestDb.TenantOf(t.OtherOrg.Id));
        Assert.Equal("Other Payee", (await other.Vendors.SingleAsync()).Name);
        Assert.Empty(other.Issuers);

        using var nobody = t.Context(new TenantContext());
        Assert.Empty(nobody.Vendors);
        // The filter hides all three vendors from a context with no organization. Bypassing it
        // counts the two own vendors and the other organization's one.
        Assert.Equal(3, await nobody.Vendors.IgnoreQueryFilters().CountAsync());
        Assert.Equal(2, await nobody.Organizations.CountAsync()); // not owned by an organization
    }

    [Fact]
    public async Task Dates_sort_in_the_database_and_come_back_exact()
    {
        using var t = new TestDb();
        // The value has a millisecond part, so a lost fraction would make the equality at the end
        // fail.
        var when = new DateTimeOffset(2026, 1, 31, 23, 59, 58, 123, TimeSpan.Zero);
        t.Db.FilingBatches.AddRange(
            new FilingBatch { OrganizationId = t.Org.Id, IssuerId = t.Issuer.Id, Name = "older", CreatedUtc = when.AddDays(-1), SubmittedUtc = when },
            new FilingBatch { OrganizationId = t.Org.Id, IssuerId = t.Issuer.Id, Name = "newer", CreatedUtc = when });
        await t.Db.SaveChangesAsync();

        using var later = t.Later();
        Assert.Equal(["newer", "older"], await later.FilingBatches.OrderByDescending(b => b.CreatedUtc).Select(b => b.Name).ToListAsync());
        // Only "older" has SubmittedUtc set and a CreatedUtc earlier than when. Its SubmittedUtc
        // must equal when exactly.
        Assert.Equal(when, (await later.FilingBatches.SingleAsync(b => b.SubmittedUtc != null && b.CreatedUtc < when)).SubmittedUtc);
    }
}
