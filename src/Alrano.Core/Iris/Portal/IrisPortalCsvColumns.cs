/*
 * Maps form records to the column lists of the IRIS portal CSV templates: each column pairs a
 * header with a function that reads a PortalCsvRow (its Record, Issuer, TaxYear and numbered State
 * slots) and returns cell text, or null for a blank cell. For selects one static list by form
 * type, tax year and broker variant. Each list is built once from Leading, whose payer and
 * recipient blocks come from Party, then the form's own box columns and, for most forms,
 * CombinedFederalState and two StateBlock slots. Static readonly fields initialize in declaration
 * order, so CombinedFederalState must stay above the lists that use it, or they would hold null in
 * its place.
 */
using System.Globalization;
using System.Text;
using Alrano.Core.Domain;
using Alrano.Core.Forms;
using Alrano.Core.Validation;

namespace Alrano.Core.Iris.Portal;

/// <summary>
/// The IRS IRIS portal-upload CSV schema for every filable 1099/1098/5498/W-2G/3921/3922 form. Column sets differ by
/// form family. Money columns render as decimals with two places (blank when zero or empty), dates as MM/DD/YYYY,
/// and checkboxes as Y/N; a value the schema does not carry is simply absent.
/// </summary>
public static class IrisPortalCsvColumns
{
    /// <summary>The IRS portal maximum: 250 records per CSV - larger payer files are split into chunks of this size.</summary>
    public const int MaxRecordsPerFile = 250;

    /// <summary>The Combined Federal/State Filing column placed before the state blocks.</summary>
    private static readonly PortalCsvColumn CombinedFederalState = new("Combined Federal/State Filing", false, CombinedFilingStates);

    /// <summary>NEC before the tips and overtime revision (boxes 1-4).</summary>
    public static readonly IReadOnlyList<PortalCsvColumn> Nec2025 = [
        ..Leading("1099-NEC", false),
        new("Box 1 - Nonemployee Compensation", false, r => Amount(r.Record.NonemployeeCompensation)),
        new("Box 2 - Payer made direct sales totaling $5,000 or more of consumer products to a recipient for resale", false,
            r => Flag(r.Record.DirectSalesIndicator)),
        new("Box 3 - Excess golden parachute payments", false, r => Amount(r.Record.ExcessGoldenParachute)),
        new("Box 4 - Federal income tax withheld", false, r => Amount(r.Record.FederalIncomeTaxWithheld)),
        CombinedFederalState,
        .. StateBlock(1),
        .. StateBlock(2)];

    /// <summary>MISC before the tips and overtime revision (boxes 1-12 and 15).</summary>
    public static readonly IReadOnlyList<PortalCsvColumn> Misc2025 = [
        ..Leading("1099-MISC", true),
        new("Box 1 - Rents", false, r => Amount(r.Record.Rents)),
        new("Box 2 - Royalties", false, r => Amount(r.Record.Royalties)),
        new("Box 3 - Other income", false, r => Amount(r.Record.OtherIncome)),
        new("Box 4 - Federal income tax withheld", false, r => Amount(r.Record.FederalIncomeTaxWithheld)),
        new("Box 5 - Fishing boat proceeds", false, r => Amount(r.Record.FishingBoatProceeds)),
        new("Box 6 - Medical and health care payments", false, r => Amount(r.Record.MedicalHealthPayments)),
        new("Box 7 - Direct sales of $5,000 or more of consumer products to a recipient for resale", false,
            r => Flag(r.Record.DirectSalesIndicator)),
        new("Box 8 - Substitute payments in lieu of dividends or interest", false, r => Amount(r.Record.SubstitutePayments)),
        new("Box 9 - Crop insurance proceeds", false, r => Amount(r.Record.CropInsuranceProceeds)),
        new("Box 10 - Gross proceeds paid to an attorney", false, r => Amount(r.Record.GrossProceedsToAttorney)),
        new("Box 11 - Fish purchased for resale", false, r => Amount(r.Record.FishPurchasedForResale)),
        new("Box 12 - Section 409A deferrals", false, r => Amount(r.Record.Section409ADeferrals)),
        new("Box 15 - Nonqualified deferred compensation", false, r => Amount(r.Record.NonqualifiedDeferredComp)),
        CombinedFederalState,
        .. StateBlock(1),
        .. StateBlock(2)];

    /// <summary>NEC with box 1 split into compensation, cash tips, tipped occupation code and qualified overtime.</summary>
    public static readonly IReadOnlyList<PortalCsvColumn> Nec = [
        ..Leading("1099-NEC", false),
        new("Box 1a - Nonemployee Compensation", false, r => Amount(r.Record.NonemployeeCompensation)),
        new("Box 1b - Cash tips", false, r => Amount(r.Record.CashTips)),
        new("Box 1c - Treasury tipped occupation code", false, r => Text(r.Record.TtocCodes, 7)),
        new("Box 1d - Qualified overtime compensation", false, r => Amount(r.Record.QualifiedOvertimeCompensation)),
        new("Box 2 - Payer made direct sales totaling $5,000 or more of consumer products to a recipient for resale", false,
            r => Flag(r.Record.DirectSalesIndicator)),
        new("Box 3 - Excess golden parachute payments", false, r => Amount(r.Record.ExcessGoldenParachute)),
        new("Box 4 - Federal income tax withheld", false, r => Amount(r.Record.FederalIncomeTaxWithheld)),
        CombinedFederalState,
        .. StateBlock(1),
        .. StateBlock(2)];

    /// <summary>MISC with the tips and overtime boxes 13a-14.</summary>
    public static readonly IReadOnlyList<PortalCsvColumn> Misc = [
        ..Leading("1099-MISC", true),
        new("Box 1 - Rents", false, r => Amount(r.Record.Rents)),
        new("Box 2 - Royalties", false, r => Amount(r.Record.Royalties)),
        new("Box 3 - Other income", false, r => Amount(r.Record.OtherIncome)),
        new("Box 4 - Federal income tax withheld", false, r => Amount(r.Record.FederalIncomeTaxWithheld)),
        new("Box 5 - Fishing boat proceeds", false, r => Amount(r.Record.FishingBoatProceeds)),
        new("Box 6 - Medical and health care payments", false, r => Amount(r.Record.MedicalHealthPayments)),
        new("Box 7 - Direct sales of $5,000 or more of consumer products to a recipient for resale", false,
            r => Flag(r.Record.DirectSalesIndicator)),
        new("Box 8 - Substitute payments in lieu of dividends or interest", false, r => Amount(r.Record.SubstitutePayments)),
        new("Box 9 - Crop insurance proceeds", false, r => Amount(r.Record.CropInsuranceProceeds)),
        new("Box 10 - Gross proceeds paid to an attorney", false, r => Amount(r.Record.GrossProceedsToAttorney)),
        new("Box 11 - Fish purchased for resale", false, r => Amount(r.Record.FishPurchasedForResale)),
        new("Box 12 - Section 409A deferrals", false, r => Amount(r.Record.Section409ADeferrals)),
        new("Box 13a - Cash tips", false, r => Amount(r.Record.CashTips)),
        new("Box 13b - Treasury tipped occupation code", false, r => Text(r.Record.TtocCodes, 7)),
        new("Box 14 - Qualified overtime compensation", false, r => Amount(r.Record.QualifiedOvertimeCompensation)),
        new("Box 15 - Nonqualified deferred compensation", false, r => Amount(r.Record.NonqualifiedDeferredComp)),
        CombinedFederalState,
        .. StateBlock(1),
        .. StateBlock(2)];

    /// <summary>
    /// Columns for the 1099-INT template, with both the FATCA and second-TIN-notice columns from
    /// Leading. The RTN cell is filled only when RoutingNumber accepts the value. Box 7 keeps at
    /// most two letters or digits, upper-cased, so "c a" becomes CA. Box 14 keeps up to nine
    /// letters or digits without changing their case. Every money box uses Amount, so a zero or
    /// negative figure leaves its cell blank.
    /// </summary>
    public static readonly IReadOnlyList<PortalCsvColumn> Int = [
        ..Leading("1099-INT", true),
        new("Payer's RTN", false, r => RoutingNumber(r.Record.PayersRtn)),
        new("Box 1 - Interest Income", false, r => Amount(r.Record.InterestIncome)),
        new("Box 2 - Early withdrawal penalty", false, r => Amount(r.Record.EarlyWithdrawalPenalty)),
        new("Box 3 - Interest on U.S. Savings Bonds and Treasury obligations", false,
            r => Amount(r.Record.InterestOnUsSavingsBonds)),
        new("Box 4 - Federal income tax withheld", false, r => Amount(r.Record.FederalIncomeTaxWithheld)),
        new("Box 5 - Investment expenses", false, r => Amount(r.Record.InvestmentExpenses)),
        new("Box 6 - Foreign tax paid", false, r => Amount(r.Record.ForeignTaxPaid)),
        new("Box 7 - Foreign country or U.S. territory", false, r => Alphanumeric(r.Record.ForeignTaxCountry, 2)?.ToUpperInvariant()),
        new("Box 8 - Tax-exempt interest", false, r => Amount(r.Record.TaxExemptInterest)),
        new("Box 9 - Specified private activity bond interest", false,
            r => Amount(r.Record.SpecifiedPrivateActivityBondInterest)),
        new("Box 10 - Market discount", false, r => Amount(r.Record.MarketDiscount)),
        new("Box 11 - Bond premium", false, r => Amount(r.Record.BondPremium)),
        new("Box 12 - Bond premium on Treasury obligations", false, r => Amount(r.Record.BondPremiumOnTreasuryObligations)),
        new("Box 13 - Bond premium on tax-exempt bond", false, r => Amount(r.Record.BondPremiumOnTaxExemptBond)),
        new("Box 14 - Tax-exempt and tax credit bond CUSIP no.", false, r => Alphanumeric(r.Record.TaxExemptBondCusip, 9)),
        CombinedFederalState,
        .. StateBlock(1),
        .. StateBlock(2)];

    /// <summary>
    /// Columns for the 1099-DIV template, with FATCA and second-TIN-notice columns. Every box is an
    /// unsigned Amount, so a negative or zero figure leaves its cell blank rather than writing a
    /// minus sign. Box 8 follows the same two-character, upper-cased country rule as 1099-INT box
    /// 7.
    /// </summary>
    public static readonly IReadOnlyList<PortalCsvColumn> Div = [
        ..Leading("1099-DIV", true),
        new("Box 1a - Total ordinary dividends", false, r => Amount(r.Record.TotalOrdinaryDividends)),
        new("Box 1b - Qualified dividends", false, r => Amount(r.Record.QualifiedDividends)),
        new("Box 2a - Total capital gain distribution", false, r => Amount(r.Record.TotalCapitalGainDistributions)),
        new("Box 2b - Unrecap. Sec. 1250 gain", false, r => Amount(r.Record.UnrecapturedSection1250Gain)),
        new("Box 2c - Section 1202 gain", false, r => Amount(r.Record.Section1202Gain)),
        new("Box 2d - Collectibles (28%) gain", false, r => Amount(r.Record.Collectibles28PercentGain)),
        new("Box 2e - Section 897 ordinary dividends", false, r => Amount(r.Record.Section897OrdinaryDividends)),
        new("Box 2f - Section 897 capital gain", false, r => Amount(r.Record.Section897CapitalGain)),
        new("Box 3 - Nondividend distributions", false, r => Amount(r.Record.NondividendDistributions)),
        new("Box 4 - Federal income tax withheld", false, r => Amount(r.Record.FederalIncomeTaxWithheld)),
        new("Box 5 - Section 199A dividends", false, r => Amount(r.Record.Section199ADividends)),
        new("Box 6 - Investment expenses", false, r => Amount(r.Record.InvestmentExpenses)),
        new("Box 7 - Foreign tax paid", false, r => Amount(r.Record.ForeignTaxPaid)),
        new("Box 8 - Foreign country or U.S. possession", false, r => Alphanumeric(r.Record.ForeignTaxCountry, 2)?.ToUpperInvariant()),
        new("Box 9 - Cash liquidation distributions", false, r => Amount(r.Record.CashLiquidationDistributions)),
        new("Box 10 - Noncash liquidation distributions", false, r => Amount(r.Record.NoncashLiquidationDistributions)),
        new("Box 12 - Exempt-interest dividends", false, r => Amount(r.Record.ExemptInterestDividends)),
        new("Box 13 - Specified private activity bond interest dividends", false,
            r => Amount(r.Record.PrivateActivityBondDividends)),
        CombinedFederalState,
        .. StateBlock(1),
        .. StateBlock(2)];

    /// <summary>
    /// Columns for the 1099-R template, with FATCA but no second-TIN-notice column. The two box 2b
    /// checkboxes are separate Y/N columns. Box 7 keeps the first two letters or digits of the code
    /// string, upper-cased, so "7 d" becomes 7D. Box 11 writes the year as a plain invariant
    /// integer. Box 8 percent and box 9a go through Percentage rather than Amount, so they drop
    /// trailing zeros.
    /// </summary>
    public static readonly IReadOnlyList<PortalCsvColumn> R = [
        ..Leading("1099-R", true, secondTinNotice: false),
        new("Box 1 - Gross distribution", false, r => Amount(r.Record.GrossDistribution)),
        new("Box 2a - Taxable amount", false, r => Amount(r.Record.TaxableAmount)),
        new("Box 2b - Taxable amount not determined", false, r => Flag(r.Record.TaxableAmountNotDetermined)),
        new("Box 2b - Total distribution", false, r => Flag(r.Record.TotalDistribution)),
        new("Box 3 - Capital gain (included in box 2a)", false, r => Amount(r.Record.CapitalGain)),
        new("Box 4 - Federal income tax withheld", false, r => Amount(r.Record.FederalIncomeTaxWithheld)),
        new("Box 5 - Employee contributions/Designated Roth contributions or insurance premiums", false,
            r => Amount(r.Record.EmployeeContributions)),
        new("Box 6 - Net unrealized appreciation in employer's securities", false, r => Amount(r.Record.NetUnrealizedAppreciation)),
        new("Box 7 - Distribution code(s)", true, r => Alphanumeric(r.Record.DistributionCodes, 2)?.ToUpperInvariant()),
        new("IRA/SEP/SIMPLE", false, r => Flag(r.Record.IraSepSimple)),
        new("Box 8 - Other ($)", false, r => Amount(r.Record.OtherDistribution)),
        new("Box 8 - Other (%)", false, r => Percentage(r.Record.OtherDistributionPercent)),
        new("Box 9a - Your percentage of total distribution", false, r => Percentage(r.Record.PercentageOfTotalDistribution)),
        new("Box 9b - Total employee contributions", false, r => Amount(r.Record.TotalEmployeeContributions)),
        new("Box 10 - Amount allocable to IRR within 5 years", false, r => Amount(r.Record.AmountAllocableToIrr)),
        new("Box 11 - 1st year of designated Roth contributions", false,
            r => r.Record.DesignatedRothFirstYear?.ToString(CultureInfo.InvariantCulture)),
        new("Box 13 - Date of Payment", false, r => Date(r.Record.PaymentDate)),
        CombinedFederalState,
        .. StateBlock(1),
        .. StateBlock(2)];

    /// <summary>
    /// Columns for the 1099-S template, whose party blocks are headed Filer and Transferor. No
    /// FATCA, second-TIN-notice or state columns are added, so the row ends at box 6. Box 3 is free
    /// text capped at 100 characters, and boxes 4 and 5 are always Y or N.
    /// </summary>
    public static readonly IReadOnlyList<PortalCsvColumn> S = [
        ..Leading("1099-S", false, secondTinNotice: false, payerLabel: "Filer", recipientLabel: "Transferor"),
        new("Box 1 - Date of closing", false, r => Date(r.Record.ClosingDate)),
        new("Box 2 - Gross proceeds", false, r => Amount(r.Record.GrossProceeds)),
        new("Box 3 - Address or Legal Description", false, r => Text(r.Record.AddressOrLegalDescription, 100)),
        new("Box 4 - Check here if the transferor received or will receive property or services (other than cash or notes) as part of the consideration", false,
            r => Flag(r.Record.TransferorReceivedConsideration)),
        new("Box 5 - Check here if the transferor is a foreign person (nonresident alien or foreign partnership or foreign estate or foreign trust)", false,
            r => Flag(r.Record.TransferorIsForeignPerson)),
        new("Box 6 - Buyer's part of real estate tax", false, r => Amount(r.Record.BuyerPartOfRealEstateTax))];

    // 1099-B's portal template comes in three shapes keyed by a "1099-B Form Type" column: S (stocks and other
    // securities), R (regulated futures contracts) and B (bartering).
    private static PortalCsvColumn BrokerFormTypeColumn(string code) => new("1099-B Form Type", true, _ => code);

    /// <summary>
    /// Stock-and-securities shape of 1099-B, tagged S in its form-type column. Several single cells
    /// stand for pairs of checkboxes, and when both are set the first one tested wins: box 2 gives
    /// L before S, box 3 C before Q, box 6 N before G; when neither is set the cell stays blank.
    /// Proceeds use SignedAmount, so a negative value is written, while cost basis and the other
    /// amounts stay blank unless positive. The Form 8949 code keeps one letter or digit,
    /// upper-cased.
    /// </summary>
    public static readonly IReadOnlyList<PortalCsvColumn> BStock = [
        ..Leading("1099-B", true),
        BrokerFormTypeColumn("S"),
        new("Applicable checkbox on Form 8949", true, r => Alphanumeric(r.Record.Form8949Code, 1)?.ToUpperInvariant()),
        new("CUSIP Number", false, r => Alphanumeric(r.Record.CusipNumber, 9)?.ToUpperInvariant()),
        new("Box 1a - Description of property", true, r => Text(r.Record.PropertyDescription, 100)),
        new("Box 1b - Date acquired", false, r => Date(r.Record.AcquiredDate)),
        new("Box 1c - Date sold or disposed", false, r => Date(r.Record.SoldOrDisposedDate)),
        new("Box 1d - Proceeds", true, r => SignedAmount(r.Record.Proceeds)),
        new("Box 1e - Cost or other basis", false, r => Amount(r.Record.CostOrOtherBasis)),
        new("Box 1f - Accrued market discount", false, r => Amount(r.Record.AccruedMarketDiscount)),
        new("Box 1g - Wash sale loss disallowed", false, r => Amount(r.Record.WashSaleLossDisallowed)),
        new("Box 2 - Type of Gain or Loss", false, r => r.Record.LongTermGainLoss ? "L" : r.Record.ShortTermGainLoss ? "S" : null),
        new("Box 2 - Check if all or a portion of the gain or loss may be ordinary.", false, r => Flag(r.Record.OrdinaryGainLoss)),
        new("Box 3 - Check if Proceeds are from:", false,
            r => r.Record.Collectibles ? "C" : r.Record.QualifiedOpportunityFund ? "Q" : null),
        new("Box 4 - Federal income tax withheld", false, r => Amount(r.Record.FederalIncomeTaxWithheld)),
        new("Box 5 - Noncovered security", false, r => Flag(r.Record.NoncoveredSecurity)),
        new("Box 6 - Reported to IRS:", true, r => r.Record.ProceedsAreNet ? "N" : r.Record.ProceedsAreGross ? "G" : null),
        new("Box 7 - Loss not allowed based on amount in 1d", false, r => Flag(r.Record.LossNotAllowed)),
        new("Box 12 - Basis reported to IRS", false, r => Flag(r.Record.BasisReportedToIrs)),
        CombinedFederalState,
        .. StateBlock(1),
        .. StateBlock(2)];

    /// <summary>
    /// Regulated-futures shape of 1099-B, tagged R. Boxes 8 to 11 are profit-or-loss figures, so
    /// they use SignedAmount and keep a leading minus sign: -1200.5 becomes -1200.50, while zero
    /// stays blank. The years in these headers are fixed text and do not follow the tax year passed
    /// to For.
    /// </summary>
    public static readonly IReadOnlyList<PortalCsvColumn> BRegulated2025 = [
        ..Leading("1099-B", true),
        BrokerFormTypeColumn("R"),
        new("CUSIP Number", false, r => Alphanumeric(r.Record.CusipNumber, 9)?.ToUpperInvariant()),
        new("Box 1a - Description of property", true, r => Text(r.Record.PropertyDescription, 100)),
        new("Box 4 - Federal income tax withheld", false, r => Amount(r.Record.FederalIncomeTaxWithheld)),
        new("Box 8 - Profit or (loss) realized in 2025 on closed contracts", false, r => SignedAmount(r.Record.ClosedContractProfitLoss)),
        new("Box 9 - Unrealized profit or (loss) on open contracts-12/31/2024", false,
            r => SignedAmount(r.Record.PriorYearOpenContractProfitLoss)),
        new("Box 10 - Unrealized profit or (loss) on open contracts-12/31/2025", false,
            r => SignedAmount(r.Record.CurrentYearOpenContractProfitLoss)),
        new("Box 11 - Aggregate profit or (loss) on contracts", false, r => SignedAmount(r.Record.AggregateContractProfitLoss)),
        CombinedFederalState,
        .. StateBlock(1),
        .. StateBlock(2)];

    /// <summary>
    /// Bartering shape of 1099-B, tagged B: only the description, withholding and box 13 amount
    /// follow the leading columns, before the combined-filing and state columns.
    /// </summary>
    public static readonly IReadOnlyList<PortalCsvColumn> BBartering = [
        ..Leading("1099-B", true),
        BrokerFormTypeColumn("B"),
        new("Box 1a - Description of property", true, r => Text(r.Record.PropertyDescription, 100)),
        new("Box 4 - Federal income tax withheld", false, r => Amount(r.Record.FederalIncomeTaxWithheld)),
        new("Box 13 - Bartering", false, r => Amount(r.Record.BarterAmount)),
        CombinedFederalState,
        .. StateBlock(1),
        .. StateBlock(2)];

    /// <summary>
    /// Columns for the 1099-A template with Lender and Borrower blocks and no FATCA,
    /// second-TIN-notice or state columns. The description is cut to 100 characters by Text, and
    /// box 5 is always Y or N.
    /// </summary>
    public static readonly IReadOnlyList<PortalCsvColumn> A = [
        ..Leading("1099-A", false, secondTinNotice: false, payerLabel: "Lender", recipientLabel: "Borrower"),
        new("Box 1 - Date of lender's acquisition or knowledge of abandonment", false, r => Date(r.Record.AbandonmentOrAcquisitionDate)),
        new("Box 2 - Balance of principal outstanding", false, r => Amount(r.Record.PrincipalBalanceDue)),
        new("Box 4 - Fair market value of property", false, r => Amount(r.Record.FairMarketValue)),
        new("Box 5 - If checked, the borrower was personally liable for repayment of the debt", false,
            r => Flag(r.Record.PersonallyLiableForDebt)),
        new("Box 6 - Description of property", false, r => Text(r.Record.PropertyDescription, 100))];

    /// <summary>
    /// Columns for the 1099-C template with Creditor and Debtor blocks and no state columns. Box 6
    /// keeps only the first letter or digit of the event code, upper-cased, so " g " becomes G. Box
    /// 4 is free text up to 100 characters.
    /// </summary>
    public static readonly IReadOnlyList<PortalCsvColumn> C = [
        ..Leading("1099-C", false, secondTinNotice: false, payerLabel: "Creditor", recipientLabel: "Debtor"),
        new("Box 1 - Date of identifiable event", false, r => Date(r.Record.IdentifiableEventDate)),
        new("Box 2 - Amount of debt discharged", false, r => Amount(r.Record.DebtDischarged)),
        new("Box 3 - Interest if included in Box 2", false, r => Amount(r.Record.InterestIncludedInDebt)),
        new("Box 4 - Debt description", false, r => Text(r.Record.DebtDescription, 100)),
        new("Box 5 - Check if the debtor was personally liable for repayment of the debt", false,
            r => Flag(r.Record.PersonallyLiableForDebt)),
        new("Box 6 - Identifiable event code", false, r => Alphanumeric(r.Record.IdentifiableEventCode, 1)?.ToUpperInvariant()),
        new("Box 7 - Fair market value of property", false, r => Amount(r.Record.FairMarketValue))];

    /// <summary>
    /// Columns for the 1099-G template, with a second-TIN-notice column but no FATCA column. Box 3
    /// writes the refund's tax year as a plain invariant integer, and box 8 is a Y/N flag.
    /// </summary>
    public static readonly IReadOnlyList<PortalCsvColumn> G = [
        ..Leading("1099-G", false),
        new("Box 1 - Unemployment compensation", false, r => Amount(r.Record.UnemploymentCompensation)),
        new("Box 2 - State or local income tax refunds, credits, or offsets", false, r => Amount(r.Record.StateLocalRefund)),
        new("Box 3 - Box 2 amount is for tax year", false, r => r.Record.RefundForTaxYear?.ToString(CultureInfo.InvariantCulture)),
        new("Box 4 - Federal income tax withheld", false, r => Amount(r.Record.FederalIncomeTaxWithheld)),
        new("Box 5 - RTAA payments", false, r => Amount(r.Record.RtaaPayments)),
        new("Box 6 - Taxable grants", false, r => Amount(r.Record.TaxableGrants)),
        new("Box 7 - Agriculture payments", false, r => Amount(r.Record.AgriculturePayments)),
        new("Box 8 - Trade or business income", false, r => Flag(r.Record.TradeOrBusinessIncome)),
        new("Box 9 - Market gain", false, r => Amount(r.Record.MarketGain)),
        CombinedFederalState,
        .. StateBlock(1),
        .. StateBlock(2)];

    /// <summary>
    /// Columns for the 1099-OID template, with FATCA and second-TIN-notice columns. Box 7 carries
    /// free text up to 100 characters; every other box is an unsigned Amount.
    /// </summary>
    public static readonly IReadOnlyList<PortalCsvColumn> Oid = [
        ..Leading("1099-OID", true),
        new("Box 1 - Original issue discount for the year", false, r => Amount(r.Record.OriginalIssueDiscount)),
        new("Box 2 - Other periodic interest", false, r => Amount(r.Record.OtherPeriodicInterest)),
        new("Box 3 - Early withdrawal penalty", false, r => Amount(r.Record.EarlyWithdrawalPenalty)),
        new("Box 4 - Federal income tax withheld", false, r => Amount(r.Record.FederalIncomeTaxWithheld)),
        new("Box 5 - Market discount", false, r => Amount(r.Record.MarketDiscount)),
        new("Box 6 - Acquisition premium", false, r => Amount(r.Record.AcquisitionPremium)),
        new("Box 7 - Description", false, r => Text(r.Record.CusipOrObligationDescription, 100)),
        new("Box 8 - Original issue discount on U.S. Treasury obligations", false, r => Amount(r.Record.TreasuryObligationOid)),
        new("Box 9 - Investment expenses", false, r => Amount(r.Record.InvestmentExpenses)),
        new("Box 10 - Bond premium", false, r => Amount(r.Record.BondPremium)),
        new("Box 11 - Tax-exempt OID", false, r => Amount(r.Record.TaxExemptOid)),
        CombinedFederalState,
        .. StateBlock(1),
        .. StateBlock(2)];

    /// <summary>
    /// Columns for the 1099-K template with Filer and Payee blocks. The filer-type and
    /// transaction-type cells test their checkboxes in order, so PSE wins over EPF and payment card
    /// over third party network when both are set. The PSE phone-type cell is D whenever any phone
    /// text is present, regardless of country, and the phone cell keeps only digits. Box 2 keeps
    /// four letters or digits, box 3's count is a plain integer, and boxes 5a to 5l hold one amount
    /// per calendar month.
    /// </summary>
    public static readonly IReadOnlyList<PortalCsvColumn> K = [
        ..Leading("1099-K", false, payerLabel: "Filer", recipientLabel: "Payee"),
        new("Indicate if FILER is a Payment Settlement Entity (PSE) or an Electronic Payment Facilitator (EPF)/Other third party", false,
            r => r.Record.IsPaymentSettlementEntity ? "PSE" : r.Record.IsElectronicPaymentFacilitator ? "EPF" : null),
        new("Indicate transactions reported are Payment card or Third party network", false,
            r => r.Record.IsPaymentCardTransaction ? "Payment card" : r.Record.IsThirdPartyNetworkTransaction ? "Third party network" : null),
        new("Payment Settlement Entity (PSE) Name Line 1", false, r => BusinessName(r.Record.PaymentSettlementEntityName)),
        new("Domestic or International Payment Settlement Entity (PSE) Phone Number", false,
            r => string.IsNullOrWhiteSpace(r.Record.PaymentSettlementEntityPhone) ? null : "D"),
        new("Payment Settlement Entity (PSE) Phone Number", false, r => Digits(r.Record.PaymentSettlementEntityPhone)),
        new("Box 1a - Gross amount of payment card/third party network transactions", false, r => Amount(r.Record.GrossPaymentCardAmount)),
        new("Box 1b - Card Not Present transactions", false, r => Amount(r.Record.CardNotPresentAmount)),
        new("Box 2 - Merchant category code", false, r => Alphanumeric(r.Record.MerchantCategoryCode, 4)),
        new("Box 3 - Number of payment transactions", false,
            r => r.Record.PaymentTransactionCount?.ToString(CultureInfo.InvariantCulture)),
        new("Box 4 - Federal income tax withheld", false, r => Amount(r.Record.FederalIncomeTaxWithheld)),
        new("Box 5a - January", false, r => Amount(r.Record.JanuaryAmount)),
        new("Box 5b - February", false, r => Amount(r.Record.FebruaryAmount)),
        new("Box 5c - March", false, r => Amount(r.Record.MarchAmount)),
        new("Box 5d - April", false, r => Amount(r.Record.AprilAmount)),
        new("Box 5e - May", false, r => Amount(r.Record.MayAmount)),
        new("Box 5f - June", false, r => Amount(r.Record.JuneAmount)),
        new("Box 5g - July", false, r => Amount(r.Record.JulyAmount)),
        new("Box 5h - August", false, r => Amount(r.Record.AugustAmount)),
        new("Box 5i - September", false, r => Amount(r.Record.SeptemberAmount)),
        new("Box 5j - October", false, r => Amount(r.Record.OctoberAmount)),
        new("Box 5k - November", false, r => Amount(r.Record.NovemberAmount)),
        new("Box 5l - December", false, r => Amount(r.Record.DecemberAmount)),
        CombinedFederalState,
        .. StateBlock(1),
        .. StateBlock(2)];

    /// <summary>
    /// Columns for the 1098 template with Lender and Borrower blocks. The box 8 address sub-columns
    /// are always blank; the property location goes only into the legal-description cell, up to 200
    /// characters, and only when box 7 (property at the borrower's address) is not checked. Box 9
    /// is a plain integer count, and box 10 is free text up to 200 characters.
    /// </summary>
    public static readonly IReadOnlyList<PortalCsvColumn> Mortgage = [
        ..Leading("1098", false, secondTinNotice: false, payerLabel: "Lender", recipientLabel: "Borrower"),
        new("Box 1 - Mortgage interest received from payer(s)/borrower(s)", false, r => Amount(r.Record.MortgageInterestReceived)),
        new("Box 2 - Outstanding Mortgage Principal", false, r => Amount(r.Record.OutstandingMortgagePrincipal)),
        new("Box 3 - Mortgage Origination Date", false, r => Date(r.Record.MortgageOriginationDate)),
        new("Box 4 - Refund of Overpaid Interest", false, r => Amount(r.Record.OverpaidInterestRefund)),
        new("Box 5 - Mortgage Insurance Premiums", false, r => Amount(r.Record.MortgageInsurancePremiums)),
        new("Box 6 - Points Paid on Purchase of Principal Residence", false, r => Amount(r.Record.PointsPaidOnPurchase)),
        new("Box 7 - Same Payer Address", false, r => Flag(r.Record.PropertyAddressIsBorrowerAddress)),
        new("Box 8 - Address or Description of Property Securing Mortgage", false, _ => null),
        new("Country", false, _ => null),
        new("Address Line 1", false, _ => null),
        new("Address Line 2", false, _ => null),
        new("City/Town", false, _ => null),
        new("State/Province/Territory", false, _ => null),
        new("ZIP/Postal Code", false, _ => null),
        new("Provide a Legal Description", false,
            r => r.Record.PropertyAddressIsBorrowerAddress ? null : Text(r.Record.PropertyAddress, 200)),
        new("Box 9 - Number of Properties Securing the Mortgage", false,
            r => r.Record.PropertiesSecuringMortgageCount?.ToString(CultureInfo.InvariantCulture)),
        new("Box 10 - Other", false, r => Text(r.Record.OtherText, 200)),
        new("Box 11 - Mortgage Acquisition Date", false, r => Date(r.Record.MortgageAcquisitionDate))];

    /// <summary>
    /// Columns for the 1098-T template. The filer block gets only business-name columns and the
    /// student block only person-name columns, so each is filled from the party's name whatever its
    /// TIN type. Box 7's header is two concatenated literals that form one header string.
    /// </summary>
    public static readonly IReadOnlyList<PortalCsvColumn> Tuition = [
        ..Leading("1098-T", false, secondTinNotice: false, payerLabel: "Filer", recipientLabel: "Student",
            payerNames: NameColumns.BusinessOnly, recipientNames: NameColumns.PersonOnly),
        new("Student TIN was solicited", false, r => Flag(r.Record.StudentTinSolicited)),
        new("Box 1 - Payments Received for Qualified Tuition and Related Expenses", false, r => Amount(r.Record.QualifiedTuitionPayments)),
        new("Box 4 - Adjustments Made for a Prior Year", false, r => Amount(r.Record.PriorYearTuitionAdjustments)),
        new("Box 5 - Scholarships or Grants", false, r => Amount(r.Record.GrantsOrScholarships)),
        new("Box 6 - Adjustments to Scholarships or Grants for a Prior Year", false, r => Amount(r.Record.PriorYearScholarshipAdjustments)),
        new("Box 7 - Check if the amount in Box 1 includes amounts for an academic period " +
            "beginning January - March 2026.", false, r => Flag(r.Record.IncludesNextPeriodAmounts)),
        new("Box 8 - Check if at least half-time student.", false, r => Flag(r.Record.HalfTimeStudent)),
        new("Box 9 - Check if a graduate student.", false, r => Flag(r.Record.GraduateStudent)),
        new("Box 10 - Insurance Contract Reimbursements or Refund", false, r => Amount(r.Record.InsuranceReimbursement))];

    /// <summary>
    /// Columns for the 1098-E template; the borrower block carries only person-name columns, so its
    /// name is always split into first, middle and last parts. Box 2 is a Y/N flag rather than an
    /// amount.
    /// </summary>
    public static readonly IReadOnlyList<PortalCsvColumn> StudentLoan = [
        ..Leading("1098-E", false, secondTinNotice: false, payerLabel: "Lender", recipientLabel: "Borrower",
            recipientNames: NameColumns.PersonOnly),
        new("Box 1 - Interest", false, r => Amount(r.Record.StudentLoanInterest)),
        new("Box 2 - Origination Fees", false, r => Flag(r.Record.ExcludesLoanOriginationFees))];

    /// <summary>
    /// Columns for the 1099-SA template with a Trustee block and the default Recipient block. Box 3
    /// keeps one letter or digit without changing case, and box 5 comes from AccountTypeName.
    /// </summary>
    public static readonly IReadOnlyList<PortalCsvColumn> Sa = [
        ..Leading("1099-SA", false, secondTinNotice: false, payerLabel: "Trustee"),
        new("Box 1 - Gross distribution", false, r => Amount(r.Record.GrossDistribution)),
        new("Box 2 - Earnings on Excess Contributions", false, r => Amount(r.Record.ExcessContributionsEarnings)),
        new("Box 3 - Distribution code", false, r => Alphanumeric(r.Record.SaDistributionCode, 1)),
        new("Box 4 - Fair Market Value (FMV) on date of death", false, r => Amount(r.Record.FairMarketValueOnDeath)),
        new("Box 5 - Indicate if this distribution was from an HSA or Archer MSA or MA MSA.", false, AccountTypeName)];

    /// <summary>
    /// Columns for the 1099-Q template. Box 2 earnings may be negative and use SignedAmount. Boxes
    /// 4 and 5 write the first checked option in the order tested (trustee-to-trustee before QTP to
    /// Roth IRA; private QTP, then state QTP, then Coverdell ESA), and blank when none is checked.
    /// The FMV type column is always blank.
    /// </summary>
    public static readonly IReadOnlyList<PortalCsvColumn> Q = [
        ..Leading("1099-Q", false, secondTinNotice: false),
        new("Box 1 - Gross distribution", false, r => Amount(r.Record.GrossDistribution)),
        new("Box 2 - Earnings", false, r => SignedAmount(r.Record.QEarnings)),
        new("Box 3 - Basis", false, r => Amount(r.Record.QBasis)),
        new("Box 4 - Type of transfer", false,
            r => r.Record.TrusteeToTrusteeTransfer ? "Trustee-to-trustee" : r.Record.QtpToRothIraTransfer ? "QTP to Roth IRA" : null),
        new("Box 5 - Distribution is from", false,
            r => r.Record.IsPrivateQtp ? "Private QTP" : r.Record.IsStateQtp ? "State QTP" : r.Record.IsCoverdellEsa ? "Coverdell ESA" : null),
        new("Box 6 - Check if the recipient is not the designated beneficiary", false, r => Flag(r.Record.NotDesignatedBeneficiary)),
        new("Fair market value (FMV) type (see Pub. 970)", false, _ => null)];

    /// <summary>
    /// Columns for the 1099-QA template; box 2 earnings are signed, and box 5 takes its Y/N value
    /// from the record's IsFinalReturn flag.
    /// </summary>
    public static readonly IReadOnlyList<PortalCsvColumn> Qa = [
        ..Leading("1099-QA", false, secondTinNotice: false),
        new("Box 1 - Gross distribution", false, r => Amount(r.Record.GrossDistribution)),
        new("Box 2 - Earnings", false, r => SignedAmount(r.Record.AbleEarnings)),
        new("Box 3 - Basis", false, r => Amount(r.Record.AbleBasis)),
        new("Box 4 - Program-to-program transfer", false, r => Flag(r.Record.ProgramToProgramTransfer)),
        new("Box 5 - Check this box if the ABLE account was terminated in the calendar year reported.", false, r => Flag(r.Record.IsFinalReturn)),
        new("Box 6 - Check if the recipient is not the designated beneficiary", false, r => Flag(r.Record.NotDesignatedBeneficiary))];

    /// <summary>
    /// Columns for the 1099-CAP template with Corporation and Shareholder blocks. Box 3 uses
    /// Shares, so fractional share counts keep up to four decimals, and box 4 is free text cut to
    /// 60 characters.
    /// </summary>
    public static readonly IReadOnlyList<PortalCsvColumn> Cap = [
        ..Leading("1099-CAP", false, secondTinNotice: false, payerLabel: "Corporation", recipientLabel: "Shareholder"),
        new("Box 1 - Date of sale or exchange", false, r => Date(r.Record.SaleOrExchangeDate)),
        new("Box 2 - Aggregate amount received", false, r => Amount(r.Record.AggregateReceived)),
        new("Box 3 - Number of shares exchanged", false, r => Shares(r.Record.SharesExchanged)),
        new("Box 4 - Classes of stock exchange", false, r => Text(r.Record.StockClassDescription, 60))];

    // W-2G carries its single state's figures in its own box columns instead of the shared state blocks.
    public static readonly IReadOnlyList<PortalCsvColumn> W2G = [
        ..Leading("W-2G", false, secondTinNotice: false, payerLabel: "Payer", recipientLabel: "Winner",
            recipientNames: NameColumns.Both, accountNumber: false),
        new("Box 1 - Reportable Winnings", false, r => Amount(r.Record.GamblingWinnings)),
        new("Box 2 - Date Won", false, r => Date(r.Record.GamblingWinningDate)),
        new("Box 3 - Type of Wager", false, r => WagerTypeName(r.Record.WagerTypeCode)),
        new("Box 4 - Federal income tax withheld", false, r => Amount(r.Record.FederalIncomeTaxWithheld)),
        new("Box 5 - Transaction", false, r => Text(r.Record.GamblingTransactionDescription, 50)),
        new("Box 6 - Race", false, r => Text(r.Record.GamblingEventDescription, 50)),
        new("Box 7 - Winnings From Identical Wagers", false, r => Amount(r.Record.IdenticalWagerWinnings)),
        new("Box 8 - Cashier", false, r => Text(r.Record.CashierId, 30)),
        new("Box 10 - Window", false, r => Text(r.Record.WindowNumber, 30)),
        new("Box 11 - First Identification no.", false, r => Text(r.Record.FirstAdditionalIdNumber, 30)),
        new("Box 12 - Second Identification no.", false, r => Text(r.Record.SecondAdditionalIdNumber, 30)),
        new("State/Payer's State", false, r => Upper(r.State(1)?.State)),
        new("Box 13 - State/Payer's State Identification Number", false, r => Alphanumeric(r.State(1)?.PayerStateNumber, 24)),
        new("Box 14 - State Winnings", false, r => Amount(r.State(1)?.StateIncome)),
        new("Box 15 - State Income Tax Withheld", false, r => Amount(r.State(1)?.StateTaxWithheld)),
        new("Box 16 - Local Winnings", false, _ => null),
        new("Box 17 - Local Income Tax Withheld", false, _ => null),
        new("Box 18 - Name of Locality", false, _ => null)];

    /// <summary>
    /// Columns for the 3921 template with Transferor and Employee blocks. The box 6 corporation
    /// columns read the record's RelatedParty: its name goes through BusinessName, the country cell
    /// is US only when HasValue is true, and the ZIP is always formatted by the domestic rules. Its
    /// TIN is dashed by its own TIN type, falling back to the EIN pattern when there is no related
    /// party.
    /// </summary>
    public static readonly IReadOnlyList<PortalCsvColumn> Iso = [
        ..Leading("3921", false, secondTinNotice: false, payerLabel: "Transferor", recipientLabel: "Employee"),
        new("Box 1 - Date Option Granted", false, r => Date(r.Record.OptionGrantedDate)),
        new("Box 2 - Date Option Exercised", false, r => Date(r.Record.OptionExercisedDate)),
        new("Box 3 - Exercise Price Per Share", false, r => Amount(r.Record.ExercisePricePerShare)),
        new("Box 4 - Fair Market Value Per Share on Exercise Date", false, r => Amount(r.Record.FairMarketValueOnExercise)),
        new("Box 5 - Number of Shares Transferred", false, r => Shares(r.Record.SharesTransferred)),
        new("Box 6 - If other than TRANSFEROR, provide name of corporation whose stock is being transferred", false,
            r => BusinessName(RelatedName(r))),
        new("Box 6 - If other than TRANSFEROR, provide address of corporation whose stock is being transferred", false, _ => null),
        new("Country", false, r => r.Record.RelatedParty is { HasValue: true } ? "US" : null),
        new("Address Line 1", false, r => Street(r.Record.RelatedParty?.AddressLine1)),
        new("Address Line 2", false, _ => null),
        new("City/Town", false, r => City(r.Record.RelatedParty?.City)),
        new("State/Province/Territory", false, r => Upper(r.Record.RelatedParty?.State)),
        new("ZIP/Postal Code", false, r => Zip(r.Record.RelatedParty?.PostalCode, "US")),
        new("Box 6 - If other than TRANSFEROR, provide TIN of corporation whose stock is being transferred", false,
            r => DashedTin(r.Record.RelatedParty?.Tin, r.Record.RelatedParty?.TinType ?? TinType.Ein))];

    /// <summary>
    /// Columns for the 3922 template with Corporation and Employee blocks. All per-share prices use
    /// Amount, the share count uses Shares, and the two option dates and the title-transfer date
    /// use Date.
    /// </summary>
    public static readonly IReadOnlyList<PortalCsvColumn> Espp = [
        ..Leading("3922", false, secondTinNotice: false, payerLabel: "Corporation", recipientLabel: "Employee"),
        new("Box 1 - Date Option Granted", false, r => Date(r.Record.OptionGrantedDate)),
        new("Box 2 - Date Option Exercised", false, r => Date(r.Record.OptionExercisedDate)),
        new("Box 3 - Fair Market Value Per Share on Grant Date", false, r => Amount(r.Record.FairMarketValueOnGrant)),
        new("Box 4 - Fair Market Value Per Share on Exercise Date", false, r => Amount(r.Record.FairMarketValueOnExercise)),
        new("Box 5 - Exercise Price Paid Per Share", false, r => Amount(r.Record.ExercisePricePerShare)),
        new("Box 6 - Number of Shares Transferred", false, r => Shares(r.Record.SharesTransferred)),
        new("Box 7 - Date Legal Title Transferred", false, r => Date(r.Record.LegalTitleTransferDate)),
        new("Box 8 - Exercise Price Per Share Determined as if the Option was Exercised on the Date Shown in Box 1", false,
            r => Amount(r.Record.ExercisePriceAtGrantDate))];

    /// <summary>
    /// Columns for the 1099-SB template with Issuer and Seller blocks and no account-number column.
    /// The policy number is free text up to 30 characters, and the second set of issuer name,
    /// address and phone columns is always blank.
    /// </summary>
    public static readonly IReadOnlyList<PortalCsvColumn> Sb = [
        ..Leading("1099-SB", false, secondTinNotice: false, payerLabel: "Issuer", recipientLabel: "Seller", accountNumber: false),
        new("Policy number", false, r => Text(r.Record.PolicyNumber, 30)),
        new("Box 1 - Investment in Contract", false, r => Amount(r.Record.InvestmentInContract)),
        new("Box 2 - Surrender Amount", false, r => Amount(r.Record.SurrenderAmount)),
        new("Issuer's Name", false, _ => null),
        new("Issuer's Country", false, _ => null),
        new("Issuer's Address Line 1", false, _ => null),
        new("Issuer's Address Line 2", false, _ => null),
        new("Issuer's City/Town", false, _ => null),
        new("Issuer's State/Province/Territory", false, _ => null),
        new("Issuer's ZIP/Postal Code", false, _ => null),
        new("Domestic or International Issuer's Phone Number", false, _ => null),
        new("Issuer's Phone", false, _ => null)];

    /// <summary>
    /// Columns for the 1099-PATR template, with a second-TIN-notice column but no FATCA column. Box
    /// 12 is spread over six separate amount columns, one per credit or deduction type, and box 13
    /// is a Y/N flag.
    /// </summary>
    public static readonly IReadOnlyList<PortalCsvColumn> Patr = [
        ..Leading("1099-PATR", false),
        new("Box 1 - Patronage dividends", false, r => Amount(r.Record.PatronageDividends)),
        new("Box 2 - Nonpatronage distributions", false, r => Amount(r.Record.NonpatronageDistributions)),
        new("Box 3 - Per-unit retain allocations", false, r => Amount(r.Record.PerUnitRetainAllocations)),
        new("Box 4 - Federal income tax withheld", false, r => Amount(r.Record.FederalIncomeTaxWithheld)),
        new("Box 5 - Redeemed nonqualified notices", false, r => Amount(r.Record.RedeemedNonqualifiedNotices)),
        new("Box 6 - Section 199A(g) deduction", false, r => Amount(r.Record.Section199AgDeduction)),
        new("Box 7 - Qualified payments (Sections 199A(b)(7))", false, r => Amount(r.Record.Section199Ab7QualifiedPayments)),
        new("Box 8 - Section 199A(a) qualified items", false, r => Amount(r.Record.Section199AaQualifiedItems)),
        new("Box 9 - Section 199A(a) SSTB items", false, r => Amount(r.Record.Section199AaSstbItems)),
        new("Box 10 - Investment credit", false, r => Amount(r.Record.InvestmentCredit)),
        new("Box 11 - Work opportunity credit", false, r => Amount(r.Record.WorkOpportunityCredit)),
        new("Box 12 - Form 8844 credit amount", false, r => Amount(r.Record.Form8844Credit)),
        new("Box 12 - Form 8896 credit amount", false, r => Amount(r.Record.Form8896Credit)),
        new("Box 12 - Form 8941 credit amount", false, r => Amount(r.Record.Form8941Credit)),
        new("Box 12 - Form 8932 credit amount", false, r => Amount(r.Record.Form8932Credit)),
        new("Box 12 - EPA sulfur regulations deduction amount", false, r => Amount(r.Record.EpaSulfurDeduction)),
        new("Box 12 - Form 8864 credit amount", false, r => Amount(r.Record.Form8864Credit)),
        new("Box 13 - Specified cooperatives", false, r => Flag(r.Record.IsSpecifiedCooperative)),
        CombinedFederalState,
        .. StateBlock(1),
        .. StateBlock(2)];

    // 1099-LS has no state tax withheld, so its template carries no per-state tax column.
    public static readonly IReadOnlyList<PortalCsvColumn> Ls = [
        ..Leading("1099-LS", false, secondTinNotice: false, payerLabel: "Acquirer", recipientLabel: "Payment Recipient", accountNumber: false),
        new("Policy Number", false, r => Text(r.Record.PolicyNumber, 30)),
        new("Box 1 - Amount paid to payment recipient", false, r => Amount(r.Record.PaidToRecipient)),
        new("Box 2 - Date of sale", false, r => Date(r.Record.PolicySaleDate)),
        new("Issuer's Name", false, r => BusinessName(r.Record.PolicyIssuerName)),
        new("Acquirer's Name", false, _ => null),
        new("Acquirer's Country", false, _ => null),
        new("Acquirer's Address Line 1", false, _ => null),
        new("Acquirer's Address Line 2", false, _ => null),
        new("Acquirer's City/Town", false, _ => null),
        new("Acquirer's State/Province/Territory", false, _ => null),
        new("Acquirer's ZIP/Postal Code", false, _ => null),
        new("Domestic or International Acquirer's Phone Number", false, _ => null),
        new("Acquirer's Phone", false, _ => null)];

    /// <summary>
    /// Columns for the 5498 template with Issuer and Participant blocks. Box 7 comes from
    /// IraAccountTypeCode. This template names its combined-filing column with a (CF/SF) suffix but
    /// still fills it from CombinedFilingStates. Box 13c has both a code column (six letters or
    /// digits) and a reason column (100 characters of free text), and box 15b keeps up to ten
    /// letters or digits.
    /// </summary>
    public static readonly IReadOnlyList<PortalCsvColumn> Ira = [
        ..Leading("5498", false, secondTinNotice: false, payerLabel: "Issuer", recipientLabel: "Participant"),
        new("Box 1 - IRA Contribution", false, r => Amount(r.Record.IraContributions)),
        new("Box 2 - Rollover Contributions", false, r => Amount(r.Record.RolloverContributions)),
        new("Box 3 - Roth IRA Conversion Amount", false, r => Amount(r.Record.RothConversionAmount)),
        new("Box 4 - Recharacterized Contributions", false, r => Amount(r.Record.RecharacterizedContributions)),
        new("Box 5 - FMV of Account", false, r => Amount(r.Record.EndOfYearFairMarketValue)),
        new("Box 6 - Life Insurance Cost Included in Box 1", false, r => Amount(r.Record.LifeInsuranceCostInIra)),
        new("Box 7 - Distribution Code(s)", false, IraAccountTypeCode),
        new("Box 8 - SEP Contributions", false, r => Amount(r.Record.SepContributions)),
        new("Box 9 - SIMPLE Contributions", false, r => Amount(r.Record.SimpleContributions)),
        new("Box 10 - ROTH IRA Contributions", false, r => Amount(r.Record.RothIraContributions)),
        new("Box 11 - Check if RMD for 2026", false, r => Flag(r.Record.RequiredMinimumDistributionDue)),
        new("Box 12a - RMD Date", false, r => Date(r.Record.RequiredMinimumDistributionDate)),
        new("Box 12b - RMD Amount", false, r => Amount(r.Record.RequiredMinimumDistributionAmount)),
        new("Box 13a - Postponed/Late Contribution", false, r => Amount(r.Record.PostponedContributionAmount)),
        new("Box 13b - Year", false, r => r.Record.PostponedContributionYear?.ToString(CultureInfo.InvariantCulture)),
        new("Box 13c - Code", false, r => Alphanumeric(r.Record.PostponedContributionCode, 6)),
        new("Box 13c - Postponed or Late Contribution Reason", false, r => Text(r.Record.PostponedContributionReason, 100)),
        new("Box 14a - Repayments", false, r => Amount(r.Record.DistributionRepaymentAmount)),
        new("Box 14b - Code", false, r => Alphanumeric(r.Record.DistributionRepaymentCode, 2)),
        new("Box 15a - FMV of Certain Specified Assets", false, r => Amount(r.Record.SpecifiedAssetFairMarketValue)),
        new("Box 15b - Code(s)", false, r => Alphanumeric(r.Record.SpecifiedAssetTypeCode, 10)),
        new("Combined Federal/State Filing (CF/SF)", false, CombinedFilingStates),
        .. StateBlock(1),
        .. StateBlock(2)];

    /// <summary>
    /// Columns for the 5498-ESA template with Issuer and Beneficiary blocks, two amount boxes and
    /// no state columns.
    /// </summary>
    public static readonly IReadOnlyList<PortalCsvColumn> Coverdell = [
        ..Leading("5498-ESA", false, secondTinNotice: false, payerLabel: "Issuer", recipientLabel: "Beneficiary"),
        new("Box 1 - Coverdell ESA Contributions", false, r => Amount(r.Record.CoverdellContributions)),
        new("Box 2 - Rollover Contributions", false, r => Amount(r.Record.RolloverContributions))];

    /// <summary>
    /// Columns for the 5498-SA template. Several headers interpolate TemplateYear, which as a const
    /// can be declared below these fields and still supplies its value here. Box 6 shares
    /// AccountTypeName with 1099-SA box 5.
    /// </summary>
    public static readonly IReadOnlyList<PortalCsvColumn> SaContributions = [
        ..Leading("5498-SA", false, secondTinNotice: false, payerLabel: "Trustee", recipientLabel: "Participant"),
        new($"Box 1 - Employee's or self-employed person's Archer MSA contributions made in {TemplateYear} and " +
            $"2026 for {TemplateYear}", false, r => Amount(r.Record.ArcherMsaContributions)),
        new($"Box 2 - Total contributions made in {TemplateYear}", false, r => Amount(r.Record.TotalContributions)),
        new($"Box 3 - Total HSA or Archer MSA contributions made in 2026 for {TemplateYear}", false,
            r => Amount(r.Record.PriorYearContributions)),
        new("Box 4 - Rollover contributions", false, r => Amount(r.Record.RolloverContributions)),
        new("Box 5 - Fair market value of HSA, Archer MSA, or MA MSA", false, r => Amount(r.Record.EndOfYearFairMarketValue)),
        new("Box 6 - Indicate if this account is an HSA, Archer MSA, or MA MSA", false, AccountTypeName)];

    /// <summary>
    /// Columns for the 5498-QA template with Issuer and Beneficiary blocks. Box 6 keeps two letters
    /// or digits upper-cased, while box 7 keeps two without changing case; box 5's header names
    /// TemplateYear.
    /// </summary>
    public static readonly IReadOnlyList<PortalCsvColumn> QaContributions = [
        ..Leading("5498-QA", false, secondTinNotice: false, payerLabel: "Issuer", recipientLabel: "Beneficiary"),
        new("Box 1 - ABLE contributions", false, r => Amount(r.Record.AbleContributions)),
        new("Box 2 - ABLE to ABLE Rollovers", false, r => Amount(r.Record.AbleToAbleRollover)),
        new("Box 3 - Cumulative contributions", false, r => Amount(r.Record.CumulativeAbleContributions)),
        new("Box 4 - Fair market value", false, r => Amount(r.Record.EndOfYearFairMarketValue)),
        new($"Box 5 - If checked, account was opened in {TemplateYear}", false, r => Flag(r.Record.AccountOpenedThisYear)),
        new("Box 6 - Basis of eligibility", false, r => Alphanumeric(r.Record.AbleEligibilityCode, 2)?.ToUpperInvariant()),
        new("Box 7 - Code", false, r => Alphanumeric(r.Record.AbleDisabilityCode, 2))];

    /// <summary>The tax year the 5498 template headers name.</summary>
    private const int TemplateYear = 2025;

    /// <summary>
    /// Returns one of the static lists above, so repeated calls with the same arguments hand back
    /// the same instance. Only 1099-B reads brokerVariant, and only NEC and MISC depend on taxYear;
    /// any form type not listed in the switch throws NotSupportedException.
    /// </summary>
    public static IReadOnlyList<PortalCsvColumn> For(FormType formType, int taxYear, BrokerVariant? brokerVariant = null)
    {
        // FormBoxLayout decides per tax year whether NEC takes the split box 1a-1d layout and MISC
        // the boxes 13a-14 layout; other form types ignore this flag.
        bool revised = FormBoxLayout.UsesTipAndOvertimeRevision(taxYear);

        // For 1099-B, a null or unrecognized variant falls to the discard arm, so omitting the
        // variant yields the stock shape BStock.
        return formType switch
        {
            FormType.Form1099B => brokerVariant switch
            {
                BrokerVariant.RegulatedFutures => BRegulated2025,
                BrokerVariant.Bartering => BBartering,
                _ => BStock
            },
            FormType.Form1099NEC => revised ? Nec : Nec2025,
            FormType.Form1099MISC => revised ? Misc : Misc2025,
            FormType.Form1099INT => Int,
            FormType.Form1099DIV => Div,
            FormType.Form1099R => R,
            FormType.Form1099S => S,
            FormType.Form1099A => A,
            FormType.Form1099C => C,
            FormType.Form1099G => G,
            FormType.Form1099OID => Oid,
            FormType.Form1099K => K,
            FormType.Form1098 => Mortgage,
            FormType.Form1098T => Tuition,
            FormType.Form1098E => StudentLoan,
            FormType.Form1099SA => Sa,
            FormType.Form1099Q => Q,
            FormType.Form1099PATR => Patr,
            FormType.FormW2G => W2G,
            FormType.Form1099QA => Qa,
            FormType.Form1099CAP => Cap,
            FormType.Form1099LS => Ls,
            FormType.Form1099SB => Sb,
            FormType.Form3921 => Iso,
            FormType.Form3922 => Espp,
            FormType.Form5498 => Ira,
            FormType.Form5498SA => SaContributions,
            FormType.Form5498ESA => Coverdell,
            FormType.Form5498QA => QaContributions,
            _ => throw new NotSupportedException($"No IRIS portal CSV template is implemented for {formType}.")
        };
    }

    /// <summary>
    /// The columns every form starts with: form type, tax year, the payer and recipient blocks, the office code and
    /// the optional account-number, FATCA and second-TIN-notice columns.
    /// </summary>
    private static PortalCsvColumn[] Leading(string formTypeValue, bool fatca, bool secondTinNotice = true,
        string payerLabel = "Payer", string recipientLabel = "Recipient",
        NameColumns payerNames = NameColumns.Both, NameColumns recipientNames = NameColumns.Both,
        bool accountNumber = true) =>
    [
        new("Form Type", true, _ => formTypeValue),
        new("Tax Year", true, r => r.TaxYear.ToString(CultureInfo.InvariantCulture)),
        ..Party(payerLabel, r => r.Issuer.TinType, r => r.Issuer.Tin, r => r.Issuer.Name, r => r.Issuer.NameLine2,
            r => r.Issuer.CountryCode, r => r.Issuer.AddressLine1, r => r.Issuer.AddressLine2, r => r.Issuer.City,
            r => r.Issuer.State, _ => null, r => r.Issuer.PostalCode, r => r.Issuer.Phone, isPayer: true,
            names: payerNames),
        ..Party(recipientLabel, r => r.Record.Recipient.TinType, r => r.Record.Recipient.Tin, r => r.Record.Recipient.Name,
            r => r.Record.Recipient.NameLine2, r => r.Record.Recipient.CountryCode, r => r.Record.Recipient.AddressLine1,
            r => r.Record.Recipient.AddressLine2, r => r.Record.Recipient.City, r => r.Record.Recipient.State,
            r => r.Record.Recipient.ForeignProvince, r => r.Record.Recipient.PostalCode, phone: null, isPayer: false,
            names: recipientNames),
        new("Office Code", false, _ => null),
        ..accountNumber ? new[] { new PortalCsvColumn("Form Account Number", false, AccountNumber) } : [],
        ..fatca ? new[] { new PortalCsvColumn("FATCA Filing Requirements", false, r => Flag(r.Record.FatcaFilingRequirement)) } : [],
        ..secondTinNotice ? new[] { new PortalCsvColumn("2nd TIN Notice", false, r => Flag(r.Record.Recipient.SecondTinNotice)) } : []
    ];

    /// <summary>
    /// Which name columns a party block carries: the business-name lines, the first/middle/last/suffix person
    /// columns, or both (where the half that does not fit the party's TIN type stays blank).
    /// </summary>
    private enum NameColumns { Both, BusinessOnly, PersonOnly }

    /// <param name="prefix">Column-header prefix such as "Payer", "Recipient", "Filer" or "Student".</param>
    /// <param name="phone">Null for parties the template has no phone column for.</param>
    private static PortalCsvColumn[] Party(string prefix,
        Func<PortalCsvRow, TinType> tinType, Func<PortalCsvRow, string?> tin,
        Func<PortalCsvRow, string?> name, Func<PortalCsvRow, string?> nameLine2,
        Func<PortalCsvRow, string?> country, Func<PortalCsvRow, string?> addressLine1,
        Func<PortalCsvRow, string?> addressLine2, Func<PortalCsvRow, string?> city,
        Func<PortalCsvRow, string?> state, Func<PortalCsvRow, string?> province,
        Func<PortalCsvRow, string?> postalCode, Func<PortalCsvRow, string?>? phone, bool isPayer,
        NameColumns names = NameColumns.Both)
    {
        // With Both, the business-name and person-name columns are both emitted and each row fills
        // only the half that matches its TIN type; with a single kind, that kind is filled
        // whatever the TIN type.
        bool business = names is NameColumns.Both or NameColumns.BusinessOnly;
        // Both flags are also captured by the row functions below, where together they decide
        // whether one name half must stay blank for a given TIN type.
        bool person = names is NameColumns.Both or NameColumns.PersonOnly;

        PortalCsvColumn[] columns =
        [
            new(prefix + " TIN Type", isPayer, r => PortalTinType(tinType(r), isPayer)),
            new(prefix + " Taxpayer ID Number", isPayer, r => DashedTin(tin(r), tinType(r))),
            ..business
                ? new[]
                {
                    new PortalCsvColumn(prefix + " Name Type", true, r => IsIndividual(tinType(r)) ? "I" : "B"),
                    new PortalCsvColumn(prefix + " Business or Entity Name Line 1", false,
                        r => person && IsIndividual(tinType(r)) ? null : BusinessName(name(r))),
                    new PortalCsvColumn(prefix + " Business or Entity Name Line 2", false,
                        r => person && IsIndividual(tinType(r)) ? null : BusinessNameLine2(nameLine2(r)))
                }
                : [],
            ..person
                ? new[]
                {
                    new PortalCsvColumn(prefix + " First Name", false, r => business && !IsIndividual(tinType(r)) ? null : PersonPart(NamePart(name(r), NamePosition.First))),
                    new PortalCsvColumn(prefix + " Middle Name", false, r => business && !IsIndividual(tinType(r)) ? null : PersonPart(NamePart(name(r), NamePosition.Middle))),
                    new PortalCsvColumn(prefix + " Last Name (Surname)", false, r => business && !IsIndividual(tinType(r)) ? null : PersonPart(NamePart(name(r), NamePosition.Last))),
                    new PortalCsvColumn(prefix + " Suffix", false, _ => null)
                }
                : [],
            new(prefix + " Country", true, r => Country(country(r))),
            new(prefix + " Address Line 1", true, r => Street(addressLine1(r))),
            new(prefix + " Address Line 2", false, r => Street(addressLine2(r))),
            new(prefix + " City/Town", true, r => City(city(r))),
            new(prefix + " State/Province/Territory", true, r => StateOrProvince(state(r), province(r), country(r))),
            new(prefix + " ZIP/Postal Code", true, r => Zip(postalCode(r), country(r)))
        ];

        // Only parties built with a phone selector get phone columns; Leading passes one for the
        // payer and null for the recipient, so recipient blocks end at the ZIP cell.
        if (phone is not null)
        {
            columns = [
                ..columns,
                new PortalCsvColumn(prefix + " Phone Type", false, r => string.IsNullOrWhiteSpace(phone(r)) ? null : IsForeign(country(r)) ? "I" : "D"),
                new PortalCsvColumn(prefix + " Phone", false, r => Digits(phone(r)))
            ];
        }

        // The array is spread into the caller's list, so its order becomes the order of these
        // columns in the CSV.
        return columns;
    }

    // One state's columns, repeated for each state slot the template carries.
    private static PortalCsvColumn[] StateBlock(int sequence) =>
    [
        new($"State {sequence}", false, r => Upper(r.State(sequence)?.State)),
        new($"State {sequence} - State tax withheld", false, r => Amount(r.State(sequence)?.StateTaxWithheld)),
        new($"State {sequence} - State/Payer state number", false, r => Alphanumeric(r.State(sequence)?.PayerStateNumber, 24)),
        new($"State {sequence} - State income", false, r => Amount(r.State(sequence)?.StateIncome)),
        new($"State {sequence} - Local income tax withheld", false, _ => null),
        new($"State {sequence} - Special Data Entries", false, _ => null)
    ];

    /// <summary>
    /// The "Combined Federal/State Filing" cell: the distinct, sorted, comma-joined states on this record that take
    /// part in combined filing; null unless the filing batch opts into combined filing or no state qualifies.
    /// </summary>
    private static string? CombinedFilingStates(PortalCsvRow row)
    {
        // Combined filing is opt-in per filing batch: a missing batch, or any flag value other
        // than true, gives a blank cell.
        if (row.Record.FilingBatch?.CombinedFederalStateFiling != true)
            return null;
        // Each state code is trimmed and upper-cased by Upper, blanks are dropped, and only states
        // ReferenceData reports as participating stay; Distinct and OrderBy then remove repeats
        // and sort. For "ny", "CA" and "ca", with both states participating, the list is CA, NY.
        // The trailing ! only silences the nullable warning, since nulls were already filtered
        // out.
        List<string> states = row.Record.StateRecords
            .Select(s => Upper(s.State))
            .Where(s => s is not null && Validation.ReferenceData.ParticipatesInCombinedFiling(s))
            .Distinct()
            .OrderBy(s => s)
            .ToList()!;
        // No qualifying state gives null rather than an empty string; otherwise the codes are
        // joined with bare commas, as in CA,NY.
        return states.Count == 0 ? null : string.Join(',', states);
    }

    /// <summary>
    /// Only positive values are written: null, zero and negatives all give a blank cell.
    /// decimal.Round uses banker's rounding to two places, so 2.345 becomes 2.34 and 2.355 becomes
    /// 2.36. The format always shows two decimals and no thousands separator, so 1500 becomes
    /// 1500.00.
    /// </summary>
    private static string? Amount(decimal? value) => value is > 0 ? decimal.Round(value.Value, 2).ToString("0.00", CultureInfo.InvariantCulture) : null;

    /// <summary>Boolean box columns render with the portal's Y/N convention - never blank.</summary>
    private static string Flag(bool value) => value ? "Y" : "N";

    /// <summary>
    /// Positive share counts keep up to four decimals and drop trailing zeros, so 100 stays 100,
    /// 12.50 becomes 12.5 and 3.123456 becomes 3.1235; null, zero or negative counts give a blank
    /// cell.
    /// </summary>
    private static string? Shares(decimal? value) => value is > 0 ? value.Value.ToString("0.####", CultureInfo.InvariantCulture) : null;

    /// <summary>Signed amounts (proceeds, profit/loss): zero and an unknown value stay blank like <see cref="Amount"/>.</summary>
    private static string? SignedAmount(decimal? value) => value is null or 0m ? null : decimal.Round(value.Value, 2).ToString("0.00", CultureInfo.InvariantCulture);

    /// <summary>Percentage-style boxes keep their decimals and render without the 2dp floor.</summary>
    private static string? Percentage(decimal? value) => value is > 0 ? decimal.Round(value.Value, 2).ToString("0.##", CultureInfo.InvariantCulture) : null;

    /// <summary>
    /// Null dates stay blank; any other date is written with zero-padded two-digit month and day
    /// and a four-digit year, and the invariant culture keeps the slashes literal.
    /// </summary>
    private static string? Date(DateOnly? value) => value?.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);

    /// <summary>
    /// Payer blocks map ITIN and ATIN to SSN and leave an unknown TIN type blank, while recipient
    /// blocks keep ITIN and ATIN and write UND for any other type.
    /// </summary>
    private static string? PortalTinType(TinType type, bool isPayer) => type switch
    {
        TinType.Ein => "EIN",
        TinType.Ssn => "SSN",
        TinType.Itin => isPayer ? "SSN" : "ITIN",
        TinType.Atin => isPayer ? "SSN" : "ATIN",
        _ => isPayer ? null : "UND"
    };

    /// <summary>
    /// These three individual TIN types decide the name type letter and which name half Party
    /// fills, and they match the types DashedTin formats with the 3-2-4 pattern.
    /// </summary>
    private static bool IsIndividual(TinType type) => type is TinType.Ssn or TinType.Itin or TinType.Atin;

    /// <summary>Dashed when the TIN has nine digits, raw digits otherwise.</summary>
    private static string? DashedTin(string? tin, TinType type)
    {
        // Dashes are applied to the normalized TIN rather than the raw input, so the length check
        // below runs on TinValidator's output.
        string digits = TinValidator.Normalize(tin);
        // Values that are not nine characters long are written undashed, and an empty normalized
        // value leaves the cell blank.
        if (digits.Length != 9)
            return string.IsNullOrEmpty(digits) ? null : digits;
        // Nine characters split as 12-3456789 for an EIN or as 123-45-6789 for SSN, ITIN and ATIN;
        // any other TIN type keeps the nine characters unbroken.
        return type switch
        {
            TinType.Ein => digits[..2] + "-" + digits[2..],
            TinType.Ssn or TinType.Itin or TinType.Atin => $"{digits[..3]}-{digits[3..5]}-{digits[5..]}",
            _ => digits
        };
    }

    /// <summary>The recipient's account number, left blank when it merely repeats the payer's or recipient's TIN.</summary>
    private static string? AccountNumber(PortalCsvRow row)
    {
        // The account number first passes through Text, which removes control characters, trims,
        // and cuts it to 20 characters.
        string? account = Text(row.Record.Recipient.AccountNumber, 20);
        // A blank or whitespace-only account number leaves the cell empty.
        if (account is null)
            return null;
        // The comparison uses the normalized form so punctuation differences do not hide a
        // repeated TIN.
        string digits = TinValidator.Normalize(account);
        // A nine-character normalized account number that equals the normalized payer or recipient
        // TIN is blanked. Any other value is written as the Text result, not as its normalized
        // form, so its punctuation is kept.
        return digits.Length == 9
               && (digits == TinValidator.Normalize(row.Issuer.Tin) || digits == TinValidator.Normalize(row.Record.Recipient.Tin))
            ? null
            : account;
    }

    /// <summary>First/middle/last name split: the last space-delimited whole token is the last name.</summary>
    private enum NamePosition { First, Middle, Last }

    /// <summary>
    /// Returns one part of a single full-name string; Party calls it three times per person block,
    /// once for each position.
    /// </summary>
    private static string? NamePart(string? name, NamePosition position)
    {
        // Splitting on spaces with empty entries removed keeps repeated spaces from producing
        // empty parts, and a null name gives no parts at all.
        string[] parts = name?.Split(' ', StringSplitOptions.RemoveEmptyEntries) ?? [];
        // One part counts only as a last name. With two or more, the first and last parts are the
        // first and last names and anything between them joins into the middle name: A B C D gives
        // A, B C and D, while A D gives a null middle name.
        return parts.Length switch
        {
            0 => null,
            1 => position == NamePosition.Last ? parts[0] : null,
            _ => position switch
            {
                NamePosition.First => parts[0],
                NamePosition.Last => parts[^1],
                _ => parts.Length > 2 ? string.Join(' ', parts[1..^1]) : null
            }
        };
    }

    /// <summary>
    /// Allowed-character filter: allowed characters stay, apostrophes, periods and control characters are dropped,
    /// anything else becomes a space; runs of spaces collapse, the value is cut to the column width, and an empty
    /// result becomes null so the writer renders a blank cell.
    /// </summary>
    private static string? Constrain(string? value, Func<char, bool> allowed, int maxLength)
    {
        // Blank or whitespace input returns null before any filtering.
        if (string.IsNullOrWhiteSpace(value))
            return null;
        // The builder collects the filtered characters before spaces are collapsed.
        StringBuilder builder = new(value.Length);
        // Each character is handled on its own, with no look-ahead.
        foreach (char character in value)
        {
            // The allowed test runs first, so an apostrophe survives in BusinessName but is
            // dropped in PersonPart, where O'Brien becomes OBrien rather than O Brien. Any other
            // disallowed character, such as a comma, a digit in a person name or an accented
            // letter, becomes a space.
            if (allowed(character))
                builder.Append(character);
            else if (character is not ('\'' or '.' or '’') && !char.IsControl(character))
                builder.Append(' ');
        }
        // Splitting on spaces and rejoining collapses runs and trims both ends, so Co., Inc.
        // through BusinessName becomes Co Inc.
        string normalized = string.Join(' ', builder.ToString().Split(' ', StringSplitOptions.RemoveEmptyEntries));
        // Cutting at the width can leave a trailing space, which TrimEnd removes. A value made
        // only of dropped characters, such as three periods, ends as null.
        return normalized.Length == 0 ? null : normalized.Length <= maxLength ? normalized : normalized[..maxLength].TrimEnd();
    }

    /// <summary>Business names on the portal: A–Z 0–9 plus space # &amp; ' ( ) -</summary>
    private static string? BusinessName(string? value) => Constrain(value, c => char.IsAsciiLetterOrDigit(c) || c is ' ' or '#' or '&' or '\'' or '(' or ')' or '-', 40);

    /// <summary>The portal's second name line also accepts % and slashes.</summary>
    private static string? BusinessNameLine2(string? value) => Constrain(value, c => char.IsAsciiLetterOrDigit(c) || c is ' ' or '#' or '%' or '&' or '\'' or '(' or ')' or '-' or '/', 40);

    /// <summary>Personal names on the portal: A–Z and space, hyphen</summary>
    private static string? PersonPart(string? value) => Constrain(value, c => char.IsAsciiLetter(c) || c is ' ' or '-', 20);

    /// <summary>Addresses: A–Z 0–9 plus space, hyphen and slash.</summary>
    private static string? Street(string? value) => Constrain(value, c => char.IsAsciiLetterOrDigit(c) || c is ' ' or '-' or '/', 35);

    /// <summary>
    /// Cities keep ASCII letters and spaces only, up to 40 characters; digits, hyphens and other
    /// disallowed characters become spaces, while apostrophes and periods are dropped.
    /// </summary>
    private static string? City(string? value) => Constrain(value, c => char.IsAsciiLetter(c) || c == ' ', 40);

    /// <summary>
    /// Keeps only ASCII letters and digits and cuts to maxLength; case is left as given, so callers
    /// upper-case where the portal expects it.
    /// </summary>
    private static string? Alphanumeric(string? value, int maxLength)
    {
        // Blank input returns null before filtering.
        if (string.IsNullOrWhiteSpace(value))
            return null;
        // Unlike Constrain, disallowed characters are removed rather than turned into spaces, so
        // 12-AB 3 becomes 12AB3.
        string result = new(value.Where(char.IsAsciiLetterOrDigit).ToArray());
        // An input with no letters or digits gives null; otherwise only the first maxLength
        // characters are kept.
        return result.Length == 0 ? null : result.Length <= maxLength ? result : result[..maxLength];
    }

    /// <summary>Foreign parties carry their province (or state) in up to 17 characters; US parties the state.</summary>
    private static string? StateOrProvince(string? state, string? province, string? countryCode) =>
        !IsForeign(countryCode) ? Upper(state) : Constrain(string.IsNullOrWhiteSpace(province) ? state : province, c => char.IsAsciiLetterOrDigit(c) || c == ' ', 17)?.ToUpperInvariant();

    /// <summary>
    /// Formats a postal code by the country: foreign codes are kept alphanumeric, domestic ones are
    /// reduced to digits.
    /// </summary>
    private static string? Zip(string? value, string? countryCode)
    {
        // Blank input gives a blank cell regardless of country.
        if (string.IsNullOrWhiteSpace(value))
            return null;
        // Foreign postal codes keep up to nine letters or digits with spaces and punctuation
        // removed.
        if (IsForeign(countryCode))
            return Alphanumeric(value, 9);
        // Domestic codes keep ASCII digits only, so 12345-6789 gives nine digits.
        string digits = new(value.Where(char.IsAsciiDigit).ToArray());
        // Lengths of 5, 9 and 12 digits pass through; any other length above five is cut to the
        // first five, so eight digits from a mistyped ZIP+4 give 12345, and four or fewer digits
        // pass unchanged.
        return digits.Length switch
        {
            0 => null,
            5 or 9 or 12 => digits,
            > 5 => digits[..5],
            _ => digits
        };
    }

    /// <summary>
    /// A blank code, or US in any letter case, counts as domestic, matching Country's default of US
    /// for a blank value.
    /// </summary>
    private static bool IsForeign(string? countryCode) => !string.IsNullOrWhiteSpace(countryCode) && !countryCode.Equals("US", StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// A blank country code becomes US; any other code is trimmed and upper-cased but not checked.
    /// </summary>
    private static string? Country(string? value) => string.IsNullOrWhiteSpace(value) ? "US" : value.Trim().ToUpperInvariant();

    /// <summary>
    /// Trims and upper-cases, returning null for blank input; state codes pass through here, so "
    /// ca" becomes CA.
    /// </summary>
    private static string? Upper(string? value) => string.IsNullOrWhiteSpace(value) ? null : value.Trim().ToUpperInvariant();

    /// <summary>Free-text cells: control characters are removed, the text is trimmed and cut to the column width.</summary>
    private static string? Text(string? value, int maxLength)
    {
        // Blank input gives a blank cell.
        if (string.IsNullOrWhiteSpace(value))
            return null;
        // Unlike Constrain, punctuation and non-ASCII characters are kept; only control characters
        // are removed, and the remainder is trimmed.
        string result = new string(value.Where(c => !char.IsControl(c)).ToArray()).Trim();
        // The value is cut to maxLength after trimming, with no further trim.
        return result.Length <= maxLength ? result : result[..maxLength];
    }

    /// <summary>The portal's account-type cells use its own spellings: HSA, Archer MSA, MA MSA.</summary>
    private static string? AccountTypeName(PortalCsvRow r) => r.Record.IsHsa ? "HSA"
        : r.Record.IsArcherMsa ? "Archer MSA" : r.Record.IsMedicareAdvantageMsa ? "MA MSA" : null;

    /// <summary>W-2G box 3 type-of-wager letters to the portal's spelled-out option names.</summary>
    private static string? WagerTypeName(string? code)
        => Validation.ReferenceData.WagerTypes.TryGetValue((code ?? string.Empty).Trim(), out string? name) ? name : null;

    /// <summary>The related party's name, when the record has one.</summary>
    private static string? RelatedName(PortalCsvRow r) => r.Record.RelatedParty is { HasValue: true } party ? party.Name : null;

    /// <summary>5498 box 7: the account type taken from the account-type checkboxes.</summary>
    private static string? IraAccountTypeCode(PortalCsvRow r) => r.Record.IsTraditionalIra ? "IRA"
        : r.Record.IsSep ? "SEP" : r.Record.IsSimple ? "SIMPLE" : r.Record.IsRothIra ? "ROTH IRA" : null;

    /// <summary>The payer's routing transit number: nine digits with a 01-12 or 21-32 prefix, blank otherwise.</summary>
    private static string? RoutingNumber(string? value)
    {
        // Digits removes every non-digit first, so a routing number typed with spaces or dashes
        // still counts if nine digits remain.
        string? digits = Digits(value);
        // Anything other than exactly nine digits leaves the cell blank.
        if (digits is null || digits.Length != 9)
            return null;
        // Parsing the first two characters cannot fail, since Digits kept only ASCII digits. A
        // prefix of 12 passes, 13 through 20 and 33 and above do not, and 00 fails the lower
        // bound.
        int prefix = int.Parse(digits[..2], CultureInfo.InvariantCulture);
        return prefix is (>= 1 and <= 12) or (>= 21 and <= 32) ? digits : null;
    }

    /// <summary>
    /// Returns the ASCII digits of the value in order, so (800) 555-0199 becomes 8005550199.
    /// </summary>
    private static string? Digits(string? value)
    {
        // Blank input gives null.
        if (string.IsNullOrWhiteSpace(value))
            return null;
        // An input with no digits gives null rather than an empty string, so the cell stays blank.
        string result = new(value.Where(char.IsAsciiDigit).ToArray());
        return result.Length == 0 ? null : result;
    }
}
