/*
 * Checks BillingService's per-organization credit ledger for each meter. Grants add credits.
 * Charges subtract them and record the balance after the entry. Refunds add credits back. An
 * idempotency key that was already used makes a repeated charge do nothing. RequireAsync checks
 * the balance without writing anything. Balances and keys are scoped to each organization, and a
 * service with no organization refuses to report a balance.
 */
using Alrano.Core.Billing;
using Alrano.Core.Domain;
using Alrano.Data;
using Alrano.Data.Services;
using Microsoft.Extensions.Logging.Abstractions;

namespace Alrano.Tests.Data;

public class BillingServiceTests
{
    [Fact]
    public async Task Grants_charges_refunds_and_keeps_the_ledger()
    {
        using var t = new TestDb();
        var billing = t.Billing();

        // The TinMatch balance below stays zero, so a grant raises only the meter it names.
        await billing.GrantAsync(BillingMeter.Filing, 5, "trial", "Trial credits");
        Assert.Equal(5, await billing.BalanceAsync(BillingMeter.Filing));
        Assert.Equal(0, await billing.BalanceAsync(BillingMeter.TinMatch));

        // A charge is stored as a negative quantity. The balance goes from 5 to 3.
        var charge = await billing.ChargeAsync(BillingMeter.Filing, 2, "filing:1", "Two returns", "batch-1");
        Assert.Equal((-2, 3, LedgerEntryKind.Charge), (charge.Quantity, charge.BalanceAfter, charge.Kind));
        await billing.ChargeAsync(BillingMeter.Filing, 2, "filing:1", "Two returns, retried"); // same key: not again
        // The retried charge added nothing, so this refund takes 3 to 4.
        await billing.RefundAsync(BillingMeter.Filing, 1, "filing:1:refund", "One rejected");
        Assert.Equal(4, await billing.BalanceAsync(BillingMeter.Filing));

        // Asking for 10 with 4 available throws, and the exception reports both numbers. No entry
        // is written: FindEntryAsync returns null for "filing:2".
        var refused = await Assert.ThrowsAsync<InsufficientCreditsException>(() =>
            billing.ChargeAsync(BillingMeter.Filing, 10, "filing:2", "Ten returns"));
        Assert.Equal((10, 4), (refused.Required, refused.Available));
        // RequireAsync passes when the balance is at least the amount, so 4 is allowed and 5 is
        // not.
        await Assert.ThrowsAsync<InsufficientCreditsException>(() => billing.RequireAsync(BillingMeter.Filing, 5));
        await billing.RequireAsync(BillingMeter.Filing, 4);

        using var later = t.Later();
        var statement = await t.Billing(later).StatementAsync();
        // The statement is listed newest first and has three entries, because the retried charge
        // left no entry.
        Assert.Equal(["filing:1:refund", "filing:1", "trial"], statement.Select(e => e.IdempotencyKey));
        Assert.Equal(4, await t.Billing(later).BalanceAsync(BillingMeter.Filing));
        Assert.NotNull(await t.Billing(later).FindEntryAsync("filing:1"));
        Assert.Null(await t.Billing(later).FindEntryAsync("filing:2"));
    }

    [Fact]
    public async Task Each_organization_has_its_own_balance_and_ledger()
    {
        using var t = new TestDb();
        await t.Billing().GrantAsync(BillingMeter.PrintAndMail, 3, "trial", "Trial credits");

        using var otherDb = t.Context(TestDb.TenantOf(t.OtherOrg.Id));
        var other = new BillingService(otherDb, TestDb.TenantOf(t.OtherOrg.Id), NullLogger<BillingService>.Instance);
        Assert.Equal(0, await other.BalanceAsync(BillingMeter.PrintAndMail));
        Assert.Empty(await other.StatementAsync());
        // The "trial" key is accepted again because the other organization has its own ledger.
        await other.GrantAsync(BillingMeter.PrintAndMail, 1, "trial", "Same key, other organization");
        Assert.Equal(1, await other.BalanceAsync(BillingMeter.PrintAndMail));

        using var nobody = t.Context(new TenantContext());
        var unscoped = new BillingService(nobody, new TenantContext(), NullLogger<BillingService>.Instance);
        // With no organization, BalanceAsync throws but StatementAsync returns an empty list.
        await Assert.ThrowsAsync<InvalidOperationException>(() => unscoped.BalanceAsync(BillingMeter.PrintAndMail));
        Assert.Empty(await unscoped.StatementAsync());
    }
}
