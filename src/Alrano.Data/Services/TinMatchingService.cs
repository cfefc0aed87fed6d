using Alrano.Core.Billing;
using Alrano.Core.Domain;
using Alrano.Core.TinMatching;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using System.Security.Cryptography;
using System.Text;

namespace Alrano.Data.Services;

/// <summary>
/// The outcome of checking one vendor — the vendor, the verdict (or <see langword="null"/>
/// if there was nothing to ask), and an error message when the checker could not be reached.
/// </summary>
public record VendorTinMatch(Vendor Vendor, TinMatchResult? Result, string? Error);

/// <summary>
/// Checks vendors's TINs against the TIN matching service and records what came back on the
/// vendor record.
///
/// <para>A checker that cannot be reached is not a verdict, and it is not recorded as one: the
/// vendor comes back with no outcome, so it stays pending and gets asked again.</para>
/// </summary>
public class TinMatchingService
{
    private AppDbContext _db;
    private TinMatchClient _client;
    private ILogger<TinMatchingService> _logger;
    private readonly IBillingGate? _billing;

    public TinMatchingService(AppDbContext db,
                              TinMatchClient client,
                              ILogger<TinMatchingService> logger,
                              IBillingGate? billing = null)
    {
        _db = db;
        _client = client;
        _logger = logger;
        _billing = billing;
    }

    /// <summary>Check one vendor and record the outcome.</summary>
    public async Task<VendorTinMatch> CheckAsync(
        Guid vendorId, CancellationToken cancellationToken = default)
    {
        // A missing vendor is an error here, not a result with an error message.
        var vendor = await _db.Vendors.FirstOrDefaultAsync(v => v.Id == vendorId, cancellationToken)
                     ?? throw new InvalidOperationException($"No vendor {vendorId}.");

        return await CheckAsync(vendor, cancellationToken);
    }

    private async Task<VendorTinMatch> CheckAsync(
        Vendor vendor,
        CancellationToken cancellationToken)
    {
        // The charge is made before the check: a TIN is a billable event the moment it is put to
        // the receiving service, so the ledger records the attempt even when the check cannot be
        // reached. The charge key is the service's own de-duplication key — the same vendor with
        // the same TIN is one check-and-bill.
        var key = vendor.TinMatchFingerprint;
        // Only a 16-character hash of the fingerprint goes into the key, for example
        // "tinmatch:{vendorId}:{16 hex chars}". A changed TIN gives a new key and so a new charge.
        var chargeKey = $"tinmatch:{vendor.Id}:{Fingerprint(key)}";
        // A refunded attempt was not a check, so the next one is a new check-and-bill under a key of its own.
        var refunded = await _db.LedgerEntries.CountAsync(
            e => e.IdempotencyKey.StartsWith(chargeKey) && e.Kind == LedgerEntryKind.Refund, cancellationToken);
        // A refund key starts with the charge key it refunds, so each earlier refund moves the
        // suffix on. After one refund the key ends ":1", and that attempt's refund ":1:refund"
        // also matches, so the next attempt ends ":2".
        if (refunded > 0) chargeKey += $":{refunded}";
        // When credit runs out, the service is never called, nothing is refunded and nothing is
        // saved, so the vendor stays pending.
        try { await ChargeAsync(vendor, chargeKey, cancellationToken); }
        catch (InsufficientCreditsException outOfCredit)
        {
            return new VendorTinMatch(vendor, null, outOfCredit.Message);
        }

        try
        {
            var result = await _client.CheckAsync(
                vendor.Name, vendor.Tin, vendor.TinType, cancellationToken);

            vendor.TinMatchOutcome = result.Outcome;
            vendor.TinMatchedUtc = result.CheckedUtc;
            // Pin the check to the TIN that produced it — if the vendor's TIN changes, this
            // becomes stale and the check is asked again.
            vendor.TinMatchedValue = vendor.TinMatchFingerprint;

            // A match resolves an unknown kind of TIN to the kind the service matched.
            if (vendor.TinType == Alrano.Core.Domain.TinType.Unknown)
            {
                // Any outcome other than a match as SSN or as EIN leaves the kind as Unknown.
                vendor.TinType = result.Outcome switch
                {
                    TinMatchOutcome.MatchedAsSsn => Alrano.Core.Domain.TinType.Ssn,
                    TinMatchOutcome.MatchedAsEin => Alrano.Core.Domain.TinType.Ein,
                    _ => vendor.TinType
                };
            }

            // Saved only on a verdict. An unreachable service leaves the vendor unchanged, so it
            // is asked again.
            await _db.SaveChangesAsync(cancellationToken);
            return new VendorTinMatch(vendor, result, null);
        }
        catch (TinMatchUnavailableException ex)
        {
            _logger.LogWarning(ex,
                "Could not check the TIN for vendor {VendorId}.", vendor.Id);

            // The vendor's own check failed for want of reaching the service — say so on the
            // screen, and hand the credit back. Charging for what was not done is exactly what
            // the wallet must never do.
            await RefundAsync(vendor, chargeKey, cancellationToken);
            return new VendorTinMatch(vendor, null, ex.Message);
        }
    }

    /// <summary>Charge for a TIN check, under the service's de-duplication key.</summary>
    private async Task ChargeAsync(
        Vendor vendor, string chargeKey, CancellationToken cancellationToken)
    {
        // Without a billing gate, checks are free and RefundAsync has nothing to give back either.
        if (_billing is null) return;

        await _billing.ChargeAsync(
            BillingMeter.TinMatch, 1,
            chargeKey, "TIN check — " + vendor.Name, vendor.Id.ToString(), cancellationToken);
    }

    /// <summary>Give back a check that was charged but never reached the service.</summary>
    private async Task RefundAsync(
        Vendor vendor, string chargeKey, CancellationToken cancellationToken)
    {
        if (_billing is null) return;

        try
        {
            // The refund key is the charge key plus ":refund". CheckAsync counts these to pick the
            // next charge key.
            await _billing.RefundAsync(
                BillingMeter.TinMatch, 1,
                chargeKey + ":refund", "Refund — the TIN matching service was unavailable for " + vendor.Name,
                vendor.Id.ToString(), cancellationToken);
        }
        catch (Exception ex)
        {
            // A refund that fails is logged and the check still reports unavailable.
            // Never crash the check on a ledger hiccup.
            _logger.LogError(ex, "Could not refund the TIN check for vendor {VendorId}.", vendor.Id);
        }
    }

    /// <summary>
    /// Lower-case hex of the SHA-256 hash, cut to its first 16 characters, which is 8 bytes.
    /// </summary>
    private static string Fingerprint(string value)
        => Convert.ToHexStringLower(SHA256.HashData(Encoding.UTF8.GetBytes(value)))[..16];

    /// <summary>
    /// Check a batch of vendors that have not been checked against their current TIN — in
    /// name order.
    /// </summary>
    public async Task<IReadOnlyList<VendorTinMatch>> CheckPendingAsync(
        int limit = 25,
        CancellationToken cancellationToken = default)
    {
        // Materialize the pending set and filter in memory: matching depends on TinMatchFingerprint,
        // a computed property, and the translator does not know how to send that to SQL.
        var pending = (await _db.Vendors
                .Where(v => v.IsActive && !v.IsExemptFromReporting)
                .OrderBy(v => v.Name)
                .ToListAsync(cancellationToken))
            .Where(v => !v.TinMatchIsCurrent)
            .Take(limit)
            .ToList();

        var results = new List<VendorTinMatch>(pending.Count);

        foreach (var vendor in pending)
        {
            // Vendors are checked one at a time in name order, and each check is charged on its
            // own. An out-of-credit error ends the run as well.
            results.Add(await CheckAsync(vendor, cancellationToken));

            // Stop at the first error, so the last error is the one on screen and the remainder
            // wait for the next run rather than each burning a timeout.
            if (results[^1].Error is not null) break;
        }

        return results;
    }

    /// <summary>How many vendors have no current check — what <see cref="CheckPendingAsync"/> would do.</summary>
    public async Task<int> PendingCountAsync(CancellationToken cancellationToken = default)
        => (await _db.Vendors
                .Where(v => v.IsActive && !v.IsExemptFromReporting)
                .ToListAsync(cancellationToken))
            .Count(v => !v.TinMatchIsCurrent);
}

/// <summary>
/// Raised when transmission is attempted while the file
/// holds hard-blocking validation findings.
/// </summary>
public class TransmissionBlockedException : Exception
{
    public TransmissionBlockedException(string message) : base(message) { }
}
