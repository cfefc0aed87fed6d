using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

using Alrano.Core.Billing;
using Alrano.Core.Domain;

namespace Alrano.Data.Services;

/// <summary>
/// Thrown when a statement cannot be ordered, described to the customer who tried, and handled by the endpoint.
/// The message is safe to show: it never names an internal detail a customer should not see.
/// </summary>
public class MailingBlockedException : Exception
{
    public MailingBlockedException(string message) : base(message) { }
}

/// <summary>What a mailing request would do, shown before the customer confirms it and spends money.</summary>
public record MailingPreview(
    int Eligible,
    int AlreadyQueued,
    IReadOnlyList<string> Unaddressable)
{
    /// <summary>How many statements would be charged for. The same number as <see cref="Eligible"/>.</summary>
    public int Chargeable => Eligible;

    /// <summary>True when at least one statement would actually go out.</summary>
    public bool HasAnythingToDo => Eligible > 0;
}

/// <summary>
/// Queues recipient statements for a filing batch.
/// <para>
/// <see cref="RequestAsync"/> charges the customer for the statements first and then writes the queue, one row per
/// statement.
/// </para>
/// </summary>
public class StatementMailingService(AppDbContext db, ITenantAccessor tenant, IBillingGate billing, ILogger<StatementMailingService> logger)
{
    /// <summary>
    /// What ordering would cost, without ordering anything: how many statements would go out, how many are queued
    /// already, and which recipients cannot be posted at all. Lets the endpoint say all of that before the customer
    /// confirms, instead of discovering it once they have spent.
    /// </summary>
    public async Task<MailingPreview> PreviewAsync(Guid batchId, CancellationToken cancellationToken = default)
    {
        var batch = await LoadBatchAsync(batchId, cancellationToken);
        // Canceled rows are left out, so a withdrawn statement counts as not queued and is
        // eligible to be ordered again.
        var queued = (await db.StatementMailings
            .Where(m => m.FilingBatchId == batchId && m.Status != MailingStatus.Canceled)
            .Select(m => m.FormRecordId)
            .ToListAsync(cancellationToken))
            .ToHashSet();

        var eligible = 0;
        var unaddressable = new List<string>();
        foreach (var record in batch.Records)
        {
            // An already queued record is counted neither as eligible nor as unaddressable, even
            // when its address has since become incomplete.
            if (queued.Contains(record.Id))
            {
                continue;
            }

            if (IsPostable(record.Recipient))
            {
                eligible++;
            }
            else
            {
                unaddressable.Add(record.Recipient.Name);
            }
        }

        // AlreadyQueued counts distinct records, not rows, because the ids went through a set.
        return new MailingPreview(eligible, queued.Count, unaddressable);
    }

    /// <summary>
    /// Orders the statements for every record in the batch that has a postable address, one queue row each.
    /// Records without a complete address are left out rather than sent anyway.
    /// Returns how many statements were queued.
    /// </summary>
    public async Task<int> RequestAsync(Guid batchId, CancellationToken cancellationToken = default)
    {
        var batch = await LoadBatchAsync(batchId, cancellationToken);
        var preview = await PreviewAsync(batchId, cancellationToken);
        if (!preview.HasAnythingToDo)
        {
            // When some records are queued and the rest are unaddressable, the first message is
            // the one shown.
            throw new MailingBlockedException(preview.AlreadyQueued > 0
                ? "Every payee in this batch with a usable address already has a statement queued."
                : "No payee in this batch has an address complete enough to post to.");
        }

        // A statement withdrawn before printing can be ordered again: its withdrawn row makes way for the new one, and
        // the charge key names a withdrawn row, so the new order is charged rather than taken for a replay of the last.
        var withdrawn = await db.StatementMailings
            .Where(m => m.FilingBatchId == batchId && m.Status == MailingStatus.Canceled)
            .ToDictionaryAsync(m => m.FormRecordId, cancellationToken);

        // Charges before any row is written. The key is built from the batch, the number already
        // queued and the smallest withdrawn row id, which is empty when none is withdrawn. A first
        // order reads "mailing:{batchId}:0:"; once three are queued, the next reads
        // "mailing:{batchId}:3:". With no billing gate this awaits a completed task and nothing is
        // charged.
        await (billing?.ChargeAsync(
            BillingMeter.PrintAndMail,
            preview.Chargeable,
            $"mailing:{batchId}:{preview.AlreadyQueued}:{withdrawn.Values.Min(m => (Guid?)m.Id)}",
            $"{preview.Chargeable} statement(s) printed and posted for {batch.Name}",
            reference: batchId.ToString(),
            cancellationToken)
            ?? Task.CompletedTask);

        // Re-read what is queued now rather than trusting the preview: anything another request queued between the
        // two reads must not be queued or sent twice.
        var queued = (await db.StatementMailings
            .Where(m => m.FilingBatchId == batchId && m.Status != MailingStatus.Canceled)
            .Select(m => m.FormRecordId)
            .ToListAsync(cancellationToken))
            .ToHashSet();

        var added = 0;
        foreach (var record in batch.Records)
        {
            if (queued.Contains(record.Id) || !IsPostable(record.Recipient))
            {
                continue;
            }

            // Each withdrawn row is taken out of the dictionary as it is replaced, so it is
            // deleted once, in the same save that adds its replacement.
            if (withdrawn.Remove(record.Id, out var old))
            {
                db.StatementMailings.Remove(old);
            }

            // The recipient's name and address are copied onto the row, so the statement goes to
            // the address as it stood when ordered.
            db.StatementMailings.Add(new StatementMailing
            {
                OrganizationId = OrganizationId,
                FilingBatchId = batchId,
                FormRecordId = record.Id,
                RecipientName = record.Recipient.Name,
                RecipientNameLine2 = record.Recipient.NameLine2,
                AddressLine1 = record.Recipient.AddressLine1,
                AddressLine2 = record.Recipient.AddressLine2,
                City = record.Recipient.City,
                State = record.Recipient.State,
                PostalCode = record.Recipient.PostalCode,
                CountryCode = record.Recipient.CountryCode
            });
            added++;
        }

        // One save commits every new row and every deleted withdrawn row together.
        await db.SaveChangesAsync(cancellationToken);
        logger.LogInformation("Queued {Count} statement(s) for posting from batch {BatchId}.", added, batchId);
        return added;
    }

    /// <summary>The queue the customer can watch: every statement ordered against the batch, by recipient name.</summary>
    public Task<List<StatementMailing>> ForBatchAsync(Guid batchId, CancellationToken cancellationToken = default) =>
        db.StatementMailings.AsNoTracking()
            .Where(m => m.FilingBatchId == batchId)
            .OrderBy(m => m.RecipientName)
            .ToListAsync(cancellationToken);

    /// <summary>
    /// Takes a statement off the queue before it has been printed. Only possible while the statement is still
    /// refundable; refunds just that statement's charge. Any other statement is reported rather than refunded.
    /// </summary>
    public async Task CancelAsync(Guid mailingId, CancellationToken cancellationToken = default)
    {
        var mailing = await db.StatementMailings.FirstOrDefaultAsync(m => m.Id == mailingId, cancellationToken)
            ?? throw new MailingBlockedException("That statement is not on the queue.");
        if (!mailing.IsRefundable)
        {
            // The message carries the status name in lower case.
            throw new MailingBlockedException($"That statement is already {mailing.Status.ToString().ToLowerInvariant()} and cannot be withdrawn.");
        }

        // The row is kept as Canceled rather than deleted; that is what lets RequestAsync order
        // this record again and replace the row.
        mailing.Status = MailingStatus.Canceled;
        mailing.Note = "Withdrawn before printing.";
        // The refund key names this one mailing, so each withdrawn statement has its own refund.
        await (billing?.RefundAsync(BillingMeter.PrintAndMail, 1, $"mailing-cancel:{mailing.Id}", $"Statement for {mailing.RecipientName} withdrawn before printing", mailing.FilingBatchId.ToString(), cancellationToken)
            ?? Task.CompletedTask);

        await db.SaveChangesAsync(cancellationToken);
    }

    /// <summary>
    /// The street address has to be complete enough for the post office to deliver it: a first address line, a city
    /// and a postal code.
    /// </summary>
    private static bool IsPostable(RecipientSnapshot recipient) =>
        !string.IsNullOrWhiteSpace(recipient.AddressLine1) &&
        !string.IsNullOrWhiteSpace(recipient.City) &&
        !string.IsNullOrWhiteSpace(recipient.PostalCode);

    /// <summary>
    /// Records are loaded with the batch because both the preview and the order walk through them.
    /// </summary>
    private async Task<FilingBatch> LoadBatchAsync(Guid batchId, CancellationToken cancellationToken) =>
        await db.FilingBatches
            .Include(b => b.Records)
            .FirstOrDefaultAsync(b => b.Id == batchId, cancellationToken)
        ?? throw new MailingBlockedException("That batch no longer exists.");

    /// <summary>
    /// Read only when a row is created, so a request that queues nothing never needs a tenant.
    /// </summary>
    private Guid OrganizationId =>
        tenant.OrganizationId ?? throw new InvalidOperationException("Mailing needs to know which customer it is for.");
}
