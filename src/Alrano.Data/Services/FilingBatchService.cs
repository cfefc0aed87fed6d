/*
 * Manages filing batches from creation through validation, with every step going through the same
 * database context. A batch is created first; payees are then added as form records, each taking a
 * snapshot of its vendor and, when given, the mapped box amounts and state lines for the batch's
 * form type. Validation loads the batch with its issuer, records and state lines, runs the
 * validator and records the outcome on the batch. Adding and removing records is allowed only
 * while the batch reports itself editable, and each call saves its own changes before returning.
 */
using Alrano.Core.Domain;
using Alrano.Core.Forms;
using Alrano.Core.Import;
using Alrano.Core.Validation;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace Alrano.Data.Services;

/// <summary>
/// Creates filing batches, fills them with payees, and validates them.
/// This is the single place a draft becomes a transmittable batch.
/// </summary>
public class FilingBatchService(AppDbContext db, BatchValidator validator, ILogger<FilingBatchService> logger)
{
    private readonly AppDbContext _db = db;
    private readonly BatchValidator _validator = validator;
    private readonly ILogger<FilingBatchService> _logger = logger;

    /// <summary>
    /// Creates and stores an empty batch for an issuer that must already exist; records are added
    /// afterwards with AddVendorsAsync.
    /// </summary>
    public async Task<FilingBatch> CreateAsync(Guid organizationId, Guid issuerId, int taxYear,
        FormType formType, string? name = null, CorrectionType correctionType = CorrectionType.Original,
        CancellationToken cancellationToken = default)
    {
        // The issuer is looked up first because its name feeds the default batch name, and a
        // missing issuer stops the call before anything is saved.
        var issuer = await _db.Issuers.FirstOrDefaultAsync(i => i.Id == issuerId, cancellationToken)
            ?? throw new InvalidOperationException($"Issuer {issuerId} was not found.");

        // A null, empty or whitespace-only name gets the default "{taxYear} {form label} — {issuer
        // name}"; any other name is stored trimmed.
        var batch = new FilingBatch
        {
            OrganizationId = organizationId,
            IssuerId = issuerId,
            TaxYear = taxYear,
            FormType = formType,
            CorrectionType = correctionType,
            Name = string.IsNullOrWhiteSpace(name) ? $"{taxYear} {FormLabel(formType)} — {issuer.Name}" : name.Trim()
        };

        // The batch is saved at once, so the returned batch is already stored when later calls
        // refer to it by id.
        _db.FilingBatches.Add(batch);
        await _db.SaveChangesAsync(cancellationToken);
        return batch;
    }

    /// <summary>
    /// Adds payees to a batch as form records. A vendor already on the batch is skipped,
    /// so the same screen can be used to pick up newly arrived vendors later.
    /// </summary>
    /// <param name="vendorIds">Which payees to add to the return.</param>
    /// <param name="amounts">
    /// Reported box amounts for a payee, keyed by its vendor id. The boxes copied
    /// depend on the batch's form type.
    /// </param>
    public async Task<int> AddVendorsAsync(Guid batchId, IEnumerable<Guid> vendorIds,
        IReadOnlyDictionary<Guid, MappedVendorRow>? amounts = null, CancellationToken cancellationToken = default)
    {
        // Records are included so the duplicate check below can see which vendors the batch
        // already holds.
        var batch = await _db.FilingBatches
            .Include(b => b.Records)
            .FirstOrDefaultAsync(b => b.Id == batchId, cancellationToken)
            ?? throw new InvalidOperationException($"Batch {batchId} was not found.");

        // Once a batch is no longer editable its records are frozen, and changes have to go
        // through a separate correction batch.
        if (!batch.IsEditable)
            throw new InvalidOperationException("This batch has been transmitted and can no longer be edited. File a correction batch instead.");

        // Duplicates are dropped both within the request and against the batch: with vendorIds [A,
        // B, A] and A already on the batch, toAdd is [B]. An empty result returns 0 without
        // querying vendors or saving.
        var alreadyIn = batch.Records.Select(r => r.VendorId).ToHashSet();
        var toAdd = vendorIds.Distinct().Where(id => !alreadyIn.Contains(id)).ToList();
        if (toAdd.Count == 0) return 0;

        // An id with no matching vendor row is skipped without error, so the returned count can be
        // lower than toAdd.Count.
        var vendors = await _db.Vendors
            .Where(v => toAdd.Contains(v.Id))
            .ToListAsync(cancellationToken);

        var added = 0;
        foreach (var vendor in vendors)
        {
            // Each record takes the batch's correction type, and a recipient snapshot taken from
            // the vendor as it is now.
            var record = new FormRecord
            {
                OrganizationId = batch.OrganizationId,
                FilingBatchId = batch.Id,
                VendorId = vendor.Id,
                Recipient = RecipientSnapshot.From(vendor),
                CorrectionType = batch.CorrectionType
            };

            // Amounts are optional per vendor; a vendor with no entry gets a record whose boxes
            // are left as constructed.
            if (amounts is not null && amounts.TryGetValue(vendor.Id, out var mapped))
                ApplyAmounts(record, mapped, batch.FormType);

            _db.FormRecords.Add(record);
            added++;
        }

        // All new records are written in a single save, then logged with the count.
        await _db.SaveChangesAsync(cancellationToken);
        _logger.LogInformation("Added {Count} payees to batch {BatchId}.", added, batchId);
        return added;
    }

    /// <summary>
    /// Copies the mapped amounts and state lines onto a form record. The payee's name
    /// and TIN are not touched — those came from the Vendor profile when the snapshot
    /// was taken.
    /// </summary>
    private static void ApplyAmounts(FormRecord record, MappedVendorRow mapped, FormType formType)
    {
        // With no mapped amounts only the state lines below are copied.
        if (mapped.Amounts is { } source)
        {
            // Federal withholding is copied for every form type; the remaining boxes depend on the
            // form.
            record.FederalIncomeTaxWithheld = source.FederalIncomeTaxWithheld;

            // 1099-INT gets the interest boxes, NEC and MISC share the next group, and each then
            // gets its own boxes below. Any other form type keeps only federal withholding and
            // state lines. FATCA is copied in the INT and MISC branches but not for NEC.
            if (formType == FormType.Form1099INT)
            {
                record.InterestIncome = source.InterestIncome;
                record.EarlyWithdrawalPenalty = source.EarlyWithdrawalPenalty;
                record.InterestOnUsSavingsBonds = source.InterestOnUsSavingsBonds;
                record.InvestmentExpenses = source.InvestmentExpenses;
                record.ForeignTaxPaid = source.ForeignTaxPaid;
                record.ForeignTaxCountry = source.ForeignTaxCountry;
                record.TaxExemptInterest = source.TaxExemptInterest;
                record.SpecifiedPrivateActivityBondInterest = source.SpecifiedPrivateActivityBondInterest;
                record.MarketDiscount = source.MarketDiscount;
                record.BondPremium = source.BondPremium;
                record.BondPremiumOnTreasuryObligations = source.BondPremiumOnTreasuryObligations;
                record.BondPremiumOnTaxExemptBond = source.BondPremiumOnTaxExemptBond;
                record.TaxExemptBondCusip = source.TaxExemptBondCusip;
                record.PayersRtn = source.PayersRtn;
                record.FatcaFilingRequirement = source.FatcaFilingRequirement;
            }
            else if (formType is FormType.Form1099NEC or FormType.Form1099MISC)
            {
                record.DirectSalesIndicator = source.DirectSalesIndicator;
                record.CashTips = source.CashTips;
                record.TtocCodes = source.TtocCodes;
                record.QualifiedOvertimeCompensation = source.QualifiedOvertimeCompensation;
            }

            if (formType == FormType.Form1099NEC)
            {
                record.NonemployeeCompensation = source.NonemployeeCompensation;
                record.ExcessGoldenParachute = source.ExcessGoldenParachute;
            }
            else if (formType == FormType.Form1099MISC)
            {
                record.Rents = source.Rents;
                record.Royalties = source.Royalties;
                record.OtherIncome = source.OtherIncome;
                record.FishingBoatProceeds = source.FishingBoatProceeds;
                record.MedicalHealthPayments = source.MedicalHealthPayments;
                record.SubstitutePayments = source.SubstitutePayments;
                record.CropInsuranceProceeds = source.CropInsuranceProceeds;
                record.GrossProceedsToAttorney = source.GrossProceedsToAttorney;
                record.FishPurchasedForResale = source.FishPurchasedForResale;
                record.Section409ADeferrals = source.Section409ADeferrals;
                record.NonqualifiedDeferredComp = source.NonqualifiedDeferredComp;
                record.FatcaFilingRequirement = source.FatcaFilingRequirement;
            }
        }

        // State lines are copied whether or not box amounts were given, keeping their sequence.
        foreach (var state in mapped.StateRecords)
        {
            record.StateRecords.Add(new StateTaxRecord
            {
                FormRecordId = record.Id,
                Sequence = state.Sequence,
                State = state.State,
                PayerStateNumber = state.PayerStateNumber,
                StateTaxWithheld = state.StateTaxWithheld,
                StateIncome = state.StateIncome
            });
        }
    }

    /// <summary>
    /// Runs the full validation suite over a batch, stores the result against it, and
    /// returns the report. Safe to call repeatedly — the report is always current.
    /// </summary>
    public async Task<BatchValidationReport> ValidateAsync(Guid batchId, CancellationToken cancellationToken = default)
    {
        // LoadFullAsync includes the issuer, so a null here means it was not loaded rather than
        // missing from the query.
        var batch = await LoadFullAsync(batchId, cancellationToken);
        var issuer = batch.Issuer ?? throw new InvalidOperationException("The batch has no issuer loaded.");

        var report = _validator.Validate(batch, issuer);

        // The validation time is stamped even on a transmitted batch, but status changes only
        // while editable: a passing report gives ReadyToFile, a failing one returns the batch to
        // Draft, even one that was ready before.
        batch.ValidatedUtc = DateTimeOffset.UtcNow;
        if (batch.IsEditable)
            batch.Status = report.CanTransmit ? BatchStatus.ReadyToFile : BatchStatus.Draft;

        // A single save stores both the timestamp and any status change.
        await _db.SaveChangesAsync(cancellationToken);
        return report;
    }

    /// <summary>
    /// Loads a batch with its issuer, records and each record's state lines, throwing when the id
    /// is unknown.
    /// </summary>
    public async Task<FilingBatch> LoadFullAsync(Guid batchId, CancellationToken cancellationToken = default)
    {
        return await _db.FilingBatches
            .Include(b => b.Issuer)
            .Include(b => b.Records)
            .ThenInclude(r => r.StateRecords)
            .FirstOrDefaultAsync(b => b.Id == batchId, cancellationToken)
            ?? throw new InvalidOperationException($"Batch {batchId} was not found.");
    }

    /// <summary>
    /// Deletes one record from a batch that is still editable.
    /// </summary>
    public async Task RemoveRecordAsync(Guid batchId, Guid recordId, CancellationToken cancellationToken = default)
    {
        var batch = await _db.FilingBatches
            .Include(b => b.Records)
            .FirstOrDefaultAsync(b => b.Id == batchId, cancellationToken)
            ?? throw new InvalidOperationException($"Batch {batchId} was not found.");

        if (!batch.IsEditable)
            throw new InvalidOperationException("This batch has been transmitted and can no longer be edited.");

        // The record is searched only within this batch, so an id from another batch, or one
        // already removed, returns quietly without a save.
        var record = batch.Records.FirstOrDefault(r => r.Id == recordId);
        if (record is null) return;

        _db.FormRecords.Remove(record);
        await _db.SaveChangesAsync(cancellationToken);
    }

    /// <summary>
    /// Delegates to FormCatalog, which supplies the label used in default batch names.
    /// </summary>
    public static string FormLabel(FormType formType) => FormCatalog.Label(formType);
}
