/*
 * Checks StatementMailingService, which queues printed statements for a filed batch and pays for
 * them from the PrintAndMail meter through the fixture's BillingService. The shown balances move
 * by one credit per statement queued, and a cancel gives the credit back. A cancelled statement
 * can be ordered and charged again. Without enough credits nothing is queued, and an unknown batch
 * is refused.
 */
using Alrano.Core.Billing;
using Alrano.Core.Domain;
using Alrano.Data.Services;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging.Abstractions;

namespace Alrano.Tests.Data;

public class StatementMailingServiceTests
{
    /// <summary>
    /// The mailing service uses the same context, tenant and billing service as the assertions, so
    /// balances read through t.Billing() show its charges.
    /// </summary>
    private static StatementMailingService Service(TestDb t) =>
        new(t.Db, t.Tenant, t.Billing(), NullLogger<StatementMailingService>.Instance);

    private static FilingBatch Batch(TestDb t)
    {
        var noAddress = t.NewVendor("Dave Doe", "545678901", null);
        // A vendor with no postal code cannot be mailed. Preview lists it as unaddressable and
        // nothing is queued for it.
        noAddress.PostalCode = null;
        t.Db.Vendors.Add(noAddress);
        return t.Batch(FormType.Form1099NEC, BatchStatus.Filed,
            (t.Alice, new FormRecord { NonemployeeCompensation = 900m }), (noAddress, new FormRecord { NonemployeeCompensation = 700m }));
    }

    [Fact]
    public async Task Previews_orders_lists_and_cancels_statements()
    {
        using var t = new TestDb();
        var batch = Batch(t);
        await t.Billing().GrantAsync(BillingMeter.PrintAndMail, 5, "trial", "Trial credits");
        var mailing = Service(t);

        var preview = await mailing.PreviewAsync(batch.Id);
        Assert.Equal((1, 0), (preview.Eligible, preview.AlreadyQueued));
        Assert.Equal(["Dave Doe"], preview.Unaddressable);
        // One statement is queued, and the balance goes from 5 to 4.
        Assert.Equal(1, await mailing.RequestAsync(batch.Id));
        Assert.Equal(4, await t.Billing().BalanceAsync(BillingMeter.PrintAndMail));
        // Every addressable record is already queued, so a second order is blocked.
        await Assert.ThrowsAsync<MailingBlockedException>(() => mailing.RequestAsync(batch.Id)); // nothing left to order

        var queued = Assert.Single(await mailing.ForBatchAsync(batch.Id));
        // The queued mailing keeps the recipient's postal code and the organization.
        Assert.Equal((MailingStatus.Queued, "Alice Able", "62702", t.Org.Id), (queued.Status, queued.RecipientName, queued.PostalCode, queued.OrganizationId));

        // The cancel gives the credit back, from 4 to 5.
        await mailing.CancelAsync(queued.Id);
        Assert.Equal(MailingStatus.Canceled, Assert.Single(await mailing.ForBatchAsync(batch.Id)).Status);
        Assert.Equal(5, await t.Billing().BalanceAsync(BillingMeter.PrintAndMail));
        // A statement that was already cancelled cannot be cancelled again.
        await Assert.ThrowsAsync<MailingBlockedException>(() => mailing.CancelAsync(queued.Id)); // no longer refundable
    }

    /// <summary>Slip: a cancelled statement could not be ordered again (unique index), and the re-order replayed the old charge.</summary>
    [Fact]
    public async Task A_cancelled_statement_can_be_ordered_and_charged_again()
    {
        using var t = new TestDb();
        var batch = Batch(t);
        await t.Billing().GrantAsync(BillingMeter.PrintAndMail, 5, "trial", "Trial credits");
        var mailing = Service(t);

        // Each round has to charge again (5 to 4) and refund again (4 to 5). A charge replayed
        // under an old key would leave the balance at 5 after ordering.
        for (var round = 1; round <= 2; round++)
        {
            await mailing.RequestAsync(batch.Id);
            Assert.Equal(4, await t.Billing().BalanceAsync(BillingMeter.PrintAndMail));
            await mailing.CancelAsync(Assert.Single(await mailing.ForBatchAsync(batch.Id)).Id);
            Assert.Equal(5, await t.Billing().BalanceAsync(BillingMeter.PrintAndMail));
        }

        // A third order still queues one statement and charges one credit.
        Assert.Equal(1, await mailing.RequestAsync(batch.Id));
        Assert.Equal(4, await t.Billing().BalanceAsync(BillingMeter.PrintAndMail));
        using var later = t.Later();
        // Only one mailing row exists after three orders, so each new order reuses the cancelled
        // row instead of adding another.
        Assert.Equal(MailingStatus.Queued, (await later.StatementMailings.SingleAsync()).Status);
    }

    [Fact]
    public async Task Nothing_is_queued_without_the_credits_to_pay_for_it()
    {
        using var t = new TestDb();
        var batch = Batch(t);

        // With no credits the request throws InsufficientCreditsException, and no mailing is
        // stored.
        await Assert.ThrowsAsync<InsufficientCreditsException>(() => Service(t).RequestAsync(batch.Id));
        Assert.Empty(await Service(t).ForBatchAsync(batch.Id));
        // An unknown batch id makes PreviewAsync throw MailingBlockedException.
        await Assert.ThrowsAsync<MailingBlockedException>(() => Service(t).PreviewAsync(Guid.NewGuid()));
    }
}
