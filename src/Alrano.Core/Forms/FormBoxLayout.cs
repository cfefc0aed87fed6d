/*
 * Turns one FormRecord into the ordered boxes of a printed information return and answers what a
 * renderer asks about that form. For picks a builder by FormType, and uses the tax year only for
 * 1099-NEC and 1099-MISC. Each builder formats fields through the private helpers at the end,
 * which yield null for anything that should print blank. StateColumns, the Has… predicates,
 * OmbNumber, FormNumber, FormTitle and Revision describe the rest of the page, and PrimaryAmount
 * sums the headline money fields. StateColumns throws for every type HasStateBlock rejects, so
 * callers check HasStateBlock first.
 */
using Alrano.Core.Domain;
using Alrano.Core.Validation;

namespace Alrano.Core.Forms;

/// <summary>
/// The printed-form surface of each data model: a model can hold every field, but the
/// form has a fixed set of boxes, each with an official number, title, and position.
/// One definition feeds the preview, the print template, and the PDF writer, so the
/// three can never drift apart.
///
/// Form 1099-NEC and Form 1099-MISC changed in the 2026 revision, so each has one
/// layout per revision and <see cref="For"/> switches on
/// <see cref="UsesTipAndOvertimeRevision"/>. Every other form has a single layout.
/// </summary>
public static class FormBoxLayout
{
    /// <summary>The earliest tax year this library lays out.</summary>
    public const int FirstSupportedTaxYear = 2025;

    /// <summary>The tax year the tip and overtime boxes came into being, on
    /// Form 1099-NEC and Form 1099-MISC.</summary>
    public const int FirstTipAndOvertimeTaxYear = 2026;

    /// <summary>
    /// True when the supported form interleaves the tip (TTOC) and overtime boxes into
    /// the numbered box list — the Form 1099-NEC and Form 1099-MISC revision that first
    /// applies to tax year 2026.
    /// </summary>
    public static bool UsesTipAndOvertimeRevision(int taxYear) => taxYear >= FirstTipAndOvertimeTaxYear;

    /// <summary>
    /// The boxes of this form-year, in the order the filer reads them.
    /// Code and checkbox boxes (Form 8949 code, FATCA filing requirement, ...) are
    /// included because they are printed and must not be lost in a reformat.
    /// </summary>
    public static IReadOnlyList<FormBox> For(FormRecord record, FormType formType, int taxYear) => formType switch
    {
        // Form 1099-NEC and Form 1099-MISC have one layout before the 2026 revision
        // and another from it on.
        FormType.Form1099NEC => UsesTipAndOvertimeRevision(taxYear) ? Nec2026(record) : Nec2025(record),
        FormType.Form1099MISC => UsesTipAndOvertimeRevision(taxYear) ? Misc2026(record) : Misc2025(record),
        FormType.Form1099INT => Int(record),
        FormType.Form1099DIV => Div(record),
        FormType.Form1099R => R(record),
        FormType.Form1099S => S(record),
        FormType.Form1099B => B(record),
        FormType.Form1099A => A(record),
        FormType.Form1099C => C(record),
        FormType.Form1099G => G(record),
        FormType.Form1099OID => Oid(record),
        FormType.Form1099K => K(record),
        FormType.Form1098 => Mortgage(record),
        FormType.Form1098T => Tuition(record),
        FormType.Form1098E => StudentLoan(record),
        FormType.Form1099SA => Sa(record),
        FormType.Form5498SA => SaContributions(record),
        FormType.Form1099Q => Q(record),
        FormType.Form5498 => Ira(record),
        FormType.Form1099PATR => Patr(record),
        FormType.FormW2G => W2G(record),
        FormType.Form1098VLI => VehicleLoan(record),
        FormType.Form5498ESA => Coverdell(record),
        FormType.Form1099CAP => Cap(record),
        FormType.Form1099LPS => Lps(record),
        FormType.Form1099SB => Sb(record),
        FormType.Form1099LS => Ls(record),
        FormType.Form1099QA => Qa(record),
        FormType.Form5498QA => QaContributions(record),
        FormType.Form5498TA => TrumpAccount(record),
        FormType.Form3921 => Iso(record),
        FormType.Form3922 => Espp(record),
        FormType.Form1099DA => DigitalAsset(record),
        FormType.Form1099LTC => Ltc(record),
        FormType.Form1098C => DonatedVehicle(record),
        FormType.Form1098F => Fine(record),
        FormType.Form1097BTC => BondCredit(record),
        FormType.Form1098Q => Qlac(record),
        _ => throw new NotSupportedException($"No printed layout is implemented for {formType}."),
    };

    /// <summary>
    /// Form 1099-NEC for tax year 2026, in the 2026-revision numbering. Box 1a is
    /// nonemployee compensation; 1b is cash tips; 1c is the TTOC; 1d is qualified
    /// overtime compensation; box 2 is the direct-sales checkbox; box 3 is excess
    /// golden parachute payments; box 4 is federal income tax withheld.
    /// </summary>
    private static List<FormBox> Nec2026(FormRecord r) => new()
    {
        new("1a", "Nonemployee compensation", Money(r.NonemployeeCompensation)),
        new("1b", "Cash tips", Money(r.CashTips)),
        new("1c", "TTOC", Code(r.TtocCodes), BoxKind.Code),
        new("1d", "Overtime compensation", Money(r.QualifiedOvertimeCompensation)),
        new("2", "Payer made direct sales totaling $5,000 or more of consumer products to recipient for resale",
            Check(r.DirectSalesIndicator), BoxKind.Checkbox),
        new("3", "Excess golden parachute payments", Money(r.ExcessGoldenParachute)),
        new("4", "Federal income tax withheld", Money(r.FederalIncomeTaxWithheld)),
    };

    /// <summary>
    /// Form 1099-MISC for tax year 2026, in the 2026-revision numbering. Box 13a is
    /// cash tips, 13b the TTOC, box 14 is qualified overtime compensation, and box 15
    /// is nonqualified deferred compensation.
    /// </summary>
    private static List<FormBox> Misc2026(FormRecord r) => new()
    {
        new("1", "Rents", Money(r.Rents)),
        new("2", "Royalties", Money(r.Royalties)),
        new("3", "Other income", Money(r.OtherIncome)),
        new("4", "Federal income tax withheld", Money(r.FederalIncomeTaxWithheld)),
        new("5", "Fishing boat proceeds", Money(r.FishingBoatProceeds)),
        new("6", "Medical and health care payments", Money(r.MedicalHealthPayments)),
        new("7", "Payer made direct sales totaling $5,000 or more of consumer products to recipient for resale",
            Check(r.DirectSalesIndicator), BoxKind.Checkbox),
        new("8", "Substitute payments in lieu of dividends or interest", Money(r.SubstitutePayments)),
        new("9", "Crop insurance proceeds", Money(r.CropInsuranceProceeds)),
        new("10", "Gross proceeds paid to an attorney", Money(r.GrossProceedsToAttorney)),
        new("11", "Fish purchased for resale", Money(r.FishPurchasedForResale)),
        new("12", "Section 409A deferrals", Money(r.Section409ADeferrals)),
        new("13a", "Cash tips", Money(r.CashTips)),
        new("13b", "TTOC", Code(r.TtocCodes), BoxKind.Code),
        new("14", "Overtime compensation", Money(r.QualifiedOvertimeCompensation)),
        new("15", "Nonqualified deferred compensation", Money(r.NonqualifiedDeferredComp)),
    };

    /// <summary>
    /// Form 1099-NEC for tax year 2025, the form printed before the 2026 revision:
    /// box 1 is nonemployee compensation, box 2 the direct-sales checkbox, box 3 the
    /// golden-parachute payment, and box 4 the withheld tax.
    /// </summary>
    private static List<FormBox> Nec2025(FormRecord r) => new()
    {
        new("1", "Nonemployee compensation", Money(r.NonemployeeCompensation)),
        new("2", "Payer made direct sales totaling $5,000 or more of consumer products to recipient for resale",
            Check(r.DirectSalesIndicator), BoxKind.Checkbox),
        new("3", "Excess golden parachute payments", Money(r.ExcessGoldenParachute)),
        new("4", "Federal income tax withheld", Money(r.FederalIncomeTaxWithheld)),
    };

    /// <summary>
    /// Form 1099-MISC for tax year 2025, the form printed before the 2026 revision:
    /// box 7 is the direct-sales checkbox, box 13 the FATCA filing requirement, box 14
    /// is left blank, and box 15 is nonqualified deferred compensation.
    /// </summary>
    private static List<FormBox> Misc2025(FormRecord r) => new()
    {
        new("1", "Rents", Money(r.Rents)),
        new("2", "Royalties", Money(r.Royalties)),
        new("3", "Other income", Money(r.OtherIncome)),
        new("4", "Federal income tax withheld", Money(r.FederalIncomeTaxWithheld)),
        new("5", "Fishing boat proceeds", Money(r.FishingBoatProceeds)),
        new("6", "Medical and health care payments", Money(r.MedicalHealthPayments)),
        new("7", "Payer made direct sales totaling $5,000 or more of consumer products to recipient for resale",
            Check(r.DirectSalesIndicator), BoxKind.Checkbox),
        new("8", "Substitute payments in lieu of dividends or interest", Money(r.SubstitutePayments)),
        new("9", "Crop insurance proceeds", Money(r.CropInsuranceProceeds)),
        new("10", "Gross proceeds paid to an attorney", Money(r.GrossProceedsToAttorney)),
        new("11", "Fish purchased for resale", Money(r.FishPurchasedForResale)),
        new("12", "Section 409A deferrals", Money(r.Section409ADeferrals)),
        new("13", "FATCA filing requirement", Check(r.FatcaFilingRequirement), BoxKind.Checkbox),
        new("14", string.Empty, null),
        new("15", "Nonqualified deferred compensation", Money(r.NonqualifiedDeferredComp)),
    };

    /// <summary>
    /// Form 1099-INT: boxes 1 through 14; box 14 is the tax-exempt and tax credit bond
    /// CUSIP number.
    /// </summary>
    private static List<FormBox> Int(FormRecord r) => new()
    {
        new("1", "Interest income", Money(r.InterestIncome)),
        new("2", "Early withdrawal penalty", Money(r.EarlyWithdrawalPenalty)),
        new("3", "Interest on U.S. Savings Bonds and Treasury obligations", Money(r.InterestOnUsSavingsBonds)),
        new("4", "Federal income tax withheld", Money(r.FederalIncomeTaxWithheld)),
        new("5", "Investment expenses", Money(r.InvestmentExpenses)),
        new("6", "Foreign tax paid", Money(r.ForeignTaxPaid)),
        new("7", "Foreign country or U.S. territory", Code(r.ForeignTaxCountry), BoxKind.Code),
        new("8", "Tax-exempt interest", Money(r.TaxExemptInterest)),
        new("9", "Specified private activity bond interest", Money(r.SpecifiedPrivateActivityBondInterest)),
        new("10", "Market discount", Money(r.MarketDiscount)),
        new("11", "Bond premium", Money(r.BondPremium)),
        new("12", "Bond premium on Treasury obligations", Money(r.BondPremiumOnTreasuryObligations)),
        new("13", "Bond premium on tax-exempt bond", Money(r.BondPremiumOnTaxExemptBond)),
        new("14", "Tax-exempt and tax credit bond CUSIP no.", Code(r.TaxExemptBondCusip), BoxKind.Code),
    };

    /// <summary>
    /// Form 1099-DIV: boxes 1a through 13, with the FATCA filing-requirement checkbox
    /// at box 11.
    /// </summary>
    private static List<FormBox> Div(FormRecord r) => new()
    {
        new("1a", "Total ordinary dividends", Money(r.TotalOrdinaryDividends)),
        new("1b", "Qualified dividends", Money(r.QualifiedDividends)),
        new("2a", "Total capital gain distr.", Money(r.TotalCapitalGainDistributions)),
        new("2b", "Unrecap. Sec. 1250 gain", Money(r.UnrecapturedSection1250Gain)),
        new("2c", "Section 1202 gain", Money(r.Section1202Gain)),
        new("2d", "Collectibles (28%) gain", Money(r.Collectibles28PercentGain)),
        new("2e", "Section 897 ordinary dividends", Money(r.Section897OrdinaryDividends)),
        new("2f", "Section 897 capital gain", Money(r.Section897CapitalGain)),
        new("3", "Nondividend distributions", Money(r.NondividendDistributions)),
        new("4", "Federal income tax withheld", Money(r.FederalIncomeTaxWithheld)),
        new("5", "Section 199A dividends", Money(r.Section199ADividends)),
        new("6", "Investment expenses", Money(r.InvestmentExpenses)),
        new("7", "Foreign tax paid", Money(r.ForeignTaxPaid)),
        new("8", "Foreign country or U.S. possession", Code(r.ForeignTaxCountry), BoxKind.Code),
        new("9", "Cash liquidation distributions", Money(r.CashLiquidationDistributions)),
        new("10", "Noncash liquidation distributions", Money(r.NoncashLiquidationDistributions)),
        new("11", "FATCA filing requirement", Check(r.FatcaFilingRequirement), BoxKind.Checkbox),
        new("12", "Exempt-interest dividends", Money(r.ExemptInterestDividends)),
        new("13", "Specified private activity bond interest dividends", Money(r.PrivateActivityBondDividends)),
    };

    /// <summary>
    /// Form 1099-R: box 7 carries the distribution code(s) next to the IRA/SEP/SIMPLE
    /// checkbox, and box 8 prints both an amount and a percentage.
    /// </summary>
    private static List<FormBox> R(FormRecord r) => new()
    {
        new("1", "Gross distribution", Money(r.GrossDistribution)),
        new("2a", "Taxable amount", Money(r.TaxableAmount)),
        new("2b", "Taxable amount not determined", Check(r.TaxableAmountNotDetermined), BoxKind.Checkbox),
        new("2b", "Total distribution", Check(r.TotalDistribution), BoxKind.Checkbox),
        new("3", "Capital gain (included in box 2a)", Money(r.CapitalGain)),
        new("4", "Federal income tax withheld", Money(r.FederalIncomeTaxWithheld)),
        new("5", "Employee contributions/Designated Roth contributions or insurance premiums", Money(r.EmployeeContributions)),
        new("6", "Net unrealized appreciation in employer's securities", Money(r.NetUnrealizedAppreciation)),
        new("7", "Distribution code(s)", Code(r.DistributionCodes), BoxKind.Code),
        new(string.Empty, "IRA/SEP/SIMPLE", Check(r.IraSepSimple), BoxKind.Checkbox),
        new("8", "Other", Money(r.OtherDistribution)),
        new("8", "Other %", Percent(r.OtherDistributionPercent), BoxKind.Code),
        new("9a", "Your percentage of total distribution", Percent(r.PercentageOfTotalDistribution), BoxKind.Code),
        new("9b", "Total employee contributions", Money(r.TotalEmployeeContributions)),
        new("10", "Amount allocable to IRR within 5 years", Money(r.AmountAllocableToIrr)),
        new("11", "1st year of desig. Roth contrib.", Year(r.DesignatedRothFirstYear), BoxKind.Code),
        new("13", "Date of payment", Date(r.PaymentDate), BoxKind.Code),
    };

    /// <summary>
    /// Form 1099-S builder. The closing date goes through Date and carries BoxKind.Code, unlike the
    /// money entries, which pass no kind. Boxes 4 and 5 are plain flags that print X when true and
    /// blank otherwise. HasStateBlock, HasWithholdingBox and HasSecondTinNoticeBox all return false
    /// for this type. PrimaryAmount takes only box 2, GrossProceeds, as the headline, so the
    /// buyer's share of real estate tax in box 6 never raises it. A whitespace-only address prints
    /// blank because Code rejects it.
    /// </summary>
    private static List<FormBox> S(FormRecord r) => new()
    {
        new("1", "Date of closing", Date(r.ClosingDate), BoxKind.Code),
        new("2", "Gross proceeds", Money(r.GrossProceeds)),
        new("3", "Address or legal description", Code(r.AddressOrLegalDescription), BoxKind.Code),
        new("4", "Transferor received or will receive property or services", Check(r.TransferorReceivedConsideration), BoxKind.Checkbox),
        new("5", "Transferor is a foreign person", Check(r.TransferorIsForeignPerson), BoxKind.Checkbox),
        new("6", "Buyer's part of real estate tax", Money(r.BuyerPartOfRealEstateTax)),
    };

    /// <summary>
    /// Form 1099-B: the Form 8949 code and CUSIP number, then boxes 1a through 13.
    /// </summary>
    private static List<FormBox> B(FormRecord r) => new()
    {
        new(string.Empty, "Applicable checkbox on Form 8949", Code(r.Form8949Code), BoxKind.Code),
        new(string.Empty, "CUSIP number", Code(r.CusipNumber), BoxKind.Code),
        new("1a", "Description of property", Code(r.PropertyDescription), BoxKind.Code),
        new("1b", "Date acquired", Date(r.AcquiredDate), BoxKind.Code),
        new("1c", "Date sold or disposed", Date(r.SoldOrDisposedDate), BoxKind.Code),
        new("1d", "Proceeds", Money(r.Proceeds)),
        new("1e", "Cost or other basis", Money(r.CostOrOtherBasis)),
        new("1f", "Accrued market discount", Money(r.AccruedMarketDiscount)),
        new("1g", "Wash sale loss disallowed", Money(r.WashSaleLossDisallowed)),
        // Boxes 2, 3, 6, and 7 are indicators, not amounts.
        new("2", "Short-term gain or loss", Check(r.ShortTermGainLoss), BoxKind.Checkbox),
        new("2", "Long-term gain or loss", Check(r.LongTermGainLoss), BoxKind.Checkbox),
        new("2", "Ordinary", Check(r.OrdinaryGainLoss), BoxKind.Checkbox),
        new("3", "Collectibles", Check(r.Collectibles), BoxKind.Checkbox),
        new("3", "QOF", Check(r.QualifiedOpportunityFund), BoxKind.Checkbox),
        new("4", "Federal income tax withheld", Money(r.FederalIncomeTaxWithheld)),
        new("5", "Noncovered security", Check(r.NoncoveredSecurity), BoxKind.Checkbox),
        new("6", "Reported to IRS: gross proceeds", Check(r.ProceedsAreGross), BoxKind.Checkbox),
        new("6", "Reported to IRS: net proceeds", Check(r.ProceedsAreNet), BoxKind.Checkbox),
        new("7", "Loss not allowed based on amount in 1d", Check(r.LossNotAllowed), BoxKind.Checkbox),
        new("8", "Profit or (loss) realized on closed contracts", Signed(r.ClosedContractProfitLoss)),
        new("9", "Unrealized profit or (loss) on open contracts — prior year", Signed(r.PriorYearOpenContractProfitLoss)),
        new("10", "Unrealized profit or (loss) on open contracts — this year", Signed(r.CurrentYearOpenContractProfitLoss)),
        new("11", "Aggregate profit or (loss) on contracts", Signed(r.AggregateContractProfitLoss)),
        new("12", "Basis reported to IRS", Check(r.BasisReportedToIrs), BoxKind.Checkbox),
        new("13", "Bartering", Money(r.BarterAmount)),
    };

    /// <summary>
    /// Form 1099-A builder, with five entries numbered 1, 2, 4, 5 and 6. PrincipalBalanceDue in box
    /// 2 is the value PrimaryAmount reports for this form. PersonallyLiableForDebt and
    /// FairMarketValue are the same record fields Form 1099-C reads, and PropertyDescription is
    /// also Form 1099-B box 1a. A value filled in for one of these forms therefore appears on the
    /// other if the same record is laid out as that type. The date prints as text through Date and
    /// carries BoxKind.Code.
    /// </summary>
    private static List<FormBox> A(FormRecord r) => new()
    {
        new("1", "Date of lender's acquisition or knowledge of abandonment", Date(r.AbandonmentOrAcquisitionDate), BoxKind.Code),
        new("2", "Balance of principal outstanding", Money(r.PrincipalBalanceDue)),
        new("4", "Fair market value of property", Money(r.FairMarketValue)),
        new("5", "Borrower was personally liable for repayment of the debt", Check(r.PersonallyLiableForDebt), BoxKind.Checkbox),
        new("6", "Description of property", Code(r.PropertyDescription), BoxKind.Code),
    };

    /// <summary>
    /// Form 1099-C builder. Per its label, box 3 holds interest already included in box 2, so
    /// PrimaryAmount counts only DebtDischarged and never adds InterestIncludedInDebt; the headline
    /// does not count that interest twice. Box 6 prints IdentifiableEventCode trimmed, and blank
    /// when it is empty or whitespace. FairMarketValue in box 7 goes through Money, so a zero or
    /// negative value prints blank rather than 0.00. The liability flag prints X only when true.
    /// </summary>
    private static List<FormBox> C(FormRecord r) => new()
    {
        new("1", "Date of identifiable event", Date(r.IdentifiableEventDate), BoxKind.Code),
        new("2", "Amount of debt discharged", Money(r.DebtDischarged)),
        new("3", "Interest, if included in box 2", Money(r.InterestIncludedInDebt)),
        new("4", "Debt description", Code(r.DebtDescription), BoxKind.Code),
        new("5", "Debtor was personally liable for repayment of the debt", Check(r.PersonallyLiableForDebt), BoxKind.Checkbox),
        new("6", "Identifiable event code", Code(r.IdentifiableEventCode), BoxKind.Code),
        new("7", "Fair market value of property", Money(r.FairMarketValue)),
    };

    /// <summary>
    /// Form 1099-G: boxes 1 through 9. The state boxes 10a, 10b, and 11 are printed
    /// from <see cref="StateColumns"/>.
    /// </summary>
    private static List<FormBox> G(FormRecord r) => new()
    {
        new("1", "Unemployment compensation", Money(r.UnemploymentCompensation)),
        new("2", "State or local income tax refunds, credits, or offsets", Money(r.StateLocalRefund)),
        new("3", "Box 2 amount is for tax year", Year(r.RefundForTaxYear), BoxKind.Code),
        new("4", "Federal income tax withheld", Money(r.FederalIncomeTaxWithheld)),
        new("5", "RTAA payments", Money(r.RtaaPayments)),
        new("6", "Taxable grants", Money(r.TaxableGrants)),
        new("7", "Agriculture payments", Money(r.AgriculturePayments)),
        new("8", "If checked, box 2 is trade or business income", Check(r.TradeOrBusinessIncome), BoxKind.Checkbox),
        new("9", "Market gain", Money(r.MarketGain)),
    };

    /// <summary>
    /// Form 1099-OID: boxes 1 through 11. The state boxes 12 through 14 are printed
    /// from <see cref="StateColumns"/>.
    /// </summary>
    private static List<FormBox> Oid(FormRecord r) => new()
    {
        new("1", "Original issue discount for the year", Money(r.OriginalIssueDiscount)),
        new("2", "Other periodic interest", Money(r.OtherPeriodicInterest)),
        new("3", "Early withdrawal penalty", Money(r.EarlyWithdrawalPenalty)),
        new("4", "Federal income tax withheld", Money(r.FederalIncomeTaxWithheld)),
        new("5", "Market discount", Money(r.MarketDiscount)),
        new("6", "Acquisition premium", Money(r.AcquisitionPremium)),
        new("7", "Description", Code(r.CusipOrObligationDescription), BoxKind.Code),
        new("8", "Original issue discount on U.S. Treasury obligations", Money(r.TreasuryObligationOid)),
        new("9", "Investment expenses", Money(r.InvestmentExpenses)),
        new("10", "Bond premium", Money(r.BondPremium)),
        new("11", "Tax-exempt OID", Money(r.TaxExemptOid)),
    };

    /// <summary>
    /// Form 1099-K: the filer and transaction-type checkboxes and the PSE's name and
    /// telephone number, then boxes 1a through 5l.
    /// </summary>
    private static List<FormBox> K(FormRecord r) => new()
    {
        new(string.Empty, "Payment settlement entity (PSE)", Check(r.IsPaymentSettlementEntity), BoxKind.Checkbox),
        new(string.Empty, "Electronic payment facilitator (EPF)/Other third party", Check(r.IsElectronicPaymentFacilitator), BoxKind.Checkbox),
        new(string.Empty, "Payment card", Check(r.IsPaymentCardTransaction), BoxKind.Checkbox),
        new(string.Empty, "Third party network", Check(r.IsThirdPartyNetworkTransaction), BoxKind.Checkbox),
        new(string.Empty, "PSE's name and telephone number", Code(Join(r.PaymentSettlementEntityName, r.PaymentSettlementEntityPhone)), BoxKind.Code),
        new("1a", "Gross amount of payment card/third party network transactions", Money(r.GrossPaymentCardAmount)),
        new("1b", "Card not present transactions", Money(r.CardNotPresentAmount)),
        new("1c", "Cash tips", Money(r.CashTips)),
        new("1d", "TTOC", Code(r.TtocCodes), BoxKind.Code),
        new("2", "Merchant category code", Code(r.MerchantCategoryCode), BoxKind.Code),
        new("3", "Number of payment transactions", Count(r.PaymentTransactionCount), BoxKind.Code),
        new("4", "Federal income tax withheld", Money(r.FederalIncomeTaxWithheld)),
        new("5a", "January", Money(r.JanuaryAmount)),
        new("5b", "February", Money(r.FebruaryAmount)),
        new("5c", "March", Money(r.MarchAmount)),
        new("5d", "April", Money(r.AprilAmount)),
        new("5e", "May", Money(r.MayAmount)),
        new("5f", "June", Money(r.JuneAmount)),
        new("5g", "July", Money(r.JulyAmount)),
        new("5h", "August", Money(r.AugustAmount)),
        new("5i", "September", Money(r.SeptemberAmount)),
        new("5j", "October", Money(r.OctoberAmount)),
        new("5k", "November", Money(r.NovemberAmount)),
        new("5l", "December", Money(r.DecemberAmount)),
    };

    /// <summary>
    /// Form 1098 builder with eleven boxes. PrimaryAmount adds boxes 1, 4, 5 and 6 and leaves out
    /// box 2, the outstanding principal. A loan with 300,000 principal and 9,000 interest therefore
    /// has a headline of 9,000 plus any points, premiums and refund. Box 9 goes through Count, so 0
    /// properties prints blank and 2 prints 2. Box 10 prints OtherText as free text.
    /// OverpaidInterestRefund is the same field Form 1098-VLI prints in box 5.
    /// </summary>
    private static List<FormBox> Mortgage(FormRecord r) => new()
    {
        new("1", "Mortgage interest received from payer(s)/borrower(s)", Money(r.MortgageInterestReceived)),
        new("2", "Outstanding mortgage principal", Money(r.OutstandingMortgagePrincipal)),
        new("3", "Mortgage origination date", Date(r.MortgageOriginationDate), BoxKind.Code),
        new("4", "Refund of overpaid interest", Money(r.OverpaidInterestRefund)),
        new("5", "Mortgage insurance premiums", Money(r.MortgageInsurancePremiums)),
        new("6", "Points paid on purchase of principal residence", Money(r.PointsPaidOnPurchase)),
        new("7", "Address of property securing mortgage is the same as payer's/borrower's address",
            Check(r.PropertyAddressIsBorrowerAddress), BoxKind.Checkbox),
        new("8", "Address or description of property securing mortgage", Code(r.PropertyAddress), BoxKind.Code),
        new("9", "Number of properties securing the mortgage", Count(r.PropertiesSecuringMortgageCount), BoxKind.Code),
        new("10", "Other", Code(r.OtherText), BoxKind.Code),
        new("11", "Mortgage acquisition date", Date(r.MortgageAcquisitionDate), BoxKind.Code),
    };

    /// <summary>
    /// Form 1098-T builder: box 1 followed directly by boxes 4 through 10, with no entries numbered
    /// 2 or 3. PrimaryAmount adds box 1 and box 5, so 6,000 in payments and 2,500 in scholarships
    /// give a headline of 8,500. The prior-year adjustments in boxes 4 and 6 and the reimbursement
    /// in box 10 are printed but not counted. A negative adjustment prints blank, because Money
    /// shows only amounts above zero. Boxes 7, 8 and 9 are independent flags.
    /// </summary>
    private static List<FormBox> Tuition(FormRecord r) => new()
    {
        new("1", "Payments received for qualified tuition and related expenses", Money(r.QualifiedTuitionPayments)),
        new("4", "Adjustments made for a prior year", Money(r.PriorYearTuitionAdjustments)),
        new("5", "Scholarships or grants", Money(r.GrantsOrScholarships)),
        new("6", "Adjustments to scholarships or grants for a prior year", Money(r.PriorYearScholarshipAdjustments)),
        new("7", "Checked if the amount in box 1 includes amounts for an academic period beginning January–March",
            Check(r.IncludesNextPeriodAmounts), BoxKind.Checkbox),
        new("8", "Check if at least half-time student", Check(r.HalfTimeStudent), BoxKind.Checkbox),
        new("9", "Check if a graduate student", Check(r.GraduateStudent), BoxKind.Checkbox),
        new("10", "Ins. contract reimb./refund", Money(r.InsuranceReimbursement)),
    };

    /// <summary>
    /// Form 1098-E builder with only two entries. Box 1 is the only money box and the whole
    /// PrimaryAmount, so 1,200 in interest gives a headline of 1,200. A null or zero amount gives a
    /// headline of zero and a blank box. The box 2 flag prints X when ExcludesLoanOriginationFees
    /// is true. The form has no state block, withholding box or second TIN box, so nothing else is
    /// drawn from the record for this type.
    /// </summary>
    private static List<FormBox> StudentLoan(FormRecord r) => new()
    {
        new("1", "Student loan interest received by lender", Money(r.StudentLoanInterest)),
        new("2", "Check if box 1 does not include loan origination fees and/or capitalized interest for loans made before September 1, 2004",
            Check(r.ExcludesLoanOriginationFees), BoxKind.Checkbox),
    };

    /// <summary>
    /// Form 1099-SA builder. Box 5 appears three times, once per account type, each a separate
    /// flag. Nothing here makes them exclusive, so a record can mark one, several or none. IsHsa,
    /// IsArcherMsa and IsMedicareAdvantageMsa are the same fields Form 5498-SA prints in box 6.
    /// PrimaryAmount is GrossDistribution alone, the field Forms 1099-R, 1099-Q and 1099-QA also
    /// use for box 1. The box 2 earnings on excess contributions do not raise it.
    /// </summary>
    private static List<FormBox> Sa(FormRecord r) => new()
    {
        new("1", "Gross distribution", Money(r.GrossDistribution)),
        new("2", "Earnings on excess cont.", Money(r.ExcessContributionsEarnings)),
        new("3", "Distribution code", Code(r.SaDistributionCode), BoxKind.Code),
        new("4", "FMV on date of death", Money(r.FairMarketValueOnDeath)),
        new("5", "HSA", Check(r.IsHsa), BoxKind.Checkbox),
        new("5", "Archer MSA", Check(r.IsArcherMsa), BoxKind.Checkbox),
        new("5", "MA MSA", Check(r.IsMedicareAdvantageMsa), BoxKind.Checkbox),
    };

    /// <summary>
    /// Form 5498-SA builder. Box 3 reads PriorYearContributions. PrimaryAmount adds boxes 1, 2, 4
    /// and 5 but not box 3. With 1,000 in box 1, 3,000 in box 2, 500 rolled over and an account
    /// value of 12,000, the headline is 16,500, which includes the year-end value.
    /// EndOfYearFairMarketValue is shared with Forms 5498, 5498-QA and 5498-TA. Box 6 repeats the
    /// three account-type flags of Form 1099-SA box 5.
    /// </summary>
    private static List<FormBox> SaContributions(FormRecord r) => new()
    {
        new("1", "Employee or self-employed person's Archer MSA contributions made in this year and last year", Money(r.ArcherMsaContributions)),
        new("2", "Total contributions made this year", Money(r.TotalContributions)),
        new("3", "Total HSA or Archer MSA contributions made for this tax year", Money(r.PriorYearContributions)),
        new("4", "Rollover contributions", Money(r.RolloverContributions)),
        new("5", "Fair market value of HSA, Archer MSA or MA MSA", Money(r.EndOfYearFairMarketValue)),
        new("6", "HSA", Check(r.IsHsa), BoxKind.Checkbox),
        new("6", "Archer MSA", Check(r.IsArcherMsa), BoxKind.Checkbox),
        new("6", "MA MSA", Check(r.IsMedicareAdvantageMsa), BoxKind.Checkbox),
    };

    /// <summary>
    /// Form 1099-Q builder. Box 2 earnings go through Signed rather than Money, so a loss still
    /// shows: -250 prints as (250.00), while Money would leave it blank. Basis in box 3 uses Money,
    /// so only a positive basis prints. Boxes 4a through 5c are independent flags, and nothing here
    /// stops both 5a and 5b from printing X. PrimaryAmount uses only GrossDistribution.
    /// NotDesignatedBeneficiary is the same field Form 1099-QA prints in box 6.
    /// </summary>
    private static List<FormBox> Q(FormRecord r) => new()
    {
        new("1", "Gross distribution", Money(r.GrossDistribution)),
        new("2", "Earnings", Signed(r.QEarnings)),
        new("3", "Basis", Money(r.QBasis)),
        new("4a", "Trustee-to-trustee transfer", Check(r.TrusteeToTrusteeTransfer), BoxKind.Checkbox),
        new("4b", "QTP to Roth IRA transfer", Check(r.QtpToRothIraTransfer), BoxKind.Checkbox),
        new("5a", "Private QTP", Check(r.IsPrivateQtp), BoxKind.Checkbox),
        new("5b", "State QTP", Check(r.IsStateQtp), BoxKind.Checkbox),
        new("5c", "Coverdell ESA", Check(r.IsCoverdellEsa), BoxKind.Checkbox),
        new("6", "Check if the recipient is not the designated beneficiary",
            Check(r.NotDesignatedBeneficiary), BoxKind.Checkbox),
    };

    /// <summary>
    /// Form 5498 builder. Box 7 is four separate flags sharing one number. Boxes 13b, 13c, 14b and
    /// 15b carry BoxKind.Code and print only when set; PostponedContributionYear goes through Year,
    /// so 0 prints blank. PrimaryAmount adds boxes 1 through 5 and 8 through 10. It leaves out box
    /// 6, the RMD amount, the postponed contribution, the repayment and the specified-asset value.
    /// The state block for this type prints with empty box numbers, and HasWithholdingBox returns
    /// false.
    /// </summary>
    private static List<FormBox> Ira(FormRecord r) => new()
    {
        new("1", "IRA contributions (other than amounts in boxes 2–4, 8–10, 13a and 14a)", Money(r.IraContributions)),
        new("2", "Rollover contributions", Money(r.RolloverContributions)),
        new("3", "Roth IRA conversion amount", Money(r.RothConversionAmount)),
        new("4", "Recharacterized contributions", Money(r.RecharacterizedContributions)),
        new("5", "FMV of account", Money(r.EndOfYearFairMarketValue)),
        new("6", "Life insurance cost included in box 1", Money(r.LifeInsuranceCostInIra)),
        new("7", "IRA", Check(r.IsTraditionalIra), BoxKind.Checkbox),
        new("7", "SEP", Check(r.IsSep), BoxKind.Checkbox),
        new("7", "SIMPLE", Check(r.IsSimple), BoxKind.Checkbox),
        new("7", "Roth IRA", Check(r.IsRothIra), BoxKind.Checkbox),
        new("8", "SEP contributions", Money(r.SepContributions)),
        new("9", "SIMPLE contributions", Money(r.SimpleContributions)),
        new("10", "Roth IRA contributions", Money(r.RothIraContributions)),
        new("11", "If checked, required minimum distribution for next year", Check(r.RequiredMinimumDistributionDue), BoxKind.Checkbox),
        new("12a", "RMD date", Date(r.RequiredMinimumDistributionDate), BoxKind.Code),
        new("12b", "RMD amount", Money(r.RequiredMinimumDistributionAmount)),
        new("13a", "Postponed/late contrib.", Money(r.PostponedContributionAmount)),
        new("13b", "Year", Year(r.PostponedContributionYear), BoxKind.Code),
        new("13c", "Code", Code(r.PostponedContributionCode), BoxKind.Code),
        new("14a", "Repayments", Money(r.DistributionRepaymentAmount)),
        new("14b", "Code", Code(r.DistributionRepaymentCode), BoxKind.Code),
        new("15a", "FMV of certain specified assets", Money(r.SpecifiedAssetFairMarketValue)),
        new("15b", "Code(s)", Code(r.SpecifiedAssetTypeCode), BoxKind.Code),
    };

    /// <summary>
    /// Form 1099-PATR builder. PrimaryAmount adds boxes 1, 2, 3 and 5. The Section 199A amounts in
    /// boxes 6 through 9, the credits in boxes 10 and 11 and the six box 12 entries are printed but
    /// left out of the headline. Box 13 is a flag. The state block numbers its columns 14, 15 and
    /// 16 and combines state and payer number in one column through StateAndNumber. Because it
    /// includes a state income column, HasStateIncomeBox falls through to HasStateBlock and returns
    /// true.
    /// </summary>
    private static List<FormBox> Patr(FormRecord r) => new()
    {
        // Box 12 is printed once per credit or deduction it can carry.
        new("1", "Patronage dividends", Money(r.PatronageDividends)),
        new("2", "Nonpatronage distributions", Money(r.NonpatronageDistributions)),
        new("3", "Per-unit retain allocations", Money(r.PerUnitRetainAllocations)),
        new("4", "Federal income tax withheld", Money(r.FederalIncomeTaxWithheld)),
        new("5", "Redeemed nonqualified notices", Money(r.RedeemedNonqualifiedNotices)),
        new("6", "Section 199A(g) deduction", Money(r.Section199AgDeduction)),
        new("7", "Qualified payments (Section 199A(b)(7))", Money(r.Section199Ab7QualifiedPayments)),
        new("8", "Section 199A(a) qual. items", Money(r.Section199AaQualifiedItems)),
        new("9", "Section 199A(a) SSTB items", Money(r.Section199AaSstbItems)),
        new("10", "Investment credit", Money(r.InvestmentCredit)),
        new("11", "Work opportunity credit", Money(r.WorkOpportunityCredit)),
        new("12", "Other credits and deductions — Form 8844", Money(r.Form8844Credit)),
        new("12", "Other credits and deductions — Form 8896", Money(r.Form8896Credit)),
        new("12", "Other credits and deductions — Form 8941", Money(r.Form8941Credit)),
        new("12", "Other credits and deductions — Form 8932", Money(r.Form8932Credit)),
        new("12", "Other credits and deductions — EPA sulfur regulation compliance", Money(r.EpaSulfurDeduction)),
        new("12", "Other credits and deductions — Form 8864", Money(r.Form8864Credit)),
        new("13", "Specified Cooperative", Check(r.IsSpecifiedCooperative), BoxKind.Checkbox),
    };

    /// <summary>
    /// Form W-2G: box 3 prints the wager type's description when its code is known.
    /// </summary>
    private static List<FormBox> W2G(FormRecord r) => new()
    {
        new("1", "Reportable winnings", Money(r.GamblingWinnings)),
        new("2", "Date won", Date(r.GamblingWinningDate), BoxKind.Code),
        new("3", "Type of wager", Code(WagerType(r.WagerTypeCode)), BoxKind.Code),
        new("4", "Federal income tax withheld", Money(r.FederalIncomeTaxWithheld)),
        new("5", "Transaction", Code(r.GamblingTransactionDescription), BoxKind.Code),
        new("6", "Race", Code(r.GamblingEventDescription), BoxKind.Code),
        new("7", "Winnings from identical wagers", Money(r.IdenticalWagerWinnings)),
        new("8", "Cashier", Code(r.CashierId), BoxKind.Code),
        new("10", "Window", Code(r.WindowNumber), BoxKind.Code),
        new("11", "First I.D.", Code(r.FirstAdditionalIdNumber), BoxKind.Code),
        new("12", "Second I.D.", Code(r.SecondAdditionalIdNumber), BoxKind.Code),
    };

    /// <summary>
    /// Form 1098-VLI builder. Boxes 2a through 2d describe the vehicle: the model year through
    /// Year, and make, model and VIN trimmed through Code. VehicleModelYear, VehicleMake and
    /// VehicleModel are also read by Form 1098-C boxes 2b to 2d. The box 4 principal is printed but
    /// not counted, because PrimaryAmount is the box 1 interest alone. OverpaidInterestRefund in
    /// box 5 is the same field as Form 1098 box 4. Revision returns an empty string for this type.
    /// </summary>
    private static List<FormBox> VehicleLoan(FormRecord r) => new()
    {
        new("1", "Vehicle loan interest received by lender", Money(r.VehicleLoanInterest)),
        new("2a", "Year", Year(r.VehicleModelYear), BoxKind.Code),
        new("2b", "Make", Code(r.VehicleMake), BoxKind.Code),
        new("2c", "Model", Code(r.VehicleModel), BoxKind.Code),
        new("2d", "Vehicle identification number", Code(r.VehicleIdentificationNumber), BoxKind.Code),
        new("3a", "Loan date", Date(r.VehicleLoanDate), BoxKind.Code),
        new("3b", "Acquisition date", Date(r.VehicleLoanAcquisitionDate), BoxKind.Code),
        new("4", "Outstanding principal", Money(r.VehicleLoanPrincipal)),
        new("5", "Refund of overpaid interest", Money(r.OverpaidInterestRefund)),
        new("6", "Check if original use of the vehicle began with the purchaser",
            Check(r.OriginalUsePurchaser), BoxKind.Checkbox),
        new("7", "Check if final assembly of the vehicle occurred in the United States",
            Check(r.FinalAssemblyInUsa), BoxKind.Checkbox),
    };

    /// <summary>
    /// Form 5498-ESA builder with two money boxes. PrimaryAmount adds both, so 2,000 in
    /// contributions plus 500 rolled over gives 2,500. Either box prints blank when its value is
    /// null, zero or negative. RolloverContributions is the same field Forms 5498 and 5498-SA
    /// print, so a record laid out as more than one of these forms carries a single rollover
    /// figure. No state block, withholding box or second TIN box applies to this type.
    /// </summary>
    private static List<FormBox> Coverdell(FormRecord r) => new()
    {
        new("1", "Coverdell ESA contributions", Money(r.CoverdellContributions)),
        new("2", "Rollover contributions", Money(r.RolloverContributions)),
    };

    /// <summary>
    /// Form 1099-CAP: boxes 1 through 4.
    /// </summary>
    private static List<FormBox> Cap(FormRecord r) =>
    [
        new("1", "Date of sale or exchange", Date(r.SaleOrExchangeDate), BoxKind.Code),
        new("2", "Aggregate amount received", Money(r.AggregateReceived)),
        new("3", "No. of shares exchanged", Shares(r.SharesExchanged), BoxKind.Code),
        new("4", "Classes of stock exchanged", Code(r.StockClassDescription), BoxKind.Code),
    ];

    /// <summary>
    /// Form 1099-LPS: <c>LongTermCarePremiums</c> (box 1), the insured-relationship
    /// checkboxes, and the insured's name.
    /// </summary>
    private static List<FormBox> Lps(FormRecord r) =>
    [
        new("1", "Payments received for long-term care premiums", Money(r.LongTermCarePremiums)),
        new("2", "Self", Check(r.InsuredIsSelf), BoxKind.Checkbox),
        new("2", "Spouse", Check(r.InsuredIsSpouse), BoxKind.Checkbox),
        new(string.Empty, "Insured’s name", Code(NamedInsured(r)), BoxKind.Code),
    ];

    /// <summary>
    /// Form 1099-SB: Seller's Investment in a Life Insurance Contract — the policy
    /// number, then boxes 1 and 2.
    /// </summary>
    private static List<FormBox> Sb(FormRecord r) =>
    [
        new(string.Empty, "Policy number", Code(r.PolicyNumber), BoxKind.Code),
        new("1", "Investment in contract", Money(r.InvestmentInContract)),
        new("2", "Surrender amount", Money(r.SurrenderAmount)),
    ];

    /// <summary>
    /// Form 1099-LS: Reportable Life Insurance Sale — the policy number, boxes 1 and 2,
    /// and the issuer's name.
    /// </summary>
    private static List<FormBox> Ls(FormRecord r) =>
    [
        new(string.Empty, "Policy number", Code(r.PolicyNumber), BoxKind.Code),
        new("1", "Amount paid to payment recipient", Money(r.PaidToRecipient)),
        new("2", "Date of sale", Date(r.PolicySaleDate), BoxKind.Code),
        new(string.Empty, "Issuer's name", Code(r.PolicyIssuerName), BoxKind.Code),
    ];

    /// <summary>Form 1099-QA: distributions from ABLE accounts.</summary>
    private static List<FormBox> Qa(FormRecord r) => new()
    {
        new("1", "Gross distribution", Money(r.GrossDistribution)),
        new("2", "Earnings", Signed(r.AbleEarnings)),
        new("3", "Basis", Money(r.AbleBasis)),
        new("4", "Program-to-program transfer", Check(r.ProgramToProgramTransfer), BoxKind.Checkbox),
        new("5", "Check if this is the final return", Check(r.IsFinalReturn), BoxKind.Checkbox),
        new("6", "Check if the recipient is not the designated beneficiary",
            Check(r.NotDesignatedBeneficiary), BoxKind.Checkbox),
    };

    /// <summary>
    /// Form 5498-QA: ABLE account contributions; box 8 is rollovers from a Trump
    /// account.
    /// </summary>
    private static List<FormBox> QaContributions(FormRecord r) => new()
    {
        new("1", "ABLE contributions", Money(r.AbleContributions)),
        new("2", "ABLE to ABLE rollovers", Money(r.AbleToAbleRollover)),
        new("3", "Cumulative contributions", Money(r.CumulativeAbleContributions)),
        new("4", "Fair market value of ABLE account", Money(r.EndOfYearFairMarketValue)),
        new("5", "Check if the account was opened this year", Check(r.AccountOpenedThisYear), BoxKind.Checkbox),
        new("6", "Basis of eligibility", Code(r.AbleEligibilityCode), BoxKind.Code),
        new("7", "Disability code", Code(r.AbleDisabilityCode), BoxKind.Code),
        new("8", "Trump account to ABLE rollovers", Money(r.TrumpToAbleRollover)),
    };

    /// <summary>
    /// Form 5498-TA: Trump account contribution information, boxes 1 through 6.
    /// </summary>
    private static List<FormBox> TrumpAccount(FormRecord r) => new()
    {
        new("1", "Pilot program and qualified general contributions", Money(r.TrumpPilotAndGeneralContributions)),
        new("2", "Qualified rollover contributions", Money(r.TrumpQualifiedRollover)),
        new("3", "Section 128 employer contributions", Money(r.Section128EmployerContributions)),
        new("4", "Other contributions", Money(r.TrumpOtherContributions)),
        new("5", "Basis or investment in the contract", Money(r.BasisInContract)),
        new("6", "Fair market value of account", Money(r.EndOfYearFairMarketValue)),
    };

    /// <summary>
    /// Form 3921 builder, written with a collection expression that still produces a
    /// List&lt;FormBox&gt;. Box 5 uses Shares, which keeps up to four decimals and drops trailing
    /// zeros, so 150.2500 prints as 150.25. Box 6 takes the related party's Name only when
    /// RelatedParty is present and reports HasValue. Code then trims that name or blanks
    /// whitespace. PrimaryAmount multiplies SharesTransferred by FairMarketValueOnExercise: 100
    /// shares at 25.50 give 2,550.00, and a null factor makes the product zero.
    /// </summary>
    private static List<FormBox> Iso(FormRecord r) => [
        new("1", "Date option granted", Date(r.OptionGrantedDate), BoxKind.Code),
        new("2", "Date option exercised", Date(r.OptionExercisedDate), BoxKind.Code),
        new("3", "Exercise price per share", Money(r.ExercisePricePerShare)),
        new("4", "Fair market value per share on exercise date", Money(r.FairMarketValueOnExercise)),
        new("5", "No. of shares transferred", Shares(r.SharesTransferred), BoxKind.Code),
        new("6", "If other than TRANSFEROR, name of corporation whose stock is being transferred",
            Code(r.RelatedParty is { HasValue: true } party ? party.Name : null), BoxKind.Code),
    ];

    /// <summary>
    /// Form 3922 builder. It reads the same grant date, exercise date, exercise price,
    /// exercise-date value and share count as Form 3921, but under different box numbers: the
    /// exercise price is box 5 here and box 3 there. PrimaryAmount uses the same product as Form
    /// 3921, so 10.5 shares at 40.00 give 420.00. The grant-date value in box 3 and the box 8 price
    /// do not count. Both forms return the same OMB number, and neither has a state block.
    /// </summary>
    private static List<FormBox> Espp(FormRecord r) => new()
    {
        new("1", "Date option granted", Date(r.OptionGrantedDate), BoxKind.Code),
        new("2", "Date option exercised", Date(r.OptionExercisedDate), BoxKind.Code),
        new("3", "Fair market value per share on grant date", Money(r.FairMarketValueOnGrant)),
        new("4", "Fair market value per share on exercise date", Money(r.FairMarketValueOnExercise)),
        new("5", "Exercise price per share", Money(r.ExercisePricePerShare)),
        new("6", "No. of shares transferred", Shares(r.SharesTransferred), BoxKind.Code),
        new("7", "Date legal title transferred", Date(r.LegalTitleTransferDate), BoxKind.Code),
        new("8", "Exercise price per share determined as if the option was exercised on the date shown in box 1",
            Money(r.ExercisePriceAtGrantDate)),
    };

    /// <summary>
    /// The parent box for tips: Form 1099-NEC box 1a, otherwise Form 1099-MISC box 3.
    /// </summary>
    public static (string Number, Func<FormRecord, decimal?> Get) TipParentBox(FormType formType) =>
        formType == FormType.Form1099NEC
            ? ("1a", r => r.NonemployeeCompensation)
            : ("3", r => r.OtherIncome);

    /// <summary>
    /// True when the printed form has the tip and overtime boxes: Form 1099-NEC or
    /// Form 1099-MISC on the 2026 revision.
    /// </summary>
    public static bool HasTipBoxes(FormType formType, int taxYear) =>
        UsesTipAndOvertimeRevision(taxYear) && formType is FormType.Form1099NEC or FormType.Form1099MISC;

    /// <summary>
    /// Form 1099-DA: Digital Asset Proceeds From Broker Transactions.
    /// </summary>
    private static List<FormBox> DigitalAsset(FormRecord r) =>
    [
        new(string.Empty, "CUSIP number", Code(r.CusipNumber), BoxKind.Code),
        new(string.Empty, "Applicable checkbox on Form 8949", Code(r.Form8949Code), BoxKind.Code),
        new("1a", "Digital asset code", Code(r.DigitalAssetKindCode), BoxKind.Code),
        new("1b", "Name of digital asset", Code(r.DigitalAssetName), BoxKind.Code),
        new("1c", "Units", Units(r.DigitalAssetUnitQuantity), BoxKind.Code),
        new("1d", "Date acquired", Date(r.AcquiredDate), BoxKind.Code),
        new("1e", "Date sold or disposed of", Date(r.SoldOrDisposedDate), BoxKind.Code),
        new("1f", "Proceeds", Signed(r.Proceeds)),
        new("1g", "Cost or other basis", Money(r.CostOrOtherBasis)),
        new("1h", "Accrued market discount", Money(r.AccruedMarketDiscount)),
        new("1i", "Wash sale loss disallowed", Money(r.WashSaleLossDisallowed)),
        new("2", "Basis reported to IRS", Check(r.BasisReportedToIrs), BoxKind.Checkbox),
        new("3a", "Gross proceeds", Check(r.ProceedsAreGross), BoxKind.Checkbox),
        new("3a", "Net proceeds", Check(r.ProceedsAreNet), BoxKind.Checkbox),
        new("3b", "QOF", Check(r.QualifiedOpportunityFund), BoxKind.Checkbox),
        new("4", "Federal income tax withheld", Money(r.FederalIncomeTaxWithheld)),
        new("5", "Loss not allowed based on proceeds", Check(r.LossNotAllowed), BoxKind.Checkbox),
        new("6", "Short-term", Check(r.ShortTermGainLoss), BoxKind.Checkbox),
        new("6", "Long-term", Check(r.LongTermGainLoss), BoxKind.Checkbox),
        new("6", "Ordinary", Check(r.OrdinaryGainLoss), BoxKind.Checkbox),
        new("7", "Proceeds were cash only", Check(r.CashOnlyProceeds), BoxKind.Checkbox),
        new("8", "Broker relied on customer-provided acquisition information", Check(r.BrokerReliedOnCustomerInfo), BoxKind.Checkbox),
        new("9", "Noncovered security", Check(r.NoncoveredDigitalAsset), BoxKind.Checkbox),
        new("11a", "Qualifying stablecoin", Check(r.QualifyingStablecoinProceeds), BoxKind.Checkbox),
        new("11a", "Specified NFT", Check(r.SpecifiedNftProceeds), BoxKind.Checkbox),
        new("11b", "Number of transactions", Count(r.DigitalAssetTransactionCount), BoxKind.Code),
        new("11c", "Proceeds from first sales of an NFT", Money(r.NftFirstSaleAmount)),
        new("12a", "Units transferred in", Units(r.DigitalAssetTransferredInUnits), BoxKind.Code),
        new("12b", "Date transferred in", Date(r.DigitalAssetTransferredInDate), BoxKind.Code),
    ];

    /// <summary>
    /// Form 1099-LTC (Rev. October 2019): long-term care and accelerated death benefits.
    /// Gross amounts in boxes 1 and 2, the benefit-basis and qualified-contract checkboxes,
    /// the insured's name, the chronically-ill/terminally-ill checkboxes, and the date the
    /// insured was certified.
    /// </summary>
    private static List<FormBox> Ltc(FormRecord r) =>
    [
        new("1", "Gross long-term care benefits paid", Money(r.GrossLongTermCareBenefits)),
        new("2", "Accelerated death benefits paid", Money(r.AcceleratedDeathBenefits)),
        new("3", "Per diem", Check(r.PerDiemBenefits), BoxKind.Checkbox),
        new("3", "Reimbursed amount", Check(r.ReimbursedBenefits), BoxKind.Checkbox),
        new(string.Empty, "Insured’s name", Code(NamedInsured(r)), BoxKind.Code),
        new("4", "Qualified contract", Check(r.QualifiedLtcContract), BoxKind.Checkbox),
        new("5", "Chronically ill", Check(r.InsuredChronicallyIll), BoxKind.Checkbox),
        new("5", "Terminally ill", Check(r.InsuredTerminallyIll), BoxKind.Checkbox),
        new("5", "Date certified", Date(r.IllnessCertifiedDate), BoxKind.Code),
    ];

    /// <summary>
    /// Form 1098-C (Rev. November 2019): contributions of motor vehicles, boats, and
    /// airplanes, the donee's report to the donor.
    /// </summary>
    private static List<FormBox> DonatedVehicle(FormRecord r) =>
    [
        new("1", "Date of contribution", Date(r.ContributionDate), BoxKind.Code),
        new("2a", "Odometer mileage", Count(r.OdometerMileage), BoxKind.Code),
        new("2b", "Year", Year(r.VehicleModelYear), BoxKind.Code),
        new("2c", "Make", Code(r.VehicleMake), BoxKind.Code),
        new("2d", "Model", Code(r.VehicleModel), BoxKind.Code),
        new("3", "Vehicle or other identification number", Code(r.DonatedVehicleIdNumber), BoxKind.Code),
        new("4a", "Donee certifies that vehicle was sold in arm's length transaction to unrelated party",
            Check(r.SoldToUnrelatedParty), BoxKind.Checkbox),
        new("4b", "Date of sale", Date(r.VehicleSaleDate), BoxKind.Code),
        new("4c", "Gross proceeds from sale", Money(r.VehicleSaleProceeds)),
        new("5a", "Donee certifies that vehicle will not be transferred for money, other property, or services before completion of material improvements or significant intervening use",
            Check(r.VehicleNotTransferred), BoxKind.Checkbox),
        new("5b", "Donee certifies that vehicle is to be transferred to a needy individual for significantly below fair market value",
            Check(r.VehicleToNeedyIndividual), BoxKind.Checkbox),
        new("5c", "Donee certifies the following detailed description of material improvements or significant intervening use and duration of use",
            Code(r.VehicleImprovementDescription), BoxKind.Code),
        new("6a", "Did you provide goods or services in exchange for the vehicle?", Check(r.GoodsOrServicesProvided), BoxKind.Checkbox),
        new("6b", "Value of goods and services provided in exchange for the vehicle", Money(r.GoodsOrServicesValue)),
        new("6c", "Describe the goods and services, if any, that were provided", Code(r.GoodsOrServicesDescription), BoxKind.Code),
        new("6c", "If this box is checked, donee certifies that the goods and services consisted solely of intangible religious benefits",
            Check(r.IntangibleReligiousBenefit), BoxKind.Checkbox),
        new("7", "Under the law, the donor may not claim a deduction of more than $500 for this vehicle if this box is checked",
            Check(r.DeductionLimitedToStatutoryAmount), BoxKind.Checkbox),
    ];

    /// <summary>
    /// Form 1098-F (Rev. January 2022): fines, penalties, and other amounts.
    /// </summary>
    private static List<FormBox> Fine(FormRecord r) =>
    [
        new("1", "Total amount required to be paid", Money(r.TotalFineAmount)),
        new("2", "Amount to be paid for violation or potential violation", Money(r.ViolationAmount)),
        new("3", "Amount to be paid for restitution or remediation", Money(r.RestitutionAmount)),
        new("4", "Amount to be paid for compliance", Money(r.ComplianceAmount)),
        new("5", "Date of order or agreement", Date(r.OrderOrAgreementDate), BoxKind.Code),
        new("6", "Court or entity", Code(r.CourtOrEntityName), BoxKind.Code),
        new("7", "Case number", Code(r.CaseNumber), BoxKind.Code),
        new("8", "Case name or names of parties to suit, order or agreement", Code(r.CaseName), BoxKind.Code),
        new("9", "Code", Code(r.FineCode), BoxKind.Code),
    ];

    /// <summary>
    /// Form 1097-BTC (Rev. December 2019): Bond Tax Credit. The issuer and recipient
    /// checkboxes, the total, the Bond Identification Number split into its code and
    /// identifier lines, the bond type, twelve per-month amounts, and the
    /// additional information.
    /// </summary>
    private static List<FormBox> BondCredit(FormRecord r) =>
    [
        new(string.Empty, "Issuer", Check(r.IsBondIssuer), BoxKind.Checkbox),
        new(string.Empty, "Recipient of the credit distribution", Check(r.ReceivedBondCreditDistribution), BoxKind.Checkbox),
        new("1", "Total", Money(r.TotalBondCredits)),
        new("2a", "Code", Code(r.BondIdentifierCode), BoxKind.Code),
        new("2b", "Unique identifier", Code(r.BondIdentifier), BoxKind.Code),
        new("3", "Bond type", Code(r.BondTypeCode), BoxKind.Code),
        new("5a", "January", Money(r.JanuaryAmount)),
        new("5b", "February", Money(r.FebruaryAmount)),
        new("5c", "March", Money(r.MarchAmount)),
        new("5d", "April", Money(r.AprilAmount)),
        new("5e", "May", Money(r.MayAmount)),
        new("5f", "June", Money(r.JuneAmount)),
        new("5g", "July", Money(r.JulyAmount)),
        new("5h", "August", Money(r.AugustAmount)),
        new("5i", "September", Money(r.SeptemberAmount)),
        new("5j", "October", Money(r.OctoberAmount)),
        new("5k", "November", Money(r.NovemberAmount)),
        new("5l", "December", Money(r.DecemberAmount)),
        new("6", "Additional information", Code(r.BondAdditionalInformation), BoxKind.Code),
    ];

    /// <summary>
    /// Form 1098-Q (Rev. December 2019): Qualifying Longevity Annuity Contract Information.
    /// The plan number and name, boxes 1a through 4, and box 5's monthly amounts, each
    /// with its day.
    /// </summary>
    private static List<FormBox> Qlac(FormRecord r) =>
    [
        new(string.Empty, "Plan number", Code(r.QlacPlanNumber), BoxKind.Code),
        new(string.Empty, "Plan name", Code(r.QlacPlanName), BoxKind.Code),
        new("1a", "Annuity amount on start date", Money(r.AnnuityStartAmount)),
        new("1b", "Annuity start date", Date(r.AnnuityStartDate), BoxKind.Code),
        new("2", "May be accelerated", Check(r.AcceleratedStartDate), BoxKind.Checkbox),
        new("3", "Total premiums", Money(r.TotalQlacPremiums)),
        new("4", "Fair market value of QLAC", Money(r.QlacFairMarketValue)),
        new("5a", "January", Money(r.JanuaryAmount)),
        new("5a", "January — day", Count(r.JanuaryDay), BoxKind.Code),
        new("5b", "February", Money(r.FebruaryAmount)),
        new("5b", "February — day", Count(r.FebruaryDay), BoxKind.Code),
        new("5c", "March", Money(r.MarchAmount)),
        new("5c", "March — day", Count(r.MarchDay), BoxKind.Code),
        new("5d", "April", Money(r.AprilAmount)),
        new("5d", "April — day", Count(r.AprilDay), BoxKind.Code),
        new("5e", "May", Money(r.MayAmount)),
        new("5e", "May — day", Count(r.MayDay), BoxKind.Code),
        new("5f", "June", Money(r.JuneAmount)),
        new("5f", "June — day", Count(r.JuneDay), BoxKind.Code),
        new("5g", "July", Money(r.JulyAmount)),
        new("5g", "July — day", Count(r.JulyDay), BoxKind.Code),
        new("5h", "August", Money(r.AugustAmount)),
        new("5h", "August — day", Count(r.AugustDay), BoxKind.Code),
        new("5i", "September", Money(r.SeptemberAmount)),
        new("5i", "September — day", Count(r.SeptemberDay), BoxKind.Code),
        new("5j", "October", Money(r.OctoberAmount)),
        new("5j", "October — day", Count(r.OctoberDay), BoxKind.Code),
        new("5k", "November", Money(r.NovemberAmount)),
        new("5k", "November — day", Count(r.NovemberDay), BoxKind.Code),
        new("5l", "December", Money(r.DecemberAmount)),
        new("5l", "December — day", Count(r.DecemberDay), BoxKind.Code),
    ];

    /// <summary>
    /// A share count to four decimal places, blank unless positive. Invariant of the
    /// user's locale.
    /// </summary>
    private static string? Shares(decimal? value) =>
        value is > 0m ? value.Value.ToString("0.####", UnitedStates) : null;

    /// <summary>
    /// The insured's name from the record's related party, when one is present.
    /// </summary>
    private static string? NamedInsured(FormRecord r) =>
        r.RelatedParty is { HasValue: true } p ? Trim(p.Name) : null;

    /// <summary>
    /// The wager type's description from the reference data when the code is known.
    /// An unrecognized code is printed as entered, rather than invented or dropped.
    /// </summary>
    private static string? WagerType(string? code) =>
        ReferenceData.WagerTypes.TryGetValue(Trim(code) ?? string.Empty, out var name) ? name : Trim(code);

    /// <summary>
    /// One column of a form's state block: its box number, label, and the value it
    /// prints for a state record.
    /// </summary>
    public record StateColumn(string Number, string Label, Func<StateTaxRecord?, string?> Value);

    /// <summary>
    /// The state-block columns for a form, in the order they are printed.
    /// </summary>
    public static IReadOnlyList<StateColumn> StateColumns(FormType formType) => formType switch
    {
        FormType.Form1099INT => new StateColumn[]
        {
            new("15", "State", r => Upper(r?.State)),
            new("16", "State identification no.", r => Trim(r?.PayerStateNumber)),
            new("17", "State tax withheld", MoneyOf(r => r?.StateTaxWithheld)),
        },
        FormType.Form1099NEC => new StateColumn[]
        {
            new("5", "State tax withheld", MoneyOf(r => r?.StateTaxWithheld)),
            new("6", "State/Payer's state no.", StateAndNumber),
            new("7", "State income", MoneyOf(r => r?.StateIncome)),
        },
        FormType.Form1099MISC => new StateColumn[]
        {
            new("16", "State tax withheld", MoneyOf(r => r?.StateTaxWithheld)),
            new("17", "State/Payer's state no.", StateAndNumber),
            new("18", "State income", MoneyOf(r => r?.StateIncome)),
        },
        FormType.Form1099DIV => new StateColumn[]
        {
            new("14", "State", r => Upper(r?.State)),
            new("15", "State identification no.", r => Trim(r?.PayerStateNumber)),
            new("16", "State tax withheld", MoneyOf(r => r?.StateTaxWithheld)),
        },
        FormType.Form1099B or FormType.Form1099DA => new StateColumn[]
        {
            new("14", "State", r => Upper(r?.State)),
            new("15", "State identification no.", r => Trim(r?.PayerStateNumber)),
            new("16", "State tax withheld", MoneyOf(r => r?.StateTaxWithheld)),
        },
        FormType.Form1099G => new StateColumn[]
        {
            new("10a", "State", r => Upper(r?.State)),
            new("10b", "State identification no.", r => Trim(r?.PayerStateNumber)),
            new("11", "State income tax withheld", MoneyOf(r => r?.StateTaxWithheld)),
        },
        FormType.Form1099OID => new StateColumn[]
        {
            new("12", "State", r => Upper(r?.State)),
            new("13", "State identification no.", r => Trim(r?.PayerStateNumber)),
            new("14", "State tax withheld", MoneyOf(r => r?.StateTaxWithheld)),
        },
        FormType.Form1099R => new StateColumn[]
        {
            new("14", "State tax withheld", MoneyOf(r => r?.StateTaxWithheld)),
            new("15", "State/Payer's state no.", StateAndNumber),
            new("16", "State distribution", MoneyOf(r => r?.StateIncome)),
        },
        FormType.Form1099K => new StateColumn[]
        {
            new("6", "State", r => Upper(r?.State)),
            new("7", "State identification no.", r => Trim(r?.PayerStateNumber)),
            new("8", "State income tax withheld", MoneyOf(r => r?.StateTaxWithheld)),
        },
        FormType.Form1099PATR => new StateColumn[]
        {
            new("14", "State tax withheld", MoneyOf(r => r?.StateTaxWithheld)),
            new("15", "State/Payer's state no.", StateAndNumber),
            new("16", "State income", MoneyOf(r => r?.StateIncome)),
        },
        FormType.FormW2G => new StateColumn[]
        {
            new("13", "State/Payer's state no.", StateAndNumber),
            new("14", "State winnings", MoneyOf(r => r?.StateIncome)),
            new("15", "State income tax withheld", MoneyOf(r => r?.StateTaxWithheld)),
        },
        // Form 5498 prints its state block without box numbers.
        FormType.Form5498 => new[]
        {
            new StateColumn(string.Empty, "State", r => Upper(r?.State)),
            new StateColumn(string.Empty, "State identification no.", r => Trim(r?.PayerStateNumber)),
            new StateColumn(string.Empty, "State tax withheld", MoneyOf(r => r?.StateTaxWithheld)),
        },
        _ => throw new NotSupportedException($"No state block is implemented for {formType}."),
    };

    /// <summary>
    /// True when the printed form has a state block at all.
    /// </summary>
    public static bool HasStateBlock(FormType formType) => formType switch
    {
        FormType.Form1099S or FormType.Form1099A or FormType.Form1099C => false,
        FormType.Form1098 or FormType.Form1098T or FormType.Form1098E => false,
        FormType.Form1099SA or FormType.Form5498SA or FormType.Form1099Q => false,
        FormType.Form1098VLI or FormType.Form5498ESA or FormType.Form1099CAP
            or FormType.Form1099LPS or FormType.Form1099SB or FormType.Form1099LS
            or FormType.Form1099QA or FormType.Form5498QA or FormType.Form5498TA
            or FormType.Form3921 or FormType.Form3922 => false,
        FormType.Form1099LTC or FormType.Form1098C or FormType.Form1098F
            or FormType.Form1097BTC or FormType.Form1098Q => false,
        _ => true,
    };

    /// <summary>
    /// True when the form's state block carries a state income amount; false for the
    /// forms whose state block has no such column and for forms without a state block.
    /// </summary>
    public static bool HasStateIncomeBox(FormType formType) => formType switch
    {
        FormType.Form1099INT => false,
        FormType.Form1099DIV => false,
        FormType.Form1099B or FormType.Form1099DA => false,
        FormType.Form1099G => false,
        FormType.Form1099OID => false,
        FormType.Form1099K => false,
        FormType.Form5498 => false,
        _ => HasStateBlock(formType),
    };

    /// <summary>
    /// True when the printed form has a federal income tax withheld box.
    /// </summary>
    public static bool HasWithholdingBox(FormType formType) => formType switch
    {
        FormType.Form1099S or FormType.Form1099A or FormType.Form1099C => false,
        FormType.Form1098 or FormType.Form1098T or FormType.Form1098E => false,
        FormType.Form1099SA or FormType.Form5498SA or FormType.Form1099Q or FormType.Form5498 => false,
        FormType.Form1098VLI or FormType.Form5498ESA or FormType.Form1099CAP
            or FormType.Form1099LPS or FormType.Form1099SB or FormType.Form1099LS
            or FormType.Form1099QA or FormType.Form5498QA or FormType.Form5498TA
            or FormType.Form3921 or FormType.Form3922 => false,
        FormType.Form1099LTC or FormType.Form1098C or FormType.Form1098F
            or FormType.Form1097BTC or FormType.Form1098Q => false,
        _ => true,
    };

    /// <summary>The OMB control number printed on the form, exactly as the IRS prints
    /// it.</summary>
    public static string OmbNumber(FormType formType) => formType switch
    {
        FormType.Form1099NEC => "1545-0116",
        FormType.Form1099MISC => "1545-0115",
        FormType.Form1099INT => "1545-0112",
        FormType.Form1099DIV => "1545-0110",
        FormType.Form1099R => "1545-0119",
        FormType.Form1099S => "1545-0997",
        FormType.Form1099B => "1545-0715",
        FormType.Form1099A => "1545-0877",
        FormType.Form1099C => "1545-1424",
        FormType.Form1099G => "1545-0120",
        FormType.Form1099OID => "1545-0117",
        FormType.Form1099K => "1545-2205",
        FormType.Form1098 => "1545-1380",
        FormType.Form1098T => "1545-1574",
        FormType.Form1098E => "1545-1576",
        FormType.Form1099SA => "1545-1517",
        FormType.Form5498SA => "1545-1518",
        FormType.Form1099Q => "1545-1760",
        FormType.Form5498 => "1545-0747",
        FormType.Form1099PATR => "1545-0118",
        FormType.FormW2G => "1545-0238",
        FormType.Form1098VLI => "1545-2310",
        FormType.Form5498ESA => "1545-1815",
        FormType.Form1099CAP => "1545-1814",
        FormType.Form1099LPS => "1545-2311",
        FormType.Form1099SB or FormType.Form1099LS => "1545-2281",
        FormType.Form1099QA or FormType.Form5498QA => "1545-2262",
        FormType.Form5498TA => "1545-2312",
        FormType.Form3921 or FormType.Form3922 => "1545-2129",
        FormType.Form1099DA => "1545-2324",
        FormType.Form1099LTC => "1545-1519",
        FormType.Form1098C => "1545-1959",
        FormType.Form1098F => "1545-0877",
        FormType.Form1097BTC => "1545-2197",
        FormType.Form1098Q => "1545-2244",
        _ => string.Empty,
    };

    /// <summary>The form identification as the IRS prints it ("1099-INT", "1098-C", ...),
    /// not the model identifier.</summary>
    public static string FormNumber(FormType formType) => formType switch
    {
        FormType.Form1099NEC => "1099-NEC",
        FormType.Form1099MISC => "1099-MISC",
        FormType.Form1099INT => "1099-INT",
        FormType.Form1099DIV => "1099-DIV",
        FormType.Form1099R => "1099-R",
        FormType.Form1099S => "1099-S",
        FormType.Form1099B => "1099-B",
        FormType.Form1099A => "1099-A",
        FormType.Form1099C => "1099-C",
        FormType.Form1099G => "1099-G",
        FormType.Form1099OID => "1099-OID",
        FormType.Form1099K => "1099-K",
        FormType.Form1098 => "1098",
        FormType.Form1098T => "1098-T",
        FormType.Form1098E => "1098-E",
        FormType.Form1099SA => "1099-SA",
        FormType.Form5498SA => "5498-SA",
        FormType.Form1099Q => "1099-Q",
        FormType.Form5498 => "5498",
        FormType.Form1099PATR => "1099-PATR",
        FormType.FormW2G => "W-2G",
        FormType.Form1098VLI => "1098-VLI",
        FormType.Form5498ESA => "5498-ESA",
        FormType.Form1099CAP => "1099-CAP",
        FormType.Form1099LPS => "1099-LPS",
        FormType.Form1099SB => "1099-SB",
        FormType.Form1099LS => "1099-LS",
        FormType.Form1099QA => "1099-QA",
        FormType.Form5498QA => "5498-QA",
        FormType.Form5498TA => "5498-TA",
        FormType.Form3921 => "3921",
        FormType.Form3922 => "3922",
        FormType.Form1099DA => "1099-DA",
        FormType.Form1099LTC => "1099-LTC",
        FormType.Form1098C => "1098-C",
        FormType.Form1098F => "1098-F",
        FormType.Form1097BTC => "1097-BTC",
        FormType.Form1098Q => "1098-Q",
        _ => formType.ToString(),
    };

    /// <summary>The form's full title ("Certain Government Payments" etc.), as the
    /// IRS prints it. Empty for a form type this library does not lay out.</summary>
    public static string FormTitle(FormType formType) => formType switch
    {
        FormType.Form1099NEC => "Nonemployee Compensation",
        FormType.Form1099MISC => "Miscellaneous Information",
        FormType.Form1099INT => "Interest Income",
        FormType.Form1099DIV => "Dividends and Distributions",
        FormType.Form1099R => "Distributions From Pensions, Annuities, Retirement or Profit-Sharing Plans, IRAs, Insurance Contracts, etc.",
        FormType.Form1099S => "Proceeds From Real Estate Transactions",
        FormType.Form1099B => "Proceeds From Broker and Barter Exchange Transactions",
        FormType.Form1099A => "Acquisition or Abandonment of Secured Property",
        FormType.Form1099C => "Cancellation of Debt",
        FormType.Form1099G => "Certain Government Payments",
        FormType.Form1099OID => "Original Issue Discount",
        FormType.Form1099K => "Payment Card and Third Party Network Transactions",
        FormType.Form1098 => "Mortgage Interest Statement",
        FormType.Form1098T => "Tuition Statement",
        FormType.Form1098E => "Student Loan Interest Statement",
        FormType.Form1099SA => "Distributions From an HSA, Archer MSA, or Medicare Advantage MSA",
        FormType.Form5498SA => "HSA, Archer MSA, or Medicare Advantage MSA Information",
        FormType.Form1099Q => "Payments From Qualified Education Programs",
        FormType.Form5498 => "IRA Contribution Information",
        FormType.Form1099PATR => "Taxable Distributions Received From Cooperatives",
        FormType.FormW2G => "Certain Gambling Winnings",
        FormType.Form1098VLI => "Vehicle Loan Interest Statement",
        FormType.Form5498ESA => "Coverdell ESA Contribution Information",
        FormType.Form1099CAP => "Changes in Corporate Control and Capital Structure",
        FormType.Form1099LPS => "Long-Term Care Premium Statement",
        FormType.Form1099SB => "Seller's Investment in Life Insurance Contract",
        FormType.Form1099LS => "Reportable Life Insurance Sale",
        FormType.Form1099QA => "Distributions From ABLE Accounts",
        FormType.Form5498QA => "ABLE Account Contribution Information",
        FormType.Form5498TA => "Trump Account Contribution Information",
        FormType.Form3921 => "Exercise of an Incentive Stock Option Under Section 422(b)",
        FormType.Form3922 => "Transfer of Stock Acquired Through an Employee Stock Purchase Plan Under Section 423(c)",
        FormType.Form1099DA => "Digital Asset Proceeds From Broker Transactions",
        FormType.Form1099LTC => "Long-Term Care and Accelerated Death Benefits",
        FormType.Form1098C => "Contributions of Motor Vehicles, Boats, and Airplanes",
        FormType.Form1098F => "Fines, Penalties, and Other Amounts",
        FormType.Form1097BTC => "Bond Tax Credit",
        FormType.Form1098Q => "Qualifying Longevity Annuity Contract Information",
        _ => string.Empty,
    };

    /// <summary>The IRS revision stamped at the form bottom ("Rev. 1-2024"), by form
    /// type — and, for 1099-NEC and 1099-MISC, by tax year. Empty for a form that
    /// prints no revision.</summary>
    public static string Revision(FormType formType, int taxYear) => formType switch
    {
        FormType.Form1099INT => "Rev. 1-2024",
        FormType.Form1099DIV => "Rev. 1-2024",
        FormType.Form1099R => "Rev. 1-2025",
        FormType.Form1099S => "Rev. 1-2022",
        FormType.Form1099B => "Rev. 2-2025",
        FormType.Form1099A => "Rev. 1-2022",
        FormType.Form1099C => "Rev. 1-2022",
        FormType.Form1099G => "Rev. 3-2024",
        FormType.Form1099OID => "Rev. 10-2019",
        FormType.Form1099K => "Rev. 12-2026",
        FormType.Form1098 => "Rev. 1-2022",
        FormType.Form1098T => "Rev. 1-2024",
        FormType.Form1098E => "Rev. 11-2019",
        FormType.Form1099SA => "Rev. 11-2019",
        FormType.Form5498SA => "Rev. 11-2019",
        FormType.Form1099Q => "Rev. 11-2019",
        FormType.Form5498 => "Rev. 1-2025",
        FormType.Form1099PATR => "Rev. 1-2023",
        FormType.FormW2G => "Rev. 1-2021",
        FormType.Form1098VLI or FormType.Form1099LPS or FormType.Form5498TA => string.Empty,
        FormType.Form5498ESA => "Rev. 11-2019",
        FormType.Form1099CAP => "Rev. 9-2019",
        FormType.Form1099SB or FormType.Form1099LS => "Rev. 12-2019",
        FormType.Form1099QA or FormType.Form5498QA => "Rev. 11-2019",
        FormType.Form3921 => "Rev. 10-2017",
        FormType.Form3922 => "Rev. 9-2016",
        FormType.Form1099DA => string.Empty,
        FormType.Form1099LTC => "Rev. 10-2019",
        FormType.Form1098C => "Rev. 11-2019",
        FormType.Form1098F => "Rev. 1-2022",
        FormType.Form1097BTC => "Rev. 12-2019",
        FormType.Form1098Q => "Rev. 12-2019",
        _ => UsesTipAndOvertimeRevision(taxYear) ? "Rev. 12-2026" : "Rev. 4-2025",
    };

    /// <summary>True when the printed form has a FATCA filing-requirement checkbox:
    /// Form 1099-INT, Form 1099-B, and Form 1099-OID, and Form 1099-MISC on the 2026
    /// revision.</summary>
    public static bool HasFatcaCheckbox(FormType formType, int taxYear) => formType switch
    {
        FormType.Form1099INT or FormType.Form1099B or FormType.Form1099OID => true,
        FormType.Form1099DIV => false,
        FormType.Form1099MISC => UsesTipAndOvertimeRevision(taxYear),
        FormType.Form1099R or FormType.Form1099S => false,
        _ => false,
    };

    /// <summary>True when the printed form carries a "Second TIN notice" box.</summary>
    public static bool HasSecondTinNoticeBox(FormType formType) => formType switch
    {
        FormType.Form1099R or FormType.Form1099S or FormType.Form1099A or FormType.Form1099C => false,
        FormType.Form1098 or FormType.Form1098T or FormType.Form1098E => false,
        FormType.Form1099SA or FormType.Form5498SA or FormType.Form1099Q or FormType.Form5498
            or FormType.FormW2G => false,
        FormType.Form1098VLI or FormType.Form5498ESA or FormType.Form1099CAP
            or FormType.Form1099LPS or FormType.Form1099SB or FormType.Form1099LS
            or FormType.Form1099QA or FormType.Form5498QA or FormType.Form5498TA
            or FormType.Form3921 or FormType.Form3922 => false,
        FormType.Form1099DA or FormType.Form1099LTC or FormType.Form1098C
            or FormType.Form1098F or FormType.Form1097BTC or FormType.Form1098Q => false,
        _ => true,
    };

    /// <summary>True when the printed form has a payer's RTN box: Form 1099-INT
    /// only.</summary>
    public static bool HasPayerRtn(FormType formType) => formType == FormType.Form1099INT;

    /// <summary>The form's headline amount: the sum of its main money boxes, or zero
    /// for a form type without one.</summary>
    public static decimal PrimaryAmount(FormRecord r, FormType formType) => formType switch
    {
        // Tip and overtime amounts count alongside the compensation.
        FormType.Form1099NEC => V(r.NonemployeeCompensation) + V(r.CashTips) + V(r.QualifiedOvertimeCompensation) + V(r.ExcessGoldenParachute),
        FormType.Form1099MISC => V(r.Rents) + V(r.Royalties) + V(r.OtherIncome) + V(r.FishingBoatProceeds)
             + V(r.MedicalHealthPayments) + V(r.SubstitutePayments) + V(r.CropInsuranceProceeds)
             + V(r.GrossProceedsToAttorney) + V(r.FishPurchasedForResale)
             + V(r.Section409ADeferrals) + V(r.NonqualifiedDeferredComp)
             + V(r.CashTips) + V(r.QualifiedOvertimeCompensation),
        FormType.Form1099INT => V(r.InterestIncome) + V(r.InterestOnUsSavingsBonds) + V(r.TaxExemptInterest),
        FormType.Form1099DIV => V(r.TotalOrdinaryDividends) + V(r.TotalCapitalGainDistributions)
             + V(r.NondividendDistributions) + V(r.ExemptInterestDividends)
             + V(r.CashLiquidationDistributions) + V(r.NoncashLiquidationDistributions),
        // Gross distribution, regardless of the taxable amount.
        FormType.Form1099R => V(r.GrossDistribution),
        FormType.Form1099S => V(r.GrossProceeds),
        FormType.Form1099B => V(r.Proceeds) + V(r.BarterAmount) + V(r.AggregateContractProfitLoss),
        // Box 2: the balance of principal outstanding.
        FormType.Form1099A => V(r.PrincipalBalanceDue),
        // Box 2: the amount of debt discharged.
        FormType.Form1099C => V(r.DebtDischarged),
        FormType.Form1099G => V(r.UnemploymentCompensation) + V(r.StateLocalRefund) + V(r.RtaaPayments) + V(r.TaxableGrants) + V(r.AgriculturePayments) + V(r.MarketGain) + V(r.FamilyLeaveBenefits),
        FormType.Form1099OID => V(r.OriginalIssueDiscount) + V(r.OtherPeriodicInterest) + V(r.TreasuryObligationOid) + V(r.TaxExemptOid),
        // Box 1a: the gross amount of payment card/third party network transactions.
        FormType.Form1099K => V(r.GrossPaymentCardAmount),
        FormType.Form1098 => V(r.MortgageInterestReceived) + V(r.PointsPaidOnPurchase) + V(r.MortgageInsurancePremiums) + V(r.OverpaidInterestRefund),
        FormType.Form1098T => V(r.QualifiedTuitionPayments) + V(r.GrantsOrScholarships),
        FormType.Form1098E => V(r.StudentLoanInterest),
        FormType.Form1099SA => V(r.GrossDistribution),
        FormType.Form5498SA => V(r.ArcherMsaContributions) + V(r.TotalContributions) + V(r.RolloverContributions) + V(r.EndOfYearFairMarketValue),
        FormType.Form1099Q => V(r.GrossDistribution),
        FormType.Form5498 => V(r.IraContributions) + V(r.RolloverContributions) + V(r.RothConversionAmount) + V(r.RecharacterizedContributions) + V(r.EndOfYearFairMarketValue) + V(r.SepContributions) + V(r.SimpleContributions) + V(r.RothIraContributions),
        FormType.Form1099PATR => V(r.PatronageDividends) + V(r.NonpatronageDistributions) + V(r.PerUnitRetainAllocations) + V(r.RedeemedNonqualifiedNotices),
        FormType.FormW2G => V(r.GamblingWinnings),
        FormType.Form1099DA => V(r.Proceeds) + V(r.NftFirstSaleAmount),
        FormType.Form1099LTC => V(r.GrossLongTermCareBenefits) + V(r.AcceleratedDeathBenefits),
        FormType.Form1098C => V(r.VehicleSaleProceeds) + V(r.GoodsOrServicesValue),
        FormType.Form1098F => V(r.TotalFineAmount),
        FormType.Form1097BTC => V(r.TotalBondCredits),
        FormType.Form1098Q => V(r.TotalQlacPremiums) + V(r.QlacFairMarketValue),
        FormType.Form1098VLI => V(r.VehicleLoanInterest),
        FormType.Form5498ESA => V(r.CoverdellContributions) + V(r.RolloverContributions),
        FormType.Form1099CAP => V(r.AggregateReceived),
        FormType.Form1099LPS => V(r.LongTermCarePremiums),
        FormType.Form1099SB => V(r.InvestmentInContract) + V(r.SurrenderAmount),
        FormType.Form1099LS => V(r.PaidToRecipient),
        FormType.Form1099QA => V(r.GrossDistribution),
        FormType.Form5498QA => V(r.AbleContributions) + V(r.AbleToAbleRollover) + V(r.TrumpToAbleRollover) + V(r.EndOfYearFairMarketValue),
        FormType.Form5498TA => V(r.TrumpPilotAndGeneralContributions) + V(r.TrumpQualifiedRollover) + V(r.Section128EmployerContributions) + V(r.TrumpOtherContributions) + V(r.EndOfYearFairMarketValue),
        // Shares transferred at the fair market value per share on the exercise date.
        FormType.Form3921 or FormType.Form3922 => V(r.SharesTransferred) * V(r.FairMarketValueOnExercise),
        _ => 0m,
    };

    /// <summary>True when the record supplies content the print template can show: a
    /// money amount, a withheld tax, or anything in the box list that the form actually
    /// prints.</summary>
    public static bool ReportsSomething(FormRecord record, FormType formType, int taxYear) =>
        PrimaryAmount(record, formType) > 0
        || (record.FederalIncomeTaxWithheld ?? 0m) > 0
        || For(record, formType, taxYear).Any(b => b.HasValue);

    /// <summary>
    /// A state-block amount for the print: the positive amount, prefixed with "$ ".
    /// </summary>
    private static Func<StateTaxRecord?, string?> MoneyOf(Func<StateTaxRecord?, decimal?> get) =>
        s => Money(get(s)) is { } text ? "$ " + text : null;

    /// <summary>"State PSN" — the state abbreviation and payer's state number on one line.</summary>
    private static string? StateAndNumber(StateTaxRecord? s) =>
        s is null ? null : $"{Upper(s.State)} {Trim(s.PayerStateNumber)}".Trim();

    /// <summary>
    /// Normalizes a state abbreviation. Null, empty or whitespace becomes null, so the column
    /// prints blank; any other value is trimmed and upper-cased with invariant rules, so " ca "
    /// becomes "CA". In StateAndNumber, interpolation turns that null into an empty string and the
    /// outer Trim removes the leftover space. A record with only a payer number therefore prints
    /// that number without a leading blank.
    /// </summary>
    private static string? Upper(string? value) => string.IsNullOrWhiteSpace(value) ? null : value.Trim().ToUpperInvariant();
    /// <summary>
    /// Behaves like Upper but keeps the case. Blank input gives null, and any other input loses its
    /// leading and trailing whitespace. NamedInsured, WagerType and the state identification
    /// columns depend on it, so a name or number made only of spaces prints nothing. WagerType also
    /// uses it to build the lookup key, which makes a padded code still match the reference data.
    /// </summary>
    private static string? Trim(string? value) => string.IsNullOrWhiteSpace(value) ? null : value.Trim();

    /// <summary>
    /// Treats a missing amount as zero inside PrimaryAmount's sums, so one null field never makes
    /// the headline null. Negative values pass through unchanged: a -100 field lowers the headline
    /// by 100, even though Money would print that box blank. For Forms 3921 and 3922, a null share
    /// count or null price turns the whole product into zero.
    /// </summary>
    private static decimal V(decimal? amount) => amount.GetValueOrDefault();

    /// <summary>
    /// Formats a money box. Only amounts above zero print, with two decimals and en-US comma
    /// grouping, so 1234.5 becomes 1,234.50. Null, zero and negative amounts all give null, which
    /// leaves the box blank. MoneyOf builds the state-block amounts on this helper and adds the "$
    /// " prefix only when a value comes back. A zero state withholding therefore prints blank, not
    /// "$ 0.00".
    /// </summary>
    private static string? Money(decimal? amount) =>
        amount is > 0 ? amount.Value.ToString("N2", UnitedStates) : null;

    // US formatting: comma grouping separators and a period decimal point.
    private static readonly System.Globalization.CultureInfo UnitedStates =
        System.Globalization.CultureInfo.GetCultureInfo("en-US");

    /// <summary>
    /// Formats amounts that can be negative, using accounting parentheses: -1234.5 gives
    /// (1,234.50), 1234.5 gives 1,234.50, and null or 0 give null. The value is negated before
    /// formatting, so the parentheses are the only sign of a loss and no minus sign appears. Form
    /// 1099-B boxes 8 through 11, the Form 1099-Q and 1099-QA earnings and the Form 1099-DA
    /// proceeds use it.
    /// </summary>
    private static string? Signed(decimal? amount) => amount switch
    {
        null or 0 => null,
        < 0 => $"({(-amount.Value).ToString("N2", UnitedStates)})",
        _ => amount.Value.ToString("N2", UnitedStates),
    };

    /// <summary>
    /// Renders a flag as X when true and null when false, so an unchecked box prints blank and
    /// keeps no value.
    /// </summary>
    private static string? Check(bool value) => value ? "X" : null;

    /// <summary>
    /// Passes free text and codes through trimmed, keeping the case as entered; null, empty or
    /// whitespace give null. Join depends on this: when both name and phone are missing it returns
    /// an empty string, and Code turns that into null so the Form 1099-K PSE line stays blank.
    /// </summary>
    private static string? Code(string? codes) => string.IsNullOrWhiteSpace(codes) ? null : codes.Trim();

    /// <summary>
    /// Prints a positive percentage with up to two decimals and no percent sign or grouping: 33.333
    /// gives 33.33, and 50 gives 50. Null, zero and negative values print blank. Form 1099-R boxes
    /// 8 and 9a use it and carry BoxKind.Code, so the value is not handled as a money amount.
    /// </summary>
    private static string? Percent(decimal? value) => value is > 0 ? value.Value.ToString("0.##", UnitedStates) : null;

    /// <summary>
    /// Prints a positive year as plain digits. The default integer format has no grouping, so a
    /// four-digit year prints without a comma. Null, zero and negative values print blank, so a
    /// year field left at 0 shows nothing.
    /// </summary>
    private static string? Year(int? year) =>
        year is > 0 ? year.Value.ToString(UnitedStates) : null;

    /// <summary>
    /// Prints a date as a two-digit month, two-digit day and four-digit year, separated by the
    /// en-US date separator, a slash. Null prints blank. There is no range check like the number
    /// helpers have, so any DateOnly present prints as given.
    /// </summary>
    private static string? Date(DateOnly? date) =>
        date is { } d ? d.ToString("MM/dd/yyyy", UnitedStates) : null;

    /// <summary>
    /// Prints a positive whole number with en-US comma grouping and no decimals, so 12345 gives
    /// 12,345. Null, zero and negative values print blank. It serves the transaction and property
    /// counts, the odometer mileage and the Form 1098-Q day-of-month entries, where a day of 0
    /// prints nothing beside its month's amount.
    /// </summary>
    private static string? Count(int? value) =>
        value is > 0 ? value.Value.ToString("N0", UnitedStates) : null;

    /// <summary>
    /// Puts two trimmed parts on one line with two spaces between them, and drops a missing part
    /// instead of leaving a gap. A name and a phone give both, joined; a name alone gives just the
    /// name; two blanks give an empty string, not null. The Form 1099-K PSE line wraps the result
    /// in Code, which maps that empty string to null.
    /// </summary>
    private static string? Join(string? first, string? second) =>
        string.Join("  ", new[] { Trim(first), Trim(second) }.Where(s => s is not null));

    /// <summary>Units of a digital asset to up to 18 decimal places, blank unless
    /// positive — beyond an <c>N2</c> rendering, so it is written out.</summary>
    private static string? Units(decimal? value) =>
        value is > 0 ? value.Value.ToString("0.##################", UnitedStates) : null;
}
