/*
 * Each method appends one form kind's box fields, as child elements, to a detail XElement it
 * receives from its caller, reading every value from a single FormRecord. The order of the Add
 * calls fixes the order of the children, so moving a line reorders the emitted XML. Indicator
 * fields are always appended, while optional dates, counts, codes and text are appended only when
 * a value exists. Amounts go through AddAmount, AddSignedAmount, FormatAmount or AddCount, and the
 * zeros flag is passed on unchanged to AddAmount and AddSignedAmount. The methods keep no state of
 * their own; AddSaBoxes and AddSaContributionBoxes share AddAccountTypeIndicators so that they
 * emit the same trailing indicator trio.
 */
using System.Globalization;
using System.Xml.Linq;
using Alrano.Core.Domain;
using Alrano.Core.Validation;

namespace Alrano.Core.Iris;

public partial class IrisXmlBuilder
{
    /// <summary>
    /// Appends the brokerage-style sale fields in a fixed order: identifiers and descriptions, then
    /// dates, then amounts, then the gain and loss indicators and the contract profit and loss
    /// amounts, ending with the barter amount. Every indicator element is written whatever its
    /// value, so the output always contains these Ind children even for a record that has only
    /// amounts.
    /// </summary>
    private static void AddBBoxes(XElement detail, FormRecord record, bool zeros)
    {
        // The null-conditional ToUpperInvariant keeps a null result from Clean as null instead of
        // throwing, and AddIfPresent then receives that null. Upper-casing uses the invariant
        // culture, so the output does not change with the machine's locale.
        AddIfPresent(detail, "CUSIPNum", Clean(record.CusipNumber, 9)?.ToUpperInvariant());
        // Unlike the optional fields, this indicator has no presence check and is appended for
        // every record, with IrisElements.Boolean turning the flag into element content.
        detail.Add(new XElement(IrisElements.N("FATCAFilingRequirementInd"), IrisElements.Boolean(record.FatcaFilingRequirement)));
        AddIfPresent(detail, "Form8949ApplicableCheckboxCd", Clean(record.Form8949Code, 1)?.ToUpperInvariant());
        AddIfPresent(detail, "PropertyDesc", Clean(record.PropertyDescription, 100));
        // The property pattern appends the date only when the nullable holds a value, and writes
        // it with the "yyyy-MM-dd" format, so 5 March 2024 becomes "2024-03-05".
        if (record.AcquiredDate is { } acquired) detail.Add(new XElement(IrisElements.N("AcquiredDt"), acquired.ToString("yyyy-MM-dd")));
        if (record.SoldOrDisposedDate is { } sold) detail.Add(new XElement(IrisElements.N("SoldOrDisposedDt"), sold.ToString("yyyy-MM-dd")));
        // Proceeds go through AddSignedAmount, while cost basis, market discount and wash sale go
        // through AddAmount. A field's output therefore depends on which helper it is routed to,
        // and moving a field from one helper to the other changes how it is written.
        AddSignedAmount(detail, "ProceedsAmt", record.Proceeds, zeros);
        AddAmount(detail, "CostOrOtherBasisAmt", record.CostOrOtherBasis, zeros);
        AddAmount(detail, "AccruedMarketDiscountAmt", record.AccruedMarketDiscount, zeros);
        AddAmount(detail, "NondeductibleWashSaleLossAmt", record.WashSaleLossDisallowed, zeros);
        // The five gain and loss indicators are each written unconditionally. Nothing here checks
        // that only one of the short-term, long-term and ordinary flags is set, so any combination
        // the record holds is emitted as is.
        detail.Add(new XElement(IrisElements.N("ShortTermGainLossInd"), IrisElements.Boolean(record.ShortTermGainLoss)));
        detail.Add(new XElement(IrisElements.N("LongTermGainLossInd"), IrisElements.Boolean(record.LongTermGainLoss)));
        detail.Add(new XElement(IrisElements.N("OrdinaryInd"), IrisElements.Boolean(record.OrdinaryGainLoss)));
        detail.Add(new XElement(IrisElements.N("CollectiblesInd"), IrisElements.Boolean(record.Collectibles)));
        detail.Add(new XElement(IrisElements.N("QOFInd"), IrisElements.Boolean(record.QualifiedOpportunityFund)));
        AddAmount(detail, "FederalIncomeTaxWithheldAmt", record.FederalIncomeTaxWithheld, zeros);
        detail.Add(new XElement(IrisElements.N("NoncoveredSecurityInd"), IrisElements.Boolean(record.NoncoveredSecurity)));
        detail.Add(new XElement(IrisElements.N("GrossProceedsInd"), IrisElements.Boolean(record.ProceedsAreGross)));
        detail.Add(new XElement(IrisElements.N("NetProceedsInd"), IrisElements.Boolean(record.ProceedsAreNet)));
        detail.Add(new XElement(IrisElements.N("LossNotAllowedInd"), IrisElements.Boolean(record.LossNotAllowed)));
        // All four contract profit and loss fields use AddSignedAmount, the same helper used for
        // proceeds above.
        AddSignedAmount(detail, "TYClosedContractProfitLossAmt", record.ClosedContractProfitLoss, zeros);
        AddSignedAmount(detail, "PriorYrOpenCntrctProfitLossAmt", record.PriorYearOpenContractProfitLoss, zeros);
        AddSignedAmount(detail, "CYOpenCntrctProfitLossAmt", record.CurrentYearOpenContractProfitLoss, zeros);
        AddSignedAmount(detail, "CntrctAggregateProfitLossAmt", record.AggregateContractProfitLoss, zeros);
        detail.Add(new XElement(IrisElements.N("BasisReportedInd"), IrisElements.Boolean(record.BasisReportedToIrs)));
        AddAmount(detail, "BarterAmt", record.BarterAmount, zeros);
    }

    /// <summary>
    /// Writes the abandonment or acquisition date when present, then two amounts, the personal
    /// liability flag and an optional property description.
    /// </summary>
    private static void AddABoxes(XElement detail, FormRecord record, bool zeros)
    {
        // When the record has no date, no element is written and the first child of this group is
        // the principal balance amount.
        if (record.AbandonmentOrAcquisitionDate is { } date) detail.Add(new XElement(IrisElements.N("AbandonmentOrAcquisitionDt"), date.ToString("yyyy-MM-dd")));
        AddAmount(detail, "PrincipalBalanceDueAmt", record.PrincipalBalanceDue, zeros);
        AddAmount(detail, "FairMarketValueAmt", record.FairMarketValue, zeros);
        detail.Add(new XElement(IrisElements.N("PersonallyLiableInd"), IrisElements.Boolean(record.PersonallyLiableForDebt)));
        // PropertyDesc comes last here but early in AddBBoxes, because each method fixes its own
        // child order independently of the others.
        AddIfPresent(detail, "PropertyDesc", Clean(record.PropertyDescription, 100));
    }

    /// <summary>
    /// Writes the debt discharge fields. It reads PersonallyLiableForDebt, the same record property
    /// that AddABoxes uses, but emits it under a different element name.
    /// </summary>
    private static void AddCBoxes(XElement detail, FormRecord record, bool zeros)
    {
        if (record.IdentifiableEventDate is { } date) detail.Add(new XElement(IrisElements.N("IdentifiableEventDt"), date.ToString("yyyy-MM-dd")));
        AddAmount(detail, "DebtDischargeAmt", record.DebtDischarged, zeros);
        AddAmount(detail, "InterestAmt", record.InterestIncludedInDebt, zeros);
        AddIfPresent(detail, "DebtDesc", Clean(record.DebtDescription, 100));
        // Always written, so a false flag still produces an element.
        detail.Add(new XElement(IrisElements.N("DebtorLiableDebtRepaymentInd"), IrisElements.Boolean(record.PersonallyLiableForDebt)));
        // Clean is given 1 as its length argument, and the result is upper-cased invariantly only
        // when Clean returns something.
        AddIfPresent(detail, "IdentifiableEventCd", Clean(record.IdentifiableEventCode, 1)?.ToUpperInvariant());
        AddAmount(detail, "FairMarketValueAmt", record.FairMarketValue, zeros);
    }

    /// <summary>
    /// Writes government payment amounts in a fixed order, with the refund tax year and the trade
    /// or business indicator placed among them.
    /// </summary>
    private static void AddGBoxes(XElement detail, FormRecord record, bool zeros)
    {
        AddAmount(detail, "UnemploymentCompAmt", record.UnemploymentCompensation, zeros);
        AddAmount(detail, "StateLclRefundCreditOffsetAmt", record.StateLocalRefund, zeros);
        // The year is passed to the XElement constructor as the raw value, with no format string,
        // so the standard XML conversion for that type decides its text.
        if (record.RefundForTaxYear is { } year) detail.Add(new XElement(IrisElements.N("RefundCreditOffsetTaxYr"), year));
        AddAmount(detail, "FederalIncomeTaxWithheldAmt", record.FederalIncomeTaxWithheld, zeros);
        AddAmount(detail, "RTAAPaymentsAmt", record.RtaaPayments, zeros);
        AddAmount(detail, "TaxableGrantsAmt", record.TaxableGrants, zeros);
        AddAmount(detail, "AgriculturePaymentsAmt", record.AgriculturePayments, zeros);
        detail.Add(new XElement(IrisElements.N("TradeOrBusinessIncomeInd"), IrisElements.Boolean(record.TradeOrBusinessIncome)));
        AddAmount(detail, "MarketGainAmt", record.MarketGain, zeros);
        AddAmount(detail, "FamilyLeaveBenefitsAmt", record.FamilyLeaveBenefits, zeros);
    }

    /// <summary>
    /// Every field except the CUSIP or obligation description is an amount routed through AddAmount
    /// with the caller's zeros flag.
    /// </summary>
    private static void AddOidBoxes(XElement detail, FormRecord record, bool zeros)
    {
        AddAmount(detail, "OriginalIssueDiscountAmt", record.OriginalIssueDiscount, zeros);
        AddAmount(detail, "OtherPeriodicInterestAmt", record.OtherPeriodicInterest, zeros);
        AddAmount(detail, "EarlyWithdrawalPenaltyAmt", record.EarlyWithdrawalPenalty, zeros);
        AddAmount(detail, "FederalIncomeTaxWithheldAmt", record.FederalIncomeTaxWithheld, zeros);
        AddAmount(detail, "MarketDiscountAmt", record.MarketDiscount, zeros);
        AddAmount(detail, "AcquisitionPremiumAmt", record.AcquisitionPremium, zeros);
        // This single element carries either a CUSIP or a description, and it is not upper-cased,
        // unlike the CUSIPNum fields written by AddBBoxes and AddDigitalAssetBoxes.
        AddIfPresent(detail, "CUSIPNumberOrObligationDesc", Clean(record.CusipOrObligationDescription, 100));
        AddAmount(detail, "TreasuryObligationOIDAmt", record.TreasuryObligationOid, zeros);
        AddAmount(detail, "InvestmentExpenseAmt", record.InvestmentExpenses, zeros);
        AddAmount(detail, "BondPremiumAmt", record.BondPremium, zeros);
        AddAmount(detail, "TaxExemptOIDAmt", record.TaxExemptOid, zeros);
    }

    /// <summary>
    /// Writes the payment card and third-party network fields: four role and transaction
    /// indicators, the settlement entity's name and phone, totals, codes, a transaction count,
    /// withholding, and then twelve monthly amounts.
    /// </summary>
    private static void AddKBoxes(XElement detail, FormRecord record, bool zeros)
    {
        detail.Add(new XElement(IrisElements.N("PSEInd"), IrisElements.Boolean(record.IsPaymentSettlementEntity)));
        detail.Add(new XElement(IrisElements.N("EPFOrOtherThirdPartyInd"), IrisElements.Boolean(record.IsElectronicPaymentFacilitator)));
        detail.Add(new XElement(IrisElements.N("PaymentCardInd"), IrisElements.Boolean(record.IsPaymentCardTransaction)));
        detail.Add(new XElement(IrisElements.N("ThirdPartyNetworkInd"), IrisElements.Boolean(record.IsThirdPartyNetworkTransaction)));
        AddIfPresent(detail, "PSENm", Clean(record.PaymentSettlementEntityName, 80));
        // The phone number goes through DigitsOnly instead of Clean, and AddIfPresent receives
        // whatever that returns.
        AddIfPresent(detail, "PSEPhoneNum", DigitsOnly(record.PaymentSettlementEntityPhone));
        // Unlike every other value in this method, this flag is read from the record's nested
        // Recipient object.
        detail.Add(new XElement(IrisElements.N("SecondTINNoticeInd"), IrisElements.Boolean(record.Recipient.SecondTinNotice)));
        AddAmount(detail, "GrossAmt", record.GrossPaymentCardAmount, zeros);
        AddAmount(detail, "CardNotPresentTransAmt", record.CardNotPresentAmount, zeros);
        AddAmount(detail, "CashTipsAmt", record.CashTips, zeros);
        // Clean is given a length argument of 7 for the tipped occupation codes, and the value is
        // not upper-cased.
        AddIfPresent(detail, "TreasuryTippedOccupationCd", Clean(record.TtocCodes, 7));
        AddIfPresent(detail, "MerchantCategoryCd", Clean(record.MerchantCategoryCode, 4));
        // The count is written only when the nullable holds a value, and it is passed to the
        // XElement constructor unformatted.
        if (record.PaymentTransactionCount is { } count) detail.Add(new XElement(IrisElements.N("PaymentTransactionCnt"), count));
        AddAmount(detail, "FederalIncomeTaxWithheldAmt", record.FederalIncomeTaxWithheld, zeros);
        // The monthly amounts run January through December, one AddAmount call per month, all with
        // the same zeros flag.
        AddAmount(detail, "JanuaryAmt", record.JanuaryAmount, zeros);
        AddAmount(detail, "FebruaryAmt", record.FebruaryAmount, zeros);
        AddAmount(detail, "MarchAmt", record.MarchAmount, zeros);
        AddAmount(detail, "AprilAmt", record.AprilAmount, zeros);
        AddAmount(detail, "MayAmt", record.MayAmount, zeros);
        AddAmount(detail, "JuneAmt", record.JuneAmount, zeros);
        AddAmount(detail, "JulyAmt", record.JulyAmount, zeros);
        AddAmount(detail, "AugustAmt", record.AugustAmount, zeros);
        AddAmount(detail, "SeptemberAmt", record.SeptemberAmount, zeros);
        AddAmount(detail, "OctoberAmt", record.OctoberAmount, zeros);
        AddAmount(detail, "NovemberAmt", record.NovemberAmount, zeros);
        AddAmount(detail, "DecemberAmt", record.DecemberAmount, zeros);
    }

    /// <summary>
    /// Writes the mortgage interest fields. The property description is tied to the address
    /// indicator, and the origination and acquisition dates are each written only when present.
    /// </summary>
    private static void AddMortgageBoxes(XElement detail, FormRecord record, bool zeros)
    {
        AddAmount(detail, "MortgageInterestReceivedAmt", record.MortgageInterestReceived, zeros);
        AddAmount(detail, "OutstandingMortgPrincipalAmt", record.OutstandingMortgagePrincipal, zeros);
        if (record.MortgageOriginationDate is { } origination) detail.Add(new XElement(IrisElements.N("MortgageOriginationDt"), origination.ToString("yyyy-MM-dd")));
        AddAmount(detail, "OverpaidInterestRefundAmt", record.OverpaidInterestRefund, zeros);
        AddAmount(detail, "MortgageInsurancePremiumsAmt", record.MortgageInsurancePremiums, zeros);
        AddAmount(detail, "PrinResPurchasePointsPaidAmt", record.PointsPaidOnPurchase, zeros);
        // The indicator is always written and must come before the description, because the next
        // line only adds PropertyDesc when this flag is false.
        detail.Add(new XElement(IrisElements.N("PropAddrSameBorrowerAddrInd"), IrisElements.Boolean(record.PropertyAddressIsBorrowerAddress)));
        // When the property address is the borrower's address, no PropertyDesc is written, even if
        // PropertyAddress holds text. Note that the address is written under the PropertyDesc
        // element name.
        if (!record.PropertyAddressIsBorrowerAddress) AddIfPresent(detail, "PropertyDesc", Clean(record.PropertyAddress, 200));
        // Written only when present, and unformatted like the other counts in this file.
        if (record.PropertiesSecuringMortgageCount is { } count) detail.Add(new XElement(IrisElements.N("PropertiesSecuringMortgageCnt"), count));
        AddIfPresent(detail, "OtherTxt", Clean(record.OtherText, 200));
        // The acquisition date is written last, after OtherTxt, in the same yyyy-MM-dd form as
        // every other date in this file.
        if (record.MortgageAcquisitionDate is { } acquired) detail.Add(new XElement(IrisElements.N("MortgageAcquisitionDt"), acquired.ToString("yyyy-MM-dd")));
    }

    /// <summary>
    /// Writes the tuition fields: the solicitation indicator, four amounts, three student status
    /// indicators and an insurance reimbursement amount.
    /// </summary>
    private static void AddTuitionBoxes(XElement detail, FormRecord record, bool zeros)
    {
        // Always written. Being the first child, it appears in the output even when every tuition
        // amount is missing.
        detail.Add(new XElement(IrisElements.N("StudentTINSolicitationInd"), IrisElements.Boolean(record.StudentTinSolicited)));
        AddAmount(detail, "PaymentsReceivedQlfyExpnssAmt", record.QualifiedTuitionPayments, zeros);
        AddAmount(detail, "PriorYearAdjustmentsAmt", record.PriorYearTuitionAdjustments, zeros);
        AddAmount(detail, "GrantsOrScholarshipsAmt", record.GrantsOrScholarships, zeros);
        AddAmount(detail, "PYAdjGrantsOrScholarshipsAmt", record.PriorYearScholarshipAdjustments, zeros);
        detail.Add(new XElement(IrisElements.N("PymtRcvdIncldAmtSpcfdPeriodInd"), IrisElements.Boolean(record.IncludesNextPeriodAmounts)));
        detail.Add(new XElement(IrisElements.N("HalfTimeStudentInd"), IrisElements.Boolean(record.HalfTimeStudent)));
        detail.Add(new XElement(IrisElements.N("GraduateStudentInd"), IrisElements.Boolean(record.GraduateStudent)));
        AddAmount(detail, "InsReimbursementOrRefundAmt", record.InsuranceReimbursement, zeros);
    }

    /// <summary>
    /// Takes no zeros flag and does not use AddAmount, so both of its elements are written for
    /// every record.
    /// </summary>
    private static void AddStudentLoanBoxes(XElement detail, FormRecord record)
    {
        // A null StudentLoanInterest is replaced with 0m before FormatAmount runs, so a record
        // without interest still produces this element holding the formatted value of zero.
        detail.Add(new XElement(IrisElements.N("StudentLoanIntRcvdByLenderAmt"), FormatAmount(record.StudentLoanInterest ?? 0m)));
        detail.Add(new XElement(IrisElements.N("NotLoanOrigFeeOrCapInterestInd"), IrisElements.Boolean(record.ExcludesLoanOriginationFees)));
    }

    /// <summary>
    /// Writes the distribution fields, a distribution code that is never left out, and then the
    /// shared account-type indicators.
    /// </summary>
    private static void AddSaBoxes(XElement detail, FormRecord record, bool zeros)
    {
        AddAmount(detail, "GrossDistributionAmt", record.GrossDistribution, zeros);
        AddAmount(detail, "ExcessContributionsEarningsAmt", record.ExcessContributionsEarnings, zeros);
        // When Clean returns null, the code falls back to the literal "1", so this element is
        // written for every record.
        detail.Add(new XElement(IrisElements.N("Form1099SADistributionCd"), Clean(record.SaDistributionCode, 1) ?? "1"));
        AddAmount(detail, "FMVOnDateOfDeathAmt", record.FairMarketValueOnDeath, zeros);
        // The three account-type indicators are appended last, after the death-date market value
        // amount.
        AddAccountTypeIndicators(detail, record);
    }

    /// <summary>
    /// Writes five contribution and value amounts, followed by the same account-type indicator trio
    /// that AddSaBoxes uses.
    /// </summary>
    private static void AddSaContributionBoxes(XElement detail, FormRecord record, bool zeros)
    {
        AddAmount(detail, "ArcherMSAContributionAmt", record.ArcherMsaContributions, zeros);
        AddAmount(detail, "TotalContributionsAmt", record.TotalContributions, zeros);
        AddAmount(detail, "PriorYearContributionAmt", record.PriorYearContributions, zeros);
        AddAmount(detail, "RolloverContributionAmt", record.RolloverContributions, zeros);
        AddAmount(detail, "EOYFairMarketValueAmt", record.EndOfYearFairMarketValue, zeros);
        // Shared with AddSaBoxes, so any change to AddAccountTypeIndicators alters the output of
        // both methods.
        AddAccountTypeIndicators(detail, record);
    }

    /// <summary>
    /// Appends three indicators, always and always in this order. It takes no zeros flag because it
    /// writes no amounts.
    /// </summary>
    private static void AddAccountTypeIndicators(XElement detail, FormRecord record)
    {
        detail.Add(new XElement(IrisElements.N("HSAInd"), IrisElements.Boolean(record.IsHsa)));
        detail.Add(new XElement(IrisElements.N("ArcherMSAInd"), IrisElements.Boolean(record.IsArcherMsa)));
        detail.Add(new XElement(IrisElements.N("MAMSAInd"), IrisElements.Boolean(record.IsMedicareAdvantageMsa)));
    }

    /// <summary>
    /// Writes the distribution fields: the gross amount, signed earnings, the basis, six program
    /// and transfer indicators, and an optional distribution code.
    /// </summary>
    private static void AddQBoxes(XElement detail, FormRecord record, bool zeros)
    {
        AddAmount(detail, "GrossDistributionAmt", record.GrossDistribution, zeros);
        // Earnings go through AddSignedAmount while the gross distribution and basis around them
        // go through AddAmount.
        AddSignedAmount(detail, "EarningsAmt", record.QEarnings, zeros);
        AddAmount(detail, "BasisAmt", record.QBasis, zeros);
        detail.Add(new XElement(IrisElements.N("TrusteeToTrusteeTransferInd"), IrisElements.Boolean(record.TrusteeToTrusteeTransfer)));
        detail.Add(new XElement(IrisElements.N("QTPToRothIRATransferInd"), IrisElements.Boolean(record.QtpToRothIraTransfer)));
        detail.Add(new XElement(IrisElements.N("DistriFromPrivateQTPInd"), IrisElements.Boolean(record.IsPrivateQtp)));
        detail.Add(new XElement(IrisElements.N("DistriFromStateQTPInd"), IrisElements.Boolean(record.IsStateQtp)));
        detail.Add(new XElement(IrisElements.N("DistriFromCoverdellESAInd"), IrisElements.Boolean(record.IsCoverdellEsa)));
        detail.Add(new XElement(IrisElements.N("NotDesignatedBeneficiaryInd"), IrisElements.Boolean(record.NotDesignatedBeneficiary)));
        // Clean is given a length argument of 2 for this code, and the code is not upper-cased.
        AddIfPresent(detail, "Form1099QDistributionCd", Clean(record.QDistributionCode, 2));
    }

    /// <summary>
    /// Writes the contribution amounts, the plan-type and required-distribution indicators, an
    /// optional postponed or late contribution group, repayment fields and specified-asset fields,
    /// in that order.
    /// </summary>
    private static void AddIraBoxes(XElement detail, FormRecord record, bool zeros)
    {
        AddAmount(detail, "IRAContributionsAmt", record.IraContributions, zeros);
        AddAmount(detail, "RolloverContributionAmt", record.RolloverContributions, zeros);
        AddAmount(detail, "ConversionToRothIRATaxbleAmt", record.RothConversionAmount, zeros);
        AddAmount(detail, "RecharacterizedContributionAmt", record.RecharacterizedContributions, zeros);
        AddAmount(detail, "EOYFMVAmt", record.EndOfYearFairMarketValue, zeros);
        AddAmount(detail, "LifeInsIncludedInIRAContriAmt", record.LifeInsuranceCostInIra, zeros);
        detail.Add(new XElement(IrisElements.N("IRAInd"), IrisElements.Boolean(record.IsTraditionalIra)));
        detail.Add(new XElement(IrisElements.N("SEPInd"), IrisElements.Boolean(record.IsSep)));
        detail.Add(new XElement(IrisElements.N("SIMPLEInd"), IrisElements.Boolean(record.IsSimple)));
        detail.Add(new XElement(IrisElements.N("RothIRAInd"), IrisElements.Boolean(record.IsRothIra)));
        AddAmount(detail, "SEPContributionsAmt", record.SepContributions, zeros);
        AddAmount(detail, "SIMPLEContributionsAmt", record.SimpleContributions, zeros);
        AddAmount(detail, "RothIRAContributionsAmt", record.RothIraContributions, zeros);
        detail.Add(new XElement(IrisElements.N("RMDInd"), IrisElements.Boolean(record.RequiredMinimumDistributionDue)));
        // The required distribution date is optional, but its indicator on the line above is
        // always written.
        if (record.RequiredMinimumDistributionDate is { } rmd) detail.Add(new XElement(IrisElements.N("RMDDt"), rmd.ToString("yyyy-MM-dd")));
        AddAmount(detail, "RMDAmt", record.RequiredMinimumDistributionAmount, zeros);
        // The relational pattern matches only a non-null value greater than zero. A null, zero or
        // negative postponed amount skips the whole group, including its year, code and reason.
        if (record.PostponedContributionAmount is > 0m)
        {
            // Value is read safely here because the pattern above has already ruled out null. The
            // amount is formatted directly, so AddAmount and the zeros flag play no part.
            var postponed = new XElement(IrisElements.N("PostponedOrLateContributionGrp"), new XElement(IrisElements.N("ContributionAmt"), FormatAmount(record.PostponedContributionAmount.Value)));
            // Inside the group the year follows the amount and is written only when present.
            if (record.PostponedContributionYear is { } year) postponed.Add(new XElement(IrisElements.N("ContributionYr"), year));
            // When Clean returns null, the code falls back to "FD", so every group written carries
            // a code element.
            postponed.Add(new XElement(IrisElements.N("PostponedOrLateContributionCd"), Clean(record.PostponedContributionCode, 6) ?? "FD"));
            AddIfPresent(postponed, "PostponedOrLateContriReasonTxt", Clean(record.PostponedContributionReason, 100));
            // The group is attached only after all its children are built, so it sits between the
            // RMD amount and the repayment amount.
            detail.Add(postponed);
        }
        AddAmount(detail, "DistributionRepaymentAmt", record.DistributionRepaymentAmount, zeros);
        AddIfPresent(detail, "DistributionRepaymentCd", Clean(record.DistributionRepaymentCode, 2));
        // Writes SpecifiedAssetFairMarketValue under the generic FairMarketValueAmt name, and its
        // type code follows it.
        AddAmount(detail, "FairMarketValueAmt", record.SpecifiedAssetFairMarketValue, zeros);
        AddIfPresent(detail, "FMVInvestmentTypeCd", Clean(record.SpecifiedAssetTypeCode, 10));
    }

    /// <summary>
    /// Writes seventeen amounts in a fixed sequence: dividends, distributions, withholding, Section
    /// 199A items and credit or deduction amounts. It ends with a single indicator.
    /// </summary>
    private static void AddPatrBoxes(XElement detail, FormRecord record, bool zeros)
    {
        AddAmount(detail, "PatronageDividendsAmt", record.PatronageDividends, zeros);
        AddAmount(detail, "NonpatronageDistributionsAmt", record.NonpatronageDistributions, zeros);
        AddAmount(detail, "PerUnitRetainAllocationsAmt", record.PerUnitRetainAllocations, zeros);
        AddAmount(detail, "FederalIncomeTaxWithheldAmt", record.FederalIncomeTaxWithheld, zeros);
        AddAmount(detail, "RedeemedNonqualifiedNoticesAmt", record.RedeemedNonqualifiedNotices, zeros);
        AddAmount(detail, "Section199AgDeductionAmt", record.Section199AgDeduction, zeros);
        AddAmount(detail, "Section199Ab7QualifiedPymtAmt", record.Section199Ab7QualifiedPayments, zeros);
        AddAmount(detail, "Section199AaQualifiedItemsAmt", record.Section199AaQualifiedItems, zeros);
        AddAmount(detail, "Section199AaSSTBItemsAmt", record.Section199AaSstbItems, zeros);
        AddAmount(detail, "InvestmentCreditAmt", record.InvestmentCredit, zeros);
        AddAmount(detail, "WorkOpportunityCreditAmt", record.WorkOpportunityCredit, zeros);
        AddAmount(detail, "Form8844CreditAmt", record.Form8844Credit, zeros);
        AddAmount(detail, "Form8896CreditAmt", record.Form8896Credit, zeros);
        AddAmount(detail, "Form8941CreditAmt", record.Form8941Credit, zeros);
        AddAmount(detail, "Form8932CreditAmt", record.Form8932Credit, zeros);
        AddAmount(detail, "EPASulfurRegDeductionAmt", record.EpaSulfurDeduction, zeros);
        AddAmount(detail, "Form8864CreditAmt", record.Form8864Credit, zeros);
        // The only indicator in this method, and it is always written.
        detail.Add(new XElement(IrisElements.N("SpecifiedCooperativeInd"), IrisElements.Boolean(record.IsSpecifiedCooperative)));
    }

    /// <summary>
    /// Writes the winnings fields. The date and wager type code are always present, while the other
    /// text fields depend on the record.
    /// </summary>
    private static void AddW2GBoxes(XElement detail, FormRecord record, bool zeros)
    {
        AddAmount(detail, "GamblingReportableWinningAmt", record.GamblingWinnings, zeros);
        // GetValueOrDefault turns a null date into the type's default, so a missing date is still
        // written, as "0001-01-01".
        detail.Add(new XElement(IrisElements.N("GamblingWinningDt"), record.GamblingWinningDate.GetValueOrDefault().ToString("yyyy-MM-dd")));
        // When IsValidWagerType accepts the code, the trimmed record value is written. Otherwise
        // the literal "9" is written. The null-forgiving operator relies on the validity check
        // having rejected null.
        detail.Add(new XElement(IrisElements.N("GamblingWinWagerTypeCd"), ReferenceData.IsValidWagerType(record.WagerTypeCode) ? record.WagerTypeCode!.Trim() : "9"));
        AddAmount(detail, "FederalIncomeTaxWithheldAmt", record.FederalIncomeTaxWithheld, zeros);
        AddIfPresent(detail, "GamblingWinningTransactionDesc", Clean(record.GamblingTransactionDescription, 50));
        AddIfPresent(detail, "GamblingWinningEventDesc", Clean(record.GamblingEventDescription, 50));
        AddAmount(detail, "GamblingWinFromIdntclWagersAmt", record.IdenticalWagerWinnings, zeros);
        AddIfPresent(detail, "GamblingWinCashierId", Clean(record.CashierId, 30));
        AddIfPresent(detail, "GamblingWinWindowNum", Clean(record.WindowNumber, 30));
        AddIfPresent(detail, "RecipientFirstAdditionalIdNum", Clean(record.FirstAdditionalIdNumber, 30));
        AddIfPresent(detail, "RecipientSecondAdditionalIdNum", Clean(record.SecondAdditionalIdNumber, 30));
    }

    /// <summary>
    /// Writes the vehicle loan fields. The interest, VIN, both dates, principal and the two
    /// indicators are always written, and the remaining fields are optional.
    /// </summary>
    private static void AddVehicleLoanBoxes(XElement detail, FormRecord record, bool zeros)
    {
        // As in AddStudentLoanBoxes, null interest becomes 0m before formatting, so the element is
        // never left out.
        detail.Add(new XElement(IrisElements.N("VehLoanInterestRcvdByLenderAmt"), FormatAmount(record.VehicleLoanInterest ?? 0m)));
        if (record.VehicleModelYear is { } year) detail.Add(new XElement(IrisElements.N("VehicleModelYr"), year));
        AddIfPresent(detail, "VehicleMakeNameTxt", Clean(record.VehicleMake, 50));
        AddIfPresent(detail, "VehicleModelNameTxt", Clean(record.VehicleModel, 50));
        // A null from Clean becomes an empty string, so the VIN element is always written,
        // possibly empty.
        detail.Add(new XElement(IrisElements.N("VIN"), Clean(record.VehicleIdentificationNumber, 17)?.ToUpperInvariant() ?? string.Empty));
        // A missing loan date is written as "0001-01-01" through GetValueOrDefault.
        detail.Add(new XElement(IrisElements.N("LoanDt"), record.VehicleLoanDate.GetValueOrDefault().ToString("yyyy-MM-dd")));
        // The acquisition date falls back to the loan date. If only a loan date of 2024-06-01 is
        // set, both elements read "2024-06-01". If neither is set, both read "0001-01-01".
        detail.Add(new XElement(IrisElements.N("AcquisitionDt"), (record.VehicleLoanAcquisitionDate ?? record.VehicleLoanDate.GetValueOrDefault()).ToString("yyyy-MM-dd")));
        // Null principal is formatted as zero, so the element is always written.
        detail.Add(new XElement(IrisElements.N("OutstandingPrincipalAmt"), FormatAmount(record.VehicleLoanPrincipal ?? 0m)));
        AddAmount(detail, "OverpaidInterestRefundAmt", record.OverpaidInterestRefund, zeros);
        detail.Add(new XElement(IrisElements.N("OriginalUsePurchaserInd"), IrisElements.Boolean(record.OriginalUsePurchaser)));
        detail.Add(new XElement(IrisElements.N("FinalAssemblyUSAInd"), IrisElements.Boolean(record.FinalAssemblyInUsa)));
    }

    /// <summary>
    /// Writes just two amounts: contributions and rollovers.
    /// </summary>
    private static void AddCoverdellBoxes(XElement detail, FormRecord record, bool zeros)
    {
        AddAmount(detail, "CoverdellESAContributionAmt", record.CoverdellContributions, zeros);
        AddAmount(detail, "RolloverContributionAmt", record.RolloverContributions, zeros);
    }

    /// <summary>
    /// Writes the sale date when present, the aggregate amount, a share count and an optional stock
    /// class.
    /// </summary>
    private static void AddCapBoxes(XElement detail, FormRecord record, bool zeros)
    {
        if (record.SaleOrExchangeDate is { } soldOrExchanged) detail.Add(new XElement(IrisElements.N("SaleOrExchangeDt"), soldOrExchanged.ToString("yyyy-MM-dd")));
        AddAmount(detail, "AggregateReceivedAmt", record.AggregateReceived, zeros);
        // The count goes through AddCount, which receives no zeros flag.
        AddCount(detail, "SharesExchangedCnt", record.SharesExchanged);
        AddIfPresent(detail, "StockClassDesc", Clean(record.StockClassDescription, 60));
    }

    /// <summary>
    /// Writes the premium amount, two insured indicators and, when a related party has a value, the
    /// insured's name group.
    /// </summary>
    private static void AddLpsBoxes(XElement detail, FormRecord record, bool zeros)
    {
        AddAmount(detail, "LongTermCarePremiumsAmt", record.LongTermCarePremiums, zeros);
        detail.Add(new XElement(IrisElements.N("SelfInd"), IrisElements.Boolean(record.InsuredIsSelf)));
        detail.Add(new XElement(IrisElements.N("SpouseInd"), IrisElements.Boolean(record.InsuredIsSpouse)));
        // The property pattern fails both when RelatedParty is null and when its HasValue is
        // false, and in either case no InsuredGrp is written. The group wraps whatever
        // BuildPersonName returns for the name.
        if (record.RelatedParty is { HasValue: true } insured) detail.Add(new XElement(IrisElements.N("InsuredGrp"), BuildPersonName(insured.Name)));
    }

    /// <summary>
    /// Writes an optional policy number and two amounts.
    /// </summary>
    private static void AddSbBoxes(XElement detail, FormRecord record, bool zeros)
    {
        AddIfPresent(detail, "PolicyNum", Clean(record.PolicyNumber, 30));
        AddAmount(detail, "InvestmentInContractAmt", record.InvestmentInContract, zeros);
        AddAmount(detail, "SurrenderAmt", record.SurrenderAmount, zeros);
    }

    /// <summary>
    /// Writes the policy number, the amount paid, the sale date and the issuer name, with each
    /// written only when there is something to write.
    /// </summary>
    private static void AddLsBoxes(XElement detail, FormRecord record, bool zeros)
    {
        AddIfPresent(detail, "PolicyNum", Clean(record.PolicyNumber, 30));
        AddAmount(detail, "PaidToRecipientAmt", record.PaidToRecipient, zeros);
        if (record.PolicySaleDate is { } sold) detail.Add(new XElement(IrisElements.N("SaleDt"), sold.ToString("yyyy-MM-dd")));
        // The issuer element and its nested BusinessNameLine1Txt are written only when
        // BusinessLine1 returns non-null for the issuer name.
        if (BusinessLine1(record.PolicyIssuerName) is { } issuerName)
            detail.Add(new XElement(IrisElements.N("InsurancePolicyIssuerName"), new XElement(IrisElements.N("BusinessNameLine1Txt"), issuerName)));
    }

    /// <summary>
    /// Writes the distribution fields. Apart from the account fields it reads, it matches AddQBoxes
    /// in structure: gross amount, signed earnings and basis, followed by indicators.
    /// </summary>
    private static void AddQaBoxes(XElement detail, FormRecord record, bool zeros)
    {
        AddAmount(detail, "GrossDistributionAmt", record.GrossDistribution, zeros);
        AddSignedAmount(detail, "EarningsAmt", record.AbleEarnings, zeros);
        AddAmount(detail, "BasisAmt", record.AbleBasis, zeros);
        detail.Add(new XElement(IrisElements.N("ProgramToProgramTransferInd"), IrisElements.Boolean(record.ProgramToProgramTransfer)));
        detail.Add(new XElement(IrisElements.N("FinalReturnInd"), IrisElements.Boolean(record.IsFinalReturn)));
        detail.Add(new XElement(IrisElements.N("NotDesignatedBeneficiaryInd"), IrisElements.Boolean(record.NotDesignatedBeneficiary)));
    }

    /// <summary>
    /// Writes contributions, rollovers, cumulative and year-end values, the opened-this-year
    /// indicator, two codes and a final rollover amount.
    /// </summary>
    private static void AddQaContributionBoxes(XElement detail, FormRecord record, bool zeros)
    {
        AddAmount(detail, "ContributionsAmt", record.AbleContributions, zeros);
        AddAmount(detail, "ABLEtoABLERolloverAmt", record.AbleToAbleRollover, zeros);
        AddAmount(detail, "CumulativeContributionAmt", record.CumulativeAbleContributions, zeros);
        AddAmount(detail, "EOYFairMarketValueAmt", record.EndOfYearFairMarketValue, zeros);
        detail.Add(new XElement(IrisElements.N("AccountOpenedDuringTaxYearInd"), IrisElements.Boolean(record.AccountOpenedThisYear)));
        // The eligibility and disability codes each go through Clean with 2 and are upper-cased
        // invariantly when present.
        AddIfPresent(detail, "ABLEBasisEligibilityCd", Clean(record.AbleEligibilityCode, 2)?.ToUpperInvariant());
        AddIfPresent(detail, "ABLEDisabilityCd", Clean(record.AbleDisabilityCode, 2)?.ToUpperInvariant());
        AddAmount(detail, "TrumpToABLERolloverAmt", record.TrumpToAbleRollover, zeros);
    }

    /// <summary>
    /// Writes six contribution, basis and value amounts, in the order they appear here.
    /// </summary>
    private static void AddTrumpAccountBoxes(XElement detail, FormRecord record, bool zeros)
    {
        AddAmount(detail, "PilotProgAndQlfyGenContriAmt", record.TrumpPilotAndGeneralContributions, zeros);
        AddAmount(detail, "QualifiedRolloverContriAmt", record.TrumpQualifiedRollover, zeros);
        AddAmount(detail, "Sect128EmplrContriAmt", record.Section128EmployerContributions, zeros);
        AddAmount(detail, "OtherContributionsAmt", record.TrumpOtherContributions, zeros);
        AddAmount(detail, "BasisOrInvestmentContractAmt", record.BasisInContract, zeros);
        AddAmount(detail, "EOYFMVAmt", record.EndOfYearFairMarketValue, zeros);
    }

    /// <summary>
    /// Writes grant and exercise dates, per-share prices, a share count and, when a related party
    /// has a value, a group naming that corporation.
    /// </summary>
    private static void AddIsoBoxes(XElement detail, FormRecord record, bool zeros)
    {
        if (record.OptionGrantedDate is { } granted) detail.Add(new XElement(IrisElements.N("StockOptionGrantedDt"), granted.ToString("yyyy-MM-dd")));
        if (record.OptionExercisedDate is { } exercised) detail.Add(new XElement(IrisElements.N("StockOptionExercisedDt"), exercised.ToString("yyyy-MM-dd")));
        AddAmount(detail, "ExercisePricePerShareAmt", record.ExercisePricePerShare, zeros);
        AddAmount(detail, "FMVPerShareOnExerciseDtAmt", record.FairMarketValueOnExercise, zeros);
        AddCount(detail, "SharesTransferredCnt", record.SharesTransferred);
        // A null RelatedParty or a false HasValue skips the whole OtherThanTransferorGrp.
        if (record.RelatedParty is { HasValue: true } corporation)
        {
            // BusinessName is always created inside the group, with BusinessLine1 applied to the
            // corporation's name.
            var other = new XElement(IrisElements.N("OtherThanTransferorGrp"),
                new XElement(IrisElements.N("BusinessName"), new XElement(IrisElements.N("BusinessNameLine1Txt"), BusinessLine1(corporation.Name))));
            // The TIN goes through TinValidator.Normalize before AddIfPresent.
            AddIfPresent(other, "TIN", TinValidator.Normalize(corporation.Tin));
            // The mailing address is added only when AddressLine1 has non-whitespace text.
            // BuildAddress receives null for two of its arguments and "US" as its last.
            if (!string.IsNullOrWhiteSpace(corporation.AddressLine1))
                other.Add(BuildAddress("MailingAddressGrp", corporation.AddressLine1, null, corporation.City, corporation.State, corporation.PostalCode, null, "US"));
            // The group is attached after the optional TIN and address have been added to it.
            detail.Add(other);
        }
    }

    /// <summary>
    /// Writes the grant and exercise dates, three per-share amounts, a share count, the title
    /// transfer date and the exercise price at grant. The field set and order differ from
    /// AddIsoBoxes.
    /// </summary>
    private static void AddEsppBoxes(XElement detail, FormRecord record, bool zeros)
    {
        if (record.OptionGrantedDate is { } granted) detail.Add(new XElement(IrisElements.N("StockOptionGrantedDt"), granted.ToString("yyyy-MM-dd")));
        if (record.OptionExercisedDate is { } exercised) detail.Add(new XElement(IrisElements.N("StockOptionExercisedDt"), exercised.ToString("yyyy-MM-dd")));
        AddAmount(detail, "FMVPerShareOnGrantDtAmt", record.FairMarketValueOnGrant, zeros);
        AddAmount(detail, "FMVPerShareOnExerciseDtAmt", record.FairMarketValueOnExercise, zeros);
        AddAmount(detail, "ExercisePricePerShareAmt", record.ExercisePricePerShare, zeros);
        AddCount(detail, "SharesTransferredCnt", record.SharesTransferred);
        // Written only when present, which places it between the share count and the grant-date
        // exercise price.
        if (record.LegalTitleTransferDate is { } title) detail.Add(new XElement(IrisElements.N("LegalTitleTransferDt"), title.ToString("yyyy-MM-dd")));
        AddAmount(detail, "ExercisePricePerShrGrantDtAmt", record.ExercisePriceAtGrantDate, zeros);
    }

    /// <summary>
    /// Writes the digital asset sale fields: identifiers, name and quantity, dates, amounts and a
    /// long run of indicators. These are followed by a transaction count, a first-sale amount and
    /// transferred-in quantity and date.
    /// </summary>
    private static void AddDigitalAssetBoxes(XElement detail, FormRecord record, bool zeros)
    {
        AddIfPresent(detail, "CUSIPNum", Clean(record.CusipNumber, 9)?.ToUpperInvariant());
        AddIfPresent(detail, "Form8949ApplicableCheckboxCd", Clean(record.Form8949Code, 1)?.ToUpperInvariant());
        AddIfPresent(detail, "DATypeCd", Clean(record.DigitalAssetKindCode, 2)?.ToUpperInvariant());
        AddIfPresent(detail, "DANm", Clean(record.DigitalAssetName, 35));
        // The custom format with invariant culture writes a dot decimal separator, up to 18
        // decimals and no trailing zeros, so 1.500 becomes "1.5" and 2 becomes "2". A null
        // quantity passes null to AddIfPresent.
        AddIfPresent(detail, "DAUnitQty", record.DigitalAssetUnitQuantity?.ToString("0.##################", CultureInfo.InvariantCulture));
        if (record.AcquiredDate is { } acquired) detail.Add(new XElement(IrisElements.N("AcquiredDt"), acquired.ToString("yyyy-MM-dd")));
        if (record.SoldOrDisposedDate is { } sold) detail.Add(new XElement(IrisElements.N("SoldOrDisposedDt"), sold.ToString("yyyy-MM-dd")));
        // As in AddBBoxes, proceeds use AddSignedAmount and the other amounts use AddAmount.
        AddSignedAmount(detail, "ProceedsAmt", record.Proceeds, zeros);
        AddAmount(detail, "CostOrOtherBasisAmt", record.CostOrOtherBasis, zeros);
        AddAmount(detail, "AccruedMarketDiscountAmt", record.AccruedMarketDiscount, zeros);
        AddAmount(detail, "NondeductibleWashSaleLossAmt", record.WashSaleLossDisallowed, zeros);
        detail.Add(new XElement(IrisElements.N("BasisReportedInd"), IrisElements.Boolean(record.BasisReportedToIrs)));
        detail.Add(new XElement(IrisElements.N("GrossProceedsInd"), IrisElements.Boolean(record.ProceedsAreGross)));
        detail.Add(new XElement(IrisElements.N("NetProceedsInd"), IrisElements.Boolean(record.ProceedsAreNet)));
        detail.Add(new XElement(IrisElements.N("QOFInd"), IrisElements.Boolean(record.QualifiedOpportunityFund)));
        AddAmount(detail, "FederalIncomeTaxWithheldAmt", record.FederalIncomeTaxWithheld, zeros);
        detail.Add(new XElement(IrisElements.N("LossNotAllowedInd"), IrisElements.Boolean(record.LossNotAllowed)));
        detail.Add(new XElement(IrisElements.N("ShortTermGainLossInd"), IrisElements.Boolean(record.ShortTermGainLoss)));
        detail.Add(new XElement(IrisElements.N("LongTermGainLossInd"), IrisElements.Boolean(record.LongTermGainLoss)));
        detail.Add(new XElement(IrisElements.N("OrdinaryInd"), IrisElements.Boolean(record.OrdinaryGainLoss)));
        // Each indicator from here to the transaction count is written unconditionally.
        detail.Add(new XElement(IrisElements.N("CashOnlyProceedsInd"), IrisElements.Boolean(record.CashOnlyProceeds)));
        detail.Add(new XElement(IrisElements.N("BrokerReliedCustAcquisInfoInd"), IrisElements.Boolean(record.BrokerReliedOnCustomerInfo)));
        detail.Add(new XElement(IrisElements.N("NoncoveredSecurityDAInd"), IrisElements.Boolean(record.NoncoveredDigitalAsset)));
        detail.Add(new XElement(IrisElements.N("QlfyStablecoinsProceedsInd"), IrisElements.Boolean(record.QualifyingStablecoinProceeds)));
        detail.Add(new XElement(IrisElements.N("SpecifiedNFTProceedsInd"), IrisElements.Boolean(record.SpecifiedNftProceeds)));
        // The transaction count is written only when present, unformatted.
        if (record.DigitalAssetTransactionCount is { } count) detail.Add(new XElement(IrisElements.N("TransactionCnt"), count));
        AddAmount(detail, "NFTAttributableFirstSalesAmt", record.NftFirstSaleAmount, zeros);
        // The transferred-in quantity uses the same format as DAUnitQty, so both are written the
        // same way.
        AddIfPresent(detail, "DATransferredInUnitQty", record.DigitalAssetTransferredInUnits?.ToString("0.##################", CultureInfo.InvariantCulture));
        if (record.DigitalAssetTransferredInDate is { } transferredIn) detail.Add(new XElement(IrisElements.N("DATransferredInUnitDt"), transferredIn.ToString("yyyy-MM-dd")));
    }

    /// <summary>
    /// Writes the benefit amounts and indicators, an optional insured group and the certification
    /// date when present.
    /// </summary>
    private static void AddLtcBoxes(XElement detail, FormRecord record, bool zeros)
    {
        AddAmount(detail, "GrossLTCBenefitPaidAmt", record.GrossLongTermCareBenefits, zeros);
        AddAmount(detail, "AcceleratedDeathBenefitPaidAmt", record.AcceleratedDeathBenefits, zeros);
        detail.Add(new XElement(IrisElements.N("PerDiemInd"), IrisElements.Boolean(record.PerDiemBenefits)));
        detail.Add(new XElement(IrisElements.N("ReimbursedAmountInd"), IrisElements.Boolean(record.ReimbursedBenefits)));
        // Same insured group construction as AddLpsBoxes, placed here between the two benefit
        // indicators and the contract indicator.
        if (record.RelatedParty is { HasValue: true } insured) detail.Add(new XElement(IrisElements.N("InsuredGrp"), BuildPersonName(insured.Name)));
        detail.Add(new XElement(IrisElements.N("QualifiedContractInd"), IrisElements.Boolean(record.QualifiedLtcContract)));
        detail.Add(new XElement(IrisElements.N("LTCInsuredChronicallyIllInd"), IrisElements.Boolean(record.InsuredChronicallyIll)));
        detail.Add(new XElement(IrisElements.N("LTCInsuredTerminallyIllInd"), IrisElements.Boolean(record.InsuredTerminallyIll)));
        if (record.IllnessCertifiedDate is { } certified) detail.Add(new XElement(IrisElements.N("CertifiedDt"), certified.ToString("yyyy-MM-dd")));
    }

    /// <summary>
    /// Writes the donated vehicle fields: contribution date, mileage, year, make, model and
    /// identifier, followed by the sale, certification and goods and services fields.
    /// </summary>
    private static void AddDonatedVehicleBoxes(XElement detail, FormRecord record, bool zeros)
    {
        if (record.ContributionDate is { } contributed) detail.Add(new XElement(IrisElements.N("ContributionDt"), contributed.ToString("yyyy-MM-dd")));
        // The mileage is written only when present and is passed unformatted.
        if (record.OdometerMileage is { } mileage) detail.Add(new XElement(IrisElements.N("OdometerMileageQty"), mileage));
        if (record.VehicleModelYear is { } year) detail.Add(new XElement(IrisElements.N("VehicleModelYr"), year));
        AddIfPresent(detail, "VehicleMakeNameTxt", Clean(record.VehicleMake, 50));
        AddIfPresent(detail, "VehicleModelNameTxt", Clean(record.VehicleModel, 50));
        // Clean is given a length argument of 25, and the identifier is upper-cased invariantly
        // when present.
        AddIfPresent(detail, "VINOrOtherIdNum", Clean(record.DonatedVehicleIdNumber, 25)?.ToUpperInvariant());
        detail.Add(new XElement(IrisElements.N("CertifiesVehSoldToUnrltPrtyInd"), IrisElements.Boolean(record.SoldToUnrelatedParty)));
        if (record.VehicleSaleDate is { } sold) detail.Add(new XElement(IrisElements.N("SaleDt"), sold.ToString("yyyy-MM-dd")));
        AddAmount(detail, "GrossProceedsFromSaleOfVehAmt", record.VehicleSaleProceeds, zeros);
        detail.Add(new XElement(IrisElements.N("CertifiesVehicleNotTrnsfrInd"), IrisElements.Boolean(record.VehicleNotTransferred)));
        detail.Add(new XElement(IrisElements.N("CertifiesVehTrnsfrToNeedyInd"), IrisElements.Boolean(record.VehicleToNeedyIndividual)));
        AddIfPresent(detail, "CertifiesDetailedImprvDesc", Clean(record.VehicleImprovementDescription, 200));
        // Both elements come from the same flag: Yes gets its value and No gets its negation.
        // Exactly one of the two is therefore true, and both are always written.
        detail.Add(new XElement(IrisElements.N("GoodsAndServicesYesInd"), IrisElements.Boolean(record.GoodsOrServicesProvided)));
        detail.Add(new XElement(IrisElements.N("GoodsAndServicesNoInd"), IrisElements.Boolean(!record.GoodsOrServicesProvided)));
        AddAmount(detail, "ValueOfGoodsAndSrvcForVehAmt", record.GoodsOrServicesValue, zeros);
        AddIfPresent(detail, "GoodsAndServicesDesc", Clean(record.GoodsOrServicesDescription, 200));
        detail.Add(new XElement(IrisElements.N("IntangibleReligiousBenefitsInd"), IrisElements.Boolean(record.IntangibleReligiousBenefit)));
        detail.Add(new XElement(IrisElements.N("VehClaimDedUnderSpcfdAmtInd"), IrisElements.Boolean(record.DeductionLimitedToStatutoryAmount)));
    }

    /// <summary>
    /// Writes four amounts, the order date, court or entity name, case number, case name and an
    /// upper-cased code.
    /// </summary>
    private static void AddFineBoxes(XElement detail, FormRecord record, bool zeros)
    {
        AddAmount(detail, "TotalAmt", record.TotalFineAmount, zeros);
        AddAmount(detail, "ViolationOrPotViolationAmt", record.ViolationAmount, zeros);
        AddAmount(detail, "RestitutionOrRemediationAmt", record.RestitutionAmount, zeros);
        AddAmount(detail, "ComplianceAmt", record.ComplianceAmount, zeros);
        if (record.OrderOrAgreementDate is { } ordered) detail.Add(new XElement(IrisElements.N("SuitOrderOrAgreementDt"), ordered.ToString("yyyy-MM-dd")));
        AddIfPresent(detail, "CourtOrEntityNm", Clean(record.CourtOrEntityName, 80));
        AddIfPresent(detail, "CaseNum", Clean(record.CaseNumber, 40));
        AddIfPresent(detail, "CaseNameOrPartiesNamesSOATxt", Clean(record.CaseName, 200));
        // Clean is given 2 for the code, and the code is upper-cased invariantly when present.
        AddIfPresent(detail, "Form1098FCd", Clean(record.FineCode, 2)?.ToUpperInvariant());
    }

    /// <summary>
    /// Writes two indicators, the credit total, identifier code and value, bond type, twelve
    /// monthly amounts and a trailing additional-information text.
    /// </summary>
    private static void AddBondCreditBoxes(XElement detail, FormRecord record, bool zeros)
    {
        detail.Add(new XElement(IrisElements.N("BondIssuerInd"), IrisElements.Boolean(record.IsBondIssuer)));
        detail.Add(new XElement(IrisElements.N("EntityRcvdBondDistriCreditInd"), IrisElements.Boolean(record.ReceivedBondCreditDistribution)));
        AddAmount(detail, "TotalCreditsAmt", record.TotalBondCredits, zeros);
        // The identifier code is upper-cased, but the identifier on the next line is not.
        AddIfPresent(detail, "IssuerAssignedUniqueIdCd", Clean(record.BondIdentifierCode, 6)?.ToUpperInvariant());
        AddIfPresent(detail, "IssuerAssignedUniqueId", Clean(record.BondIdentifier, 39));
        AddIfPresent(detail, "BondTypeCd", Clean(record.BondTypeCode, 3));
        // The monthly amounts run January through December, in the same order as in AddKBoxes.
        AddAmount(detail, "JanuaryAmt", record.JanuaryAmount, zeros);
        AddAmount(detail, "FebruaryAmt", record.FebruaryAmount, zeros);
        AddAmount(detail, "MarchAmt", record.MarchAmount, zeros);
        AddAmount(detail, "AprilAmt", record.AprilAmount, zeros);
        AddAmount(detail, "MayAmt", record.MayAmount, zeros);
        AddAmount(detail, "JuneAmt", record.JuneAmount, zeros);
        AddAmount(detail, "JulyAmt", record.JulyAmount, zeros);
        AddAmount(detail, "AugustAmt", record.AugustAmount, zeros);
        AddAmount(detail, "SeptemberAmt", record.SeptemberAmount, zeros);
        AddAmount(detail, "OctoberAmt", record.OctoberAmount, zeros);
        AddAmount(detail, "NovemberAmt", record.NovemberAmount, zeros);
        AddAmount(detail, "DecemberAmt", record.DecemberAmount, zeros);
        AddIfPresent(detail, "AdditionalInformationTxt", Clean(record.BondAdditionalInformation, 200));
    }

    /// <summary>
    /// Writes plan identity, the annuity start amount and date, an indicator, premium and value
    /// totals, and then each month's amount followed by that month's day number.
    /// </summary>
    private static void AddQlacBoxes(XElement detail, FormRecord record, bool zeros)
    {
        AddIfPresent(detail, "PlanNum", Clean(record.QlacPlanNumber, 20));
        AddIfPresent(detail, "PlanNameTxt", Clean(record.QlacPlanName, 80));
        // The sponsor EIN goes through TinValidator.Normalize, as the corporation TIN does in
        // AddIsoBoxes.
        AddIfPresent(detail, "PlanSponsorEIN", TinValidator.Normalize(record.QlacPlanSponsorEin));
        AddAmount(detail, "AnnuityStartDtAmt", record.AnnuityStartAmount, zeros);
        if (record.AnnuityStartDate is { } start) detail.Add(new XElement(IrisElements.N("AnnuityStartDt"), start.ToString("yyyy-MM-dd")));
        detail.Add(new XElement(IrisElements.N("AcceleratedStartDtInd"), IrisElements.Boolean(record.AcceleratedStartDate)));
        AddAmount(detail, "TotalPremiumsAmt", record.TotalQlacPremiums, zeros);
        AddAmount(detail, "QLACFMVAmt", record.QlacFairMarketValue, zeros);
        // Amounts and day numbers interleave month by month. For example, January's amount is
        // followed by JanuaryDayNum, but only when JanuaryDay has a value, and then February's
        // amount follows.
        AddAmount(detail, "JanuaryAmt", record.JanuaryAmount, zeros);
        if (record.JanuaryDay is { } januaryDay) detail.Add(new XElement(IrisElements.N("JanuaryDayNum"), januaryDay));
        AddAmount(detail, "FebruaryAmt", record.FebruaryAmount, zeros);
        if (record.FebruaryDay is { } februaryDay) detail.Add(new XElement(IrisElements.N("FebruaryDayNum"), februaryDay));
        AddAmount(detail, "MarchAmt", record.MarchAmount, zeros);
        if (record.MarchDay is { } marchDay) detail.Add(new XElement(IrisElements.N("MarchDayNum"), marchDay));
        AddAmount(detail, "AprilAmt", record.AprilAmount, zeros);
        if (record.AprilDay is { } aprilDay) detail.Add(new XElement(IrisElements.N("AprilDayNum"), aprilDay));
        AddAmount(detail, "MayAmt", record.MayAmount, zeros);
        if (record.MayDay is { } mayDay) detail.Add(new XElement(IrisElements.N("MayDayNum"), mayDay));
        AddAmount(detail, "JuneAmt", record.JuneAmount, zeros);
        if (record.JuneDay is { } juneDay) detail.Add(new XElement(IrisElements.N("JuneDayNum"), juneDay));
        AddAmount(detail, "JulyAmt", record.JulyAmount, zeros);
        if (record.JulyDay is { } julyDay) detail.Add(new XElement(IrisElements.N("JulyDayNum"), julyDay));
        AddAmount(detail, "AugustAmt", record.AugustAmount, zeros);
        if (record.AugustDay is { } augustDay) detail.Add(new XElement(IrisElements.N("AugustDayNum"), augustDay));
        AddAmount(detail, "SeptemberAmt", record.SeptemberAmount, zeros);
        if (record.SeptemberDay is { } septemberDay) detail.Add(new XElement(IrisElements.N("SeptemberDayNum"), septemberDay));
        AddAmount(detail, "OctoberAmt", record.OctoberAmount, zeros);
        if (record.OctoberDay is { } octoberDay) detail.Add(new XElement(IrisElements.N("OctoberDayNum"), octoberDay));
        AddAmount(detail, "NovemberAmt", record.NovemberAmount, zeros);
        if (record.NovemberDay is { } novemberDay) detail.Add(new XElement(IrisElements.N("NovemberDayNum"), novemberDay));
        AddAmount(detail, "DecemberAmt", record.DecemberAmount, zeros);
        if (record.DecemberDay is { } decemberDay) detail.Add(new XElement(IrisElements.N("DecemberDayNum"), decemberDay));
    }
}
