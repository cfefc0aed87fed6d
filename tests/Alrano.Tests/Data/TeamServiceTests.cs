/*
 * Tests TeamService against an in-memory SQLite database from TestDb: issuing invitations, letting
 * someone with no organization find and accept one by its token, revoking, refusing bad addresses,
 * and changing who may transmit. Each test builds its own TestDb. Services for another tenant, or
 * for no tenant, are built on extra contexts over the same connection, so they read what other
 * requests would see.
 */
using Alrano.Data;
using Alrano.Data.Services;
using Microsoft.Extensions.Logging.Abstractions;

namespace Alrano.Tests.Data;

public class TeamServiceTests
{
    /// <summary>
    /// Builds the service on TestDb's main context, scoped to the first organization.
    /// </summary>
    private static TeamService Service(TestDb t) => new(t.Db, t.Tenant, NullLogger<TeamService>.Instance);

    private static ApplicationUser User(TestDb t, string email, bool canTransmit) => new()
    {
        UserName = email, Email = email, NormalizedEmail = email.ToUpperInvariant(), NormalizedUserName = email.ToUpperInvariant(),
        OrganizationId = t.Org.Id, CanTransmit = canTransmit
    };

    [Fact]
    public async Task Invites_finds_accepts_and_revokes()
    {
        using var t = new TestDb();
        var team = Service(t);

        var issued = await team.InviteAsync(" dana@example.com ", canTransmit: true, "Owner");
        // The address comes back trimmed, and the invitation keeps TeamService.Hash of the
        // returned token rather than the token itself.
        Assert.Equal(("dana@example.com", TeamService.Hash(issued.Token)), (issued.Invitation.Email, issued.Invitation.TokenHash));
        await Task.Delay(5); // newest first, to the stored resolution
        var second = await team.InviteAsync("erin@example.com", canTransmit: false, "Owner");
        // The later invitation comes first in the list.
        Assert.Equal([second.Invitation.Id, issued.Invitation.Id], (await team.InvitationsAsync()).Select(i => i.Id));

        // The person following the link has no account and so no organization yet.
        using var anonymous = t.Context(new TenantContext());
        // An empty TenantContext has no organization set, yet FindOpenAsync still finds the
        // invitation by its token and loads its organization.
        var stranger = new TeamService(anonymous, new TenantContext(), NullLogger<TeamService>.Instance);
        var open = await stranger.FindOpenAsync(issued.Token);
        Assert.Equal(("Acme Bookkeeping", true), (open?.Organization?.Name, open?.CanTransmit));
        Assert.Null(await stranger.FindOpenAsync("not-a-token"));

        // Only the first acceptance succeeds; a second user gets false and the invitation stays
        // with the first.
        Assert.True(await stranger.MarkAcceptedAsync(issued.Invitation.Id, "user-1"));
        Assert.False(await stranger.MarkAcceptedAsync(issued.Invitation.Id, "user-2"));
        // Once accepted, the token no longer opens anything.
        Assert.Null(await stranger.FindOpenAsync(issued.Token));

        await team.RevokeAsync(second.Invitation.Id);
        Assert.Null(await stranger.FindOpenAsync(second.Token));
        // A fresh context reads the acceptance saved through the anonymous context, not the
        // invitation copy t.Db has tracked since InviteAsync.
        using var later = t.Later();
        await Assert.ThrowsAsync<InvitationException>(() => new TeamService(later, t.Tenant, NullLogger<TeamService>.Instance).RevokeAsync(issued.Invitation.Id)); // already accepted
    }

    [Fact]
    public async Task Refuses_bad_duplicate_and_existing_addresses()
    {
        using var t = new TestDb();
        t.Db.Users.Add(User(t, "owner@example.com", true));
        await t.Db.SaveChangesAsync();
        var team = Service(t);

        // The three refusals are an unparsable address, an address that already belongs to a
        // member (the case differs), and a second open invitation to the same address.
        await Assert.ThrowsAsync<InvitationException>(() => team.InviteAsync("not an address", false, "Owner"));
        await Assert.ThrowsAsync<InvitationException>(() => team.InviteAsync("Owner@Example.com", false, "Owner"));
        await team.InviteAsync("dana@example.com", false, "Owner");
        await Assert.ThrowsAsync<InvitationException>(() => team.InviteAsync("dana@example.com", false, "Owner"));

        // Another workspace neither sees nor can revoke this one's invitation.
        using var otherDb = t.Context(TestDb.TenantOf(t.OtherOrg.Id));
        // A service scoped to the other organization lists none of this invitation and throws when
        // revoking it by id.
        var other = new TeamService(otherDb, TestDb.TenantOf(t.OtherOrg.Id), NullLogger<TeamService>.Instance);
        Assert.Empty(await other.InvitationsAsync());
        var invitation = Assert.Single(await team.InvitationsAsync());
        await Assert.ThrowsAsync<InvitationException>(() => other.RevokeAsync(invitation.Id));
    }

    [Fact]
    public async Task Sets_who_may_transmit_but_never_takes_it_from_the_last()
    {
        using var t = new TestDb();
        var owner = User(t, "owner@example.com", true);
        var staff = User(t, "staff@example.com", false);
        t.Db.Users.AddRange(owner, staff);
        await t.Db.SaveChangesAsync();
        var team = Service(t);

        // The owner is the only one allowed to transmit, so taking that right away throws. Once
        // staff may transmit, the same call succeeds.
        await Assert.ThrowsAsync<InvitationException>(() => team.SetCanTransmitAsync(owner.Id, false));
        await team.SetCanTransmitAsync(staff.Id, true);
        await team.SetCanTransmitAsync(owner.Id, false);
        // The order is owner then staff, after the owner lost the right and staff gained it.
        Assert.Equal([false, true], (await team.MembersAsync()).Select(u => u.CanTransmit));

        var outsider = User(t, "out@example.com", true);
        outsider.OrganizationId = t.OtherOrg.Id;
        t.Db.Users.Add(outsider);
        await t.Db.SaveChangesAsync();
        // A user of another organization cannot be changed, and does not count among the two
        // members listed.
        await Assert.ThrowsAsync<InvitationException>(() => team.SetCanTransmitAsync(outsider.Id, false));
        Assert.Equal(2, (await team.MembersAsync()).Count);
    }
}
