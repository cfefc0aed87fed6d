/*
 * Produces the form-level totals block of an IRIS submission by summing each reportable money
 * field across every record in a batch. A first switch picks the totals group element for the
 * batch's form type and throws for any type it does not list. A second switch then sums the fields
 * that belong to that form and hands each element name and sum to AddAmount or AddSignedAmount.
 * The finished group is wrapped in a single IRSubmission1FormTotals element and returned. The
 * method reads only the batch and keeps no state of its own between calls.
 */
using Alrano.Core.Domain;
using System;
using System.Linq;
using System.Xml.Linq;

namespace Alrano.Core.Iris;

/// <summary>
/// Builds IRS IRIS XML for a <see cref="FilingBatch"/>.
/// </summary>
public partial class IrisXmlBuilder
{
    /// <summary>
    /// Returns one IRSubmission1FormTotals element holding exactly one form-specific totals group.
    /// The group's element name and the set of summed fields both depend on batch.FormType. To
    /// support a new form type, add an arm to the first switch and a matching case to the second.
    /// With only the first, the group would be emitted with no amounts, because the second switch
    /// has no default. Each field is a sum over all records: two Form1099NEC records with
    /// NonemployeeCompensation of 1200.00 and 800.50 give NonemployeeCompensationAmt a sum of
    /// 2000.50.
    /// </summary>
    private static XElement BuildFormTotals(FilingBatch batch)
    {
        // The collection is captured once, but each Sum call below enumerates it again, so a batch
        // with n records and k fields makes k passes. If Records were a deferred query, it would
        // be re-evaluated on every pass. A null Records makes the first Sum throw
        // ArgumentNullException. An empty one gives every field a sum of zero, and whether a zero
        // is written is left to the helpers.
        var records = batch.Records;
        // Each arm's element name is the FormType member name followed by TotalAmtGrp; for
        // example, FormType.Form1098T gives Form1098TTotalAmtGrp. Because the names are listed one
        // by one, a form type with no arm falls to the discard and throws NotSupportedException
        // before any record is summed. The 38 arms here line up one to one with the 38 cases of
        // the second switch.
        XElement total = batch.FormType switch
        {
        FormType.Form1099NEC => new XElement(IrisElements.N("Form1099NECTotalAmtGrp")),
            FormType.Form1099MISC => new XElement(IrisElements.N("Form1099MISCTotalAmtGrp")),
            FormType.Form1099INT => new XElement(IrisElements.N("Form1099INTTotalAmtGrp")),
            FormType.Form1099DIV => new XElement(IrisElements.N("Form1099DIVTotalAmtGrp")),
            FormType.Form1099R => new XElement(IrisElements.N("Form1099RTotalAmtGrp")),
            FormType.Form1099S => new XElement(IrisElements.N("Form1099STotalAmtGrp")),
            FormType.Form1099B => new XElement(IrisElements.N("Form1099BTotalAmtGrp")),
            FormType.Form1099A => new XElement(IrisElements.N("Form1099ATotalAmtGrp")),
            FormType.Form1099C => new XElement(IrisElements.N("Form1099CTotalAmtGrp")),
            FormType.Form1099G => new XElement(IrisElements.N("Form1099GTotalAmtGrp")),
            FormType.Form1099OID => new XElement(IrisElements.N("Form1099OIDTotalAmtGrp")),
            FormType.Form1099K => new XElement(IrisElements.N("Form1099KTotalAmtGrp")),
            FormType.Form1098 => new XElement(IrisElements.N("Form1098TotalAmtGrp")),
            FormType.Form1098T => new XElement(IrisElements.N("Form1098TTotalAmtGrp")),
            FormType.Form1098E => new XElement(IrisElements.N("Form1098ETotalAmtGrp")),
            FormType.Form1099SA => new XElement(IrisElements.N("Form1099SATotalAmtGrp")),
            FormType.Form5498SA => new XElement(IrisElements.N("Form5498SATotalAmtGrp")),
            FormType.Form1099Q => new XElement(IrisElements.N("Form1099QTotalAmtGrp")),
            FormType.Form5498 => new XElement(IrisElements.N("Form5498TotalAmtGrp")),
            FormType.Form1099PATR => new XElement(IrisElements.N("Form1099PATRTotalAmtGrp")),
            FormType.FormW2G => new XElement(IrisElements.N("FormW2GTotalAmtGrp")),
            FormType.Form1098VLI => new XElement(IrisElements.N("Form1098VLITotalAmtGrp")),
            FormType.Form5498ESA => new XElement(IrisElements.N("Form5498ESATotalAmtGrp")),
            FormType.Form1099CAP => new XElement(IrisElements.N("Form1099CAPTotalAmtGrp")),
            FormType.Form1099LPS => new XElement(IrisElements.N("Form1099LPSTotalAmtGrp")),
            FormType.Form1099SB => new XElement(IrisElements.N("Form1099SBTotalAmtGrp")),
            FormType.Form1099LS => new XElement(IrisElements.N("Form1099LSTotalAmtGrp")),
            FormType.Form1099QA => new XElement(IrisElements.N("Form1099QATotalAmtGrp")),
            FormType.Form5498QA => new XElement(IrisElements.N("Form5498QATotalAmtGrp")),
            FormType.Form5498TA => new XElement(IrisElements.N("Form5498TATotalAmtGrp")),
            FormType.Form3921 => new XElement(IrisElements.N("Form3921TotalAmtGrp")),
            FormType.Form3922 => new XElement(IrisElements.N("Form3922TotalAmtGrp")),
            FormType.Form1099DA => new XElement(IrisElements.N("Form1099DATotalAmtGrp")),
            FormType.Form1099LTC => new XElement(IrisElements.N("Form1099LTCTotalAmtGrp")),
            FormType.Form1098C => new XElement(IrisElements.N("Form1098CTotalAmtGrp")),
            FormType.Form1098F => new XElement(IrisElements.N("Form1098FTotalAmtGrp")),
            FormType.Form1097BTC => new XElement(IrisElements.N("Form1097BTCTotalAmtGrp")),
            FormType.Form1098Q => new XElement(IrisElements.N("Form1098QTotalAmtGrp")),
            _ => throw new NotSupportedException($"No IRIS totals group is implemented for {batch.FormType}.")
        };

        // This switch is reached only for form types that passed the first switch, and each of
        // those has a case here. Every call in a case is handed the same total element, and the
        // order of calls is the order in which the helpers receive the fields.
        switch (batch.FormType)
        {
            // Form1099NEC sums three fields. The record property ExcessGoldenParachute feeds
            // ExcessParachutePaymentAmt, one of many places where the property name and the
            // element name differ, so a rename on either side has to be matched by hand here.
            case FormType.Form1099NEC:
                // FederalIncomeTaxWithheldAmt appears only in some cases, for example not in
                // Form1099S, Form1099A or Form1098. Each time it is summed from the same
                // FederalIncomeTaxWithheld property.
                AddAmount(total, "FederalIncomeTaxWithheldAmt", records.Sum(r => r.FederalIncomeTaxWithheld));
                AddAmount(total, "NonemployeeCompensationAmt", records.Sum(r => r.NonemployeeCompensation));
                AddAmount(total, "ExcessParachutePaymentAmt", records.Sum(r => r.ExcessGoldenParachute));
                break;
            // Form1099MISC sums twelve amounts, each on its own. A record whose property is zero
            // adds nothing, so Rents of 500 and 0 on two records give RentAmt a sum of 500.
            case FormType.Form1099MISC:
                AddAmount(total, "FederalIncomeTaxWithheldAmt", records.Sum(r => r.FederalIncomeTaxWithheld));
                AddAmount(total, "RentAmt", records.Sum(r => r.Rents));
                AddAmount(total, "RoyaltyAmt", records.Sum(r => r.Royalties));
                AddAmount(total, "OtherIncomeAmt", records.Sum(r => r.OtherIncome));
                AddAmount(total, "FishingBoatProceedsAmt", records.Sum(r => r.FishingBoatProceeds));
                AddAmount(total, "MedicalHealthCarePaymentsAmt", records.Sum(r => r.MedicalHealthPayments));
                AddAmount(total, "SubstitutePaymentsAmt", records.Sum(r => r.SubstitutePayments));
                AddAmount(total, "CropInsuranceProceedsAmt", records.Sum(r => r.CropInsuranceProceeds));
                AddAmount(total, "AttorneyGrossProceedsPaidAmt", records.Sum(r => r.GrossProceedsToAttorney));
                AddAmount(total, "FishPurchasedForResaleAmt", records.Sum(r => r.FishPurchasedForResale));
                AddAmount(total, "Section409ADeferralsAmt", records.Sum(r => r.Section409ADeferrals));
                AddAmount(total, "NonqlfyDeferredCompensationAmt", records.Sum(r => r.NonqualifiedDeferredComp));
                break;
            // InterestOnUsSavingsBonds maps to USSavingsBondsTreasObligIntAmt. The three bond
            // premium properties map to three distinct elements, so the string passed to AddAmount
            // is the only place the output name is set.
            case FormType.Form1099INT:
                AddAmount(total, "InterestIncomeAmt", records.Sum(r => r.InterestIncome));
                AddAmount(total, "EarlyWithdrawalPenaltyAmt", records.Sum(r => r.EarlyWithdrawalPenalty));
                AddAmount(total, "USSavingsBondsTreasObligIntAmt", records.Sum(r => r.InterestOnUsSavingsBonds));
                AddAmount(total, "FederalIncomeTaxWithheldAmt", records.Sum(r => r.FederalIncomeTaxWithheld));
                AddAmount(total, "InvestmentExpenseAmt", records.Sum(r => r.InvestmentExpenses));
                AddAmount(total, "ForeignTaxesPaidAmt", records.Sum(r => r.ForeignTaxPaid));
                AddAmount(total, "TaxExemptInterestAmt", records.Sum(r => r.TaxExemptInterest));
                AddAmount(total, "SpcfdPrvtActyBondInterestAmt", records.Sum(r => r.SpecifiedPrivateActivityBondInterest));
                AddAmount(total, "MarketDiscountAmt", records.Sum(r => r.MarketDiscount));
                AddAmount(total, "BondPremiumAmt", records.Sum(r => r.BondPremium));
                AddAmount(total, "TreasuryObligBondPremiumAmt", records.Sum(r => r.BondPremiumOnTreasuryObligations));
                AddAmount(total, "TaxExemptBondPremiumAmt", records.Sum(r => r.BondPremiumOnTaxExemptBond));
                break;
            // Form1099DIV shares InvestmentExpenses, ForeignTaxPaid and FederalIncomeTaxWithheld
            // with Form1099INT, so a change to how those record properties are filled affects both
            // forms' totals.
            case FormType.Form1099DIV:
                AddAmount(total, "FederalIncomeTaxWithheldAmt", records.Sum(r => r.FederalIncomeTaxWithheld));
                AddAmount(total, "TotalOrdinaryDividendsAmt", records.Sum(r => r.TotalOrdinaryDividends));
                AddAmount(total, "QualifiedDividendsAmt", records.Sum(r => r.QualifiedDividends));
                AddAmount(total, "TotalCapitalDistributionsAmt", records.Sum(r => r.TotalCapitalGainDistributions));
                AddAmount(total, "UnrecapturedSection1250GainAmt", records.Sum(r => r.UnrecapturedSection1250Gain));
                AddAmount(total, "CapitalGainSect1202Amt", records.Sum(r => r.Section1202Gain));
                AddAmount(total, "Collectibles28PercentGainAmt", records.Sum(r => r.Collectibles28PercentGain));
                AddAmount(total, "Section897OrdinaryDividendsAmt", records.Sum(r => r.Section897OrdinaryDividends));
                AddAmount(total, "Section897CapitalGainAmt", records.Sum(r => r.Section897CapitalGain));
                AddAmount(total, "NondividendDistributionsAmt", records.Sum(r => r.NondividendDistributions));
                AddAmount(total, "Section199ADividendsAmt", records.Sum(r => r.Section199ADividends));
                AddAmount(total, "InvestmentExpenseAmt", records.Sum(r => r.InvestmentExpenses));
                AddAmount(total, "ForeignTaxesPaidAmt", records.Sum(r => r.ForeignTaxPaid));
                AddAmount(total, "CashLiquidationDistriAmt", records.Sum(r => r.CashLiquidationDistributions));
                AddAmount(total, "NoncashLiquidationDistriAmt", records.Sum(r => r.NoncashLiquidationDistributions));
                AddAmount(total, "ExemptInterestDividendsAmt", records.Sum(r => r.ExemptInterestDividends));
                AddAmount(total, "PrivateActivityBondIntDivAmt", records.Sum(r => r.PrivateActivityBondDividends));
                break;
            // GrossDistribution also feeds Form1099SA, Form1099Q and Form1099QA under the same
            // GrossDistributionAmt name. ExcessContributionsEarnings is shared with Form1099SA.
            case FormType.Form1099R:
                AddAmount(total, "FederalIncomeTaxWithheldAmt", records.Sum(r => r.FederalIncomeTaxWithheld));
                AddAmount(total, "GrossDistributionAmt", records.Sum(r => r.GrossDistribution));
                AddAmount(total, "TaxableAmt", records.Sum(r => r.TaxableAmount));
                AddAmount(total, "CapitalGainAmt", records.Sum(r => r.CapitalGain));
                AddAmount(total, "EmployeeContributionsAmt", records.Sum(r => r.EmployeeContributions));
                AddAmount(total, "NetUnrlzdSecuritiesApprcnAmt", records.Sum(r => r.NetUnrealizedAppreciation));
                AddAmount(total, "ExcessContributionsEarningsAmt", records.Sum(r => r.ExcessContributionsEarnings));
                AddAmount(total, "OtherDistributionAmt", records.Sum(r => r.OtherDistribution));
                AddAmount(total, "TotalEmployeeContributionsAmt", records.Sum(r => r.TotalEmployeeContributions));
                AddAmount(total, "IRRAllocatedAmt", records.Sum(r => r.AmountAllocableToIrr));
                break;
            // Form1099S carries no withholding total. Its four proceeds and tax sums are each
            // computed from their own property.
            case FormType.Form1099S:
                AddAmount(total, "TotalGrossProceedsAmt", records.Sum(r => r.GrossProceeds));
                AddAmount(total, "CashGrossProceedsAmt", records.Sum(r => r.CashGrossProceeds));
                AddAmount(total, "DAGrossProceedsAmt", records.Sum(r => r.DigitalAssetGrossProceeds));
                AddAmount(total, "BuyerRealEstateTaxAmt", records.Sum(r => r.BuyerPartOfRealEstateTax));
                break;
            // Form1099B is the only case that uses AddSignedAmount: ProceedsAmt and the four
            // contract profit-or-loss totals go through it, while its other fields use AddAmount.
            // A sum of signed values can be negative; a profit of 300 on one record and a loss of
            // -450 on another total -150. Whatever distinction the two helpers make applies to
            // exactly these five fields.
            case FormType.Form1099B:
                AddAmount(total, "FederalIncomeTaxWithheldAmt", records.Sum(r => r.FederalIncomeTaxWithheld));
                AddSignedAmount(total, "ProceedsAmt", records.Sum(r => r.Proceeds));
                AddAmount(total, "CostOrOtherBasisAmt", records.Sum(r => r.CostOrOtherBasis));
                AddAmount(total, "AccruedMarketDiscountAmt", records.Sum(r => r.AccruedMarketDiscount));
                AddAmount(total, "NondeductibleWashSaleLossAmt", records.Sum(r => r.WashSaleLossDisallowed));
                // The four profit-or-loss sums are computed independently, and none is derived
                // from the others here.
                AddSignedAmount(total, "TYClosedContractProfitLossAmt", records.Sum(r => r.ClosedContractProfitLoss));
                AddSignedAmount(total, "PriorYrOpenCntrctProfitLossAmt", records.Sum(r => r.PriorYearOpenContractProfitLoss));
                AddSignedAmount(total, "CYOpenCntrctProfitLossAmt", records.Sum(r => r.CurrentYearOpenContractProfitLoss));
                AddSignedAmount(total, "CntrctAggregateProfitLossAmt", records.Sum(r => r.AggregateContractProfitLoss));
                AddAmount(total, "BarterAmt", records.Sum(r => r.BarterAmount));
                break;
            // Form1099A and Form1099C both sum FairMarketValue into FairMarketValueAmt. Form5498
            // also writes FairMarketValueAmt, but from a different property.
            case FormType.Form1099A:
                AddAmount(total, "PrincipalBalanceDueAmt", records.Sum(r => r.PrincipalBalanceDue));
                AddAmount(total, "FairMarketValueAmt", records.Sum(r => r.FairMarketValue));
                break;
            case FormType.Form1099C:
                AddAmount(total, "DebtDischargeAmt", records.Sum(r => r.DebtDischarged));
                AddAmount(total, "InterestAmt", records.Sum(r => r.InterestIncludedInDebt));
                AddAmount(total, "FairMarketValueAmt", records.Sum(r => r.FairMarketValue));
                break;
            // Form1099G sums eight fields. The state and local refund element takes
            // StateLocalRefund as its only source.
            case FormType.Form1099G:
                AddAmount(total, "FederalIncomeTaxWithheldAmt", records.Sum(r => r.FederalIncomeTaxWithheld));
                AddAmount(total, "UnemploymentCompAmt", records.Sum(r => r.UnemploymentCompensation));
                AddAmount(total, "StateLclRefundCreditOffsetAmt", records.Sum(r => r.StateLocalRefund));
                AddAmount(total, "RTAAPaymentsAmt", records.Sum(r => r.RtaaPayments));
                AddAmount(total, "TaxableGrantsAmt", records.Sum(r => r.TaxableGrants));
                AddAmount(total, "AgriculturePaymentsAmt", records.Sum(r => r.AgriculturePayments));
                AddAmount(total, "MarketGainAmt", records.Sum(r => r.MarketGain));
                AddAmount(total, "FamilyLeaveBenefitsAmt", records.Sum(r => r.FamilyLeaveBenefits));
                break;
            // Form1099OID reuses EarlyWithdrawalPenalty, MarketDiscount, InvestmentExpenses and
            // BondPremium, the same properties Form1099INT sums, under identical element names.
            case FormType.Form1099OID:
                AddAmount(total, "FederalIncomeTaxWithheldAmt", records.Sum(r => r.FederalIncomeTaxWithheld));
                AddAmount(total, "OriginalIssueDiscountAmt", records.Sum(r => r.OriginalIssueDiscount));
                AddAmount(total, "OtherPeriodicInterestAmt", records.Sum(r => r.OtherPeriodicInterest));
                AddAmount(total, "EarlyWithdrawalPenaltyAmt", records.Sum(r => r.EarlyWithdrawalPenalty));
                AddAmount(total, "MarketDiscountAmt", records.Sum(r => r.MarketDiscount));
                AddAmount(total, "AcquisitionPremiumAmt", records.Sum(r => r.AcquisitionPremium));
                AddAmount(total, "TreasuryObligationOIDAmt", records.Sum(r => r.TreasuryObligationOid));
                AddAmount(total, "InvestmentExpenseAmt", records.Sum(r => r.InvestmentExpenses));
                AddAmount(total, "BondPremiumAmt", records.Sum(r => r.BondPremium));
                AddAmount(total, "TaxExemptOIDAmt", records.Sum(r => r.TaxExemptOid));
                break;
            // Form1099K sums the gross amount, two further amounts and twelve monthly amounts. The
            // monthly elements use the same names and source properties as the Form1097BTC case.
            case FormType.Form1099K:
                AddAmount(total, "FederalIncomeTaxWithheldAmt", records.Sum(r => r.FederalIncomeTaxWithheld));
                AddAmount(total, "GrossAmt", records.Sum(r => r.GrossPaymentCardAmount));
                AddAmount(total, "CardNotPresentTransAmt", records.Sum(r => r.CardNotPresentAmount));
                AddAmount(total, "CashTipsAmt", records.Sum(r => r.CashTips));
                AddAmount(total, "JanuaryAmt", records.Sum(r => r.JanuaryAmount));
                AddAmount(total, "FebruaryAmt", records.Sum(r => r.FebruaryAmount));
                AddAmount(total, "MarchAmt", records.Sum(r => r.MarchAmount));
                AddAmount(total, "AprilAmt", records.Sum(r => r.AprilAmount));
                AddAmount(total, "MayAmt", records.Sum(r => r.MayAmount));
                AddAmount(total, "JuneAmt", records.Sum(r => r.JuneAmount));
                AddAmount(total, "JulyAmt", records.Sum(r => r.JulyAmount));
                AddAmount(total, "AugustAmt", records.Sum(r => r.AugustAmount));
                AddAmount(total, "SeptemberAmt", records.Sum(r => r.SeptemberAmount));
                AddAmount(total, "OctoberAmt", records.Sum(r => r.OctoberAmount));
                AddAmount(total, "NovemberAmt", records.Sum(r => r.NovemberAmount));
                AddAmount(total, "DecemberAmt", records.Sum(r => r.DecemberAmount));
                break;
            // Form1098 shares OverpaidInterestRefund with Form1098VLI, and both write it as
            // OverpaidInterestRefundAmt.
            case FormType.Form1098:
                AddAmount(total, "MortgageInterestReceivedAmt", records.Sum(r => r.MortgageInterestReceived));
                AddAmount(total, "OutstandingMortgPrincipalAmt", records.Sum(r => r.OutstandingMortgagePrincipal));
                AddAmount(total, "OverpaidInterestRefundAmt", records.Sum(r => r.OverpaidInterestRefund));
                AddAmount(total, "MortgageInsurancePremiumsAmt", records.Sum(r => r.MortgageInsurancePremiums));
                AddAmount(total, "PrinResPurchasePointsPaidAmt", records.Sum(r => r.PointsPaidOnPurchase));
                break;
            // Form1098T keeps the current-year payments, the grants and both prior-year adjustment
            // fields as separate totals rather than netting them against each other.
            case FormType.Form1098T:
                AddAmount(total, "PaymentsReceivedQlfyExpnssAmt", records.Sum(r => r.QualifiedTuitionPayments));
                AddAmount(total, "PriorYearAdjustmentsAmt", records.Sum(r => r.PriorYearTuitionAdjustments));
                AddAmount(total, "GrantsOrScholarshipsAmt", records.Sum(r => r.GrantsOrScholarships));
                AddAmount(total, "PYAdjGrantsOrScholarshipsAmt", records.Sum(r => r.PriorYearScholarshipAdjustments));
                AddAmount(total, "InsReimbursementOrRefundAmt", records.Sum(r => r.InsuranceReimbursement));
                break;
            // Form1098E has a single total.
            case FormType.Form1098E:
                AddAmount(total, "StudentLoanIntRcvdByLenderAmt", records.Sum(r => r.StudentLoanInterest));
                break;
            // The fair market value on death is summed across records like any other amount.
            case FormType.Form1099SA:
                AddAmount(total, "GrossDistributionAmt", records.Sum(r => r.GrossDistribution));
                AddAmount(total, "ExcessContributionsEarningsAmt", records.Sum(r => r.ExcessContributionsEarnings));
                AddAmount(total, "FMVOnDateOfDeathAmt", records.Sum(r => r.FairMarketValueOnDeath));
                break;
            // EndOfYearFairMarketValue is written as EOYFairMarketValueAmt here and for
            // Form5498QA, but as EOYFMVAmt for Form5498 and Form5498TA. The element name string,
            // not the property, decides which spelling appears.
            case FormType.Form5498SA:
                AddAmount(total, "ArcherMSAContributionAmt", records.Sum(r => r.ArcherMsaContributions));
                AddAmount(total, "TotalContributionsAmt", records.Sum(r => r.TotalContributions));
                AddAmount(total, "PriorYearContributionAmt", records.Sum(r => r.PriorYearContributions));
                AddAmount(total, "RolloverContributionAmt", records.Sum(r => r.RolloverContributions));
                AddAmount(total, "EOYFairMarketValueAmt", records.Sum(r => r.EndOfYearFairMarketValue));
                break;
            // Form1099Q and Form1099QA emit the same three element names from different
            // properties: QEarnings and QBasis here, and AbleEarnings and AbleBasis in the
            // Form1099QA case.
            case FormType.Form1099Q:
                AddAmount(total, "GrossDistributionAmt", records.Sum(r => r.GrossDistribution));
                AddAmount(total, "EarningsAmt", records.Sum(r => r.QEarnings));
                AddAmount(total, "BasisAmt", records.Sum(r => r.QBasis));
                break;
            // Form5498 has thirteen totals. RolloverContributions is shared with Form5498SA and
            // Form5498ESA under RolloverContributionAmt, and PostponedContributionAmount is
            // written under the plain ContributionAmt name.
            case FormType.Form5498:
                AddAmount(total, "IRAContributionsAmt", records.Sum(r => r.IraContributions));
                AddAmount(total, "RolloverContributionAmt", records.Sum(r => r.RolloverContributions));
                AddAmount(total, "ConversionToRothIRATaxbleAmt", records.Sum(r => r.RothConversionAmount));
                AddAmount(total, "RecharacterizedContributionAmt", records.Sum(r => r.RecharacterizedContributions));
                AddAmount(total, "EOYFMVAmt", records.Sum(r => r.EndOfYearFairMarketValue));
                AddAmount(total, "LifeInsIncludedInIRAContriAmt", records.Sum(r => r.LifeInsuranceCostInIra));
                AddAmount(total, "SEPContributionsAmt", records.Sum(r => r.SepContributions));
                AddAmount(total, "SIMPLEContributionsAmt", records.Sum(r => r.SimpleContributions));
                AddAmount(total, "RothIRAContributionsAmt", records.Sum(r => r.RothIraContributions));
                AddAmount(total, "RMDAmt", records.Sum(r => r.RequiredMinimumDistributionAmount));
                AddAmount(total, "ContributionAmt", records.Sum(r => r.PostponedContributionAmount));
                AddAmount(total, "DistributionRepaymentAmt", records.Sum(r => r.DistributionRepaymentAmount));
                // FairMarketValueAmt in this case comes from SpecifiedAssetFairMarketValue, not
                // EndOfYearFairMarketValue, which already fed EOYFMVAmt above.
                AddAmount(total, "FairMarketValueAmt", records.Sum(r => r.SpecifiedAssetFairMarketValue));
                break;
            // Form1099PATR sums seventeen fields, each from its own property. The credit fields
            // carry the same form numbers in both the property name and the element name.
            case FormType.Form1099PATR:
                AddAmount(total, "FederalIncomeTaxWithheldAmt", records.Sum(r => r.FederalIncomeTaxWithheld));
                AddAmount(total, "PatronageDividendsAmt", records.Sum(r => r.PatronageDividends));
                AddAmount(total, "NonpatronageDistributionsAmt", records.Sum(r => r.NonpatronageDistributions));
                AddAmount(total, "PerUnitRetainAllocationsAmt", records.Sum(r => r.PerUnitRetainAllocations));
                AddAmount(total, "RedeemedNonqualifiedNoticesAmt", records.Sum(r => r.RedeemedNonqualifiedNotices));
                AddAmount(total, "Section199AgDeductionAmt", records.Sum(r => r.Section199AgDeduction));
                AddAmount(total, "Section199Ab7QualifiedPymtAmt", records.Sum(r => r.Section199Ab7QualifiedPayments));
                AddAmount(total, "Section199AaQualifiedItemsAmt", records.Sum(r => r.Section199AaQualifiedItems));
                AddAmount(total, "Section199AaSSTBItemsAmt", records.Sum(r => r.Section199AaSstbItems));
                AddAmount(total, "InvestmentCreditAmt", records.Sum(r => r.InvestmentCredit));
                AddAmount(total, "WorkOpportunityCreditAmt", records.Sum(r => r.WorkOpportunityCredit));
                AddAmount(total, "Form8844CreditAmt", records.Sum(r => r.Form8844Credit));
                AddAmount(total, "Form8896CreditAmt", records.Sum(r => r.Form8896Credit));
                AddAmount(total, "Form8941CreditAmt", records.Sum(r => r.Form8941Credit));
                AddAmount(total, "Form8932CreditAmt", records.Sum(r => r.Form8932Credit));
                AddAmount(total, "EPASulfurRegDeductionAmt", records.Sum(r => r.EpaSulfurDeduction));
                AddAmount(total, "Form8864CreditAmt", records.Sum(r => r.Form8864Credit));
                break;
            // FormW2G sums withholding, reportable winnings and winnings from identical wagers as
            // three separate totals.
            case FormType.FormW2G:
                AddAmount(total, "FederalIncomeTaxWithheldAmt", records.Sum(r => r.FederalIncomeTaxWithheld));
                AddAmount(total, "GamblingReportableWinningAmt", records.Sum(r => r.GamblingWinnings));
                AddAmount(total, "GamblingWinFromIdntclWagersAmt", records.Sum(r => r.IdenticalWagerWinnings));
                break;
            // Form1098VLI reads VehicleLoanPrincipal into OutstandingPrincipalAmt and shares
            // OverpaidInterestRefund with Form1098.
            case FormType.Form1098VLI:
                AddAmount(total, "VehLoanInterestRcvdByLenderAmt", records.Sum(r => r.VehicleLoanInterest));
                AddAmount(total, "OutstandingPrincipalAmt", records.Sum(r => r.VehicleLoanPrincipal));
                AddAmount(total, "OverpaidInterestRefundAmt", records.Sum(r => r.OverpaidInterestRefund));
                break;
            // Form5498ESA, Form1099CAP, Form1099LPS, Form1099SB and Form1099LS each sum only one
            // or two fields.
            case FormType.Form5498ESA:
                AddAmount(total, "CoverdellESAContributionAmt", records.Sum(r => r.CoverdellContributions));
                AddAmount(total, "RolloverContributionAmt", records.Sum(r => r.RolloverContributions));
                break;
            case FormType.Form1099CAP:
                AddAmount(total, "AggregateReceivedAmt", records.Sum(r => r.AggregateReceived));
                break;
            case FormType.Form1099LPS:
                AddAmount(total, "LongTermCarePremiumsAmt", records.Sum(r => r.LongTermCarePremiums));
                break;
            case FormType.Form1099SB:
                AddAmount(total, "InvestmentInContractAmt", records.Sum(r => r.InvestmentInContract));
                AddAmount(total, "SurrenderAmt", records.Sum(r => r.SurrenderAmount));
                break;
            case FormType.Form1099LS:
                AddAmount(total, "PaidToRecipientAmt", records.Sum(r => r.PaidToRecipient));
                break;
            // Same three element names as Form1099Q, but earnings and basis come from the
            // Able-prefixed properties.
            case FormType.Form1099QA:
                AddAmount(total, "GrossDistributionAmt", records.Sum(r => r.GrossDistribution));
                AddAmount(total, "EarningsAmt", records.Sum(r => r.AbleEarnings));
                AddAmount(total, "BasisAmt", records.Sum(r => r.AbleBasis));
                break;
            // Form5498QA sums five fields. CumulativeAbleContributions is summed across records
            // just like the single-year ContributionsAmt.
            case FormType.Form5498QA:
                AddAmount(total, "ContributionsAmt", records.Sum(r => r.AbleContributions));
                AddAmount(total, "ABLEtoABLERolloverAmt", records.Sum(r => r.AbleToAbleRollover));
                AddAmount(total, "CumulativeContributionAmt", records.Sum(r => r.CumulativeAbleContributions));
                AddAmount(total, "EOYFairMarketValueAmt", records.Sum(r => r.EndOfYearFairMarketValue));
                AddAmount(total, "TrumpToABLERolloverAmt", records.Sum(r => r.TrumpToAbleRollover));
                break;
            // Form5498TA reads four Trump-prefixed properties, plus
            // Section128EmployerContributions, BasisInContract and EndOfYearFairMarketValue, the
            // last written as EOYFMVAmt.
            case FormType.Form5498TA:
                AddAmount(total, "PilotProgAndQlfyGenContriAmt", records.Sum(r => r.TrumpPilotAndGeneralContributions));
                AddAmount(total, "QualifiedRolloverContriAmt", records.Sum(r => r.TrumpQualifiedRollover));
                AddAmount(total, "Sect128EmplrContriAmt", records.Sum(r => r.Section128EmployerContributions));
                AddAmount(total, "OtherContributionsAmt", records.Sum(r => r.TrumpOtherContributions));
                AddAmount(total, "BasisOrInvestmentContractAmt", records.Sum(r => r.BasisInContract));
                AddAmount(total, "EOYFMVAmt", records.Sum(r => r.EndOfYearFairMarketValue));
                break;
            // Form3921 and Form3922 add per-share prices across records the same way as other
            // amounts; exercise prices of 10.00 and 12.50 on two records total 22.50.
            case FormType.Form3921:
                AddAmount(total, "ExercisePricePerShareAmt", records.Sum(r => r.ExercisePricePerShare));
                AddAmount(total, "FMVPerShareOnExerciseDtAmt", records.Sum(r => r.FairMarketValueOnExercise));
                break;
            case FormType.Form3922:
                AddAmount(total, "FMVPerShareOnGrantDtAmt", records.Sum(r => r.FairMarketValueOnGrant));
                AddAmount(total, "FMVPerShareOnExerciseDtAmt", records.Sum(r => r.FairMarketValueOnExercise));
                AddAmount(total, "ExercisePricePerShareAmt", records.Sum(r => r.ExercisePricePerShare));
                AddAmount(total, "ExercisePricePerShrGrantDtAmt", records.Sum(r => r.ExercisePriceAtGrantDate));
                break;
            // Form1099DA sums mostly the same properties as Form1099B. It sends ProceedsAmt
            // through AddAmount rather than AddSignedAmount, and it adds
            // NFTAttributableFirstSalesAmt from NftFirstSaleAmount.
            case FormType.Form1099DA:
                AddAmount(total, "FederalIncomeTaxWithheldAmt", records.Sum(r => r.FederalIncomeTaxWithheld));
                AddAmount(total, "ProceedsAmt", records.Sum(r => r.Proceeds));
                AddAmount(total, "CostOrOtherBasisAmt", records.Sum(r => r.CostOrOtherBasis));
                AddAmount(total, "AccruedMarketDiscountAmt", records.Sum(r => r.AccruedMarketDiscount));
                AddAmount(total, "NondeductibleWashSaleLossAmt", records.Sum(r => r.WashSaleLossDisallowed));
                AddAmount(total, "NFTAttributableFirstSalesAmt", records.Sum(r => r.NftFirstSaleAmount));
                break;
            // Form1099LTC sums gross long-term care benefits and accelerated death benefits
            // separately.
            case FormType.Form1099LTC:
                AddAmount(total, "GrossLTCBenefitPaidAmt", records.Sum(r => r.GrossLongTermCareBenefits));
                AddAmount(total, "AcceleratedDeathBenefitPaidAmt", records.Sum(r => r.AcceleratedDeathBenefits));
                break;
            // Form1098C sums vehicle sale proceeds and the value of goods or services as two
            // totals.
            case FormType.Form1098C:
                AddAmount(total, "GrossProceedsFromSaleOfVehAmt", records.Sum(r => r.VehicleSaleProceeds));
                AddAmount(total, "ValueOfGoodsAndSrvcForVehAmt", records.Sum(r => r.GoodsOrServicesValue));
                break;
            // Form1098F writes TotalAmt from TotalFineAmount alongside its three component sums.
            // Each is summed separately, and none is computed from the others.
            case FormType.Form1098F:
                AddAmount(total, "TotalAmt", records.Sum(r => r.TotalFineAmount));
                AddAmount(total, "ViolationOrPotViolationAmt", records.Sum(r => r.ViolationAmount));
                AddAmount(total, "RestitutionOrRemediationAmt", records.Sum(r => r.RestitutionAmount));
                AddAmount(total, "ComplianceAmt", records.Sum(r => r.ComplianceAmount));
                break;
            // Form1097BTC shares the twelve month properties and element names with Form1099K, and
            // adds TotalCreditsAmt from TotalBondCredits.
            case FormType.Form1097BTC:
                AddAmount(total, "TotalCreditsAmt", records.Sum(r => r.TotalBondCredits));
                AddAmount(total, "JanuaryAmt", records.Sum(r => r.JanuaryAmount));
                AddAmount(total, "FebruaryAmt", records.Sum(r => r.FebruaryAmount));
                AddAmount(total, "MarchAmt", records.Sum(r => r.MarchAmount));
                AddAmount(total, "AprilAmt", records.Sum(r => r.AprilAmount));
                AddAmount(total, "MayAmt", records.Sum(r => r.MayAmount));
                AddAmount(total, "JuneAmt", records.Sum(r => r.JuneAmount));
                AddAmount(total, "JulyAmt", records.Sum(r => r.JulyAmount));
                AddAmount(total, "AugustAmt", records.Sum(r => r.AugustAmount));
                AddAmount(total, "SeptemberAmt", records.Sum(r => r.SeptemberAmount));
                AddAmount(total, "OctoberAmt", records.Sum(r => r.OctoberAmount));
                AddAmount(total, "NovemberAmt", records.Sum(r => r.NovemberAmount));
                AddAmount(total, "DecemberAmt", records.Sum(r => r.DecemberAmount));
                break;
            // Form1098Q sums the annuity start amount, total premiums and fair market value.
            // QlacFairMarketValue feeds QLACFMVAmt.
            case FormType.Form1098Q:
                AddAmount(total, "AnnuityStartDtAmt", records.Sum(r => r.AnnuityStartAmount));
                AddAmount(total, "TotalPremiumsAmt", records.Sum(r => r.TotalQlacPremiums));
                AddAmount(total, "QLACFMVAmt", records.Sum(r => r.QlacFairMarketValue));
                break;
        }

        // The group built above becomes the sole child of IRSubmission1FormTotals. IrisElements.N
        // supplies the wrapper's element name just as it does for the group's.
        return new XElement(IrisElements.N("IRSubmission1FormTotals"), total);
    }
}
