using Alrano.Core.Domain;
using Alrano.Core.Forms;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace Alrano.Data.Services;

/// <summary>
/// Handing statements to payees electronically, and knowing which payees agreed to it.
/// </summary>
/// <remarks>
/// <para>
/// Electronic furnishing of tax statements is not allowed by default. It is allowed with the
/// recipient's specific consent, which is what the consent flow here is built on.
/// </para>
/// <para>
/// The consent that matters is the one given at <em>this</em> email address, so the consent
/// and the address are the same record.
/// </para>
/// </remarks>
public class StatementDeliveryService
{
    /// <summary>
    /// Long enough for a bookkeeper to find the email and act on it, short enough that an old
    /// link is not a standing way to read someone's tax information.
    /// </summary>
    private static readonly TimeSpan ConsentTokenLifetime = TimeSpan.FromDays(30);

    private readonly AppDbContext db;
    private readonly ITenantAccessor tenant;
    private readonly ILogger<StatementDeliveryService> logger;

    /// <summary>
    /// Optional. Without one, deliveries are recorded but no email is sent.
    /// </summary>
    private readonly IPayeeNotifier? notifier;

    public StatementDeliveryService(
        AppDbContext db,
        ITenantAccessor tenant,
        ILogger<StatementDeliveryService> logger,
        IPayeeNotifier? notifier = null)
    {
        this.db = db;
        this.tenant = tenant;
        this.logger = logger;
        this.notifier = notifier;
    }

    /// <summary>Whether there is any way to actually send statements to payees from here.</summary>
    public bool CanFurnishElectronically => notifier != null;

    /// <summary>
    /// Read lazily, so a missing tenant fails only the calls that create a consent or a delivery.
    /// </summary>
    private Guid OrganizationId =>
        tenant.OrganizationId ?? throw new InvalidOperationException(
            "Delivery needs to know which customer it is for.");

    #region Asking

    /// <summary>
    /// Ask one payee's consent to receive their statement electronically, at their email
    /// address as it is now.
    /// </summary>
    /// <remarks>
    /// The request goes out on its own and the statement does not, until the payee has said
    /// yes at that address. Asking again after they have answered is allowed and asks about
    /// the address as it stands, so changing the vendor's email puts them back to unanswered.
    /// </remarks>
    public async Task<(RecipientConsent Consent, string ConsentToken)> RequestConsentAsync(
        Guid vendorId,
        CancellationToken cancellationToken = default)
    {
        var vendor = await db.Vendors.FirstOrDefaultAsync(v => v.Id == vendorId, cancellationToken)
                     ?? throw new DeliveryBlockedException("That payee no longer exists.");
        if (string.IsNullOrWhiteSpace(vendor.Email))
        {
            throw new DeliveryBlockedException(
                $"{vendor.Name} has no email address, so there is nowhere to send the request.");
        }

        // Trimmed once, and the same value is checked, stored and mailed, so stray spaces never
        // count as a new address.
        var email = vendor.Email.Trim();

        // One consent row per vendor: a later request reuses it instead of adding a second.
        var consent = await db.RecipientConsents.FirstOrDefaultAsync(c => c.VendorId == vendorId, cancellationToken);
        // Refused only when the consent already covers this address. Never asked, declined,
        // withdrawn or asked at an older address all lead to a new request.
        if (consent != null && consent.AppliesTo(email))
        {
            throw new DeliveryBlockedException(
                $"{vendor.Name} has already agreed at this address.");
        }

        var token = NewToken();
        if (consent == null)
        {
            consent = new RecipientConsent { OrganizationId = OrganizationId, VendorId = vendorId };
            db.RecipientConsents.Add(consent);
        }

        // Every answer field is reset so nothing given at an earlier address carries over to this
        // one.
        consent.Email = email;
        consent.Status = ConsentStatus.Requested;
        consent.ProvedAccess = false;
        consent.DisclosureVersion = null;
        consent.AnsweredUtc = null;
        consent.WithdrawnUtc = null;
        consent.Token = token;
        consent.TokenExpiresUtc = DateTimeOffset.UtcNow + ConsentTokenLifetime;
        consent.RequestedUtc = DateTimeOffset.UtcNow;

        // Saved before the email goes out, so the token exists when the payee clicks. If the send
        // then throws, the request stays recorded with a live token.
        await db.SaveChangesAsync(cancellationToken);

        if (notifier != null)
        {
            await notifier.SendConsentRequestAsync(
                new PayeeNotice(email, vendor.Name, PayerNameFor(consent), string.Empty, 0, token),
                cancellationToken);
        }

        return (consent, token);
    }

    /// <summary>
    /// Ask consent from every payee in a batch who has not already agreed at their current
    /// address, and say, per payee, whose request could not go out.
    /// </summary>
    /// <remarks>
    /// One request per payee even when they are on several of the statements, since they
    /// would otherwise get one email for each.
    /// </remarks>
    public async Task<(int Asked, IReadOnlyList<string> Failed)> RequestConsentForBatchAsync(
        Guid batchId,
        CancellationToken cancellationToken = default)
    {
        // Checked up front so no payee is half-asked when nothing can be sent.
        if (notifier == null)
        {
            throw new DeliveryBlockedException(
                "This installation cannot send email, so payees cannot be asked from here.");
        }

        var batch = await LoadBatchAsync(batchId, cancellationToken);
        // Distinct so a payee on several records is asked once.
        var vendorIds = batch.Records.Select(r => r.VendorId).Distinct().ToList();

        var consents = await db.RecipientConsents
            .Where(c => vendorIds.Contains(c.VendorId))
            .ToDictionaryAsync(c => c.VendorId, cancellationToken);
        var emails = await EmailsAsync(vendorIds, cancellationToken);

        var asked = 0;
        var failed = new List<string>();
        foreach (var vendorId in vendorIds)
        {
            var email = emails.GetValueOrDefault(vendorId);
            // Payees with no address are skipped and not counted as failed.
            if (string.IsNullOrWhiteSpace(email))
            {
                continue;
            }

            // The same test RequestConsentAsync would throw on, made here so these payees are
            // skipped quietly.
            if (consents.TryGetValue(vendorId, out var consent) && consent.AppliesTo(email.Trim()))
            {
                continue;
            }

            try
            {
                // A DeliveryBlockedException, such as the vendor being removed since loading, is
                // passed over silently. Any other exception lists the payee as failed.
                await RequestConsentAsync(vendorId, cancellationToken);
                asked++;
            }
            catch (DeliveryBlockedException)
            {
            }
            catch (Exception ex)
            {
                // First cannot miss, because vendorId came from these records.
                var name = batch.Records.First(r => r.VendorId == vendorId).Recipient.Name;
                logger.LogWarning(ex, "Could not ask {Name} to consent.", name);
                failed.Add(name);
            }
        }

        return (asked, failed);
    }

    private string PayerNameFor(RecipientConsent consent)
    {
        // Falls back to "your payer" when the organization row is not found.
        return db.Organizations.AsNoTracking()
                   .Where(o => o.Id == consent.OrganizationId)
                   .Select(o => o.Name)
                   .FirstOrDefault()
               ?? "your payer";
    }

    /// <summary>The consent asked of a payee, by its link.</summary>
    public Task<RecipientConsent?> FindByConsentTokenAsync(string? token, CancellationToken cancellationToken = default) =>
        string.IsNullOrWhiteSpace(token)
            ? Task.FromResult<RecipientConsent?>(null)
            : db.RecipientConsents
                .IgnoreQueryFilters()
                .Include(c => c.Vendor)
                .FirstOrDefaultAsync(c => c.Token == token, cancellationToken);

    /// <summary>Record that the payee agreed, at the email address that was asked about.</summary>
    public async Task GiveConsentAsync(
        string token,
        bool provedAccess,
        string? fromIp,
        string? userAgent,
        CancellationToken cancellationToken = default)
    {
        var consent = await RequireLiveTokenAsync(token, cancellationToken);
        if (!provedAccess)
        {
            // The format has to have been demonstrated to the payee before they consent to it.
            throw new DeliveryBlockedException(
                "Open the sample statement first. Agreeing only counts once you have shown the "
                + "format works on your device, which is what the rules require.");
        }

        consent.Status = ConsentStatus.Given;
        consent.ProvedAccess = true;
        // Records which disclosure text the payee agreed to.
        consent.DisclosureVersion = ConsentDisclosures.Version;
        consent.AnsweredUtc = DateTimeOffset.UtcNow;
        // 45 is the longest textual IP address, an IPv6 form with an embedded IPv4 part. Blank
        // values are stored as null.
        consent.AnsweredFromIp = Truncate(fromIp, 45);
        consent.AnsweredUserAgent = Truncate(userAgent, 300);

        // One answer, then it is no longer the mailbox that answers for this address.
        consent.Token = null;
        consent.TokenExpiresUtc = null;

        await db.SaveChangesAsync(cancellationToken);
        logger.LogInformation("Payee {VendorId} agreed to electronic statements.", consent.VendorId);
    }

    /// <summary>Record that the payee declined. This is not an error - it is the default.</summary>
    public async Task DeclineConsentAsync(
        string token,
        string? fromIp,
        string? userAgent,
        CancellationToken cancellationToken = default)
    {
        // Declining passes the same token checks as agreeing, and a later request can ask again.
        var consent = await RequireLiveTokenAsync(token, cancellationToken);

        consent.Status = ConsentStatus.Declined;
        consent.AnsweredUtc = DateTimeOffset.UtcNow;
        consent.AnsweredFromIp = Truncate(fromIp, 45);
        consent.AnsweredUserAgent = Truncate(userAgent, 300);
        consent.Token = null;
        consent.TokenExpiresUtc = null;

        await db.SaveChangesAsync(cancellationToken);
    }

    /// <summary>
    /// Take consent back, so new statements go on paper.
    /// </summary>
    public async Task WithdrawConsentAsync(Guid consentId, CancellationToken cancellationToken = default)
    {
        // Found by id regardless of the current tenant's query filter.
        var consent = await db.RecipientConsents
                          .IgnoreQueryFilters()
                          .FirstOrDefaultAsync(c => c.Id == consentId, cancellationToken)
                      ?? throw new DeliveryBlockedException("That agreement no longer exists.");

        // Only a given consent moves, so a second withdrawal or withdrawing an unanswered request
        // changes nothing.
        if (consent.Status != ConsentStatus.Given)
        {
            return;
        }

        consent.Status = ConsentStatus.Withdrawn;
        consent.WithdrawnUtc = DateTimeOffset.UtcNow;
        // Cleared so any later consent must show access again.
        consent.ProvedAccess = false;

        await db.SaveChangesAsync(cancellationToken);
        logger.LogInformation("Payee {VendorId} withdrew consent; statements go on paper.", consent.VendorId);
    }

    #endregion

    #region Furnishing

    /// <summary>
    /// What furnishing <paramref name="batchId"/> electronically would do right now.
    /// </summary>
    public async Task<DeliveryPreview> PreviewAsync(Guid batchId, CancellationToken cancellationToken = default)
    {
        var batch = await LoadBatchAsync(batchId, cancellationToken);

        // Undeliverable deliveries do not count as sent, so those records are offered again.
        var alreadySent = await db.StatementDeliveries
            .Where(d => d.FilingBatchId == batchId && d.Status != DeliveryStatus.Undeliverable)
            .Select(d => d.FormRecordId)
            .ToListAsync(cancellationToken);
        var sent = alreadySent.ToHashSet();

        var vendorIds = batch.Records.Select(r => r.VendorId).ToList();
        var consents = await db.RecipientConsents
            .Where(c => vendorIds.Contains(c.VendorId))
            .ToDictionaryAsync(c => c.VendorId, cancellationToken);
        var emails = await EmailsAsync(vendorIds, cancellationToken);

        var willSend = 0;
        var canBeAsked = new List<string>();
        var noEmail = new List<string>();
        foreach (var record in batch.Records)
        {
            if (sent.Contains(record.Id))
            {
                continue;
            }

            // With consent given, the address agreed at is used instead of the vendor's current
            // one.
            var email = EmailFor(emails.GetValueOrDefault(record.VendorId), consents.GetValueOrDefault(record.VendorId));
            if (string.IsNullOrWhiteSpace(email))
            {
                noEmail.Add(record.Recipient.Name);
                continue;
            }

            // Anyone with an address but no consent covering it is listed as able to be asked,
            // whether asked, declined or withdrawn.
            if (consents.TryGetValue(record.VendorId, out var consent) && consent.AppliesTo(email))
            {
                willSend++;
            }
            else
            {
                canBeAsked.Add(record.Recipient.Name);
            }
        }

        // AlreadySent counts distinct records with a delivery that is not undeliverable.
        return new DeliveryPreview(willSend, sent.Count, canBeAsked, noEmail);
    }

    /// <summary>
    /// Furnish a batch to the payees who have agreed to it.
    /// </summary>
    public async Task<IReadOnlyList<StatementDelivery>> DeliverAsync(
        Guid batchId,
        CancellationToken cancellationToken = default)
    {
        var batch = await LoadBatchAsync(batchId, cancellationToken);

        // The preview runs first, so a run with nothing to send throws before any row is written.
        var preview = await PreviewAsync(batchId, cancellationToken);
        if (!preview.HasAnythingToSend)
        {
            throw new DeliveryBlockedException(
                preview.CouldBeAsked > 0
                    ? $"None of the remaining {preview.CouldBeAsked} payee(s) have agreed to "
                      + "electronic statements. Ask them first, or post their copies."
                    : "Every payee who has agreed already has this statement.");
        }

        // The preview's sets are recomputed here, and this pass decides who gets a delivery.
        var alreadySent = await db.StatementDeliveries
            .Where(d => d.FilingBatchId == batchId && d.Status != DeliveryStatus.Undeliverable)
            .Select(d => d.FormRecordId)
            .ToListAsync(cancellationToken);
        var sent = alreadySent.ToHashSet();

        var vendorIds = batch.Records.Select(r => r.VendorId).ToList();
        var consents = await db.RecipientConsents
            .Where(c => vendorIds.Contains(c.VendorId))
            .ToDictionaryAsync(c => c.VendorId, cancellationToken);
        var emails = await EmailsAsync(vendorIds, cancellationToken);

        var created = new List<StatementDelivery>();
        foreach (var record in batch.Records)
        {
            if (sent.Contains(record.Id))
            {
                continue;
            }

            var consent = consents.GetValueOrDefault(record.VendorId);
            var addressAsked = EmailFor(emails.GetValueOrDefault(record.VendorId), consent);
            // Only a record whose consent covers the address from EmailFor gets a delivery.
            if (consent == null || !consent.AppliesTo(addressAsked))
            {
                continue;
            }

            // Each delivery gets its own token and a deadline derived from the batch's tax year.
            var delivery = new StatementDelivery
            {
                OrganizationId = OrganizationId,
                FilingBatchId = batchId,
                FormRecordId = record.Id,
                RecipientName = record.Recipient.Name,
                Email = addressAsked!,
                Token = NewToken(),
                AvailableUntilUtc = StatementDelivery.AvailabilityDeadline(batch.TaxYear)
            };
            db.StatementDeliveries.Add(delivery);
            created.Add(delivery);
        }

        // Deliveries are saved before any notice goes out, so each token is live when its email
        // arrives.
        await db.SaveChangesAsync(cancellationToken);

        // Without a notifier the deliveries are recorded, but nobody is emailed.
        if (notifier != null)
        {
            var payer = PayerName(batch);
            var formLabel = FormCatalog.Label(batch.FormType);
            foreach (var delivery in created)
            {
                // A failed notice marks only that delivery undeliverable; the rest still go, and
                // the second save stores the marks.
                try
                {
                    await notifier.SendStatementReadyAsync(
                        new PayeeNotice(delivery.Email, delivery.RecipientName, payer, formLabel, batch.TaxYear, delivery.Token),
                        cancellationToken);
                }
                catch (Exception ex)
                {
                    logger.LogWarning(ex, "Could not tell {Name} their statement is ready; marking undeliverable.", delivery.RecipientName);
                    delivery.Status = DeliveryStatus.Undeliverable;
                    delivery.Note = "The notice could not be sent.";
                }
            }

            await db.SaveChangesAsync(cancellationToken);
        }

        var furnished = created.Count(d => d.Status != DeliveryStatus.Undeliverable);
        logger.LogInformation(
            "Furnished {Count} statement(s) electronically from batch {BatchId}; {Failed} could not be told.",
            furnished,
            batchId,
            created.Count - furnished);

        // The list includes undeliverable deliveries; the log line counts them separately.
        return created;
    }

    private string PayerName(FilingBatch batch)
    {
        return db.Organizations.AsNoTracking()
                   .Where(o => o.Id == batch.OrganizationId)
                   .Select(o => o.Name)
                   .FirstOrDefault()
               ?? "your payer";
    }

    /// <summary>
    /// Withdraw the consent of the payee a particular statement belongs to.
    /// </summary>
    public async Task WithdrawConsentForRecordAsync(Guid formRecordId, CancellationToken cancellationToken = default)
    {
        // FirstOrDefault yields Guid.Empty when no record exists, which is checked next.
        var vendorId = await db.FormRecords.IgnoreQueryFilters().AsNoTracking()
            .Where(r => r.Id == formRecordId)
            .Select(r => r.VendorId)
            .FirstOrDefaultAsync(cancellationToken);
        if (vendorId == Guid.Empty)
        {
            throw new DeliveryBlockedException("That statement no longer exists.");
        }

        var consent = await db.RecipientConsents.IgnoreQueryFilters()
                          .FirstOrDefaultAsync(c => c.VendorId == vendorId, cancellationToken)
                      ?? throw new DeliveryBlockedException("There is no agreement to withdraw.");

        await WithdrawConsentAsync(consent.Id, cancellationToken);
    }

    public Task<List<StatementDelivery>> ForBatchAsync(Guid batchId, CancellationToken cancellationToken = default) =>
        db.StatementDeliveries.AsNoTracking()
            .Where(d => d.FilingBatchId == batchId)
            .OrderBy(d => d.RecipientName)
            .ToListAsync(cancellationToken);

    /// <summary>
    /// Open a statement as the payee, by its token.
    /// </summary>
    /// <remarks>
    /// The record is carried with its batch and that batch's issuer. No other record is
    /// reachable from here - the token is the only thing naming one.
    /// </remarks>
    public async Task<StatementDelivery?> OpenAsync(string token, CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrWhiteSpace(token))
        {
            return null;
        }

        // Filters are ignored because the payee opening the link has no tenant; the token alone
        // finds the row.
        var delivery = await db.StatementDeliveries.IgnoreQueryFilters()
            .Include(d => d.FormRecord)
            .Include(d => d.FilingBatch).ThenInclude(b => b.Issuer)
            .FirstOrDefaultAsync(d => d.Token == token, cancellationToken);

        // An unreadable delivery returns null, the same as an unknown token.
        if (delivery == null || !delivery.IsReadable(DateTimeOffset.UtcNow))
        {
            return null;
        }

        var now = DateTimeOffset.UtcNow;
        // Set only on the first view.
        delivery.FirstViewedUtc ??= now;
        delivery.LastViewedUtc = now;
        delivery.ViewCount++;
        // Only Notified moves to Viewed, so opening an undeliverable statement leaves its status
        // alone.
        if (delivery.Status == DeliveryStatus.Notified)
        {
            delivery.Status = DeliveryStatus.Viewed;
        }

        await db.SaveChangesAsync(cancellationToken);
        return delivery;
    }

    /// <summary>
    /// Mark a statement as not reaching the payee, so the paper copy has to be sent.
    /// </summary>
    public async Task MarkUndeliverableAsync(
        Guid deliveryId,
        string reason,
        CancellationToken cancellationToken = default)
    {
        var delivery = await db.StatementDeliveries.FirstOrDefaultAsync(d => d.Id == deliveryId, cancellationToken)
                       ?? throw new DeliveryBlockedException("That statement was not sent from here.");

        // Previews and runs skip only deliveries that are not Undeliverable, so the next
        // DeliverAsync creates a new delivery for this record.
        delivery.Status = DeliveryStatus.Undeliverable;
        delivery.Note = Truncate(reason, 200);

        await db.SaveChangesAsync(cancellationToken);
        logger.LogWarning(
            "The notice for {Name} bounced; that statement now has to go on paper.",
            delivery.RecipientName);
    }

    #endregion

    /// <summary>
    /// A given consent pins delivery to the address agreed at; otherwise the vendor's current
    /// address is used, trimmed.
    /// </summary>
    private static string? EmailFor(string? vendorEmail, RecipientConsent? consent) =>
        consent is { Status: ConsentStatus.Given } ? consent.Email : vendorEmail?.Trim();

    /// <summary>
    /// A vendor missing from the result reads as null through GetValueOrDefault.
    /// </summary>
    private Task<Dictionary<Guid, string>> EmailsAsync(List<Guid> vendorIds, CancellationToken cancellationToken) =>
        db.Vendors.AsNoTracking()
            .Where(v => vendorIds.Contains(v.Id))
            .ToDictionaryAsync(v => v.Id, v => v.Email!, cancellationToken);

    private async Task<RecipientConsent> RequireLiveTokenAsync(string token, CancellationToken cancellationToken)
    {
        var consent = await FindByConsentTokenAsync(token, cancellationToken)
                      ?? throw new DeliveryBlockedException("That link is not valid.");

        if (!consent.TokenIsLive(DateTimeOffset.UtcNow))
        {
            throw new DeliveryBlockedException(
                "That link has expired. Ask the business that pays you to send a new one.");
        }

        return consent;
    }

    private async Task<FilingBatch> LoadBatchAsync(Guid batchId, CancellationToken cancellationToken) =>
        await db.FilingBatches
            .Include(b => b.Records)
            .FirstOrDefaultAsync(b => b.Id == batchId, cancellationToken)
        ?? throw new DeliveryBlockedException("That batch no longer exists.");

    private static string NewToken()
    {
        // 32 random bytes give 44 base64 characters with one '=' pad. After '+' and '/' become the
        // URL-safe '-' and '_' and the pad is trimmed, the token is 43 characters.
        var bytes = System.Security.Cryptography.RandomNumberGenerator.GetBytes(32);
        return Convert.ToBase64String(bytes)
            .Replace('+', '-')
            .Replace('/', '_')
            .TrimEnd('=');
    }

    /// <summary>
    /// Blank or whitespace becomes null. Longer text keeps its first length characters, so 50
    /// characters at a length of 45 keeps 45.
    /// </summary>
    private static string? Truncate(string? value, int length) =>
        string.IsNullOrWhiteSpace(value) ? null : value.Length > length ? value[..length] : value;
}
