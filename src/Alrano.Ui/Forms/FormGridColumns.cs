/*
 * Maps each supported informational form type to the ordered grid columns for its boxes. For picks
 * a per-form builder through Boxes, turns the result into a list, and appends a federal
 * withholding column last when FormBoxLayout reports that the form has one. Each builder returns
 * FormGridColumn values from the Money, Signed, Text, Check, Date, Year and Count factories, each
 * pairing a header label with a getter lambda, a setter lambda and a CSS length in rem units. Only
 * the NEC and MISC builders depend on the tax year: they drop their tip and overtime columns when
 * the revision check fails. Of the other public predicates, two delegate to FormBoxLayout and
 * HasDirectSales matches two form types directly.
 */
using Alrano.Core.Domain;
using Alrano.Core.Forms;

namespace Alrano.Ui.Forms;

/// <summary>
/// The box-level columns of each informational form's data grid, in IRS-box order.
/// </summary>
public static class FormGridColumns
{
    /// <summary>
    /// The columns for one form type and tax year, in IRS-box order.
    /// </summary>
    public static IReadOnlyList<FormGridColumn> For(FormType formType, int taxYear)
    {
        // Boxes is an expression-bodied switch, not an iterator, so an unsupported form type
        // throws NotSupportedException here, before any list exists. The builder it returns may be
        // lazy (Nec and Misc are iterators), and ToList runs it to completion. The caller
        // therefore gets a new, fixed, indexable list on each call, which the withholding step
        // below can extend without touching any builder.
        var columns = Boxes(formType, taxYear).ToList();
        // The withholding column is added after every box column, so when present it is always the
        // last column, whatever box number its label carries. For example, if HasWithholdingBox
        // returns true for 1099-INT, the result is Int's six box columns followed by this one,
        // seven in all; if it returns false, only the six.
        if (HasWithholding(formType))
            columns.Add(FormGridColumn.Money(
                "4 — Fed w/h",
                record => record.FederalIncomeTaxWithheld,
                (record, value) => record.FederalIncomeTaxWithheld = value, "7rem"));
        // Returned through IReadOnlyList, so callers see one fixed order: the boxes as the builder
        // yields them, then the optional withholding column.
        return columns;
    }

    /// <summary>
    /// Whether the form has a federal income tax withheld box.
    /// </summary>
    public static bool HasWithholding(FormType formType) =>
        FormBoxLayout.HasWithholdingBox(formType);

    /// <summary>
    /// Whether the form reports direct sales.
    /// </summary>
    public static bool HasDirectSales(FormType formType) =>
        formType is FormType.Form1099NEC or FormType.Form1099MISC;

    /// <summary>
    /// Whether the form has state, local, and combined federal fields to report.
    /// </summary>
    public static bool HasStateReporting(FormType formType) =>
        FormBoxLayout.HasStateBlock(formType);

    /// <summary>
    /// Dispatches one form type to its builder. The year is passed only to Nec and Misc; every
    /// other builder takes no arguments. The discard arm throws NotSupportedException naming the
    /// type, so a FormType value without a case here compiles but makes For throw at runtime.
    /// Because this is a switch expression and not an iterator, the throw happens as soon as Boxes
    /// is called, not when the sequence is later enumerated.
    /// </summary>
    private static IEnumerable<FormGridColumn> Boxes(FormType formType, int taxYear) =>
        formType switch
        {
            FormType.Form1099NEC => Nec(taxYear),
            FormType.Form1099MISC => Misc(taxYear),
            FormType.Form1099INT => Int(),
            FormType.Form1099DIV => Div(),
            FormType.Form1099R => R(),
            FormType.Form1099S => S(),
            FormType.Form1099B => B(),
            FormType.Form1099A => A(),
            FormType.Form1099C => C(),
            FormType.Form1099G => G(),
            FormType.Form1099OID => Oid(),
            FormType.Form1099K => K(),
            FormType.Form1098 => Mortgage(),
            FormType.Form1098T => Tuition(),
            FormType.Form1098E => StudentLoan(),
            FormType.Form1099SA => Sa(),
            FormType.Form5498SA => SaContributions(),
            FormType.Form1099Q => Q(),
            FormType.Form5498 => Ira(),
            FormType.Form1099PATR => Patr(),
            FormType.FormW2G => W2G(),
            FormType.Form1098VLI => VehicleLoan(),
            FormType.Form5498ESA => Coverdell(),
            FormType.Form1099CAP => Cap(),
            FormType.Form1099LPS => Lps(),
            FormType.Form1099SB => Sb(),
            FormType.Form1099LS => Ls(),
            FormType.Form1099QA => Qa(),
            FormType.Form5498QA => QaContributions(),
            FormType.Form5498TA => TrumpAccount(),
            FormType.Form3921 => Iso(),
            FormType.Form3922 => Espp(),
            FormType.Form1099DA => DigitalAsset(),
            FormType.Form1099LTC => Ltc(),
            FormType.Form1098C => DonatedVehicle(),
            FormType.Form1098F => Fine(),
            FormType.Form1097BTC => BondCredit(),
            FormType.Form1098Q => Qlac(),
            _ => throw new NotSupportedException($"No grid is defined for {formType}.")
        };

    /// <summary>
    /// Yields the 1099-NEC box columns. As an iterator it runs lazily, so
    /// UsesTipAndOvertimeRevision is consulted only when the sequence is enumerated, which For does
    /// at once through ToList.
    /// </summary>
    private static IEnumerable<FormGridColumn> Nec(int taxYear)
    {
        // Box 1a is yielded unconditionally, so even in a year where the revision check fails the
        // NEC grid has at least this one box column.
        yield return FormGridColumn.Money(
            "1a — NEC",
            record => record.NonemployeeCompensation,
            (record, value) => record.NonemployeeCompensation = value, "8rem");
        // yield break ends the sequence here when the year does not use the revision, leaving only
        // box 1a. Otherwise three more columns follow, four in all. For a year where the check
        // returns false the builder yields [1a]; for one where it returns true it yields [1a, 1b,
        // 1c, 1d].
        if (!FormBoxLayout.UsesTipAndOvertimeRevision(taxYear))
            yield break;
        // Tips, TTOC codes and overtime bind the same CashTips, TtocCodes and
        // QualifiedOvertimeCompensation properties as MISC boxes 13a, 13b and 14 below; only the
        // labels and box numbers differ between the two forms.
        yield return FormGridColumn.Money(
            "1b — Tips",
            record => record.CashTips,
            (record, value) => record.CashTips = value, "6rem");
        // TTOC codes are a Text column, not money. The integer argument 7 and the 5rem width are
        // the same as for MISC box 13b, so a change to one should be mirrored in the other to keep
        // both forms alike.
        yield return FormGridColumn.Text(
            "1c — TTOC",
            record => record.TtocCodes,
            (record, value) => record.TtocCodes = value, 7, "5rem");
        // Overtime is the last NEC box column; any withholding column For appends lands after it,
        // whatever the year.
        yield return FormGridColumn.Money(
            "1d — Overtime",
            record => record.QualifiedOvertimeCompensation,
            (record, value) => record.QualifiedOvertimeCompensation = value, "6rem");
    }

    /// <summary>
    /// Yields the 1099-MISC box columns. The five income boxes always appear, and the year only
    /// decides whether the three tip and overtime columns follow them.
    /// </summary>
    private static IEnumerable<FormGridColumn> Misc(int taxYear)
    {
        // Only boxes 1, 2, 3, 6 and 10 are given fixed columns; no other MISC box appears in this
        // builder's output.
        yield return FormGridColumn.Money(
            "1 — Rents",
            record => record.Rents, (record, value) => record.Rents = value, "7rem");
        // Rents and royalties each bind a property that no other builder in this class uses.
        yield return FormGridColumn.Money(
            "2 — Royalties",
            record => record.Royalties, (record, value) => record.Royalties = value, "7rem");
        // Box 3 binds OtherIncome, which is also used only by this builder.
        yield return FormGridColumn.Money(
            "3 — Other",
            record => record.OtherIncome, (record, value) => record.OtherIncome = value, "7rem");
        // Boxes 4 and 5 are skipped in this sequence; a column labelled box 4 can still appear,
        // but only as the withholding column For appends at the end.
        yield return FormGridColumn.Money(
            "6 — Medical",
            record => record.MedicalHealthPayments,
            (record, value) => record.MedicalHealthPayments = value, "7rem");
        // Box 10 is the last box shown in every year; in a year where the revision check fails,
        // the sequence ends right after it.
        yield return FormGridColumn.Money(
            "10 — Attorney",
            record => record.GrossProceedsToAttorney,
            (record, value) => record.GrossProceedsToAttorney = value, "7rem");
        // Same year check as in Nec. When it fails, yield break stops after five columns; when it
        // passes, three more follow, eight in all before any withholding column.
        if (!FormBoxLayout.UsesTipAndOvertimeRevision(taxYear))
            yield break;
        // Boxes 13a and 13b bind the same CashTips and TtocCodes properties as NEC 1b and 1c, so a
        // record's tip values appear under whichever label its form type selects.
        yield return FormGridColumn.Money(
            "13a — Tips",
            record => record.CashTips,
            (record, value) => record.CashTips = value, "6rem");
        // Uses the same Text integer argument 7 and 5rem width as NEC box 1c.
        yield return FormGridColumn.Text(
            "13b — TTOC",
            record => record.TtocCodes,
            (record, value) => record.TtocCodes = value, 7, "5rem");
        // Box 14 binds QualifiedOvertimeCompensation, the same property as NEC box 1d, and is the
        // last column this builder yields.
        yield return FormGridColumn.Money(
            "14 — Overtime",
            record => record.QualifiedOvertimeCompensation,
            (record, value) => record.QualifiedOvertimeCompensation = value, "6rem");
    }

    /// <summary>
    /// Expression-bodied builders with a collection expression are evaluated anew on each call, so
    /// every call constructs a fresh set of six columns. Box 4 is not listed here; a column
    /// labelled box 4 is added only by For, and only when FormBoxLayout reports a withholding box
    /// for the form.
    /// </summary>
    private static IEnumerable<FormGridColumn> Int() =>
    [
        FormGridColumn.Money(
            "1 — Interest", record => record.InterestIncome,
            (record, value) => record.InterestIncome = value, "7rem"),
        FormGridColumn.Money(
            "2 — Early w/d", record => record.EarlyWithdrawalPenalty,
            (record, value) => record.EarlyWithdrawalPenalty = value, "7rem"),
        FormGridColumn.Money(
            "3 — Treasury", record => record.InterestOnUsSavingsBonds,
            (record, value) => record.InterestOnUsSavingsBonds = value, "7rem"),
        FormGridColumn.Money(
            "8 — Exempt", record => record.TaxExemptInterest,
            (record, value) => record.TaxExemptInterest = value, "7rem"),
        FormGridColumn.Money(
            "10 — Mkt disc", record => record.MarketDiscount,
            (record, value) => record.MarketDiscount = value, "7rem"),
        FormGridColumn.Money(
            "11 — Premium", record => record.BondPremium,
            (record, value) => record.BondPremium = value, "7rem")
    ];

    /// <summary>
    /// The 1099-DIV columns run 1a, 1b, 2a, 3, 5, 12, so boxes such as 2b through 2d and 4 are not
    /// listed. Boxes 1a and 1b get 8rem, slightly wider than the 7rem of the other amounts.
    /// </summary>
    private static IEnumerable<FormGridColumn> Div() =>
    [
        FormGridColumn.Money(
            "1a — Ordinary", record => record.TotalOrdinaryDividends,
            (record, value) => record.TotalOrdinaryDividends = value, "8rem"),
        FormGridColumn.Money(
            "1b — Qualified", record => record.QualifiedDividends,
            (record, value) => record.QualifiedDividends = value, "8rem"),
        FormGridColumn.Money(
            "2a — Cap gain", record => record.TotalCapitalGainDistributions,
            (record, value) => record.TotalCapitalGainDistributions = value, "7rem"),
        FormGridColumn.Money(
            "3 — Nondividend", record => record.NondividendDistributions,
            (record, value) => record.NondividendDistributions = value, "7rem"),
        FormGridColumn.Money(
            "5 — 199A", record => record.Section199ADividends,
            (record, value) => record.Section199ADividends = value, "7rem"),
        FormGridColumn.Money(
            "12 — Exempt-int", record => record.ExemptInterestDividends,
            (record, value) => record.ExemptInterestDividends = value, "7rem")
    ];

    /// <summary>
    /// Two Check columns share the box label 2b, one for TaxableAmountNotDetermined and one for
    /// TotalDistribution, so the label alone does not identify a column. Box 7 codes are Text with
    /// the integer argument 2, and the final IRA/SEP check carries no box number. GrossDistribution
    /// is the same property that the Sa, Q and Qa builders bind for their box 1.
    /// </summary>
    private static IEnumerable<FormGridColumn> R() =>
    [
        FormGridColumn.Money(
            "1 — Gross", record => record.GrossDistribution,
            (record, value) => record.GrossDistribution = value, "7rem"),
        FormGridColumn.Money(
            "2a — Taxable", record => record.TaxableAmount,
            (record, value) => record.TaxableAmount = value, "7rem"),
        FormGridColumn.Check(
            "2b — Undet.", record => record.TaxableAmountNotDetermined,
            (record, value) => record.TaxableAmountNotDetermined = value, "6rem"),
        FormGridColumn.Check(
            "2b — Total", record => record.TotalDistribution,
            (record, value) => record.TotalDistribution = value, "6rem"),
        FormGridColumn.Text(
            "7 — Code", record => record.DistributionCodes,
            (record, value) => record.DistributionCodes = value, 2, "5rem"),
        FormGridColumn.Check(
            "IRA/SEP", record => record.IraSepSimple,
            (record, value) => record.IraSepSimple = value, "5rem")
    ];

    /// <summary>
    /// The 1099-S row mixes column kinds: Date for the closing date, Money for proceeds and the
    /// buyer's tax share, Text for the address (integer argument 100 and a 16rem width), and Check
    /// for the two yes-or-no boxes 4 and 5.
    /// </summary>
    private static IEnumerable<FormGridColumn> S() =>
    [
        FormGridColumn.Date(
            "1 — Closing", record => record.ClosingDate,
            (record, value) => record.ClosingDate = value, "9rem"),
        FormGridColumn.Money(
            "2 — Proceeds", record => record.GrossProceeds,
            (record, value) => record.GrossProceeds = value, "8rem"),
        FormGridColumn.Text(
            "3 — Address", record => record.AddressOrLegalDescription,
            (record, value) => record.AddressOrLegalDescription = value, 100, "16rem"),
        FormGridColumn.Check(
            "4 — Other consid.", record => record.TransferorReceivedConsideration,
            (record, value) => record.TransferorReceivedConsideration = value, "6rem"),
        FormGridColumn.Check(
            "5 — Foreign", record => record.TransferorIsForeignPerson,
            (record, value) => record.TransferorIsForeignPerson = value, "6rem"),
        FormGridColumn.Money(
            "6 — RE tax", record => record.BuyerPartOfRealEstateTax,
            (record, value) => record.BuyerPartOfRealEstateTax = value, "7rem")
    ];

    /// <summary>
    /// Proceeds uses Signed while basis and wash sale use Money, so it is the one amount in this
    /// row built by a different factory. AcquiredDate, SoldOrDisposedDate, Proceeds,
    /// CostOrOtherBasis and LongTermGainLoss are the same properties DigitalAsset binds, so these
    /// fields are shared between the 1099-B and 1099-DA grids.
    /// </summary>
    private static IEnumerable<FormGridColumn> B() =>
    [
        FormGridColumn.Text(
            "1a — Property", record => record.PropertyDescription,
            (record, value) => record.PropertyDescription = value, 100, "14rem"),
        FormGridColumn.Date(
            "1b — Acquired", record => record.AcquiredDate,
            (record, value) => record.AcquiredDate = value, "9rem"),
        FormGridColumn.Date(
            "1c — Sold", record => record.SoldOrDisposedDate,
            (record, value) => record.SoldOrDisposedDate = value, "9rem"),
        FormGridColumn.Signed(
            "1d — Proceeds", record => record.Proceeds,
            (record, value) => record.Proceeds = value, "8rem"),
        FormGridColumn.Money(
            "1e — Basis", record => record.CostOrOtherBasis,
            (record, value) => record.CostOrOtherBasis = value, "7rem"),
        FormGridColumn.Money(
            "1g — Wash sale", record => record.WashSaleLossDisallowed,
            (record, value) => record.WashSaleLossDisallowed = value, "7rem"),
        FormGridColumn.Check(
            "2 — Long term", record => record.LongTermGainLoss,
            (record, value) => record.LongTermGainLoss = value, "6rem")
    ];

    /// <summary>
    /// Box 3 is not listed, so numbering jumps from 2 to 4. PersonallyLiableForDebt and
    /// FairMarketValue recur in the C builder, and PropertyDescription recurs in B, each bound to
    /// the same property name.
    /// </summary>
    private static IEnumerable<FormGridColumn> A() =>
    [
        FormGridColumn.Date(
            "1 — Acquired", record => record.AbandonmentOrAcquisitionDate,
            (record, value) => record.AbandonmentOrAcquisitionDate = value, "9rem"),
        FormGridColumn.Money(
            "2 — Balance", record => record.PrincipalBalanceDue,
            (record, value) => record.PrincipalBalanceDue = value, "8rem"),
        FormGridColumn.Money(
            "4 — Market value", record => record.FairMarketValue,
            (record, value) => record.FairMarketValue = value, "8rem"),
        FormGridColumn.Check(
            "5 — Liable", record => record.PersonallyLiableForDebt,
            (record, value) => record.PersonallyLiableForDebt = value, "5rem"),
        FormGridColumn.Text(
            "6 — Property", record => record.PropertyDescription,
            (record, value) => record.PropertyDescription = value, 100, "14rem")
    ];

    /// <summary>
    /// The 1099-C columns cover boxes 1 to 7 with no gaps. Box 6 is Text with the integer argument
    /// 1, the smallest value used in this class, shared only with W-2G box 3 and 1099-SA box 3.
    /// </summary>
    private static IEnumerable<FormGridColumn> C() =>
    [
        FormGridColumn.Date(
            "1 — Event", record => record.IdentifiableEventDate,
            (record, value) => record.IdentifiableEventDate = value, "9rem"),
        FormGridColumn.Money(
            "2 — Discharged", record => record.DebtDischarged,
            (record, value) => record.DebtDischarged = value, "8rem"),
        FormGridColumn.Money(
            "3 — Interest", record => record.InterestIncludedInDebt,
            (record, value) => record.InterestIncludedInDebt = value, "7rem"),
        FormGridColumn.Text(
            "4 — Debt", record => record.DebtDescription,
            (record, value) => record.DebtDescription = value, 100, "14rem"),
        FormGridColumn.Check(
            "5 — Liable", record => record.PersonallyLiableForDebt,
            (record, value) => record.PersonallyLiableForDebt = value, "5rem"),
        FormGridColumn.Text(
            "6 — Code", record => record.IdentifiableEventCode,
            (record, value) => record.IdentifiableEventCode = value, 1, "5rem"),
        FormGridColumn.Money(
            "7 — Market value", record => record.FairMarketValue,
            (record, value) => record.FairMarketValue = value, "8rem")
    ];

    /// <summary>
    /// Box 3 uses the Year factory, one of three Year columns in this class along with VehicleLoan
    /// box 2a and DonatedVehicle box 2b. Boxes 4 and 5 are skipped, so the sequence runs 1, 2, 3,
    /// 6, 7.
    /// </summary>
    private static IEnumerable<FormGridColumn> G() =>
    [
        FormGridColumn.Money(
            "1 — Unemployment", record => record.UnemploymentCompensation,
            (record, value) => record.UnemploymentCompensation = value, "8rem"),
        FormGridColumn.Money(
            "2 — Refunds", record => record.StateLocalRefund,
            (record, value) => record.StateLocalRefund = value, "7rem"),
        FormGridColumn.Year(
            "3 — For year", record => record.RefundForTaxYear,
            (record, value) => record.RefundForTaxYear = value, "6rem"),
        FormGridColumn.Money(
            "6 — Grants", record => record.TaxableGrants,
            (record, value) => record.TaxableGrants = value, "7rem"),
        FormGridColumn.Money(
            "7 — Agriculture", record => record.AgriculturePayments,
            (record, value) => record.AgriculturePayments = value, "7rem")
    ];

    /// <summary>
    /// The 1099-OID builder binds MarketDiscount, also bound by INT box 10, under its own box
    /// number 5. Box 7 is Text with the integer argument 100 and a 14rem width, the same pair used
    /// by the B and C description columns.
    /// </summary>
    private static IEnumerable<FormGridColumn> Oid() =>
    [
        FormGridColumn.Money(
            "1 — OID", record => record.OriginalIssueDiscount,
            (record, value) => record.OriginalIssueDiscount = value, "8rem"),
        FormGridColumn.Money(
            "2 — Other interest", record => record.OtherPeriodicInterest,
            (record, value) => record.OtherPeriodicInterest = value, "8rem"),
        FormGridColumn.Money(
            "5 — Mkt disc", record => record.MarketDiscount,
            (record, value) => record.MarketDiscount = value, "7rem"),
        FormGridColumn.Money(
            "6 — Acq premium", record => record.AcquisitionPremium,
            (record, value) => record.AcquisitionPremium = value, "7rem"),
        FormGridColumn.Text(
            "7 — Description", record => record.CusipOrObligationDescription,
            (record, value) => record.CusipOrObligationDescription = value, 100, "14rem"),
        FormGridColumn.Money(
            "8 — Treasury OID", record => record.TreasuryObligationOid,
            (record, value) => record.TreasuryObligationOid = value, "7rem"),
        FormGridColumn.Money(
            "11 — Exempt OID", record => record.TaxExemptOid,
            (record, value) => record.TaxExemptOid = value, "7rem")
    ];

    /// <summary>
    /// The only Count column in the class holds the box 3 transaction number. Box 2 is a Text
    /// merchant code with the integer argument 4, and both amounts in box 1 use 8rem.
    /// </summary>
    private static IEnumerable<FormGridColumn> K() =>
    [
        FormGridColumn.Money(
            "1a — Gross", record => record.GrossPaymentCardAmount,
            (record, value) => record.GrossPaymentCardAmount = value, "8rem"),
        FormGridColumn.Money(
            "1b — Card not present", record => record.CardNotPresentAmount,
            (record, value) => record.CardNotPresentAmount = value, "8rem"),
        FormGridColumn.Text(
            "2 — MCC", record => record.MerchantCategoryCode,
            (record, value) => record.MerchantCategoryCode = value, 4, "5rem"),
        FormGridColumn.Count(
            "3 — Transactions", record => record.PaymentTransactionCount,
            (record, value) => record.PaymentTransactionCount = value, "7rem")
    ];

    /// <summary>
    /// Eight 1098 columns follow boxes 1 through 8 in order. Box 8 has the largest Text integer
    /// argument in the class, 200, and shares the widest width, 16rem, with 1099-S box 3.
    /// OverpaidInterestRefund in box 4 is the same property VehicleLoan binds for its box 5.
    /// </summary>
    private static IEnumerable<FormGridColumn> Mortgage() =>
    [
        FormGridColumn.Money(
            "1 — Interest", record => record.MortgageInterestReceived,
            (record, value) => record.MortgageInterestReceived = value, "8rem"),
        FormGridColumn.Money(
            "2 — Principal", record => record.OutstandingMortgagePrincipal,
            (record, value) => record.OutstandingMortgagePrincipal = value, "8rem"),
        FormGridColumn.Date(
            "3 — Originated", record => record.MortgageOriginationDate,
            (record, value) => record.MortgageOriginationDate = value, "9rem"),
        FormGridColumn.Money(
            "4 — Refund", record => record.OverpaidInterestRefund,
            (record, value) => record.OverpaidInterestRefund = value, "7rem"),
        FormGridColumn.Money(
            "5 — Ins premiums", record => record.MortgageInsurancePremiums,
            (record, value) => record.MortgageInsurancePremiums = value, "7rem"),
        FormGridColumn.Money(
            "6 — Points", record => record.PointsPaidOnPurchase,
            (record, value) => record.PointsPaidOnPurchase = value, "7rem"),
        FormGridColumn.Check(
            "7 — Borrower addr", record => record.PropertyAddressIsBorrowerAddress,
            (record, value) => record.PropertyAddressIsBorrowerAddress = value, "7rem"),
        FormGridColumn.Text(
            "8 — Property", record => record.PropertyAddress,
            (record, value) => record.PropertyAddress = value, 200, "16rem")
    ];

    /// <summary>
    /// Boxes 2 and 3 are not listed, so the 1098-T row starts at 1 and jumps to 4. Three checks in
    /// a row (7, 8, 9) sit between the money columns, and box 10 closes the row.
    /// </summary>
    private static IEnumerable<FormGridColumn> Tuition() =>
    [
        FormGridColumn.Money(
            "1 — Payments", record => record.QualifiedTuitionPayments,
            (record, value) => record.QualifiedTuitionPayments = value, "8rem"),
        FormGridColumn.Money(
            "4 — PY adj", record => record.PriorYearTuitionAdjustments,
            (record, value) => record.PriorYearTuitionAdjustments = value, "7rem"),
        FormGridColumn.Money(
            "5 — Scholarships", record => record.GrantsOrScholarships,
            (record, value) => record.GrantsOrScholarships = value, "8rem"),
        FormGridColumn.Money(
            "6 — PY schol adj", record => record.PriorYearScholarshipAdjustments,
            (record, value) => record.PriorYearScholarshipAdjustments = value, "7rem"),
        FormGridColumn.Check(
            "7 — Next period", record => record.IncludesNextPeriodAmounts,
            (record, value) => record.IncludesNextPeriodAmounts = value, "7rem"),
        FormGridColumn.Check(
            "8 — Half time", record => record.HalfTimeStudent,
            (record, value) => record.HalfTimeStudent = value, "6rem"),
        FormGridColumn.Check(
            "9 — Graduate", record => record.GraduateStudent,
            (record, value) => record.GraduateStudent = value, "6rem"),
        FormGridColumn.Money(
            "10 — Ins reimb", record => record.InsuranceReimbursement,
            (record, value) => record.InsuranceReimbursement = value, "7rem")
    ];

    /// <summary>
    /// One of two builders with only two columns, along with Coverdell: a money column for box 1
    /// and a check for box 2.
    /// </summary>
    private static IEnumerable<FormGridColumn> StudentLoan() =>
    [
        FormGridColumn.Money(
            "1 — Interest", record => record.StudentLoanInterest,
            (record, value) => record.StudentLoanInterest = value, "8rem"),
        FormGridColumn.Check(
            "2 — Excl fees", record => record.ExcludesLoanOriginationFees,
            (record, value) => record.ExcludesLoanOriginationFees = value, "6rem")
    ];

    /// <summary>
    /// Builds the four 1099-SA box columns in a mutable list and then appends the three
    /// account-type checks, giving seven columns in the order 1, 2, 3, 4, HSA, Archer, MA MSA. The
    /// list lets AccountType's columns be added after the fixed boxes.
    /// </summary>
    private static IEnumerable<FormGridColumn> Sa()
    {
        // Box 3 is Text with the integer argument 1 and a 4rem width; 4rem is the narrowest Text
        // width in the class, shared only with 1098-F box 9.
        var columns = new List<FormGridColumn>
        {
            FormGridColumn.Money(
                "1 — Gross dist", record => record.GrossDistribution,
                (record, value) => record.GrossDistribution = value, "8rem"),
            FormGridColumn.Money(
                "2 — Excess earnings", record => record.ExcessContributionsEarnings,
                (record, value) => record.ExcessContributionsEarnings = value, "8rem"),
            FormGridColumn.Text(
                "3 — Code", record => record.SaDistributionCode,
                (record, value) => record.SaDistributionCode = value, 1, "4rem"),
            FormGridColumn.Money(
                "4 — FMV at death", record => record.FairMarketValueOnDeath,
                (record, value) => record.FairMarketValueOnDeath = value, "8rem")
        };
        // AccountType is shared by Sa and SaContributions, so a change to its three checks alters
        // both grids at once.
        columns.AddRange(AccountType());
        return columns;
    }

    /// <summary>
    /// Builds the 5498-SA columns the same way as Sa: five box columns, then the shared
    /// account-type checks, eight in all. RolloverContributions and EndOfYearFairMarketValue are
    /// the same property names bound by Ira, Coverdell and the ABLE and 5498-TA builders.
    /// </summary>
    private static IEnumerable<FormGridColumn> SaContributions()
    {
        // Box 1 holds the Archer MSA amount and box 2 the total; which account type applies comes
        // from the appended checks, not from any box column here.
        var columns = new List<FormGridColumn>
        {
            FormGridColumn.Money(
                "1 — Archer MSA", record => record.ArcherMsaContributions,
                (record, value) => record.ArcherMsaContributions = value, "8rem"),
            FormGridColumn.Money(
                "2 — Total", record => record.TotalContributions,
                (record, value) => record.TotalContributions = value, "8rem"),
            FormGridColumn.Money(
                "3 — For this year", record => record.PriorYearContributions,
                (record, value) => record.PriorYearContributions = value, "8rem"),
            FormGridColumn.Money(
                "4 — Rollover", record => record.RolloverContributions,
                (record, value) => record.RolloverContributions = value, "7rem"),
            FormGridColumn.Money(
                "5 — Year-end FMV", record => record.EndOfYearFairMarketValue,
                (record, value) => record.EndOfYearFairMarketValue = value, "8rem")
        };
        // Appended last so the three type checks follow box 5, as in Sa; For then adds withholding
        // only if FormBoxLayout reports that box for 5498-SA.
        columns.AddRange(AccountType());
        return columns;
    }

    /// <summary>
    /// Three independent Check columns, each bound to its own bool property; nothing in these
    /// columns ties the three flags together, so any combination can be stored, including none.
    /// </summary>
    private static IEnumerable<FormGridColumn> AccountType() =>
    [
        FormGridColumn.Check(
            "HSA", record => record.IsHsa,
            (record, value) => record.IsHsa = value, "4rem"),
        FormGridColumn.Check(
            "Archer", record => record.IsArcherMsa,
            (record, value) => record.IsArcherMsa = value, "5rem"),
        FormGridColumn.Check(
            "MA MSA", record => record.IsMedicareAdvantageMsa,
            (record, value) => record.IsMedicareAdvantageMsa = value, "5rem")
    ];

    /// <summary>
    /// For 1099-Q, box 2 earnings use Signed, like QA box 2 and the B and DA proceeds columns. Box
    /// 5 is split into three checks for private QTP, state QTP and Coverdell ESA, each bound to its
    /// own property.
    /// </summary>
    private static IEnumerable<FormGridColumn> Q() =>
    [
        FormGridColumn.Money(
            "1 — Gross dist", record => record.GrossDistribution,
            (record, value) => record.GrossDistribution = value, "8rem"),
        FormGridColumn.Signed(
            "2 — Earnings", record => record.QEarnings,
            (record, value) => record.QEarnings = value, "7rem"),
        FormGridColumn.Money(
            "3 — Basis", record => record.QBasis,
            (record, value) => record.QBasis = value, "7rem"),
        FormGridColumn.Check(
            "4 — Trustee xfer", record => record.TrusteeToTrusteeTransfer,
            (record, value) => record.TrusteeToTrusteeTransfer = value, "7rem"),
        FormGridColumn.Check(
            "5 — Private QTP", record => record.IsPrivateQtp,
            (record, value) => record.IsPrivateQtp = value, "7rem"),
        FormGridColumn.Check(
            "5 — State QTP", record => record.IsStateQtp,
            (record, value) => record.IsStateQtp = value, "6rem"),
        FormGridColumn.Check(
            "5 — Coverdell", record => record.IsCoverdellEsa,
            (record, value) => record.IsCoverdellEsa = value, "6rem"),
        FormGridColumn.Check(
            "6 — Not benef.", record => record.NotDesignatedBeneficiary,
            (record, value) => record.NotDesignatedBeneficiary = value, "6rem")
    ];

    /// <summary>
    /// With fifteen columns this is the longest builder in the class. Box 6 is not listed, box 7 is
    /// split into four checks (IRA, SEP, SIMPLE, Roth), and box 12 is split into a date, 12a, and
    /// an amount, 12b.
    /// </summary>
    private static IEnumerable<FormGridColumn> Ira() =>
    [
        FormGridColumn.Money(
            "1 — Contributions", record => record.IraContributions,
            (record, value) => record.IraContributions = value, "8rem"),
        FormGridColumn.Money(
            "2 — Rollover", record => record.RolloverContributions,
            (record, value) => record.RolloverContributions = value, "7rem"),
        FormGridColumn.Money(
            "3 — Roth conv", record => record.RothConversionAmount,
            (record, value) => record.RothConversionAmount = value, "7rem"),
        FormGridColumn.Money(
            "4 — Recharacterized", record => record.RecharacterizedContributions,
            (record, value) => record.RecharacterizedContributions = value, "8rem"),
        FormGridColumn.Money(
            "5 — Year-end FMV", record => record.EndOfYearFairMarketValue,
            (record, value) => record.EndOfYearFairMarketValue = value, "8rem"),
        FormGridColumn.Check(
            "7 — IRA", record => record.IsTraditionalIra,
            (record, value) => record.IsTraditionalIra = value, "4rem"),
        FormGridColumn.Check(
            "7 — SEP", record => record.IsSep,
            (record, value) => record.IsSep = value, "4rem"),
        FormGridColumn.Check(
            "7 — SIMPLE", record => record.IsSimple,
            (record, value) => record.IsSimple = value, "5rem"),
        FormGridColumn.Check(
            "7 — Roth", record => record.IsRothIra,
            (record, value) => record.IsRothIra = value, "4rem"),
        FormGridColumn.Money(
            "8 — SEP contrib", record => record.SepContributions,
            (record, value) => record.SepContributions = value, "7rem"),
        FormGridColumn.Money(
            "9 — SIMPLE contrib", record => record.SimpleContributions,
            (record, value) => record.SimpleContributions = value, "8rem"),
        FormGridColumn.Money(
            "10 — Roth contrib", record => record.RothIraContributions,
            (record, value) => record.RothIraContributions = value, "8rem"),
        FormGridColumn.Check(
            "11 — RMD due", record => record.RequiredMinimumDistributionDue,
            (record, value) => record.RequiredMinimumDistributionDue = value, "6rem"),
        FormGridColumn.Date(
            "12a — RMD date", record => record.RequiredMinimumDistributionDate,
            (record, value) => record.RequiredMinimumDistributionDate = value, "9rem"),
        FormGridColumn.Money(
            "12b — RMD amt", record => record.RequiredMinimumDistributionAmount,
            (record, value) => record.RequiredMinimumDistributionAmount = value, "7rem")
    ];

    /// <summary>
    /// Nine 1099-PATR columns, all Money except the closing box 13 check. Box 4 is not listed, and
    /// boxes 10 through 12 are skipped as well.
    /// </summary>
    private static IEnumerable<FormGridColumn> Patr() =>
    [
        FormGridColumn.Money(
            "1 — Patronage", record => record.PatronageDividends,
            (record, value) => record.PatronageDividends = value, "8rem"),
        FormGridColumn.Money(
            "2 — Nonpatronage", record => record.NonpatronageDistributions,
            (record, value) => record.NonpatronageDistributions = value, "8rem"),
        FormGridColumn.Money(
            "3 — Per-unit retain", record => record.PerUnitRetainAllocations,
            (record, value) => record.PerUnitRetainAllocations = value, "8rem"),
        FormGridColumn.Money(
            "5 — Redeemed", record => record.RedeemedNonqualifiedNotices,
            (record, value) => record.RedeemedNonqualifiedNotices = value, "7rem"),
        FormGridColumn.Money(
            "6 — 199A(g)", record => record.Section199AgDeduction,
            (record, value) => record.Section199AgDeduction = value, "7rem"),
        FormGridColumn.Money(
            "7 — 199A(b)(7)", record => record.Section199Ab7QualifiedPayments,
            (record, value) => record.Section199Ab7QualifiedPayments = value, "7rem"),
        FormGridColumn.Money(
            "8 — 199A(a) items", record => record.Section199AaQualifiedItems,
            (record, value) => record.Section199AaQualifiedItems = value, "8rem"),
        FormGridColumn.Money(
            "9 — 199A(a) SSTB", record => record.Section199AaSstbItems,
            (record, value) => record.Section199AaSstbItems = value, "8rem"),
        FormGridColumn.Check(
            "13 — Specified co-op", record => record.IsSpecifiedCooperative,
            (record, value) => record.IsSpecifiedCooperative = value, "8rem")
    ];

    /// <summary>
    /// For W-2G, box 2 is a Date, box 3 is Text with the integer argument 1, boxes 5 and 6 are Text
    /// with 50, and box 4 is not listed among the fixed columns.
    /// </summary>
    private static IEnumerable<FormGridColumn> W2G() =>
    [
        FormGridColumn.Money(
            "1 — Winnings", record => record.GamblingWinnings,
            (record, value) => record.GamblingWinnings = value, "8rem"),
        FormGridColumn.Date(
            "2 — Date won", record => record.GamblingWinningDate,
            (record, value) => record.GamblingWinningDate = value, "9rem"),
        FormGridColumn.Text(
            "3 — Wager type", record => record.WagerTypeCode,
            (record, value) => record.WagerTypeCode = value, 1, "5rem"),
        FormGridColumn.Text(
            "5 — Transaction", record => record.GamblingTransactionDescription,
            (record, value) => record.GamblingTransactionDescription = value, 50, "10rem"),
        FormGridColumn.Text(
            "6 — Race/game", record => record.GamblingEventDescription,
            (record, value) => record.GamblingEventDescription = value, 50, "10rem"),
        FormGridColumn.Money(
            "7 — Identical wagers", record => record.IdenticalWagerWinnings,
            (record, value) => record.IdenticalWagerWinnings = value, "8rem")
    ];

    /// <summary>
    /// Eleven columns cover boxes 1 through 7. Box 2 is split into year, make, model and VIN, with
    /// the VIN as Text with the integer argument 17, and box 3 is split into two dates.
    /// VehicleModelYear, VehicleMake and VehicleModel are the same properties DonatedVehicle binds
    /// under boxes 2b to 2d.
    /// </summary>
    private static IEnumerable<FormGridColumn> VehicleLoan() =>
    [
        FormGridColumn.Money(
            "1 — Interest", record => record.VehicleLoanInterest,
            (record, value) => record.VehicleLoanInterest = value, "8rem"),
        FormGridColumn.Year(
            "2a — Year", record => record.VehicleModelYear,
            (record, value) => record.VehicleModelYear = value, "5rem"),
        FormGridColumn.Text(
            "2b — Make", record => record.VehicleMake,
            (record, value) => record.VehicleMake = value, 50, "8rem"),
        FormGridColumn.Text(
            "2c — Model", record => record.VehicleModel,
            (record, value) => record.VehicleModel = value, 50, "8rem"),
        FormGridColumn.Text(
            "2d — VIN", record => record.VehicleIdentificationNumber,
            (record, value) => record.VehicleIdentificationNumber = value, 17, "12rem"),
        FormGridColumn.Date(
            "3a — Loan date", record => record.VehicleLoanDate,
            (record, value) => record.VehicleLoanDate = value, "9rem"),
        FormGridColumn.Date(
            "3b — Acquired", record => record.VehicleLoanAcquisitionDate,
            (record, value) => record.VehicleLoanAcquisitionDate = value, "9rem"),
        FormGridColumn.Money(
            "4 — Principal", record => record.VehicleLoanPrincipal,
            (record, value) => record.VehicleLoanPrincipal = value, "8rem"),
        FormGridColumn.Money(
            "5 — Refund", record => record.OverpaidInterestRefund,
            (record, value) => record.OverpaidInterestRefund = value, "7rem"),
        FormGridColumn.Check(
            "6 — Original use", record => record.OriginalUsePurchaser,
            (record, value) => record.OriginalUsePurchaser = value, "7rem"),
        FormGridColumn.Check(
            "7 — US assembly", record => record.FinalAssemblyInUsa,
            (record, value) => record.FinalAssemblyInUsa = value, "7rem")
    ];

    /// <summary>
    /// The 5498-ESA row shows only contributions and rollover; RolloverContributions is the same
    /// property used by Ira box 2 and SaContributions box 4.
    /// </summary>
    private static IEnumerable<FormGridColumn> Coverdell() =>
    [
        FormGridColumn.Money(
            "1 — Contributions", record => record.CoverdellContributions,
            (record, value) => record.CoverdellContributions = value, "8rem"),
        FormGridColumn.Money(
            "2 — Rollover", record => record.RolloverContributions,
            (record, value) => record.RolloverContributions = value, "7rem")
    ];

    /// <summary>
    /// Box 3 shares is built with Money, not Count, so it goes through the same factory as the
    /// dollar amounts; box 4 is Text with the integer argument 60.
    /// </summary>
    private static IEnumerable<FormGridColumn> Cap() =>
    [
        FormGridColumn.Date(
            "1 — Date", record => record.SaleOrExchangeDate,
            (record, value) => record.SaleOrExchangeDate = value, "9rem"),
        FormGridColumn.Money(
            "2 — Received", record => record.AggregateReceived,
            (record, value) => record.AggregateReceived = value, "8rem"),
        FormGridColumn.Money(
            "3 — Shares", record => record.SharesExchanged,
            (record, value) => record.SharesExchanged = value, "7rem"),
        FormGridColumn.Text(
            "4 — Stock classes", record => record.StockClassDescription,
            (record, value) => record.StockClassDescription = value, 60, "12rem")
    ];

    /// <summary>
    /// Box 2 is two separate checks for self and spouse, each bound to its own property; nothing
    /// here links the two, so both or neither can be stored.
    /// </summary>
    private static IEnumerable<FormGridColumn> Lps() =>
    [
        FormGridColumn.Money(
            "1 — Premiums", record => record.LongTermCarePremiums,
            (record, value) => record.LongTermCarePremiums = value, "8rem"),
        FormGridColumn.Check(
            "2 — Self", record => record.InsuredIsSelf,
            (record, value) => record.InsuredIsSelf = value, "5rem"),
        FormGridColumn.Check(
            "2 — Spouse", record => record.InsuredIsSpouse,
            (record, value) => record.InsuredIsSpouse = value, "5rem")
    ];

    /// <summary>
    /// A policy number column with no box number comes first, ahead of box 1; Ls binds the same
    /// PolicyNumber property with the same Text integer argument 30.
    /// </summary>
    private static IEnumerable<FormGridColumn> Sb() =>
    [
        FormGridColumn.Text(
            "Policy no.", record => record.PolicyNumber,
            (record, value) => record.PolicyNumber = value, 30, "10rem"),
        FormGridColumn.Money(
            "1 — Investment", record => record.InvestmentInContract,
            (record, value) => record.InvestmentInContract = value, "8rem"),
        FormGridColumn.Money(
            "2 — Surrender", record => record.SurrenderAmount,
            (record, value) => record.SurrenderAmount = value, "8rem")
    ];

    /// <summary>
    /// As in Sb, the policy number leads. The issuer name, also without a box number, comes after
    /// box 2, so these columns are not in strict box order.
    /// </summary>
    private static IEnumerable<FormGridColumn> Ls() =>
    [
        FormGridColumn.Text(
            "Policy no.", record => record.PolicyNumber,
            (record, value) => record.PolicyNumber = value, 30, "10rem"),
        FormGridColumn.Money(
            "1 — Paid", record => record.PaidToRecipient,
            (record, value) => record.PaidToRecipient = value, "8rem"),
        FormGridColumn.Date(
            "2 — Sale date", record => record.PolicySaleDate,
            (record, value) => record.PolicySaleDate = value, "9rem"),
        FormGridColumn.Text(
            "Issuer", record => record.PolicyIssuerName,
            (record, value) => record.PolicyIssuerName = value, 80, "12rem")
    ];

    /// <summary>
    /// The 1099-QA row follows Q's layout for boxes 1 to 3, with Signed earnings, but binds its own
    /// AbleEarnings and AbleBasis properties. GrossDistribution and NotDesignatedBeneficiary are
    /// the same properties Q uses.
    /// </summary>
    private static IEnumerable<FormGridColumn> Qa() =>
    [
        FormGridColumn.Money(
            "1 — Gross dist", record => record.GrossDistribution,
            (record, value) => record.GrossDistribution = value, "8rem"),
        FormGridColumn.Signed(
            "2 — Earnings", record => record.AbleEarnings,
            (record, value) => record.AbleEarnings = value, "7rem"),
        FormGridColumn.Money(
            "3 — Basis", record => record.AbleBasis,
            (record, value) => record.AbleBasis = value, "7rem"),
        FormGridColumn.Check(
            "4 — Transfer", record => record.ProgramToProgramTransfer,
            (record, value) => record.ProgramToProgramTransfer = value, "6rem"),
        FormGridColumn.Check(
            "5 — Final", record => record.IsFinalReturn,
            (record, value) => record.IsFinalReturn = value, "5rem"),
        FormGridColumn.Check(
            "6 — Not benef.", record => record.NotDesignatedBeneficiary,
            (record, value) => record.NotDesignatedBeneficiary = value, "6rem")
    ];

    /// <summary>
    /// Eight 5498-QA boxes in order. Boxes 6 and 7 are Text codes with the integer argument 2, and
    /// box 4 shares EndOfYearFairMarketValue with the other contribution forms.
    /// </summary>
    private static IEnumerable<FormGridColumn> QaContributions() =>
    [
        FormGridColumn.Money(
            "1 — Contributions", record => record.AbleContributions,
            (record, value) => record.AbleContributions = value, "8rem"),
        FormGridColumn.Money(
            "2 — ABLE rollover", record => record.AbleToAbleRollover,
            (record, value) => record.AbleToAbleRollover = value, "8rem"),
        FormGridColumn.Money(
            "3 — Cumulative", record => record.CumulativeAbleContributions,
            (record, value) => record.CumulativeAbleContributions = value, "8rem"),
        FormGridColumn.Money(
            "4 — Year-end FMV", record => record.EndOfYearFairMarketValue,
            (record, value) => record.EndOfYearFairMarketValue = value, "8rem"),
        FormGridColumn.Check(
            "5 — Opened", record => record.AccountOpenedThisYear,
            (record, value) => record.AccountOpenedThisYear = value, "6rem"),
        FormGridColumn.Text(
            "6 — Eligibility", record => record.AbleEligibilityCode,
            (record, value) => record.AbleEligibilityCode = value, 2, "5rem"),
        FormGridColumn.Text(
            "7 — Disability", record => record.AbleDisabilityCode,
            (record, value) => record.AbleDisabilityCode = value, 2, "5rem"),
        FormGridColumn.Money(
            "8 — Trump rollover", record => record.TrumpToAbleRollover,
            (record, value) => record.TrumpToAbleRollover = value, "8rem")
    ];

    /// <summary>
    /// Six money columns for boxes 1 to 6. The year-end value is the shared
    /// EndOfYearFairMarketValue property; the other five properties are used by no other builder
    /// here.
    /// </summary>
    private static IEnumerable<FormGridColumn> TrumpAccount() =>
    [
        FormGridColumn.Money(
            "1 — Contributions", record => record.TrumpPilotAndGeneralContributions,
            (record, value) => record.TrumpPilotAndGeneralContributions = value, "8rem"),
        FormGridColumn.Money(
            "2 — Rollover", record => record.TrumpQualifiedRollover,
            (record, value) => record.TrumpQualifiedRollover = value, "7rem"),
        FormGridColumn.Money(
            "3 — Employer", record => record.Section128EmployerContributions,
            (record, value) => record.Section128EmployerContributions = value, "8rem"),
        FormGridColumn.Money(
            "4 — Other", record => record.TrumpOtherContributions,
            (record, value) => record.TrumpOtherContributions = value, "7rem"),
        FormGridColumn.Money(
            "5 — Basis", record => record.BasisInContract,
            (record, value) => record.BasisInContract = value, "7rem"),
        FormGridColumn.Money(
            "6 — Year-end FMV", record => record.EndOfYearFairMarketValue,
            (record, value) => record.EndOfYearFairMarketValue = value, "8rem")
    ];

    /// <summary>
    /// Form 3921 binds the same OptionGrantedDate, OptionExercisedDate, ExercisePricePerShare,
    /// FairMarketValueOnExercise and SharesTransferred properties as Espp, but in a different
    /// order: the exercise price is box 3 here and box 5 there.
    /// </summary>
    private static IEnumerable<FormGridColumn> Iso() =>
    [
        FormGridColumn.Date(
            "1 — Granted", record => record.OptionGrantedDate,
            (record, value) => record.OptionGrantedDate = value, "9rem"),
        FormGridColumn.Date(
            "2 — Exercised", record => record.OptionExercisedDate,
            (record, value) => record.OptionExercisedDate = value, "9rem"),
        FormGridColumn.Money(
            "3 — Exercise price", record => record.ExercisePricePerShare,
            (record, value) => record.ExercisePricePerShare = value, "8rem"),
        FormGridColumn.Money(
            "4 — FMV at exercise", record => record.FairMarketValueOnExercise,
            (record, value) => record.FairMarketValueOnExercise = value, "8rem"),
        FormGridColumn.Money(
            "5 — Shares", record => record.SharesTransferred,
            (record, value) => record.SharesTransferred = value, "7rem")
    ];

    /// <summary>
    /// Form 3922 has eight columns. FMV at grant (box 3), the title transfer date (box 7) and the
    /// price at grant (box 8) use properties Iso does not, and box 6 shares uses Money, as in Iso.
    /// </summary>
    private static IEnumerable<FormGridColumn> Espp() =>
    [
        FormGridColumn.Date(
            "1 — Granted", record => record.OptionGrantedDate,
            (record, value) => record.OptionGrantedDate = value, "9rem"),
        FormGridColumn.Date(
            "2 — Exercised", record => record.OptionExercisedDate,
            (record, value) => record.OptionExercisedDate = value, "9rem"),
        FormGridColumn.Money(
            "3 — FMV at grant", record => record.FairMarketValueOnGrant,
            (record, value) => record.FairMarketValueOnGrant = value, "8rem"),
        FormGridColumn.Money(
            "4 — FMV at exercise", record => record.FairMarketValueOnExercise,
            (record, value) => record.FairMarketValueOnExercise = value, "8rem"),
        FormGridColumn.Money(
            "5 — Exercise price", record => record.ExercisePricePerShare,
            (record, value) => record.ExercisePricePerShare = value, "8rem"),
        FormGridColumn.Money(
            "6 — Shares", record => record.SharesTransferred,
            (record, value) => record.SharesTransferred = value, "7rem"),
        FormGridColumn.Date(
            "7 — Title transferred", record => record.LegalTitleTransferDate,
            (record, value) => record.LegalTitleTransferDate = value, "9rem"),
        FormGridColumn.Money(
            "8 — Price at grant", record => record.ExercisePriceAtGrantDate,
            (record, value) => record.ExercisePriceAtGrantDate = value, "8rem")
    ];

    /// <summary>
    /// Twelve 1099-DA columns: box 1 split into seven parts, 1a to 1g, two box 6 checks for short
    /// and long term, one box 9 check and two box 11a checks. Box 1c units use the Money factory
    /// with a 9rem width, although the value is a quantity of units.
    /// </summary>
    private static IEnumerable<FormGridColumn> DigitalAsset() =>
    [
        FormGridColumn.Text(
            "1a — Asset code", record => record.DigitalAssetKindCode,
            (record, value) => record.DigitalAssetKindCode = value, 2, "5rem"),
        FormGridColumn.Text(
            "1b — Asset name", record => record.DigitalAssetName,
            (record, value) => record.DigitalAssetName = value, 50, "10rem"),
        FormGridColumn.Money(
            "1c — Units", record => record.DigitalAssetUnitQuantity,
            (record, value) => record.DigitalAssetUnitQuantity = value, "9rem"),
        FormGridColumn.Date(
            "1d — Acquired", record => record.AcquiredDate,
            (record, value) => record.AcquiredDate = value, "9rem"),
        FormGridColumn.Date(
            "1e — Disposed", record => record.SoldOrDisposedDate,
            (record, value) => record.SoldOrDisposedDate = value, "9rem"),
        FormGridColumn.Signed(
            "1f — Proceeds", record => record.Proceeds,
            (record, value) => record.Proceeds = value, "8rem"),
        FormGridColumn.Money(
            "1g — Basis", record => record.CostOrOtherBasis,
            (record, value) => record.CostOrOtherBasis = value, "8rem"),
        FormGridColumn.Check(
            "6 — Short-term", record => record.ShortTermGainLoss,
            (record, value) => record.ShortTermGainLoss = value, "6rem"),
        FormGridColumn.Check(
            "6 — Long-term", record => record.LongTermGainLoss,
            (record, value) => record.LongTermGainLoss = value, "6rem"),
        FormGridColumn.Check(
            "9 — Noncovered", record => record.NoncoveredDigitalAsset,
            (record, value) => record.NoncoveredDigitalAsset = value, "6rem"),
        FormGridColumn.Check(
            "11a — Stablecoin", record => record.QualifyingStablecoinProceeds,
            (record, value) => record.QualifyingStablecoinProceeds = value, "6rem"),
        FormGridColumn.Check(
            "11a — NFT", record => record.SpecifiedNftProceeds,
            (record, value) => record.SpecifiedNftProceeds = value, "5rem")
    ];

    /// <summary>
    /// Two amounts followed by five checks; boxes 3 and 5 are each split into two independent
    /// checks bound to separate properties.
    /// </summary>
    private static IEnumerable<FormGridColumn> Ltc() =>
    [
        FormGridColumn.Money(
            "1 — Gross benefits", record => record.GrossLongTermCareBenefits,
            (record, value) => record.GrossLongTermCareBenefits = value, "8rem"),
        FormGridColumn.Money(
            "2 — Accelerated death", record => record.AcceleratedDeathBenefits,
            (record, value) => record.AcceleratedDeathBenefits = value, "8rem"),
        FormGridColumn.Check(
            "3 — Per diem", record => record.PerDiemBenefits,
            (record, value) => record.PerDiemBenefits = value, "6rem"),
        FormGridColumn.Check(
            "3 — Reimbursed", record => record.ReimbursedBenefits,
            (record, value) => record.ReimbursedBenefits = value, "6rem"),
        FormGridColumn.Check(
            "4 — Qualified", record => record.QualifiedLtcContract,
            (record, value) => record.QualifiedLtcContract = value, "6rem"),
        FormGridColumn.Check(
            "5 — Chronically ill", record => record.InsuredChronicallyIll,
            (record, value) => record.InsuredChronicallyIll = value, "7rem"),
        FormGridColumn.Check(
            "5 — Terminally ill", record => record.InsuredTerminallyIll,
            (record, value) => record.InsuredTerminallyIll = value, "7rem")
    ];

    /// <summary>
    /// Box 2a is not listed, so the vehicle details start at 2b, and box 5 is skipped. The VIN is
    /// Text with the integer argument 25 and binds DonatedVehicleIdNumber, a different property
    /// from VehicleLoan's VehicleIdentificationNumber.
    /// </summary>
    private static IEnumerable<FormGridColumn> DonatedVehicle() =>
    [
        FormGridColumn.Date(
            "1 — Contributed", record => record.ContributionDate,
            (record, value) => record.ContributionDate = value, "9rem"),
        FormGridColumn.Year(
            "2b — Year", record => record.VehicleModelYear,
            (record, value) => record.VehicleModelYear = value, "5rem"),
        FormGridColumn.Text(
            "2c — Make", record => record.VehicleMake,
            (record, value) => record.VehicleMake = value, 50, "8rem"),
        FormGridColumn.Text(
            "2d — Model", record => record.VehicleModel,
            (record, value) => record.VehicleModel = value, 50, "8rem"),
        FormGridColumn.Text(
            "3 — VIN", record => record.DonatedVehicleIdNumber,
            (record, value) => record.DonatedVehicleIdNumber = value, 25, "12rem"),
        FormGridColumn.Check(
            "4a — Arm's length sale", record => record.SoldToUnrelatedParty,
            (record, value) => record.SoldToUnrelatedParty = value, "8rem"),
        FormGridColumn.Date(
            "4b — Sold", record => record.VehicleSaleDate,
            (record, value) => record.VehicleSaleDate = value, "9rem"),
        FormGridColumn.Money(
            "4c — Proceeds", record => record.VehicleSaleProceeds,
            (record, value) => record.VehicleSaleProceeds = value, "8rem"),
        FormGridColumn.Check(
            "6a — Goods given", record => record.GoodsOrServicesProvided,
            (record, value) => record.GoodsOrServicesProvided = value, "7rem"),
        FormGridColumn.Money(
            "6b — Their value", record => record.GoodsOrServicesValue,
            (record, value) => record.GoodsOrServicesValue = value, "7rem")
    ];

    /// <summary>
    /// Four money amounts for boxes 1 to 4, then a Date, two Text names with the integer arguments
    /// 80 and 40, and a box 9 code; box 8 is not listed.
    /// </summary>
    private static IEnumerable<FormGridColumn> Fine() =>
    [
        FormGridColumn.Money(
            "1 — Total", record => record.TotalFineAmount,
            (record, value) => record.TotalFineAmount = value, "8rem"),
        FormGridColumn.Money(
            "2 — Violation", record => record.ViolationAmount,
            (record, value) => record.ViolationAmount = value, "8rem"),
        FormGridColumn.Money(
            "3 — Restitution", record => record.RestitutionAmount,
            (record, value) => record.RestitutionAmount = value, "8rem"),
        FormGridColumn.Money(
            "4 — Compliance", record => record.ComplianceAmount,
            (record, value) => record.ComplianceAmount = value, "8rem"),
        FormGridColumn.Date(
            "5 — Order date", record => record.OrderOrAgreementDate,
            (record, value) => record.OrderOrAgreementDate = value, "9rem"),
        FormGridColumn.Text(
            "6 — Court", record => record.CourtOrEntityName,
            (record, value) => record.CourtOrEntityName = value, 80, "12rem"),
        FormGridColumn.Text(
            "7 — Case no.", record => record.CaseNumber,
            (record, value) => record.CaseNumber = value, 40, "9rem"),
        FormGridColumn.Text(
            "9 — Code", record => record.FineCode,
            (record, value) => record.FineCode = value, 2, "4rem")
    ];

    /// <summary>
    /// An Issuer check without a box number comes first. Box 2a is skipped, so the identifier
    /// column is 2b, a Text with the integer argument 39, and box 3 is a Text code with the integer
    /// argument 3.
    /// </summary>
    private static IEnumerable<FormGridColumn> BondCredit() =>
    [
        FormGridColumn.Check(
            "Issuer", record => record.IsBondIssuer,
            (record, value) => record.IsBondIssuer = value, "5rem"),
        FormGridColumn.Money(
            "1 — Total credits", record => record.TotalBondCredits,
            (record, value) => record.TotalBondCredits = value, "8rem"),
        FormGridColumn.Text(
            "2b — Identifier", record => record.BondIdentifier,
            (record, value) => record.BondIdentifier = value, 39, "11rem"),
        FormGridColumn.Text(
            "3 — Bond type", record => record.BondTypeCode,
            (record, value) => record.BondTypeCode = value, 3, "5rem")
    ];

    /// <summary>
    /// An unnumbered plan number column comes first, then box 1 split into an amount (1a) and a
    /// date (1b), a box 2 check, and money columns for boxes 3 and 4. All six properties are bound
    /// by no other builder here.
    /// </summary>
    private static IEnumerable<FormGridColumn> Qlac() =>
    [
        FormGridColumn.Text(
            "Plan no.", record => record.QlacPlanNumber,
            (record, value) => record.QlacPlanNumber = value, 20, "8rem"),
        FormGridColumn.Money(
            "1a — Annuity amount", record => record.AnnuityStartAmount,
            (record, value) => record.AnnuityStartAmount = value, "8rem"),
        FormGridColumn.Date(
            "1b — Start date", record => record.AnnuityStartDate,
            (record, value) => record.AnnuityStartDate = value, "9rem"),
        FormGridColumn.Check(
            "2 — Accelerated", record => record.AcceleratedStartDate,
            (record, value) => record.AcceleratedStartDate = value, "7rem"),
        FormGridColumn.Money(
            "3 — Total premiums", record => record.TotalQlacPremiums,
            (record, value) => record.TotalQlacPremiums = value, "8rem"),
        FormGridColumn.Money(
            "4 — FMV", record => record.QlacFairMarketValue,
            (record, value) => record.QlacFairMarketValue = value, "8rem")
    ];
}
