/*
 * Stores one return as a flat row. Ids tie it to its organization, batch and vendor, and a copied
 * recipient plus an optional related party say whom it reports on. A nullable column for every box
 * of every supported form holds the figures. The correction fields point at the return being
 * replaced, by local id and by accepted IRIS id. The filed and IRS fields are written after
 * transmission and acknowledgment. TotalAmount and UniqueRecordId are worked out on each read and
 * never stored, so they follow the current box and filing values. State-level figures hang off
 * StateRecords.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Alrano.Core.Domain;

/// <summary>
/// One information return: a payee's copy of the form in a batch. The payee's name, TIN and
/// address are snapshotted in <see cref="Recipient"/> when the record is created, so a later
/// edit to the vendor does not change a return already filed. The record holds the boxes of
/// every supported form; only those of its batch's form are filled.
/// </summary>
public class FormRecord
{
    /// <summary>
    /// Defaults to a fresh Guid when the object is built, so a new record has a usable id before it
    /// is saved; a value read back from storage replaces it.
    /// </summary>
    public Guid Id { get; set; } = Guid.NewGuid();
    /// <summary>
    /// The owning organization, held only as an id; unlike batch and vendor, this class has no
    /// navigation property for it.
    /// </summary>
    public Guid OrganizationId { get; set; }

    /// <summary>
    /// The batch this record belongs to. The nullable FilingBatch beside it is empty unless loaded,
    /// so code that needs the batch's form must load it or look it up by this id.
    /// </summary>
    public Guid FilingBatchId { get; set; }
    public FilingBatch? FilingBatch { get; set; }

    /// <summary>
    /// Points at the live vendor, which can change after filing. Code that needs the payee as filed
    /// should read Recipient, not Vendor.
    /// </summary>
    public Guid VendorId { get; set; }
    public Vendor? Vendor { get; set; }

    /// <summary>The record's position in its submission, written as the IRIS RecordId.</summary>
    public int RecordSequence { get; set; }

    /// <summary>
    /// Starts as an empty snapshot rather than null, so reading Recipient on a new record never
    /// throws; its values are only meaningful once copied in.
    /// </summary>
    public RecipientSnapshot Recipient { get; set; } = new();

    /// <summary>The insured, the corporation, or another party a form names besides the payee.</summary>
    public RelatedParty? RelatedParty { get; set; }

    /// <summary>
    /// Read together with CorrectsRecordId and CorrectsUniqueRecordId below, which identify the
    /// return this record replaces, locally and as accepted by IRIS.
    /// </summary>
    public CorrectionType CorrectionType { get; set; }

    /// <summary>The record in this workspace that this correction replaces.</summary>
    public Guid? CorrectsRecordId { get; set; }

    /// <summary>ReceiptId|SubmissionId|RecordId of the accepted return this correction replaces.</summary>
    [MaxLength(120)]
    public string? CorrectsUniqueRecordId { get; set; }

    /// <summary>The receipt id of the transmission that filed this record, once accepted.</summary>
    [MaxLength(60)]
    public string? FiledReceiptId { get; set; }

    /// <summary>
    /// The middle part of UniqueRecordId. That property checks only FiledReceiptId, so a receipt of
    /// "R-1", submission "7" and RecordSequence 3 give "R-1|7|3", while a missing submission id
    /// leaves the middle empty: "R-1||3". The widest such id is 60 + 1 + 30 + 1 + up to 11 digits =
    /// 103 characters, which fits CorrectsUniqueRecordId's 120.
    /// </summary>
    [MaxLength(30)]
    public string? FiledSubmissionId { get; set; }

    /// <summary>Null until acknowledged; then whether the IRS accepted this record.</summary>
    public bool? IrsAccepted { get; set; }

    /// <summary>
    /// Room for the IRS's error text on this record, capped at 2000 characters by the length
    /// attribute.
    /// </summary>
    [MaxLength(2000)]
    public string? IrsErrorDetail { get; set; }

    /// <summary>
    /// Set to the UTC time the object is constructed; a stored value replaces it when loaded.
    /// </summary>
    public DateTimeOffset CreatedUtc { get; set; } = DateTimeOffset.UtcNow;

    /// <summary>
    /// Starts as an empty list, so state records can be added to a new return without a null check.
    /// </summary>
    public ICollection<StateTaxRecord> StateRecords { get; set; } = new List<StateTaxRecord>();

    /// <summary>
    /// What the return reports as paid, before withholding: the form's main money boxes, as
    /// <see cref="Forms.FormBoxLayout.PrimaryAmount"/> names them. A record fills only its own
    /// form's boxes, so they are summed across every form. Tips and overtime are left out, being
    /// already part of box 1a or box 3.
    /// </summary>
    [NotMapped]
    public decimal TotalAmount => new[]
    {
        NonemployeeCompensation, ExcessGoldenParachute, Rents, Royalties, OtherIncome, FishingBoatProceeds,
        MedicalHealthPayments, SubstitutePayments, CropInsuranceProceeds, GrossProceedsToAttorney,
        FishPurchasedForResale, Section409ADeferrals, NonqualifiedDeferredComp, InterestIncome,
        InterestOnUsSavingsBonds, TaxExemptInterest, TotalOrdinaryDividends, TotalCapitalGainDistributions,
        NondividendDistributions, ExemptInterestDividends, CashLiquidationDistributions,
        NoncashLiquidationDistributions, GrossDistribution, GrossProceeds, Proceeds, BarterAmount,
        AggregateContractProfitLoss, PrincipalBalanceDue, DebtDischarged, UnemploymentCompensation,
        StateLocalRefund, RtaaPayments, TaxableGrants, AgriculturePayments, MarketGain, FamilyLeaveBenefits,
        OriginalIssueDiscount, OtherPeriodicInterest, TreasuryObligationOid, TaxExemptOid,
        GrossPaymentCardAmount, MortgageInterestReceived, PointsPaidOnPurchase, MortgageInsurancePremiums,
        OverpaidInterestRefund, QualifiedTuitionPayments, GrantsOrScholarships, StudentLoanInterest,
        ArcherMsaContributions, TotalContributions, RolloverContributions, EndOfYearFairMarketValue,
        IraContributions, RothConversionAmount, RecharacterizedContributions, SepContributions,
        SimpleContributions, RothIraContributions, PatronageDividends, NonpatronageDistributions,
        PerUnitRetainAllocations, RedeemedNonqualifiedNotices, GamblingWinnings, NftFirstSaleAmount,
        GrossLongTermCareBenefits, AcceleratedDeathBenefits, VehicleSaleProceeds, GoodsOrServicesValue,
        TotalFineAmount, TotalBondCredits, TotalQlacPremiums, QlacFairMarketValue, VehicleLoanInterest,
        CoverdellContributions, AggregateReceived, LongTermCarePremiums, InvestmentInContract, SurrenderAmount,
        PaidToRecipient, AbleContributions, AbleToAbleRollover, TrumpToAbleRollover,
        TrumpPilotAndGeneralContributions, TrumpQualifiedRollover, Section128EmployerContributions,
        TrumpOtherContributions
    }.Sum(amount => amount ?? 0m) + (SharesTransferred ?? 0m) * (FairMarketValueOnExercise ?? 0m);

    /// <summary>
    /// The IRIS unique record id of this return once accepted, ReceiptId|SubmissionId|RecordId,
    /// which a correction quotes. Null for a return not filed through IRIS (a portal upload).
    /// </summary>
    [NotMapped]
    public string? UniqueRecordId => string.IsNullOrWhiteSpace(FiledReceiptId)
        ? null
        : $"{FiledReceiptId}|{FiledSubmissionId}|{RecordSequence}";

    // The boxes, grouped under the first form (in FormBoxLayout order) that prints each;
    // a box several forms share is declared once.

    // Form 1099-NEC
    public decimal? NonemployeeCompensation { get; set; }
    public decimal? CashTips { get; set; }
    [MaxLength(7)]
    public string? TtocCodes { get; set; }
    public decimal? QualifiedOvertimeCompensation { get; set; }
    /// <summary>
    /// Like every bool box here, it is not nullable and defaults to false, so "not ticked" and
    /// "never answered" cannot be told apart.
    /// </summary>
    public bool DirectSalesIndicator { get; set; }
    public decimal? ExcessGoldenParachute { get; set; }
    /// <summary>
    /// Not in TotalAmount's list, so withholding never changes the total: 1,000 paid with 240
    /// withheld still totals 1,000.
    /// </summary>
    public decimal? FederalIncomeTaxWithheld { get; set; }

    // Form 1099-MISC
    public decimal? Rents { get; set; }
    public decimal? Royalties { get; set; }
    public decimal? OtherIncome { get; set; }
    public decimal? FishingBoatProceeds { get; set; }
    public decimal? MedicalHealthPayments { get; set; }
    public decimal? SubstitutePayments { get; set; }
    public decimal? CropInsuranceProceeds { get; set; }
    public decimal? GrossProceedsToAttorney { get; set; }
    public decimal? FishPurchasedForResale { get; set; }
    public decimal? Section409ADeferrals { get; set; }
    public decimal? NonqualifiedDeferredComp { get; set; }
    /// <summary>
    /// A plain flag; it plays no part in TotalAmount.
    /// </summary>
    public bool FatcaFilingRequirement { get; set; }

    // Form 1099-INT
    public decimal? InterestIncome { get; set; }
    /// <summary>
    /// Not in TotalAmount's list, while InterestIncome, InterestOnUsSavingsBonds and
    /// TaxExemptInterest are; 500 of interest with a 40 penalty totals 500.
    /// </summary>
    public decimal? EarlyWithdrawalPenalty { get; set; }
    public decimal? InterestOnUsSavingsBonds { get; set; }
    public decimal? InvestmentExpenses { get; set; }
    /// <summary>
    /// Not summed into TotalAmount; the country beside it is free text of up to 60 characters.
    /// </summary>
    public decimal? ForeignTaxPaid { get; set; }
    [MaxLength(60)]
    public string? ForeignTaxCountry { get; set; }
    public decimal? TaxExemptInterest { get; set; }
    public decimal? SpecifiedPrivateActivityBondInterest { get; set; }
    public decimal? MarketDiscount { get; set; }
    public decimal? BondPremium { get; set; }
    public decimal? BondPremiumOnTreasuryObligations { get; set; }
    public decimal? BondPremiumOnTaxExemptBond { get; set; }
    /// <summary>
    /// Holds up to 80 characters, while CusipNumber on Form 1099-B allows only 9.
    /// </summary>
    [MaxLength(80)]
    public string? TaxExemptBondCusip { get; set; }
    [MaxLength(9)]
    public string? PayersRtn { get; set; }

    // Form 1099-DIV
    public decimal? TotalOrdinaryDividends { get; set; }
    /// <summary>
    /// From this group, TotalAmount adds ordinary dividends, capital gain distributions,
    /// nondividend distributions, exempt-interest dividends and both liquidation boxes, but not
    /// this one; 1,000 of ordinary and 600 of qualified dividends total 1,000.
    /// </summary>
    public decimal? QualifiedDividends { get; set; }
    public decimal? TotalCapitalGainDistributions { get; set; }
    public decimal? UnrecapturedSection1250Gain { get; set; }
    public decimal? Section1202Gain { get; set; }
    public decimal? Collectibles28PercentGain { get; set; }
    public decimal? Section897OrdinaryDividends { get; set; }
    public decimal? Section897CapitalGain { get; set; }
    public decimal? NondividendDistributions { get; set; }
    public decimal? Section199ADividends { get; set; }
    public decimal? CashLiquidationDistributions { get; set; }
    public decimal? NoncashLiquidationDistributions { get; set; }
    public decimal? ExemptInterestDividends { get; set; }
    public decimal? PrivateActivityBondDividends { get; set; }

    // Form 1099-R
    public decimal? GrossDistribution { get; set; }
    /// <summary>
    /// TotalAmount uses GrossDistribution, not this, so a 10,000 gross distribution with 8,000
    /// taxable totals 10,000.
    /// </summary>
    public decimal? TaxableAmount { get; set; }
    public bool TaxableAmountNotDetermined { get; set; }
    public bool TotalDistribution { get; set; }
    public decimal? CapitalGain { get; set; }
    public decimal? EmployeeContributions { get; set; }
    public decimal? NetUnrealizedAppreciation { get; set; }
    [MaxLength(2)]
    public string? DistributionCodes { get; set; }
    public bool IraSepSimple { get; set; }
    public decimal? OtherDistribution { get; set; }
    public decimal? OtherDistributionPercent { get; set; }
    public decimal? PercentageOfTotalDistribution { get; set; }
    public decimal? TotalEmployeeContributions { get; set; }
    public decimal? AmountAllocableToIrr { get; set; }
    /// <summary>
    /// A year held as a whole number, not a money amount.
    /// </summary>
    public int? DesignatedRothFirstYear { get; set; }
    public DateOnly? PaymentDate { get; set; }
    public bool TrumpAccount { get; set; }

    // Form 1099-S
    public DateOnly? ClosingDate { get; set; }
    /// <summary>
    /// Summed into TotalAmount; CashGrossProceeds and DigitalAssetGrossProceeds below are not, so
    /// they never add to it a second time.
    /// </summary>
    public decimal? GrossProceeds { get; set; }
    [MaxLength(100)]
    public string? AddressOrLegalDescription { get; set; }
    public bool TransferorReceivedConsideration { get; set; }
    public bool TransferorIsForeignPerson { get; set; }
    public decimal? BuyerPartOfRealEstateTax { get; set; }
    public decimal? CashGrossProceeds { get; set; }
    public decimal? DigitalAssetGrossProceeds { get; set; }
    [MaxLength(9)]
    public string? DigitalAssetTypeCode { get; set; }
    [MaxLength(51)]
    public string? DigitalAssetUnits { get; set; }
    public DateOnly? DigitalAssetAcquiredDate { get; set; }

    // Form 1099-B
    [MaxLength(1)]
    public string? Form8949Code { get; set; }
    [MaxLength(9)]
    public string? CusipNumber { get; set; }
    [MaxLength(100)]
    public string? PropertyDescription { get; set; }
    public DateOnly? AcquiredDate { get; set; }
    public DateOnly? SoldOrDisposedDate { get; set; }
    /// <summary>
    /// Summed into TotalAmount, while CostOrOtherBasis is not, so the total shows proceeds, not
    /// gain: 5,000 of proceeds on a 4,200 basis totals 5,000.
    /// </summary>
    public decimal? Proceeds { get; set; }
    public decimal? CostOrOtherBasis { get; set; }
    public decimal? AccruedMarketDiscount { get; set; }
    public decimal? WashSaleLossDisallowed { get; set; }
    public bool ShortTermGainLoss { get; set; }
    public bool LongTermGainLoss { get; set; }
    public bool OrdinaryGainLoss { get; set; }
    public bool Collectibles { get; set; }
    public bool QualifiedOpportunityFund { get; set; }
    public bool NoncoveredSecurity { get; set; }
    public bool ProceedsAreGross { get; set; }
    public bool ProceedsAreNet { get; set; }
    public bool LossNotAllowed { get; set; }
    public decimal? ClosedContractProfitLoss { get; set; }
    public decimal? PriorYearOpenContractProfitLoss { get; set; }
    public decimal? CurrentYearOpenContractProfitLoss { get; set; }
    /// <summary>
    /// The only contract profit-or-loss box in TotalAmount. Sum adds signed decimals, so a loss
    /// lowers the total: 2,000 of rents and -300 here give 1,700.
    /// </summary>
    public decimal? AggregateContractProfitLoss { get; set; }
    public bool BasisReportedToIrs { get; set; }
    public decimal? BarterAmount { get; set; }

    // Form 1099-A
    public DateOnly? AbandonmentOrAcquisitionDate { get; set; }
    public decimal? PrincipalBalanceDue { get; set; }
    /// <summary>
    /// Not summed; PrincipalBalanceDue above is.
    /// </summary>
    public decimal? FairMarketValue { get; set; }
    public bool PersonallyLiableForDebt { get; set; }

    // Form 1099-C
    public DateOnly? IdentifiableEventDate { get; set; }
    /// <summary>
    /// Summed into TotalAmount; InterestIncludedInDebt below is not.
    /// </summary>
    public decimal? DebtDischarged { get; set; }
    public decimal? InterestIncludedInDebt { get; set; }
    [MaxLength(100)]
    public string? DebtDescription { get; set; }
    [MaxLength(1)]
    public string? IdentifiableEventCode { get; set; }

    // Form 1099-G
    public decimal? UnemploymentCompensation { get; set; }
    public decimal? StateLocalRefund { get; set; }
    /// <summary>
    /// A year held as a whole number, not an amount.
    /// </summary>
    public int? RefundForTaxYear { get; set; }
    public decimal? RtaaPayments { get; set; }
    public decimal? TaxableGrants { get; set; }
    public decimal? AgriculturePayments { get; set; }
    public bool TradeOrBusinessIncome { get; set; }
    public decimal? MarketGain { get; set; }

    // Form 1099-OID
    public decimal? OriginalIssueDiscount { get; set; }
    public decimal? OtherPeriodicInterest { get; set; }
    public decimal? AcquisitionPremium { get; set; }
    [MaxLength(100)]
    public string? CusipOrObligationDescription { get; set; }
    public decimal? TreasuryObligationOid { get; set; }
    public decimal? TaxExemptOid { get; set; }

    // Form 1099-K
    public bool IsPaymentSettlementEntity { get; set; }
    public bool IsElectronicPaymentFacilitator { get; set; }
    public bool IsPaymentCardTransaction { get; set; }
    public bool IsThirdPartyNetworkTransaction { get; set; }
    [MaxLength(80)]
    public string? PaymentSettlementEntityName { get; set; }
    [MaxLength(20)]
    public string? PaymentSettlementEntityPhone { get; set; }
    /// <summary>
    /// The only Form 1099-K money box in TotalAmount. The twelve monthly amounts below are left
    /// out, so twelve months of 100 with a gross of 1,200 total 1,200, not 2,400.
    /// </summary>
    public decimal? GrossPaymentCardAmount { get; set; }
    public decimal? CardNotPresentAmount { get; set; }
    [MaxLength(4)]
    public string? MerchantCategoryCode { get; set; }
    /// <summary>
    /// A count of transactions, not money, and never summed.
    /// </summary>
    public int? PaymentTransactionCount { get; set; }
    public decimal? JanuaryAmount { get; set; }
    public decimal? FebruaryAmount { get; set; }
    public decimal? MarchAmount { get; set; }
    public decimal? AprilAmount { get; set; }
    public decimal? MayAmount { get; set; }
    public decimal? JuneAmount { get; set; }
    public decimal? JulyAmount { get; set; }
    public decimal? AugustAmount { get; set; }
    public decimal? SeptemberAmount { get; set; }
    public decimal? OctoberAmount { get; set; }
    public decimal? NovemberAmount { get; set; }
    public decimal? DecemberAmount { get; set; }

    // Form 1098
    public decimal? MortgageInterestReceived { get; set; }
    /// <summary>
    /// Not summed into TotalAmount.
    /// </summary>
    public decimal? OutstandingMortgagePrincipal { get; set; }
    public DateOnly? MortgageOriginationDate { get; set; }
    /// <summary>
    /// Summed with MortgageInterestReceived, PointsPaidOnPurchase and MortgageInsurancePremiums
    /// into TotalAmount.
    /// </summary>
    public decimal? OverpaidInterestRefund { get; set; }
    public decimal? MortgageInsurancePremiums { get; set; }
    public decimal? PointsPaidOnPurchase { get; set; }
    public bool PropertyAddressIsBorrowerAddress { get; set; }
    [MaxLength(200)]
    public string? PropertyAddress { get; set; }
    /// <summary>
    /// A count of properties, not money.
    /// </summary>
    public int? PropertiesSecuringMortgageCount { get; set; }
    [MaxLength(200)]
    public string? OtherText { get; set; }
    public DateOnly? MortgageAcquisitionDate { get; set; }

    // Form 1098-T
    public decimal? QualifiedTuitionPayments { get; set; }
    /// <summary>
    /// Adjustment boxes such as this are not summed; only QualifiedTuitionPayments and
    /// GrantsOrScholarships from this form are.
    /// </summary>
    public decimal? PriorYearTuitionAdjustments { get; set; }
    public decimal? GrantsOrScholarships { get; set; }
    public decimal? PriorYearScholarshipAdjustments { get; set; }
    public bool IncludesNextPeriodAmounts { get; set; }
    public bool HalfTimeStudent { get; set; }
    public bool GraduateStudent { get; set; }
    public decimal? InsuranceReimbursement { get; set; }
    public bool StudentTinSolicited { get; set; }

    // Form 1098-E
    public decimal? StudentLoanInterest { get; set; }
    public bool ExcludesLoanOriginationFees { get; set; }

    // Form 1099-SA
    public decimal? ExcessContributionsEarnings { get; set; }
    [MaxLength(1)]
    public string? SaDistributionCode { get; set; }
    public decimal? FairMarketValueOnDeath { get; set; }
    public bool IsHsa { get; set; }
    public bool IsArcherMsa { get; set; }
    public bool IsMedicareAdvantageMsa { get; set; }

    // Form 5498-SA
    public decimal? ArcherMsaContributions { get; set; }
    /// <summary>
    /// Summed into TotalAmount, along with ArcherMsaContributions, RolloverContributions and
    /// EndOfYearFairMarketValue; PriorYearContributions is not.
    /// </summary>
    public decimal? TotalContributions { get; set; }
    public decimal? PriorYearContributions { get; set; }
    public decimal? RolloverContributions { get; set; }
    public decimal? EndOfYearFairMarketValue { get; set; }

    // Form 1099-Q
    public decimal? QEarnings { get; set; }
    /// <summary>
    /// Neither QEarnings nor QBasis is in TotalAmount's list.
    /// </summary>
    public decimal? QBasis { get; set; }
    public bool TrusteeToTrusteeTransfer { get; set; }
    public bool QtpToRothIraTransfer { get; set; }
    public bool IsPrivateQtp { get; set; }
    public bool IsStateQtp { get; set; }
    public bool IsCoverdellEsa { get; set; }
    public bool NotDesignatedBeneficiary { get; set; }
    [MaxLength(2)]
    public string? QDistributionCode { get; set; }

    // Form 5498
    public decimal? IraContributions { get; set; }
    public decimal? RothConversionAmount { get; set; }
    public decimal? RecharacterizedContributions { get; set; }
    /// <summary>
    /// Not summed into TotalAmount.
    /// </summary>
    public decimal? LifeInsuranceCostInIra { get; set; }
    public bool IsTraditionalIra { get; set; }
    public bool IsSep { get; set; }
    public bool IsSimple { get; set; }
    public bool IsRothIra { get; set; }
    public decimal? SepContributions { get; set; }
    public decimal? SimpleContributions { get; set; }
    public decimal? RothIraContributions { get; set; }
    public bool RequiredMinimumDistributionDue { get; set; }
    public DateOnly? RequiredMinimumDistributionDate { get; set; }
    /// <summary>
    /// Not summed into TotalAmount.
    /// </summary>
    public decimal? RequiredMinimumDistributionAmount { get; set; }
    public decimal? PostponedContributionAmount { get; set; }
    public int? PostponedContributionYear { get; set; }
    [MaxLength(6)]
    public string? PostponedContributionCode { get; set; }
    public decimal? DistributionRepaymentAmount { get; set; }
    [MaxLength(2)]
    public string? DistributionRepaymentCode { get; set; }
    public decimal? SpecifiedAssetFairMarketValue { get; set; }
    [MaxLength(10)]
    public string? SpecifiedAssetTypeCode { get; set; }
    [MaxLength(100)]
    public string? PostponedContributionReason { get; set; }

    // Form 1099-PATR
    public decimal? PatronageDividends { get; set; }
    public decimal? NonpatronageDistributions { get; set; }
    public decimal? PerUnitRetainAllocations { get; set; }
    public decimal? RedeemedNonqualifiedNotices { get; set; }
    /// <summary>
    /// None of the deduction and credit amounts from here to Form8864Credit is summed; from this
    /// form, TotalAmount takes only the four amounts above.
    /// </summary>
    public decimal? Section199AgDeduction { get; set; }
    public decimal? Section199Ab7QualifiedPayments { get; set; }
    public decimal? Section199AaQualifiedItems { get; set; }
    public decimal? Section199AaSstbItems { get; set; }
    public decimal? InvestmentCredit { get; set; }
    public decimal? WorkOpportunityCredit { get; set; }
    public decimal? Form8844Credit { get; set; }
    public decimal? Form8896Credit { get; set; }
    public decimal? Form8941Credit { get; set; }
    public decimal? Form8932Credit { get; set; }
    public decimal? EpaSulfurDeduction { get; set; }
    public decimal? Form8864Credit { get; set; }
    public bool IsSpecifiedCooperative { get; set; }

    // Form W-2G
    public decimal? GamblingWinnings { get; set; }
    public DateOnly? GamblingWinningDate { get; set; }
    [MaxLength(1)]
    public string? WagerTypeCode { get; set; }
    [MaxLength(50)]
    public string? GamblingTransactionDescription { get; set; }
    [MaxLength(50)]
    public string? GamblingEventDescription { get; set; }
    /// <summary>
    /// Not summed; only GamblingWinnings is.
    /// </summary>
    public decimal? IdenticalWagerWinnings { get; set; }
    [MaxLength(30)]
    public string? CashierId { get; set; }
    [MaxLength(30)]
    public string? WindowNumber { get; set; }
    [MaxLength(30)]
    public string? FirstAdditionalIdNumber { get; set; }
    [MaxLength(30)]
    public string? SecondAdditionalIdNumber { get; set; }

    // Form 1098-VLI
    public decimal? VehicleLoanInterest { get; set; }
    public int? VehicleModelYear { get; set; }
    [MaxLength(50)]
    public string? VehicleMake { get; set; }
    [MaxLength(50)]
    public string? VehicleModel { get; set; }
    [MaxLength(17)]
    public string? VehicleIdentificationNumber { get; set; }
    public DateOnly? VehicleLoanDate { get; set; }
    public DateOnly? VehicleLoanAcquisitionDate { get; set; }
    /// <summary>
    /// Not summed; only VehicleLoanInterest from this form is.
    /// </summary>
    public decimal? VehicleLoanPrincipal { get; set; }
    public bool OriginalUsePurchaser { get; set; }
    public bool FinalAssemblyInUsa { get; set; }

    // Form 5498-ESA
    public decimal? CoverdellContributions { get; set; }

    // Form 1099-CAP
    public DateOnly? SaleOrExchangeDate { get; set; }
    public decimal? AggregateReceived { get; set; }
    /// <summary>
    /// A quantity of shares, not money, and not summed; AggregateReceived is.
    /// </summary>
    public decimal? SharesExchanged { get; set; }
    [MaxLength(60)]
    public string? StockClassDescription { get; set; }

    // Form 1099-LPS
    public decimal? LongTermCarePremiums { get; set; }
    public bool InsuredIsSelf { get; set; }
    public bool InsuredIsSpouse { get; set; }
    public decimal? FamilyLeaveBenefits { get; set; }
    public decimal? NftFirstSaleAmount { get; set; }
    public decimal? GrossLongTermCareBenefits { get; set; }
    public decimal? AcceleratedDeathBenefits { get; set; }
    public decimal? VehicleSaleProceeds { get; set; }
    public decimal? GoodsOrServicesValue { get; set; }
    public decimal? TotalFineAmount { get; set; }
    public decimal? TotalBondCredits { get; set; }
    public decimal? TotalQlacPremiums { get; set; }
    public decimal? QlacFairMarketValue { get; set; }
    public decimal? InvestmentInContract { get; set; }
    public decimal? SurrenderAmount { get; set; }
    public decimal? PaidToRecipient { get; set; }
    public decimal? AbleContributions { get; set; }
    public decimal? AbleToAbleRollover { get; set; }
    public decimal? TrumpToAbleRollover { get; set; }
    public decimal? TrumpPilotAndGeneralContributions { get; set; }
    public decimal? TrumpQualifiedRollover { get; set; }
    public decimal? Section128EmployerContributions { get; set; }
    public decimal? TrumpOtherContributions { get; set; }
    /// <summary>
    /// Multiplied by FairMarketValueOnExercise in TotalAmount instead of being summed, with a null
    /// on either side counting as zero: 100 shares at 12.50 add 1,250, and 100 shares with no value
    /// add nothing.
    /// </summary>
    public decimal? SharesTransferred { get; set; }
    public decimal? FairMarketValueOnExercise { get; set; }

    // Form 1099-SB
    [MaxLength(30)]
    public string? PolicyNumber { get; set; }

    // Form 1099-LS
    public DateOnly? PolicySaleDate { get; set; }
    [MaxLength(80)]
    public string? PolicyIssuerName { get; set; }

    // Form 1099-QA
    public decimal? AbleEarnings { get; set; }
    public decimal? AbleBasis { get; set; }
    public bool ProgramToProgramTransfer { get; set; }
    public bool IsFinalReturn { get; set; }

    // Form 5498-QA
    public decimal? CumulativeAbleContributions { get; set; }
    public bool AccountOpenedThisYear { get; set; }
    [MaxLength(2)]
    public string? AbleEligibilityCode { get; set; }
    [MaxLength(2)]
    public string? AbleDisabilityCode { get; set; }

    // Form 5498-TA
    public decimal? BasisInContract { get; set; }

    // Form 3921
    public DateOnly? OptionGrantedDate { get; set; }
    public DateOnly? OptionExercisedDate { get; set; }
    /// <summary>
    /// Not used in TotalAmount; the product there counts the full value on exercise with no price
    /// taken off, so 100 shares at 12.50 with a price of 10 add 1,250, not 250.
    /// </summary>
    public decimal? ExercisePricePerShare { get; set; }

    // Form 3922
    public decimal? FairMarketValueOnGrant { get; set; }
    public DateOnly? LegalTitleTransferDate { get; set; }
    /// <summary>
    /// Not summed into TotalAmount.
    /// </summary>
    public decimal? ExercisePriceAtGrantDate { get; set; }

    // Form 1099-DA
    [MaxLength(2)]
    public string? DigitalAssetKindCode { get; set; }
    [MaxLength(35)]
    public string? DigitalAssetName { get; set; }
    /// <summary>
    /// A number of units, not money, and never summed.
    /// </summary>
    public decimal? DigitalAssetUnitQuantity { get; set; }
    public bool CashOnlyProceeds { get; set; }
    public bool BrokerReliedOnCustomerInfo { get; set; }
    public bool NoncoveredDigitalAsset { get; set; }
    public bool QualifyingStablecoinProceeds { get; set; }
    public bool SpecifiedNftProceeds { get; set; }
    public int? DigitalAssetTransactionCount { get; set; }
    public decimal? DigitalAssetTransferredInUnits { get; set; }
    public DateOnly? DigitalAssetTransferredInDate { get; set; }

    // Form 1099-LTC
    public bool PerDiemBenefits { get; set; }
    public bool ReimbursedBenefits { get; set; }
    public bool QualifiedLtcContract { get; set; }
    public bool InsuredChronicallyIll { get; set; }
    public bool InsuredTerminallyIll { get; set; }
    public DateOnly? IllnessCertifiedDate { get; set; }

    // Form 1098-C
    public DateOnly? ContributionDate { get; set; }
    public int? OdometerMileage { get; set; }
    [MaxLength(25)]
    public string? DonatedVehicleIdNumber { get; set; }
    public bool SoldToUnrelatedParty { get; set; }
    public DateOnly? VehicleSaleDate { get; set; }
    public bool VehicleNotTransferred { get; set; }
    public bool VehicleToNeedyIndividual { get; set; }
    [MaxLength(200)]
    public string? VehicleImprovementDescription { get; set; }
    public bool GoodsOrServicesProvided { get; set; }
    [MaxLength(200)]
    public string? GoodsOrServicesDescription { get; set; }
    public bool IntangibleReligiousBenefit { get; set; }
    public bool DeductionLimitedToStatutoryAmount { get; set; }

    // Form 1098-F
    public decimal? ViolationAmount { get; set; }
    /// <summary>
    /// ViolationAmount, RestitutionAmount and ComplianceAmount are not in TotalAmount's list;
    /// TotalFineAmount is.
    /// </summary>
    public decimal? RestitutionAmount { get; set; }
    public decimal? ComplianceAmount { get; set; }
    public DateOnly? OrderOrAgreementDate { get; set; }
    [MaxLength(80)]
    public string? CourtOrEntityName { get; set; }
    [MaxLength(40)]
    public string? CaseNumber { get; set; }
    [MaxLength(200)]
    public string? CaseName { get; set; }
    [MaxLength(2)]
    public string? FineCode { get; set; }

    // Form 1097-BTC
    public bool IsBondIssuer { get; set; }
    public bool ReceivedBondCreditDistribution { get; set; }
    [MaxLength(6)]
    public string? BondIdentifierCode { get; set; }
    [MaxLength(39)]
    public string? BondIdentifier { get; set; }
    [MaxLength(3)]
    public string? BondTypeCode { get; set; }
    [MaxLength(200)]
    public string? BondAdditionalInformation { get; set; }

    // Form 1098-Q
    [MaxLength(20)]
    public string? QlacPlanNumber { get; set; }
    [MaxLength(80)]
    public string? QlacPlanName { get; set; }
    /// <summary>
    /// Not summed; TotalQlacPremiums and QlacFairMarketValue are.
    /// </summary>
    public decimal? AnnuityStartAmount { get; set; }
    public DateOnly? AnnuityStartDate { get; set; }
    public bool AcceleratedStartDate { get; set; }
    /// <summary>
    /// The twelve month fields hold whole numbers, unlike the decimal monthly amounts of Form
    /// 1099-K.
    /// </summary>
    public int? JanuaryDay { get; set; }
    public int? FebruaryDay { get; set; }
    public int? MarchDay { get; set; }
    public int? AprilDay { get; set; }
    public int? MayDay { get; set; }
    public int? JuneDay { get; set; }
    public int? JulyDay { get; set; }
    public int? AugustDay { get; set; }
    public int? SeptemberDay { get; set; }
    public int? OctoberDay { get; set; }
    public int? NovemberDay { get; set; }
    public int? DecemberDay { get; set; }
    /// <summary>
    /// Nine characters, the same width as Issuer.Tin.
    /// </summary>
    [MaxLength(9)]
    public string? QlacPlanSponsorEin { get; set; }
}
