using Alrano.Core.Domain;
using Alrano.Core.Forms;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace Alrano.Data.Services;

/// <summary>One record from a transmitted batch, ready to be selected into a correction.</summary>
public record CorrectableRecord(FormRecord Record, string UniqueRecordId, bool AlreadyCorrected);

/// <summary>
/// A correction cannot start: there is nothing corrected yet, or the returns chosen
/// would not legally need one. The message is worded for the person at the screen.
/// </summary>
public class CorrectionBlockedException(string message) : Exception(message);

/// <summary>
/// Builds a <b>correction batch</b> — an ordinary draft batch whose returns are copies of
/// returns that were already sent, typed as corrections and pointing back at their
/// originals. It simply never holds an original of its own.
/// </summary>
public class CorrectionService(AppDbContext db, FilingBatchService batchService, ILogger<CorrectionService> logger)
{
    private readonly AppDbContext _db = db;
    private readonly FilingBatchService _batchService = batchService;
    private readonly ILogger<CorrectionService> _logger = logger;

    /// <summary>
    /// Every return in a batch that can still be corrected, in the same order it was
    /// filed. <see cref="CorrectableRecord.AlreadyCorrected"/> marks the ones a
    /// correction already exists for, so the screen can show them without blocking.
    /// </summary>
    public async Task<IReadOnlyList<CorrectableRecord>> CorrectableAsync(Guid batchId, CancellationToken cancellationToken = default)
    {
        var batch = await _batchService.LoadFullAsync(batchId, cancellationToken);

        var alreadyCorrected = await _db.FormRecords
            .Where(r => r.CorrectsRecordId != null)
            .Select(r => r.CorrectsRecordId!.Value)
            .ToListAsync(cancellationToken);
        var corrected = alreadyCorrected.ToHashSet();

        return [.. batch.Records
            .Where(r => r.IrsAccepted != false)
            .OrderBy(r => r.RecordSequence)
            .ThenBy(r => r.Recipient.Name)
            .Select(r => new CorrectableRecord(r, r.UniqueRecordId, corrected.Contains(r.Id)))];
    }

    /// <summary>
    /// Starts a new draft <b>correction</b> batch holding corrected copies of the
    /// selected returns. The copies keep everything about the payee and every amount —
    /// the point of a correction is usually that one field was wrong, and the rest of
    /// the return must stand — and each is typed as a correction pointing back at the
    /// return it corrects.
    /// </summary>
    public async Task<FilingBatch> CreateAsync(Guid batchId, IReadOnlyCollection<Guid> recordIds,
        CorrectionType correctionType = CorrectionType.Corrected, CancellationToken cancellationToken = default)
    {
        if (correctionType == CorrectionType.None)
            throw new CorrectionBlockedException("A correction batch cannot hold originals.");

        if (recordIds.Count == 0)
            throw new CorrectionBlockedException("No returns were selected to correct.");

        var original = await _batchService.LoadFullAsync(batchId, cancellationToken);

        var selected = original.Records.Where(r => recordIds.Contains(r.Id)).OrderBy(r => r.RecordSequence).ToList();
        if (selected.Count != recordIds.Count)
            throw new CorrectionBlockedException("Some of the selected returns are not in this batch.");

        // A return the IRS rejected was never filed, so there is no prior return on
        // file for a correction to replace. Correct the row and send it as an original.
        var rejected = selected.Where(r => r.IrsAccepted == false).ToList();
        if (rejected.Count > 0)
            throw new CorrectionBlockedException(
                $"{rejected.Count} of the selected returns were rejected by the IRS " +
                $"({string.Join(", ", rejected.Take(3).Select(r => r.Recipient.Name))}). " +
                "A rejected return was never filed, so there is nothing to correct — fix it and send it as an original instead.");

        var correction = new FilingBatch
        {
            OrganizationId = original.OrganizationId,
            IssuerId = original.IssuerId,
            Name = CorrectionName(original.Name),
            TaxYear = original.TaxYear,
            FormType = original.FormType,
            CorrectionType = correctionType,
            Status = BatchStatus.Draft
        };

        foreach (var source in selected)
            correction.Records.Add(Copy(source, correctionType));

        _db.FilingBatches.Add(correction);
        await _db.SaveChangesAsync(cancellationToken);

        _logger.LogInformation("Created correction batch {CorrectionId} for {Count} return(s) from batch {BatchId}.",
            correction.Id, selected.Count, batchId);
        return correction;
    }

    /// <summary>A corrected copy of one return. The original identity fields are kept verbatim — the payee has not changed, the return about them has.</summary>
    private static FormRecord Copy(FormRecord source, CorrectionType correctionType)
    {
        var corrected = new FormRecord
        {
            VendorId = source.VendorId,
            Recipient = CopyRecipient(source.Recipient),
            CorrectionType = correctionType,
            CorrectsRecordId = source.Id,
            CorrectsUniqueRecordId = source.UniqueRecordId,

            NonemployeeCompensation = source.NonemployeeCompensation,
            CashTips = source.CashTips,
            TtocCodes = source.TtocCodes,
            QualifiedOvertimeCompensation = source.QualifiedOvertimeCompensation,
            ExcessGoldenParachute = source.ExcessGoldenParachute,
            DirectSalesIndicator = source.DirectSalesIndicator,
            FederalIncomeTaxWithheld = source.FederalIncomeTaxWithheld,
            Rents = source.Rents,
            Royalties = source.Royalties,
            OtherIncome = source.OtherIncome,
            FishingBoatProceeds = source.FishingBoatProceeds,
            MedicalHealthPayments = source.MedicalHealthPayments,
            SubstitutePayments = source.SubstitutePayments,
            CropInsuranceProceeds = source.CropInsuranceProceeds,
            GrossProceedsToAttorney = source.GrossProceedsToAttorney,
            FishPurchasedForResale = source.FishPurchasedForResale,
            Section409ADeferrals = source.Section409ADeferrals,
            NonqualifiedDeferredComp = source.NonqualifiedDeferredComp,
            FatcaFilingRequirement = source.FatcaFilingRequirement,

            InterestIncome = source.InterestIncome,
            EarlyWithdrawalPenalty = source.EarlyWithdrawalPenalty,
            InterestOnUsSavingsBonds = source.InterestOnUsSavingsBonds,
            InvestmentExpenses = source.InvestmentExpenses,
            ForeignTaxPaid = source.ForeignTaxPaid,
            ForeignTaxCountry = source.ForeignTaxCountry,
            TaxExemptInterest = source.TaxExemptInterest,
            SpecifiedPrivateActivityBondInterest = source.SpecifiedPrivateActivityBondInterest,
            MarketDiscount = source.MarketDiscount,
            BondPremium = source.BondPremium,
            BondPremiumOnTreasuryObligations = source.BondPremiumOnTreasuryObligations,
            BondPremiumOnTaxExemptBond = source.BondPremiumOnTaxExemptBond,
            TaxExemptBondCusip = source.TaxExemptBondCusip,
            PayersRtn = source.PayersRtn
        };

        foreach (var state in source.StateRecords)
        {
            corrected.StateRecords.Add(new StateTaxRecord
            {
                Sequence = state.Sequence,
                State = state.State,
                PayerStateNumber = state.PayerStateNumber,
                StateTaxWithheld = state.StateTaxWithheld,
                StateIncome = state.StateIncome
            });
        }

        return corrected;
    }

    private static RecipientSnapshot CopyRecipient(RecipientSnapshot source) => new()
    {
        Name = source.Name,
        NameLine2 = source.NameLine2,
        Tin = source.Tin,
        TinType = source.TinType,
        AddressLine1 = source.AddressLine1,
        AddressLine2 = source.AddressLine2,
        City = source.City,
        State = source.State,
        PostalCode = source.PostalCode,
        ForeignProvince = source.ForeignProvince,
        CountryCode = source.CountryCode,
        AccountNumber = source.AccountNumber,
        SecondTinNotice = source.SecondTinNotice
    };

    private static string CorrectionName(string originalName)
    {
        var name = $"{originalName} — correction";
        return name.Length <= 120 ? name : name[..120];
    }
}
