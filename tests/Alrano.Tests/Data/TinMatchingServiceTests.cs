/*
 * Checks that TinMatchingService charges a TIN-match credit on every attempt and refunds it when
 * the check cannot be answered. Its token provider throws on every call, so each check fails
 * before any request is sent.
 */
using Alrano.Core.Domain;
using Alrano.Core.Iris;
using Alrano.Core.Iris.A2A;
using Alrano.Core.TinMatching;
using Alrano.Data.Services;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging.Abstractions;

namespace Alrano.Tests.Data;

public class TinMatchingServiceTests
{
    /// <summary>Sign-in to the IRS fails, so every check is "unavailable" without any server being asked.</summary>
    private sealed class NoSignIn : IIrisAccessTokenProvider
    {
        /// <summary>
        /// Throws IrisAuthenticationException on every call, which the service reports as an error
        /// on the check.
        /// </summary>
        public Task<string> GetTokenAsync(CancellationToken cancellationToken = default) =>
            throw new IrisAuthenticationException("Not signed in.");
    }

    /// <summary>Slip: after one refunded check, the next check of the vendor replayed the old charge and cost nothing.</summary>
    [Fact]
    public async Task Each_attempt_after_a_refund_is_charged_again()
    {
        using var t = new TestDb();
        // Three credits, so two charges can be taken even if no refund came back.
        await t.Billing().GrantAsync(BillingMeter.TinMatch, 3, "trial", "Trial credits");
        using var http = new HttpClient();
        var client = new TinMatchClient(http, new IrisTransmitterOptions(), new NoSignIn(), NullLogger<TinMatchClient>.Instance);
        var service = new TinMatchingService(t.Db, client, NullLogger<TinMatchingService>.Instance, t.Billing());

        // Two attempts on the same vendor. Each must take its own charge.
        for (var attempt = 0; attempt < 2; attempt++)
        {
            var check = await service.CheckAsync(t.Alice.Id);
            Assert.Null(check.Result);
            Assert.NotNull(check.Error);
        }

        using var later = t.Later();
        // Read through a fresh context, from what was saved rather than what t.Db has tracked.
        var kinds = await later.LedgerEntries.Where(e => e.Meter == BillingMeter.TinMatch).Select(e => e.Kind).ToListAsync();
        Assert.Equal(2, kinds.Count(k => k == LedgerEntryKind.Charge));
        Assert.Equal(2, kinds.Count(k => k == LedgerEntryKind.Refund));
        // The balance goes 3, 2, 3, 2, 3: each charge is matched by its refund.
        Assert.Equal(3, await t.Billing(later).BalanceAsync(BillingMeter.TinMatch));
    }
}
