using Alrano.Core.Billing;
using Alrano.Core.Domain;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace Alrano.Data.Services;

/// <summary>Posts billing events to the ledger.<br/>
/// Quantities: charge is negative (drawdown), refund/grant positive.<br/>
/// Every mutation passes an idempotency key; we check the key first, then move the balance with one conditional update inside a transaction, so posting is idempotent even under concurrent retries.</summary>
public class BillingService(AppDbContext db, ITenantAccessor tenant, ILogger<BillingService> logger) : IBillingGate
{
    /// <summary>
    /// Every ledger and account method needs a tenant; without one it throws before touching the
    /// database.
    /// </summary>
    private Guid OrganizationId => tenant.OrganizationId
                                   ?? throw new InvalidOperationException("Billing needs to know which customer it is acting for.");

    /// <summary>The account balance for the current organization - or a fresh zero-balance row if they have never posted a ledger entry.</summary>
    public async Task<BillingAccount> GetAccountAsync(CancellationToken cancellationToken = default)
    {
        var organizationId = OrganizationId;
        var account = await db.BillingAccounts.FirstOrDefaultAsync(a => a.OrganizationId == organizationId, cancellationToken);
        if (account is not null) return account;

        // Because the row is created on first read, even a balance lookup can insert it.
        account = new BillingAccount { OrganizationId = organizationId };
        db.BillingAccounts.Add(account);
        try
        {
            await db.SaveChangesAsync(cancellationToken);
        }
        catch (DbUpdateException)
        {
            // Two requests raced to the first order: the other one is posting exactly the row we wanted to create, so hand back that one.
            // Detaching it first - otherwise the next SaveChanges would try to insert it again.
            db.Entry(account).State = EntityState.Detached;
            account = await db.BillingAccounts.FirstOrDefaultAsync(a => a.OrganizationId == organizationId, cancellationToken);

            // Still missing means the failure was not the race, so the original exception is
            // rethrown.
            if (account is null) throw;
        }

        return account;
    }

    public async Task<int> BalanceAsync(BillingMeter meter, CancellationToken cancellationToken = default)
        => (await GetAccountAsync(cancellationToken)).Balance(meter);

    public async Task RequireAsync(BillingMeter meter, int quantity, CancellationToken cancellationToken = default)
    {
        // A zero or negative requirement always passes. This is only a pre-check: the balance can
        // change before the charge, and the charge re-checks it in its UPDATE.
        if (quantity <= 0) return;

        var balance = await BalanceAsync(meter, cancellationToken);
        if (balance < quantity) throw new InsufficientCreditsException(meter, quantity, balance);
    }

    public async Task<LedgerEntry> ChargeAsync(BillingMeter meter, int quantity, string idempotencyKey, string memo,
        string? reference = null, CancellationToken cancellationToken = default)
    {
        ArgumentOutOfRangeException.ThrowIfNegativeOrZero(quantity);
        return await ApplyAsync(meter, -quantity, LedgerEntryKind.Charge, idempotencyKey, memo, reference, 0, null, allowNegative: false, cancellationToken);
    }

    public async Task<LedgerEntry?> RefundAsync(BillingMeter meter, int quantity, string idempotencyKey, string memo,
        string? reference = null, CancellationToken cancellationToken = default)
    {
        ArgumentOutOfRangeException.ThrowIfNegative(quantity);
        // Unlike a charge, a zero quantity is a no-op that returns null rather than throwing.
        if (quantity == 0) return null;
        return await ApplyAsync(meter, quantity, LedgerEntryKind.Refund, idempotencyKey, memo, reference, 0, null, allowNegative: false, cancellationToken);
    }

    /// <summary>A purchased top-up: prepaid units plus the money taken for them - so the statement can show what the credits actually cost.</summary>
    public Task<LedgerEntry> CreditAsync(BillingMeter meter, int quantity, string idempotencyKey, string memo,
        long amountCents, string currency, string? reference = null, CancellationToken cancellationToken = default)
    {
        ArgumentOutOfRangeException.ThrowIfNegativeOrZero(quantity);
        return ApplyAsync(meter, quantity, LedgerEntryKind.Purchase, idempotencyKey, memo, reference, amountCents, currency, allowNegative: false, cancellationToken);
    }

    /// <summary>Removes credits a refunded or disputed purchase paid for.<br/>
    /// May overdraw - the filings those credits already paid for have to stay "on the house".</summary>
    public Task<LedgerEntry?> ClawBackAsync(BillingMeter meter, int quantity, string idempotencyKey, string memo,
        string? reference = null, CancellationToken cancellationToken = default)
    {
        ArgumentOutOfRangeException.ThrowIfNegative(quantity);
        if (quantity == 0) return Task.FromResult<LedgerEntry?>(null);
        return ApplyAsync(meter, -quantity, LedgerEntryKind.Clawback, idempotencyKey, memo, reference, 0, null, allowNegative: true, cancellationToken);
    }

    /// <summary>Puts back what a refunded filing had drawn.</summary>
    public Task<LedgerEntry?> ReinstateAsync(BillingMeter meter, int quantity, string idempotencyKey, string memo,
        string? reference = null, CancellationToken cancellationToken = default)
    {
        ArgumentOutOfRangeException.ThrowIfNegative(quantity);
        if (quantity == 0) return Task.FromResult<LedgerEntry?>(null);
        return ApplyAsync(meter, quantity, LedgerEntryKind.Reinstatement, idempotencyKey, memo, reference, 0, null, allowNegative: false, cancellationToken);
    }

    public Task<LedgerEntry?> FindEntryAsync(string idempotencyKey, CancellationToken cancellationToken = default)
    {
        var organizationId = OrganizationId;
        return db.LedgerEntries.AsNoTracking()
            .FirstOrDefaultAsync(e => e.OrganizationId == organizationId && e.IdempotencyKey == idempotencyKey, cancellationToken);
    }

    public Task<LedgerEntry> GrantAsync(BillingMeter meter, int quantity, string idempotencyKey, string memo, CancellationToken cancellationToken = default)
    {
        ArgumentOutOfRangeException.ThrowIfNegativeOrZero(quantity);
        return ApplyAsync(meter, quantity, LedgerEntryKind.Grant, idempotencyKey, memo, null, 0, null, allowNegative: false, cancellationToken);
    }

    // ---------------- core ----------------
    private async Task<LedgerEntry> ApplyAsync(BillingMeter meter, int signedQuantity, LedgerEntryKind kind, string idempotencyKey,
        string memo, string? reference, long amountCents, string? currency, bool allowNegative, CancellationToken cancellationToken)
    {
        // Checked before the execution strategy starts, so a blank key never reaches the database.
        ArgumentException.ThrowIfNullOrWhiteSpace(idempotencyKey);
        var organizationId = OrganizationId;

        // If the strategy retries, it reruns the whole of ApplyOnceAsync, transaction included.
        // The key pre-check there turns a retry after a commit that did happen into a return of
        // the stored entry.
        return await db.Database.CreateExecutionStrategy().ExecuteAsync(async () =>
            await ApplyOnceAsync(organizationId, meter, signedQuantity, kind, idempotencyKey, memo, reference,
                amountCents, currency, allowNegative, cancellationToken));
    }

    private async Task<LedgerEntry> ApplyOnceAsync(Guid organizationId, BillingMeter meter, int signedQuantity, LedgerEntryKind kind, string idempotencyKey,
        string memo, string? reference, long amountCents, string? currency, bool allowNegative, CancellationToken cancellationToken)
    {
        // Idempotency: short-circuit re-posts before opening a transaction.
        var existing = await db.LedgerEntries.FirstOrDefaultAsync(e => e.OrganizationId == organizationId && e.IdempotencyKey == idempotencyKey, cancellationToken);
        // The key alone identifies the posting. A repeat with a different meter or quantity still
        // gets the first entry back unchanged.
        if (existing is not null)
        {
            logger.LogDebug("Ledger key {Key} was already applied; not applying it again.", idempotencyKey);
            return existing;
        }

        // Make sure the account row exists before the balance is moved.
        var account = await GetAccountAsync(cancellationToken);
        db.Entry(account).State = EntityState.Detached; // the balance is moved by a direct UPDATE, so a tracked copy would go stale

        await using var tx = await db.Database.BeginTransactionAsync(cancellationToken);

        var entry = new LedgerEntry
        {
            OrganizationId = organizationId, Meter = meter, Kind = kind, Quantity = signedQuantity,
            AmountCents = amountCents, Currency = currency,
            IdempotencyKey = idempotencyKey, Reference = reference, Memo = memo,
            BalanceAfter = 0 // filled in below
        };

        // The entry is inserted before the balance moves, so a duplicate key is rejected while the
        // balance is still untouched.
        db.LedgerEntries.Add(entry);
        try
        {
            await db.SaveChangesAsync(cancellationToken);
        }
        catch (DbUpdateException ex)
        {
            // Duplicate key: another request committed the same key after our pre-check (the unique index is the backstop). Replay for it.
            // Detached for the same reason as GetAccountAsync: the insert did not happen, and leaving the row tracked would make the next save try to insert it again.
            db.Entry(entry).State = EntityState.Detached;
            // Rolled back before the lookup, so the replay read does not run inside the failed
            // transaction.
            await tx.RollbackAsync(cancellationToken);
            logger.LogDebug(ex, "Ledger key {Key} was applied concurrently.", idempotencyKey);
            return (await db.LedgerEntries.FirstOrDefaultAsync(e => e.OrganizationId == organizationId && e.IdempotencyKey == idempotencyKey, cancellationToken))!;
        }

        // The refusal applies to every kind that disallows overdraft. With the balance at -10
        // after a clawback, a refund of 3 would leave -7, so it is refused and reported as needing
        // -3.
        if (!await MoveBalanceAsync(organizationId, meter, signedQuantity, allowNegative, cancellationToken))
        {
            await tx.RollbackAsync(cancellationToken);
            db.Entry(entry).State = EntityState.Detached; // unwind the pending insert so the context stays usable
            var current = await BalanceAsync(meter, cancellationToken);
            throw new InsufficientCreditsException(meter, -signedQuantity, current);
        }

        // Record where the balance ended up on the entry itself, so a statement can reconcile without replaying the whole history.
        var balanceAfter = await ReadBalanceAsync(organizationId, meter, cancellationToken);
        entry.BalanceAfter = balanceAfter;
        // This second save runs in the same transaction and only changes BalanceAfter on the row
        // inserted above.
        await db.SaveChangesAsync(cancellationToken);
        await tx.CommitAsync(cancellationToken);

        logger.LogInformation("{Kind} of {Quantity} {Meter} credit(s) for {OrganizationId}; balance now {Balance}. {Memo}",
            kind, signedQuantity, meter, organizationId, balanceAfter, memo);
        return entry;
    }

    /// <summary>Moves the balance without reading it back: on SQL Server the credit is a single UPDATE of the one column the meter owns, and the no-overdraft rule is part of that UPDATE's WHERE clause.<br/>
    /// Returns false when the result would go negative (and we were asked not to allow that).</summary>
    private async Task<bool> MoveBalanceAsync(Guid organizationId, BillingMeter meter, int signedQuantity, bool allowNegative, CancellationToken cancellationToken)
    {
        // IgnoreQueryFilters: the statement is already scoped by OrganizationId.
        IQueryable<BillingAccount> rows = db.BillingAccounts.IgnoreQueryFilters()
                                               .Where(a => a.OrganizationId == organizationId);
        // The rule sits in the UPDATE's WHERE, so check and write are one statement. With 5
        // credits, two concurrent charges of 3 cannot both pass: the second finds 2 - 3 < 0,
        // matches no row and returns false.
        if (!allowNegative)
        {
            rows = meter switch
            {
                BillingMeter.Filing => rows.Where(a => a.FilingCredits + signedQuantity >= 0),
                BillingMeter.TinMatch => rows.Where(a => a.TinMatchCredits + signedQuantity >= 0),
                BillingMeter.PrintAndMail => rows.Where(a => a.PrintAndMailCredits + signedQuantity >= 0),
                _ => throw new NotSupportedException($"No balance column for {meter}.")
            };
        }

        // ExecuteUpdateAsync bypasses the change tracker and runs in the transaction already open
        // on the context.
        var affected = meter switch
        {
            BillingMeter.Filing => await rows.ExecuteUpdateAsync(s => s.SetProperty(a => a.FilingCredits, a => a.FilingCredits + signedQuantity), cancellationToken),
            BillingMeter.TinMatch => await rows.ExecuteUpdateAsync(s => s.SetProperty(a => a.TinMatchCredits, a => a.TinMatchCredits + signedQuantity), cancellationToken),
            BillingMeter.PrintAndMail => await rows.ExecuteUpdateAsync(s => s.SetProperty(a => a.PrintAndMailCredits, a => a.PrintAndMailCredits + signedQuantity), cancellationToken),
            _ => throw new NotSupportedException($"No balance column for {meter}.")
        };

        // Zero rows also results when the account row is missing.
        return affected > 0;
    }

    private async Task<int> ReadBalanceAsync(Guid organizationId, BillingMeter meter, CancellationToken cancellationToken)
    {
        // FirstAsync throws if the account row is missing.
        var account = await db.BillingAccounts.IgnoreQueryFilters().AsNoTracking() // scoped by OrganizationId
                                               .FirstAsync(a => a.OrganizationId == organizationId, cancellationToken);
        return account.Balance(meter);
    }

    /// <summary>
    /// Id breaks ties between entries with the same OccurredUtc, so the order is stable between
    /// calls.
    /// </summary>
    public Task<List<LedgerEntry>> StatementAsync(int take = 100, CancellationToken cancellationToken = default)
        => db.LedgerEntries.AsNoTracking()
            .OrderByDescending(e => e.OccurredUtc).ThenByDescending(e => e.Id)
            .Take(take).ToListAsync(cancellationToken);

    public Task<List<CheckoutOrder>> OrdersAsync(int take = 25, CancellationToken cancellationToken = default)
        => db.CheckoutOrders.AsNoTracking().OrderByDescending(o => o.CreatedUtc).Take(take).ToListAsync(cancellationToken);
}
