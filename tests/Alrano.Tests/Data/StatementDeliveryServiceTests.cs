/*
 * Checks StatementDeliveryService's electronic furnishing flow. It emails consent requests through
 * an IPayeeNotifier. Payees then give, decline or withdraw consent by token, through a context
 * that has no organization. PreviewAsync and DeliverAsync send statements only to vendors who
 * consented. Opening a statement records a view, and marking it undeliverable stops it from
 * opening. Outbox keeps every notice it is handed and throws for one chosen address, which drives
 * the failure path.
 */
using Alrano.Core.Domain;
using Alrano.Data;
using Alrano.Data.Services;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging.Abstractions;

namespace Alrano.Tests.Data;

public class StatementDeliveryServiceTests
{
    /// <summary>The mail sender an installation hands in; this one keeps what it was asked to send.</summary>
    private sealed class Outbox(string? bounces = null) : IPayeeNotifier
    {
        /// <summary>
        /// Notices are stored in call order, so the tests can read back emails, tokens and payer
        /// names.
        /// </summary>
        public List<PayeeNotice> Consents { get; } = [];
        public List<PayeeNotice> Statements { get; } = [];

        public Task SendConsentRequestAsync(PayeeNotice notice, CancellationToken cancellationToken = default)
        {
            Consents.Add(notice);
            return Task.CompletedTask;
        }

        public Task SendStatementReadyAsync(PayeeNotice notice, CancellationToken cancellationToken = default)
        {
            // Throws before storing anything for the bouncing address, so a failed notice leaves
            // Statements unchanged.
            if (notice.Email == bounces) throw new InvalidOperationException("Mailbox unavailable");
            Statements.Add(notice);
            return Task.CompletedTask;
        }
    }

    /// <summary>
    /// Defaults to the fixture's context and tenant. A null notifier gives a service with no way to
    /// send email.
    /// </summary>
    private static StatementDeliveryService Service(TestDb t, IPayeeNotifier? notifier, AppDbContext? db = null, ITenantAccessor? tenant = null) =>
        new(db ?? t.Db, tenant ?? t.Tenant, NullLogger<StatementDeliveryService>.Instance, notifier);

    [Fact]
    public async Task Asks_consent_then_furnishes_opens_and_bounces_statements()
    {
        using var t = new TestDb();
        var carol = t.NewVendor("Carol Cole", "534567890", null);
        t.Db.Vendors.Add(carol);
        var batch = t.Batch(FormType.Form1099NEC, BatchStatus.Filed, (t.Alice, new FormRecord { NonemployeeCompensation = 900m }),
            (t.Bob, new FormRecord { NonemployeeCompensation = 800m }), (carol, new FormRecord { NonemployeeCompensation = 700m }));
        var outbox = new Outbox();
        var delivery = Service(t, outbox);
        // True because a notifier was supplied.
        Assert.True(delivery.CanFurnishElectronically);

        // Only two requests go out. The third vendor was created with no email and is reported
        // under NoEmail later.
        var (asked, failed) = await delivery.RequestConsentForBatchAsync(batch.Id);
        Assert.Equal((2, 0), (asked, failed.Count));
        Assert.Equal(["alice@example.com", "bob@example.com"], outbox.Consents.Select(n => n.Email).Order());
        // The payer name on the notice differs from the issuer name checked when the statement is
        // opened below.
        Assert.Equal("Acme Bookkeeping", outbox.Consents[0].PayerName);

        // The payees answer from the link, with no organization of their own.
        using var payeeDb = t.Context(new TenantContext());
        var payee = Service(t, null, payeeDb, new TenantContext());
        var aliceToken = outbox.Consents.Single(n => n.Email == "alice@example.com").Token;
        // Without proved access the consent is refused, and the token stays usable: the next call
        // succeeds.
        await Assert.ThrowsAsync<DeliveryBlockedException>(() => payee.GiveConsentAsync(aliceToken, provedAccess: false, null, null));
        await payee.GiveConsentAsync(aliceToken, provedAccess: true, "203.0.113.9", "Browser");
        await Assert.ThrowsAsync<DeliveryBlockedException>(() => payee.GiveConsentAsync(aliceToken, true, null, null)); // used up
        // The decline keeps t.Bob out of the consented count and lists him under NoConsent.
        await payee.DeclineConsentAsync(outbox.Consents.Single(n => n.Email == "bob@example.com").Token, null, null);
        await Assert.ThrowsAsync<DeliveryBlockedException>(() => Service(t, outbox, t.Later()).RequestConsentAsync(t.Alice.Id)); // already agreed

        // One vendor consented, one declined and one has no email. Nothing has been sent yet.
        var preview = await Service(t, outbox, t.Later()).PreviewAsync(batch.Id);
        Assert.Equal((1, 0), (preview.Consented, preview.AlreadySent));
        Assert.Equal(["Bob Baker"], preview.NoConsent);
        Assert.Equal(["Carol Cole"], preview.NoEmail);

        // Exactly one statement goes out, to the consenting vendor. The notice carries the same
        // token as the delivery record.
        var sent = Assert.Single(await Service(t, outbox, t.Later()).DeliverAsync(batch.Id));
        var notice = Assert.Single(outbox.Statements);
        Assert.Equal(("alice@example.com", "Alice Able", batch.TaxYear, sent.Token), (notice.Email, notice.RecipientName, notice.TaxYear, notice.Token));
        await Assert.ThrowsAsync<DeliveryBlockedException>(() => Service(t, outbox, t.Later()).DeliverAsync(batch.Id)); // nothing left

        // Opening by token sets Viewed and counts the view. It also loads the record's amounts and
        // the batch's issuer.
        var opened = await payee.OpenAsync(sent.Token);
        Assert.Equal((DeliveryStatus.Viewed, 1, 900m, "Acme Payer Inc"),
            (opened?.Status, opened?.ViewCount, opened?.FormRecord?.NonemployeeCompensation, opened?.FilingBatch?.Issuer?.Name));
        // An unknown token returns null instead of throwing.
        Assert.Null(await payee.OpenAsync("not-a-token"));

        await Service(t, outbox, t.Later()).MarkUndeliverableAsync(sent.Id, "Mailbox full");
        // After the delivery is marked undeliverable, its token no longer opens the statement.
        Assert.Null(await Service(t, null, t.Context(new TenantContext()), new TenantContext()).OpenAsync(sent.Token));
        // The first service instance reads the new status as well.
        Assert.Equal(DeliveryStatus.Undeliverable, Assert.Single(await delivery.ForBatchAsync(batch.Id)).Status);
    }

    [Fact]
    public async Task Withdrawn_consent_stops_delivery_and_a_failed_notice_is_undeliverable()
    {
        using var t = new TestDb();
        var batch = t.Batch(FormType.Form1099NEC, BatchStatus.Filed,
            (t.Alice, new FormRecord { NonemployeeCompensation = 900m }), (t.Bob, new FormRecord { NonemployeeCompensation = 800m }));
        // Notices to this address throw, so t.Bob's delivery fails.
        var outbox = new Outbox(bounces: "bob@example.com");
        var delivery = Service(t, outbox);
        // Each vendor's consent is requested and then given with proved access, so both start out
        // consented.
        foreach (var vendor in new[] { t.Alice, t.Bob })
            await delivery.GiveConsentAsync((await delivery.RequestConsentAsync(vendor.Id)).ConsentToken, true, null, null);

        // Withdrawing by record id withdraws that vendor's consent, as the query below shows.
        await delivery.WithdrawConsentForRecordAsync(batch.Records.Single(r => r.VendorId == t.Alice.Id).Id);
        Assert.Equal(ConsentStatus.Withdrawn, (await t.Later().RecipientConsents.SingleAsync(c => c.VendorId == t.Alice.Id)).Status);

        // Only t.Bob is delivered to. His notice threw, so the delivery is marked Undeliverable
        // and the outbox stays empty.
        var sent = Assert.Single(await delivery.DeliverAsync(batch.Id));
        Assert.Equal(("Bob Baker", DeliveryStatus.Undeliverable), (sent.RecipientName, sent.Status));
        Assert.Empty(outbox.Statements);

        // A service without a notifier cannot send email, so requesting consent is blocked.
        await Assert.ThrowsAsync<DeliveryBlockedException>(() => Service(t, null).RequestConsentForBatchAsync(batch.Id)); // cannot mail
        // A vendor id that does not exist is blocked, not ignored.
        await Assert.ThrowsAsync<DeliveryBlockedException>(() => delivery.RequestConsentAsync(Guid.NewGuid()));
    }
}
