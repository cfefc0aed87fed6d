using System.Security.Cryptography;
using System.Text;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Alrano.Core.Domain;

namespace Alrano.Data.Services;

/// <summary>
/// Thrown for the expected refusals while managing a workspace's team, whose message is safe to show.
/// </summary>
public class InvitationException : Exception
{
    public InvitationException(string message) : base(message) { }
}

/// <summary>
/// The unsent invitation and the one value that lets its recipient accept it.
/// <para>
/// The raw <see cref="Token"/> exists only for the moment it is returned: it is in the link that is mailed and
/// nowhere else. Only its hash is stored, so whoever reads the database cannot accept anybody's invitation.
/// </para>
/// </summary>
public record IssuedInvitation(OrganizationInvitation Invitation, string Token);

/// <summary>
/// The people in an organization and the invitations that bring them there, and which of them may transmit.
/// </summary>
public class TeamService(AppDbContext db, ITenantAccessor tenant, ILogger<TeamService> logger)
{
    /// <summary>How long a mailed invitation stays good. Two weeks is the standard: long enough to land in an inbox
    /// somebody checks, short enough that one buried in a mailbox eventually stops being a way in.</summary>
    public static readonly TimeSpan InvitationLifetime = TimeSpan.FromDays(14);

    private Guid OrganizationId =>
        tenant.OrganizationId ?? throw new InvalidOperationException("Inviting somebody needs to know which workspace to.");

    /// <summary>Everyone with access to the organization, ordered by display name, or email where there is none.</summary>
    public Task<List<ApplicationUser>> MembersAsync(CancellationToken cancellationToken = default)
    {
        // Read once, so a missing tenant throws before any query is built and the query captures a
        // plain Guid.
        var organizationId = OrganizationId;
        return db.Users
            .Where(u => u.OrganizationId == organizationId)
            .OrderBy(u => u.DisplayName ?? u.Email)
            .ToListAsync(cancellationToken);
    }

    /// <summary>
    /// The latest 50 invitations the organization has sent, newest first, including ones that have since been
    /// accepted, revoked or run out, so an administrator can see what happened to each.
    /// </summary>
    public Task<List<OrganizationInvitation>> InvitationsAsync(CancellationToken cancellationToken = default) =>
        db.OrganizationInvitations
            .OrderByDescending(i => i.CreatedUtc)
            .Take(50)
            .ToListAsync(cancellationToken);

    /// <summary>
    /// Issues an invitation to the organization and returns the token that has to be mailed to them.
    /// <paramref name="canTransmit"/> is whether the new person may transmit once they accept.
    /// </summary>
    /// <exception cref="InvitationException">
    /// The email is not well formed, is already an account, or already has a live invitation.
    /// </exception>
    public async Task<IssuedInvitation> InviteAsync(string email, bool canTransmit, string invitedBy, CancellationToken cancellationToken = default)
    {
        var address = Normalize(email);
        if (address.Length == 0 || !address.Contains('@'))
        {
            throw new InvitationException("That does not look like an email address.");
        }

        var organizationId = OrganizationId;

        // Somebody already in the organization needs nothing from here; somebody in another one cannot simply be
        // added, because an account is one person and belongs to one organization.
        var existing = await db.Users.IgnoreQueryFilters()
            .FirstOrDefaultAsync(u => u.NormalizedEmail == address.ToUpperInvariant(), cancellationToken);
        if (existing is not null)
        {
            throw new InvitationException(existing.OrganizationId == organizationId
                ? "They are already in this workspace."
                : "That address already has a 1099-Help account, and an account belongs to one workspace. " +
                  "They will need a different address.");
        }

        // One instant serves the expiry check and both stamps, so ExpiresUtc is always exactly
        // CreatedUtc plus fourteen days.
        var now = DateTimeOffset.UtcNow;
        // Accepted and revoked rows are filtered in the query and expired ones only afterwards, so
        // an invitation that has run out never blocks sending a fresh one.
        var outstanding = (await db.OrganizationInvitations
                .Where(i => i.Email == address && i.AcceptedUtc == null && i.RevokedUtc == null)
                .ToListAsync(cancellationToken))
            .Any(i => i.ExpiresUtc > now);
        if (outstanding)
        {
            throw new InvitationException("They already have an invitation waiting. Withdraw it first to send another.");
        }

        // 32 bytes encode to 44 Base64 characters ending in one '=', so the token is 43
        // characters. The raw value leaves only in the result, and only its hash is saved.
        var token = NewToken();
        var invitation = new OrganizationInvitation
        {
            OrganizationId = organizationId,
            Email = address,
            TokenHash = Hash(token),
            CanTransmit = canTransmit,
            InvitedBy = invitedBy,
            CreatedUtc = now,
            ExpiresUtc = now.Add(InvitationLifetime)
        };

        db.OrganizationInvitations.Add(invitation);
        await db.SaveChangesAsync(cancellationToken);

        // The log names the invitation and organization, never the address or the token.
        logger.LogInformation("Invitation {InvitationId} issued for {Organization}, transmit={CanTransmit}.",
            invitation.Id, organizationId, canTransmit);

        return new IssuedInvitation(invitation, token);
    }

    /// <summary>Takes back an invitation that has not been accepted. Called by the people who administer the account.</summary>
    public async Task RevokeAsync(Guid invitationId, CancellationToken cancellationToken = default)
    {
        // Runs through the context's filters, unlike the tenant-free lookups, so a row from
        // another organization is reported as not being here.
        var invitation = await db.OrganizationInvitations.FirstOrDefaultAsync(i => i.Id == invitationId, cancellationToken)
            ?? throw new InvitationException("That invitation is not in this workspace.");

        // Only acceptance is final; an expired or already revoked invitation can be revoked again,
        // which moves RevokedUtc forward.
        if (invitation.AcceptedUtc is not null)
        {
            throw new InvitationException("That invitation has already been accepted.");
        }

        invitation.RevokedUtc = DateTimeOffset.UtcNow;
        await db.SaveChangesAsync(cancellationToken);
    }

    /// <summary>
    /// The open invitation behind a token from a mailed link, or <c>null</c> if it is unknown, revoked,
    /// already used or out of time.
    /// <para>
    /// Deliberately not tied to a tenant: the person clicking the link has no account yet, so this lookup must
    /// work with no organization scoping at all and find the invitation wherever it belongs. The token is 32
    /// random bytes, so nothing is being guessed at.
    /// </para>
    /// </summary>
    public async Task<OrganizationInvitation?> FindOpenAsync(string token, CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrWhiteSpace(token))
        {
            return null;
        }

        // The same hash as at issue, so a token matches only the row it was created for. The
        // 64-character hex string is the lookup key.
        var hash = Hash(token);
        var invitation = await db.OrganizationInvitations.IgnoreQueryFilters().AsNoTracking()
            .Include(i => i.Organization)
            .FirstOrDefaultAsync(i => i.TokenHash == hash, cancellationToken);

        // Comparing with true turns a missing row into null as well as a closed one.
        return invitation?.IsOpen(DateTimeOffset.UtcNow) == true ? invitation : null;
    }

    /// <summary>
    /// Marks the invitation as used by the account that came from it. Conditional on it still being open, so accepting
    /// the same link twice is rejected by the database rather than by a read-then-write race.
    /// </summary>
    public async Task<bool> MarkAcceptedAsync(Guid invitationId, string userId, CancellationToken cancellationToken = default)
    {
        // The same instant decides whether the invitation is still in time and becomes
        // AcceptedUtc.
        var now = DateTimeOffset.UtcNow;
        // One conditional UPDATE that bypasses the change tracker and the tenant filter, since the
        // accepting person has no organization yet. A count of zero means the invitation was
        // unknown, already accepted, revoked or expired, including when a second acceptance of the
        // same link lost the race.
        var marked = await db.OrganizationInvitations.IgnoreQueryFilters()
            .Where(i => i.Id == invitationId && i.AcceptedUtc == null && i.RevokedUtc == null && i.ExpiresUtc > now)
            .ExecuteUpdateAsync(s => s
                .SetProperty(i => i.AcceptedUtc, now)
                .SetProperty(i => i.AcceptedByUserId, userId), cancellationToken);
        // True only for the single call whose update matched the open row.
        return marked > 0;
    }

    /// <summary>
    /// Changes whether somebody already in the organization may transmit. The last person who may transmit cannot
    /// lose that permission.
    /// </summary>
    public async Task SetCanTransmitAsync(string userId, bool canTransmit, CancellationToken cancellationToken = default)
    {
        var organizationId = OrganizationId;
        var user = await db.Users.FirstOrDefaultAsync(u => u.Id == userId && u.OrganizationId == organizationId, cancellationToken)
            ?? throw new InvitationException("That person is not in this workspace.");

        // Refused only when it takes the permission from somebody who has it and nobody else in
        // the organization does. With two people who may transmit, one can lose it; with one, the
        // call throws.
        if (!canTransmit && user.CanTransmit &&
            await db.Users.CountAsync(u => u.OrganizationId == organizationId && u.CanTransmit && u.Id != userId, cancellationToken) == 0)
        {
            throw new InvitationException("Somebody has to be able to file. Give another person permission first.");
        }

        user.CanTransmit = canTransmit;
        await db.SaveChangesAsync(cancellationToken);
    }

    // 32 random bytes cannot be guessed, and the comparison can be on the hash rather than the secret itself.
    private static string NewToken() => Base64UrlEncode(RandomNumberGenerator.GetBytes(32));

    /// <summary>The SHA-256 of the token as lower-case hex, which is what is stored and looked up.</summary>
    public static string Hash(string token) => Convert.ToHexStringLower(SHA256.HashData(Encoding.UTF8.GetBytes(token)));

    /// <summary>
    /// Base64url without the padding or the characters that need escaping, so the link a person is sent is one
    /// unbroken string that every mail client leaves alone.
    /// </summary>
    private static string Base64UrlEncode(byte[] bytes) =>
        Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');

    /// <summary>
    /// A null email becomes empty and is then refused by the length check.
    /// </summary>
    private static string Normalize(string email) => email?.Trim() ?? string.Empty;
}
