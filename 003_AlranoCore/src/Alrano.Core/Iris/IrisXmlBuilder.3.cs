using System.Xml.Linq;
using Alrano.Core.Domain;
using Alrano.Core.Validation;

namespace Alrano.Core.Iris;

public partial class IrisXmlBuilder
{
    private static void AddBBoxes(XElement detail, FormRecord record, bool zeros)
    {
        AddIfPresent(detail, "CUSIPNum", Clean(record.CusipNumber, 9)?.ToUpperInvariant());
        detail.Add(new XElement(IrisElements.N("FATCAFilingRequirementInd"), IrisElements.Boolean(record.FatcaFilingRequirement)));
        AddIfPresent(detail, "Form8949ApplicableCheckboxCd", Clean(record.Form8949Code, 1)?.ToUpperInvariant());
        AddIfPresent(detail, "PropertyDesc", Clean(record.PropertyDescription, 100));
        if (record.AcquiredDate is { } acquired) detail.Add(new XElement(IrisElements.N("AcquiredDt"), acquired.ToString("yyyy-MM-dd")));
        if (record.SoldOrDisposedDate is { } sold) detail.Add(new XElement(IrisElements.N("SoldOrDisposedDt"), sold.ToString("yyyy-MM-dd")));
        AddSignedAmount(detail, "ProceedsAmt", record.Proceeds, zeros);
        AddAmount(detail, "CostOrOtherBasisAmt", record.CostOrOtherBasis, zeros);
        AddAmount(detail, "AccruedMarketDiscountAmt", record.AccruedMarketDiscount, zeros);
        AddAmount(detail, "NondeductibleWashSaleLossAmt", record.WashSaleLossDisallowed, zeros);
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
        AddSignedAmount(detail, "TYClosedContractProfitLossAmt", record.ClosedContractProfitLoss, zeros);
        AddSignedAmount(detail, "PriorYrOpenCntrctProfitLossAmt", record.PriorYearOpenContractProfitLoss, zeros);
        AddSignedAmount(detail, "CYOpenCntrctProfitLossAmt", record.CurrentYearOpenContractProfitLoss, zeros);
        AddSignedAmount(detail, "CntrctAggregateProfitLossAmt", record.AggregateContractProfitLoss, zeros);
        detail.Add(new XElement(IrisElements.N("BasisReportedInd"), IrisElements.Boolean(record.BasisReportedToIrs)));
        AddAmount(detail, "BarterAmt", record.BarterAmount, zeros);
    }

    private static void AddABoxes(XElement detail, FormRecord record, bool zeros)
    {
        if (record.AbandonmentOrAcquisitionDate is { } date) detail.Add(new XElement(IrisElements.N("AbandonmentOrAcquisitionDt"), date.ToString("yyyy-MM-dd")));
        AddAmount(detail, "PrincipalBalanceDueAmt", record.PrincipalBalanceDue, zeros);
        AddAmount(detail, "FairMarketValueAmt", record.FairMarketValue, zeros);
        detail.Add(new XElement(IrisElements.N("PersonallyLiableInd"), IrisElements.Boolean(record.PersonallyLiableForDebt)));
        AddIfPresent(detail, "PropertyDesc", Clean(record.PropertyDescription, 100));
    }

    private static void AddCBoxes(XElement detail, FormRecord record, bool zeros)
    {
        if (record.IdentifiableEventDate is { } date) detail.Add(new XElement(IrisElements.N("IdentifiableEventDt"), date.ToString("yyyy-MM-dd")));
        AddAmount(detail, "DebtDischargeAmt", record.DebtDischarged, zeros);
        AddAmount(detail, "InterestAmt", record.InterestIncludedInDebt, zeros);
        AddIfPresent(detail, "DebtDesc", Clean(record.DebtDescription, 100));
        detail.Add(new XElement(IrisElements.N("DebtorLiableDebtRepaymentInd"), IrisElements.Boolean(record.PersonallyLiableForDebt)));
        AddIfPresent(detail, "IdentifiableEventCd", Clean(record.IdentifiableEventCode, 1)?.ToUpperInvariant());
        AddAmount(detail, "FairMarketValueAmt", record.FairMarketValue, zeros);
    }

    private static void AddGBoxes(XElement detail, FormRecord record, bool zeros)
    {
        AddAmount(detail, "UnemploymentCompAmt", record.UnemploymentCompensation, zeros);
        AddAmount(detail, "StateLclRefundCreditOffsetAmt", record.StateLocalRefund, zeros);
        if (record.RefundForTaxYear is { } year) detail.Add(new XElement(IrisElements.N("RefundCreditOffsetTaxYr"), year));
        AddAmount(detail, "FederalIncomeTaxWithheldAmt", record.FederalIncomeTaxWithheld, zeros);
        AddAmount(detail, "RTAAPaymentsAmt", record.RtaaPayments, zeros);
        AddAmount(detail, "TaxableGrantsAmt", record.TaxableGrants, zeros);
        AddAmount(detail, "AgriculturePaymentsAmt", record.AgriculturePayments, zeros);
        detail.Add(new XElement(IrisElements.N("TradeOrBusinessIncomeInd"), IrisElements.Boolean(record.TradeOrBusinessIncome)));
        AddAmount(detail, "MarketGainAmt", record.MarketGain, zeros);
        AddAmount(detail, "FamilyLeaveBenefitsAmt", record.FamilyLeaveBenefits, zeros);
    }

    private static void AddOidBoxes(XElement detail, FormRecord record, bool zeros)
    {
        AddAmount(detail, "OriginalIssueDiscountAmt", record.OriginalIssueDiscount, zeros);
        AddAmount(detail, "OtherPeriodicInterestAmt", record.OtherPeriodicInterest, zeros);
        AddAmount(detail, "EarlyWithdrawalPenaltyAmt", record.EarlyWithdrawalPenalty, zeros);
        AddAmount(detail, "FederalIncomeTaxWithheldAmt", record.FederalIncomeTaxWithheld, zeros);
        AddAmount(detail, "MarketDiscountAmt", record.MarketDiscount, zeros);
        AddAmount(detail, "AcquisitionPremiumAmt", record.AcquisitionPremium, zeros);
        AddIfPresent(detail, "CUSIPNumberOrObligationDesc", Clean(record.CusipOrObligationDescription, 100));
        AddAmount(detail, "TreasuryObligationOIDAmt", record.TreasuryObligationOid, zeros);
        AddAmount(detail, "InvestmentExpenseAmt", record.InvestmentExpenses, zeros);
        AddAmount(detail, "BondPremiumAmt", record.BondPremium, zeros);
        AddAmount(detail, "TaxExemptOIDAmt", record.TaxExemptOid, zeros);
    }

    private static void AddKBoxes(XElement detail, FormRecord record, bool zeros)
    {
        detail.Add(new XElement(IrisElements.N("PSEInd"), IrisElements.Boolean(record.IsPaymentSettlementEntity)));
        detail.Add(new XElement(IrisElements.N("EPFOrOtherThirdPartyInd"), IrisElements.Boolean(record.IsElectronicPaymentFacilitator)));
        detail.Add(new XElement(IrisElements.N("PaymentCardInd"), IrisElements.Boolean(record.IsPaymentCardTransaction)));
        detail.Add(new XElement(IrisElements.N("ThirdPartyNetworkInd"), IrisElements.Boolean(record.IsThirdPartyNetworkTransaction)));
        AddIfPresent(detail, "PSENm", Clean(record.PaymentSettlementEntityName, 80));
        AddIfPresent(detail, "PSEPhoneNum", DigitsOnly(record.PaymentSettlementEntityPhone));
        detail.Add(new XElement(IrisElements.N("SecondTINNoticeInd"), IrisElements.Boolean(record.Recipient.SecondTinNotice)));
        AddAmount(detail, "GrossAmt", record.GrossPaymentCardAmount, zeros);
        AddAmount(detail, "CardNotPresentTransAmt", record.CardNotPresentAmount, zeros);
        AddAmount(detail, "CashTipsAmt", record.CashTips, zeros);
        AddIfPresent(detail, "TreasuryTippedOccupationCd", Clean(record.TtocCodes, 6));
        AddIfPresent(detail, "MerchantCategoryCd", Clean(record.MerchantCategoryCode, 4));
        if (record.PaymentTransactionCount is { } count) detail.Add(new XElement(IrisElements.N("PaymentTransactionCnt"), count));
        AddAmount(detail, "FederalIncomeTaxWithheldAmt", record.FederalIncomeTaxWithheld, zeros);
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

    private static void AddMortgageBoxes(XElement detail, FormRecord record, bool zeros)
    {
        AddAmount(detail, "MortgageInterestReceivedAmt", record.MortgageInterestReceived, zeros);
        AddAmount(detail, "OutstandingMortgPrincipalAmt", record.OutstandingMortgagePrincipal, zeros);
        if (record.MortgageOriginationDate is { } origination) detail.Add(new XElement(IrisElements.N("MortgageOriginationDt"), origination.ToString("yyyy-MM-dd")));
        AddAmount(detail, "OverpaidInterestRefundAmt", record.OverpaidInterestRefund, zeros);
        AddAmount(detail, "MortgageInsurancePremiumsAmt", record.MortgageInsurancePremiums, zeros);
        AddAmount(detail, "PrinResPurchasePointsPaidAmt", record.PointsPaidOnPurchase, zeros);
        detail.Add(new XElement(IrisElements.N("PropAddrSameBorrowerAddrInd"), IrisElements.Boolean(record.PropertyAddressIsBorrowerAddress)));
        if (!record.PropertyAddressIsBorrowerAddress) AddIfPresent(detail, "PropertyDesc", Clean(record.PropertyAddress, 200));
        if (record.PropertiesSecuringMortgageCount is { } count) detail.Add(new XElement(IrisElements.N("PropertiesSecuringMortgageCnt"), count));
        AddIfPresent(detail, "OtherTxt", Clean(record.OtherText, 200));
        if (record.MortgageAcquisitionDate is { } acquired) detail.Add(new XElement(IrisElements.N("MortgageAcquisitionDt"), acquired.ToString("yyyy-MM-dd")));
    }

    private static void AddTuitionBoxes(XElement detail, FormRecord record, bool zeros)
    {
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

    private static void AddStudentLoanBoxes(XElement detail, FormRecord record)
    {
        detail.Add(new XElement(IrisElements.N("StudentLoanIntRcvdByLenderAmt"), FormatAmount(record.StudentLoanInterest ?? 0m)));
        detail.Add(new XElement(IrisElements.N("NotLoanOrigFeeOrCapInterestInd"), IrisElements.Boolean(record.ExcludesLoanOriginationFees)));
    }

    private static void AddSaBoxes(XElement detail, FormRecord record, bool zeros)
    {
        AddAmount(detail, "GrossDistributionAmt", record.GrossDistribution, zeros);
        AddAmount(detail, "ExcessContributionsEarningsAmt", record.ExcessContributionsEarnings, zeros);
        detail.Add(new XElement(IrisElements.N("Form1099SADistributionCd"), Clean(record.SaDistributionCode, 1) ?? "1"));
        AddAmount(detail, "FMVOnDateOfDeathAmt", record.FairMarketValueOnDeath, zeros);
        AddAccountTypeIndicators(detail, record);
    }

    private static void AddSaContributionBoxes(XElement detail, FormRecord record, bool zeros)
    {
        AddAmount(detail, "ArcherMSAContributionAmt", record.ArcherMsaContributions, zeros);
        AddAmount(detail, "TotalContributionsAmt", record.TotalContributions, zeros);
        AddAmount(detail, "PriorYearContributionAmt", record.PriorYearContributions, zeros);
        AddAmount(detail, "RolloverContributionAmt", record.RolloverContributions, zeros);
        AddAmount(detail, "EOYFairMarketValueAmt", record.EndOfYearFairMarketValue, zeros);
        AddAccountTypeIndicators(detail, record);
    }

    private static void AddAccountTypeIndicators(XElement detail, FormRecord record)
    {
        detail.Add(new XElement(IrisElements.N("HSAInd"), IrisElements.Boolean(record.IsHsa)));
        detail.Add(new XElement(IrisElements.N("ArcherMSAInd"), IrisElements.Boolean(record.IsArcherMsa)));
        detail.Add(new XElement(IrisElements.N("MAMSAInd"), IrisElements.Boolean(record.IsMedicareAdvantageMsa)));
    }

    private static void AddQBoxes(XElement detail, FormRecord record, bool zeros)
    {
        AddAmount(detail, "GrossDistributionAmt", record.GrossDistribution, zeros);
        AddSignedAmount(detail, "EarningsAmt", record.QEarnings, zeros);
        AddAmount(detail, "BasisAmt", record.QBasis, zeros);
        detail.Add(new XElement(IrisElements.N("TrusteeToTrusteeTransferInd"), IrisElements.Boolean(record.TrusteeToTrusteeTransfer)));
        detail.Add(new XElement(IrisElements.N("QTPToRothIRATransferInd"), IrisElements.Boolean(record.QtpToRothIraTransfer)));
        detail.Add(new XElement(IrisElements.N("DistriFromPrivateQTPInd"), IrisElements.Boolean(record.IsPrivateQtp)));
        detail.Add(new XElement(IrisElements.N("DistriFromStateQTPInd"), IrisElements.Boolean(record.IsStateQtp)));
        detail.Add(new XElement(IrisElements.N("DistriFromCoverdellESAInd"), IrisElements.Boolean(record.IsCoverdellEsa)));
        detail.Add(new XElement(IrisElements.N("NotDesignatedBeneficiaryInd"), IrisElements.Boolean(record.NotDesignatedBeneficiary)));
        AddIfPresent(detail, "Form1099QDistributionCd", Clean(record.QDistributionCode, 2));
    }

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
        if (record.RequiredMinimumDistributionDate is { } rmd) detail.Add(new XElement(IrisElements.N("RMDDt"), rmd.ToString("yyyy-MM-dd")));
        AddAmount(detail, "RMDAmt", record.RequiredMinimumDistributionAmount, zeros);
        if (record.PostponedContributionAmount is > 0m)
        {
            var postponed = new XElement(IrisElements.N("PostponedOrLateContributionGrp"), new XElement(IrisElements.N("ContributionAmt"), FormatAmount(record.PostponedContributionAmount.Value)));
            if (record.PostponedContributionYear is { } year) postponed.Add(new XElement(IrisElements.N("ContributionYr"), year));
            postponed.Add(new XElement(IrisElements.N("PostponedOrLateContributionCd"), Clean(record.PostponedContributionCode, 6) ?? "FD"));
            AddIfPresent(postponed, "PostponedOrLateContriReasonTxt", Clean(record.PostponedContributionReason, 100));
            detail.Add(postponed);
        }
        AddAmount(detail, "DistributionRepaymentAmt", record.DistributionRepaymentAmount, zeros);
        AddIfPresent(detail, "DistributionRepaymentCd", Clean(record.DistributionRepaymentCode, 2));
        AddAmount(detail, "FairMarketValueAmt", record.SpecifiedAssetFairMarketValue, zeros);
        AddIfPresent(detail, "FMVInvestmentTypeCd", Clean(record.SpecifiedAssetTypeCode, 10));
    }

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
        detail.Add(new XElement(IrisElements.N("SpecifiedCooperativeInd"), IrisElements.Boolean(record.IsSpecifiedCooperative)));
    }

    private static void AddW2GBoxes(XElement detail, FormRecord record, bool zeros)
    {
        AddAmount(detail, "GamblingReportableWinningAmt", record.GamblingWinnings, zeros);
        detail.Add(new XElement(IrisElements.N("GamblingWinningDt"), record.GamblingWinningDate.GetValueOrDefault().ToString("yyyy-MM-dd")));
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

    private static void AddVehicleLoanBoxes(XElement detail, FormRecord record, bool zeros)
    {
        detail.Add(new XElement(IrisElements.N("VehLoanInterestRcvdByLenderAmt"), FormatAmount(record.VehicleLoanInterest ?? 0m)));
        if (record.VehicleModelYear is { } year) detail.Add(new XElement(IrisElements.N("VehicleModelYr"), year));
        AddIfPresent(detail, "VehicleMakeNameTxt", Clean(record.VehicleMake, 50));
        AddIfPresent(detail, "VehicleModelNameTxt", Clean(record.VehicleModel, 50));
        detail.Add(new XElement(IrisElements.N("VIN"), Clean(record.VehicleIdentificationNumber, 17)?.ToUpperInvariant() ?? string.Empty));
        detail.Add(new XElement(IrisElements.N("LoanDt"), record.VehicleLoanDate.GetValueOrDefault().ToString("yyyy-MM-dd")));
        detail.Add(new XElement(IrisElements.N("AcquisitionDt"), (record.VehicleLoanAcquisitionDate ?? record.VehicleLoanDate.GetValueOrDefault()).ToString("yyyy-MM-dd")));
        detail.Add(new XElement(IrisElements.N("OutstandingPrincipalAmt"), FormatAmount(record.VehicleLoanPrincipal ?? 0m)));
        AddAmount(detail, "OverpaidInterestRefundAmt", record.OverpaidInterestRefund, zeros);
        detail.Add(new XElement(IrisElements.N("OriginalUsePurchaserInd"), IrisElements.Boolean(record.OriginalUsePurchaser)));
        detail.Add(new XElement(IrisElements.N("FinalAssemblyUSAInd"), IrisElements.Boolean(record.FinalAssemblyInUsa)));
    }

    private static void AddCoverdellBoxes(XElement detail, FormRecord record, bool zeros)
    {
        AddAmount(detail, "CoverdellESAContributionAmt", record.CoverdellContributions, zeros);
        AddAmount(detail, "RolloverContributionAmt", record.RolloverContributions, zeros);
    }

    private static void AddCapBoxes(XElement detail, FormRecord record, bool zeros)
    {
        if (record.SaleOrExchangeDate is { } soldOrExchanged) detail.Add(new XElement(IrisElements.N("SaleOrExchangeDt"), soldOrExchanged.ToString("yyyy-MM-dd")));
        AddAmount(detail, "AggregateReceivedAmt", record.AggregateReceived, zeros);
        AddCount(detail, "SharesExchangedCnt", record.SharesExchanged);
        AddIfPresent(detail, "StockClassDesc", Clean(record.StockClassDescription, 60));
    }
}
