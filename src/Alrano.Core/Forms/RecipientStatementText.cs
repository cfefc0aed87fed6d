/*
 * Holds the fixed wording printed on recipient statements: the recipient notice, the payer-copy
 * note, a label for each copy, and per-form lists of headed instruction paragraphs.
 * InstructionsFor is the only method that picks a list. It maps a form type to one of the static
 * paragraph arrays below, and for the NEC and MISC forms it also uses the tax year to choose
 * between two wordings. Three paragraphs that recur across forms are kept in shared fields and
 * placed by reference into many arrays. Each call hands back the same static array instance, so
 * every caller shares one list per form. A form type with no array throws rather than returning an
 * empty list.
 */
using Alrano.Core.Domain;

namespace Alrano.Core.Forms;

/// <summary>
/// The standard text printed on recipient statements: the recipient notice and
/// the box instructions for each form.
/// </summary>
public static class RecipientStatementText
{
    /// <summary>The notice printed alongside the recipient copy.</summary>
    public const string RecipientNotice =
        "This is important tax information and is being furnished to the IRS. " +
        "If you are required to file a return, a negligence penalty or other " +
        "sanction may be imposed on you if this income is taxable and the IRS " +
        "determines that it has not been reported.";

    /// <summary>The note printed alongside the payer copy.</summary>
    public const string PayerCopyNote =
        "Retain this copy for your records. Keep it for at least four years from " +
        "the due date of the return.";

    /// <summary>Which copy a forms packet carries for whom.</summary>
    public static string CopyLabel(FormCopy copy) => copy switch
    {
        FormCopy.Recipient => "Copy B — For Recipient",
        FormCopy.Payer => "Copy C — For Payer",
        _ => string.Empty,
    };

    /// <summary>
    /// Instructions for the recipient. Tax years with the tip and overtime
    /// revision get the revised wording for the NEC and MISC forms.
    /// </summary>
    public static IReadOnlyList<StatementParagraph> InstructionsFor(FormType formType, int taxYear)
    {
        // The year test is evaluated once, before the switch, even though only the NEC and MISC
        // arms read it; every other form returns the same array whatever the year. The true/false
        // result comes entirely from FormBoxLayout, so statements stay in step with whatever box
        // layout that class chooses for the same year.
        var tipAndOvertimeRevision = FormBoxLayout.UsesTipAndOvertimeRevision(taxYear);
        // For the NEC and MISC forms, a true flag selects the revised arrays and false selects the
        // older "2025" arrays. For example, a 1099-NEC for a year where the flag is true gets
        // NecInstructions, which describes boxes 1a–1d for compensation, tips, tip codes and
        // overtime; with false it gets Nec2025Instructions, which has a single Box 1 paragraph.
        // The discard arm throws NotSupportedException naming the form type. That covers any enum
        // value not listed here, including a newly added form type, so adding a form means adding
        // both its array and an arm here.
        return formType switch
        {
            FormType.Form1099NEC => tipAndOvertimeRevision ? NecInstructions : Nec2025Instructions,
            FormType.Form1099MISC => tipAndOvertimeRevision ? MiscInstructions : Misc2025Instructions,
            FormType.Form1099INT => IntInstructions,
            FormType.Form1099DIV => DivInstructions,
            FormType.Form1099R => RInstructions,
            FormType.Form1099S => SInstructions,
            FormType.Form1099B => BInstructions,
            FormType.Form1099A => AInstructions,
            FormType.Form1099C => CInstructions,
            FormType.Form1099G => GInstructions,
            FormType.Form1099OID => OidInstructions,
            FormType.Form1099K => KInstructions,
            FormType.Form1098 => MortgageInstructions,
            FormType.Form1098T => TuitionInstructions,
            FormType.Form1098E => StudentLoanInstructions,
            FormType.Form1099SA => SaInstructions,
            FormType.Form5498SA => SaContributionInstructions,
            FormType.Form1099Q => QInstructions,
            FormType.Form5498 => IraInstructions,
            FormType.Form1099PATR => PatrInstructions,
            FormType.FormW2G => W2GInstructions,
            FormType.Form1098VLI => VehicleLoanInstructions,
            FormType.Form5498ESA => CoverdellInstructions,
            FormType.Form1099CAP => CapInstructions,
            FormType.Form1099LPS => LpsInstructions,
            FormType.Form1099SB => SbInstructions,
            FormType.Form1099LS => LsInstructions,
            FormType.Form1099QA => QaInstructions,
            FormType.Form5498QA => QaContributionInstructions,
            FormType.Form5498TA => TrumpAccountInstructions,
            FormType.Form3921 => IsoInstructions,
            FormType.Form3922 => EsppInstructions,
            FormType.Form1099DA => DigitalAssetInstructions,
            FormType.Form1099LTC => LtcInstructions,
            FormType.Form1098C => DonatedVehicleInstructions,
            FormType.Form1098F => FineInstructions,
            FormType.Form1097BTC => BondCreditInstructions,
            FormType.Form1098Q => QlacInstructions,
            _ => throw new NotSupportedException(
                $"No recipient instructions exist for {formType}."),
        };
    }

    // Wording for tax years before the tip and overtime revision.

    private static readonly StatementParagraph[] Nec2025Instructions =
    [
        new(string.Empty,
            "You received this form instead of Form W-2 because the payer did not " +
            "consider you an employee and did not withhold income tax or social " +
            "security and Medicare taxes."),
        new(string.Empty,
            "If you believe you are an employee and cannot get the payer to correct " +
            "this form, report the amount shown in box 1 on the line for “Wages, " +
            "salaries, tips, etc.” of Form 1040, 1040-SR, or 1040-NR. You must also " +
            "complete Form 8919 and attach it to your return. For more information, " +
            "see Pub. 1779, Independent Contractor or Employee."),
        new(string.Empty,
            "If you are not an employee but the amount in box 1 is not self-employment " +
            "(SE) income (for example, it is income from a sporadic activity or a " +
            "hobby), report the amount shown in box 1 on the “Other income” line (on " +
            "Schedule 1 (Form 1040))."),
        new("Recipient’s taxpayer identification number (TIN)",
            "For your protection, this form may show only the last four digits of " +
            "your TIN (social security number (SSN), individual taxpayer " +
            "identification number (ITIN), adoption taxpayer identification number " +
            "(ATIN), or employer identification number (EIN)). However, the issuer " +
            "has reported your complete TIN to the IRS."),
        new("Account number",
            "May show an account or other unique number the payer assigned to " +
            "distinguish your account."),
        new("Box 1",
            "Shows nonemployee compensation. If the amount in this box is SE income, " +
            "report it on Schedule C or F (Form 1040) if a sole proprietor, or on " +
            "Form 1065 and Schedule K-1 (Form 1065) if a partnership, and the " +
            "recipient/partner completes Schedule SE (Form 1040)."),
        new("Note",
            "If you are receiving payments on which no income, social security, and " +
            "Medicare taxes are withheld, you should make estimated tax payments. See " +
            "Form 1040-ES (or Form 1040-ES (NR)). Individuals must report these " +
            "amounts as explained in these box 1 instructions. Corporations, " +
            "fiduciaries, and partnerships must report these amounts on the " +
            "appropriate line of their tax returns."),
        new("Box 2",
            "If checked, consumer products totaling $5,000 or more were sold to you " +
            "for resale, on a buy-sell, a deposit-commission, or other basis. " +
            "Generally, report any income from your sale of these products on " +
            "Schedule C (Form 1040)."),
        new("Box 3",
            "Shows your total compensation of excess golden parachute payments " +
            "subject to a 20% excise tax. See your tax return instructions for where " +
            "to report."),
        new("Box 4",
            "Shows backup withholding. A payer must backup withhold on certain " +
            "payments if you did not give your TIN to the payer. See Form W-9, " +
            "Request for Taxpayer Identification Number and Certification, for " +
            "information on backup withholding. Include this amount on your income " +
            "tax return as tax withheld."),
        new("Boxes 5–7",
            "State income tax withheld reporting boxes."),
        new("Future developments",
            "For the latest information about developments related to Form 1099-NEC " +
            "and its instructions, such as legislation enacted after they were " +
            "published, go to www.irs.gov/Form1099NEC."),
        new("Free File Program",
            "Go to www.irs.gov/FreeFile to see if you qualify for no-cost online " +
            "federal tax preparation, e-filing, and direct deposit or payment options."),
    ];

    /// <summary>
    /// This is the pre-revision 1099-MISC wording, chosen when the year test is false. Box 13 here
    /// is the FATCA checkbox and Box 14 is reserved, and the list ends with the Free File paragraph
    /// that the revised list leaves out. Its TIN and account paragraphs are written inline rather
    /// than taken from the shared fields, and the TIN text says the payer, not the issuer, reported
    /// the full number. Editing TruncatedTin or AccountNumber therefore does not change this list.
    /// </summary>
    private static readonly StatementParagraph[] Misc2025Instructions =
    [
        new("Recipient’s taxpayer identification number (TIN)",
            "For your protection, this form may show only the last four digits of " +
            "your social security number (SSN), individual taxpayer identification " +
            "number (ITIN), adoption taxpayer identification number (ATIN), or " +
            "employer identification number (EIN). However, the payer has reported " +
            "your complete TIN to the IRS."),
        new("Account number",
            "May show an account or other unique number the payer assigned to " +
            "distinguish your account."),
        new(string.Empty,
            "Amounts shown may be subject to self-employment (SE) tax. Individuals " +
            "should see the Instructions for Schedule SE (Form 1040). Corporations, " +
            "fiduciaries, or partnerships must report the amounts on the appropriate " +
            "line of their tax returns."),
        new("Form 1099-MISC incorrect?",
            "If this form is incorrect or has been issued in error, contact the " +
            "payer. If you cannot get this form corrected, attach an explanation to " +
            "your tax return and report your information correctly."),
        new("Box 1",
            "Report rents from real estate on Schedule E (Form 1040). However, " +
            "report rents on Schedule C (Form 1040) if you provided significant " +
            "services to the tenant, sold real estate as a business, or rented " +
            "personal property as a business. See Pub. 527."),
        new("Box 2",
            "Report royalties from oil, gas, or mineral properties; copyrights; and " +
            "patents on Schedule E (Form 1040). However, report payments for a " +
            "working interest as explained in the Schedule E (Form 1040) " +
            "instructions. For royalties on timber, coal, and iron ore, see Pub. 544."),
        new("Box 3",
            "Generally, report this amount on the “Other income” line of Schedule " +
            "1 (Form 1040) and identify the payment. The amount shown may be " +
            "payments received as the beneficiary of a deceased employee, prizes, " +
            "awards, taxable damages, Indian gaming profits, or other taxable " +
            "income. See Pub. 525. If it is trade or business income, report this " +
            "amount on Schedule C or F (Form 1040)."),
        new("Box 4",
            "Shows backup withholding or withholding on Indian gaming profits. " +
            "Generally, a payer must backup withhold if you did not furnish your " +
            "TIN. See Form W-9 and Pub. 505 for more information. Report this " +
            "amount on your income tax return as tax withheld."),
        new("Box 5",
            "Shows the amount paid to you as a fishing boat crew member by the " +
            "operator, who considers you to be self-employed. Self-employed " +
            "individuals must report this amount on Schedule C (Form 1040). See " +
            "Pub. 334."),
        new("Box 6",
            "For individuals, report on Schedule C (Form 1040)."),
        new("Box 7",
            "If checked, consumer products totaling $5,000 or more were sold to " +
            "you for resale, on a buy-sell, a deposit-commission, or other basis. " +
            "Generally, report any income from your sale of these products on " +
            "Schedule C (Form 1040)."),
        new("Box 8",
            "Shows substitute payments in lieu of dividends or tax-exempt interest " +
            "received by your broker on your behalf as a result of a loan of your " +
            "securities. Report on the “Other income” line of Schedule 1 (Form " +
            "1040)."),
        new("Box 9",
            "Report this amount on Schedule F (Form 1040)."),
        new("Box 10",
            "Shows gross proceeds paid to an attorney in connection with legal " +
            "services. Report only the taxable part as income on your return."),
        new("Box 11",
            "Shows the amount of cash you received for the sale of fish if you are " +
            "in the trade or business of catching fish."),
        new("Box 12",
            "May show current year deferrals as a nonemployee under a nonqualified " +
            "deferred compensation (NQDC) plan that is subject to the requirements " +
            "of section 409A plus any earnings on current and prior year deferrals."),
        new("Box 13",
            "If the FATCA filing requirement box is checked, the payer is " +
            "reporting on this Form 1099 to satisfy its account reporting " +
            "requirement under chapter 4 of the Internal Revenue Code. You may also " +
            "have a filing requirement. See the Instructions for Form 8938."),
        new("Box 14",
            "Reserved for future use."),
        new("Box 15",
            "Shows income as a nonemployee under an NQDC plan that does not meet " +
            "the requirements of section 409A. Any amount included in box 12 that " +
            "is currently taxable is also included in this box. Report this amount " +
            "as income on your tax return. This income is also subject to a " +
            "substantial additional tax to be reported on Form 1040, 1040-SR, or " +
            "1040-NR. See the instructions for your tax return."),
        new("Boxes 16–18",
            "Show state or local income tax withheld from the payments."),
        new("Future developments",
            "For the latest information about developments related to Form 1099-MISC " +
            "and its instructions, such as legislation enacted after they were " +
            "published, go to www.irs.gov/Form1099MISC."),
        new("Free File Program",
            "Go to www.irs.gov/FreeFile to see if you qualify for no-cost online " +
            "federal tax preparation, e-filing, and direct deposit or payment options."),
    ];

    // Interest income.
    private static readonly StatementParagraph[] IntInstructions =
    [
        new(string.Empty,
            "The information provided may be different for covered and noncovered " +
            "securities. For a description of covered securities, see the " +
            "Instructions for Form 8949. For a taxable covered security acquired at " +
            "a premium, unless you notified the payer in writing in accordance with " +
            "Regulations section 1.6045-1(n)(5) that you did not want to amortize " +
            "the premium under section 171, or for a tax-exempt covered security " +
            "acquired at a premium, your payer must generally report either (1) a " +
            "net amount of interest that reflects the offset of the amount of " +
            "interest paid to you by the amount of premium amortization allocable " +
            "to the payment(s), or (2) a gross amount for both the interest paid to " +
            "you and the premium amortization allocable to the payment(s)."),
        new("Recipient’s taxpayer identification number (TIN)",
            "For your protection, this form may show only the last four digits of " +
            "your TIN (social security number (SSN), individual taxpayer " +
            "identification number (ITIN), adoption taxpayer identification number " +
            "(ATIN), or employer identification number (EIN)). However, the issuer " +
            "has reported your complete TIN to the IRS."),
        new("FATCA filing requirement",
            "If the FATCA filing requirement box is checked, the payer is reporting " +
            "on this Form 1099 to satisfy its chapter 4 account reporting " +
            "requirement. You may also have a filing requirement. See the " +
            "Instructions for Form 8938."),
        new("Account number",
            "May show an account or other unique number the payer assigned to " +
            "distinguish your account."),
        new("Payer’s Routing Transit Number (RTN)",
            "A payer may include the RTN to identify the bank or financial " +
            "institution where your account is held."),
        new("Box 1",
            "Shows taxable interest paid to you during the calendar year by the " +
            "payer. This does not include interest shown in box 3. May also show " +
            "the total amount of the credits from clean renewable energy bonds, new " +
            "clean renewable energy bonds, qualified energy conservation bonds, " +
            "qualified zone academy bonds, qualified school construction bonds, and " +
            "build America bonds that must be included in your interest income. " +
            "For more information, see Form 8912."),
        new("Box 2",
            "Shows interest or principal forfeited because of early withdrawal of " +
            "time savings. You may deduct this amount to figure your adjusted gross " +
            "income on your income tax return. See the Instructions for Form 1040 " +
            "to see where to take the deduction."),
        new("Box 3",
            "Shows interest on U.S. Savings Bonds, Treasury bills, Treasury bonds, " +
            "and Treasury notes. This may or may not all be taxable. See Pub. 550. " +
            "This interest is exempt from state and local income taxes. This " +
            "interest is not included in box 1."),
        new("Box 4",
            "Shows backup withholding. Generally, a payer must backup withhold if " +
            "you did not furnish your TIN or you did not furnish the correct TIN to " +
            "the payer. See Form W-9. Include this amount on your income tax return " +
            "as tax withheld."),
        new("Box 5",
            "Any amount shown is your share of investment expenses of a " +
            "single-class REMIC. This amount is included in box 1. Note: This " +
            "amount is not deductible."),
        new("Box 6",
            "Shows foreign tax paid. You may be able to claim this tax as a " +
            "deduction or a credit on your Form 1040 or 1040-SR. See your tax " +
            "return instructions."),
        new("Box 7",
            "Shows the country or U.S. territory to which the foreign tax was paid."),
        new("Box 8",
            "Shows tax-exempt interest paid to you during the calendar year by the " +
            "payer. See how to report this amount in the Instructions for Form " +
            "1040. This amount may be subject to backup withholding. See Box 4 above."),
        new("Box 9",
            "Shows tax-exempt interest subject to the alternative minimum tax. This " +
            "amount is included in box 8. See the Instructions for Form 6251."),
        new("Box 10",
            "For a taxable or tax-exempt covered security, if you made an election " +
            "under section 1278(b) to include market discount in income as it " +
            "accrues and you notified your payer of the election in writing in " +
            "accordance with Regulations section 1.6045-1(n)(5), shows the market " +
            "discount that accrued on the debt instrument during the year while " +
            "held by you, unless it was reported on Form 1099-OID. Report the " +
            "accrued market discount on your income tax return as directed in the " +
            "Instructions for Form 1040."),
        new("Box 11",
            "For a taxable covered security (other than a U.S. Treasury " +
            "obligation), shows the amount of premium amortization allocable to the " +
            "interest payment(s), unless you notified the payer in writing that you " +
            "did not want to amortize bond premium under section 171. If an amount " +
            "is reported in this box, see the Instructions for Schedule B (Form " +
            "1040) to determine the net amount of interest includible in income."),
        new("Box 12",
            "For a U.S. Treasury obligation that is a covered security, shows the " +
            "amount of premium amortization allocable to the interest payment(s), " +
            "unless you notified the payer in writing that you did not want to " +
            "amortize bond premium under section 171."),
        new("Box 13",
            "For a tax-exempt covered security, shows the amount of premium " +
            "amortization allocable to the interest payment(s). If an amount is " +
            "reported in this box, see Pub. 550 to determine the net amount of " +
            "tax-exempt interest reportable."),
        new("Box 14",
            "Shows CUSIP number(s) for tax-exempt bond(s) on which tax-exempt " +
            "interest was paid, or tax credit bond(s) on which taxable interest was " +
            "paid or tax credit was allowed, to you during the calendar year."),
        new("Boxes 15–17",
            "State tax withheld reporting boxes."),
        new("Future developments",
            "For the latest information about developments related to Form 1099-INT " +
            "and its instructions, such as legislation enacted after they were " +
            "published, go to www.irs.gov/Form1099INT."),
    ];

    // Wording for tax years with the tip and overtime boxes.
    private static readonly StatementParagraph[] NecInstructions =
    [
        new(string.Empty,
            "You received this form instead of Form W-2 because the payer did not " +
            "consider you an employee and did not withhold income tax or social " +
            "security and Medicare taxes."),
        new(string.Empty,
            "If you believe you are an employee and cannot get the payer to correct " +
            "this form, report the amount shown in box 1 on the line for “Wages, " +
            "salaries, tips, etc.” of Form 1040, 1040-SR, or 1040-NR. You must also " +
            "complete Form 8919 and attach it to your return. For more information, " +
            "see Pub. 1779, Independent Contractor or Employee."),
        new(string.Empty,
            "If you are not an employee but the amount in box 1 is not self-employment " +
            "(SE) income (for example, it is income from a sporadic activity or a " +
            "hobby), report the amount shown in box 1 on the “Other income” line (on " +
            "Schedule 1 (Form 1040))."),
        new("Recipient’s taxpayer identification number (TIN)",
            "For your protection, this form may show only the last four digits of " +
            "your TIN (social security number (SSN), individual taxpayer " +
            "identification number (ITIN), adoption taxpayer identification number " +
            "(ATIN), or employer identification number (EIN)). However, the issuer " +
            "has reported your complete TIN to the IRS."),
        new("Account number",
            "May show an account or other unique number the payer assigned to " +
            "distinguish your account."),
        new("Box 1a",
            "Shows your total nonemployee compensation. If the amount in this box " +
            "is SE income, report it on Schedule C or F (Form 1040) if a sole " +
            "proprietor or on Form 1065 and Schedule K-1 (Form 1065) if a " +
            "partnership, and the recipient/partner completes Schedule SE (Form 1040)."),
        new("Box 1b",
            "Shows the total amount of cash tips. “Cash tips” include tips received " +
            "in cash or charged. This amount has been included in the amount " +
            "reported in box 1a. Use the amount in box 1b when determining the " +
            "qualified tip deduction in Part II of Schedule 1-A (Form 1040)."),
        new("Box 1c",
            "Shows up to two Treasury Tipped Occupation Code(s) (TTOC) for your " +
            "tipped occupation(s). Use this code(s) in determining the deduction " +
            "for qualified tips in Part II of Schedule 1-A (Form 1040). If the " +
            "occupation code 000 is used, and no other code is included in box 1c, " +
            "your cash tips are not qualified tips; do not use the amount reported " +
            "in box 1b for the deduction for qualified tips."),
        new("Box 1d",
            "Shows the total amount of qualified overtime compensation. This amount " +
            "has been included in the amount reported in box 1a. Use the amount in " +
            "box 1d when determining the qualified overtime compensation deduction " +
            "in Part III of Schedule 1-A (Form 1040)."),
        new("Note",
            "If you are receiving payments on which no income, social security, and " +
            "Medicare taxes are withheld, you should make estimated tax payments. See " +
            "Form 1040-ES (or Form 1040-ES (NR)). Individuals must report these " +
            "amounts as explained in these box 1 instructions. Corporations, " +
            "fiduciaries, and partnerships must report these amounts on the " +
            "appropriate lines of their tax returns."),
        new("Box 2",
            "If checked, consumer products totaling $5,000 or more were sold to you " +
            "for resale on a buy-sell, a deposit-commission, or another basis. " +
            "Generally, report any income from your sale of these products on " +
            "Schedule C (Form 1040)."),
        new("Box 3",
            "Shows your total compensation of excess golden parachute payments " +
            "subject to a 20% excise tax. See your tax return instructions for where " +
            "to report."),
        new("Box 4",
            "Shows backup withholding. A payer must backup withhold on certain " +
            "payments if you did not give your TIN to the payer. See Form W-9, " +
            "Request for Taxpayer Identification Number and Certification, for " +
            "information on backup withholding. Include this amount on your income " +
            "tax return as tax withheld."),
        new("Boxes 5–7",
            "State income tax withheld reporting boxes."),
        new("Future developments",
            "For the latest information about developments related to Form 1099-NEC " +
            "and its instructions, such as legislation enacted after they were " +
            "published, go to www.irs.gov/Form1099NEC."),
    ];

    /// <summary>
    /// This is the revised 1099-MISC wording, chosen when the year test is true. FATCA moves to its
    /// own headed paragraph near the top. Boxes 13a, 13b and 14 now carry cash tips,
    /// tipped-occupation codes and qualified overtime, each described as already included in box 3.
    /// Like the older MISC list, it spells out its own TIN and account paragraphs instead of using
    /// the shared fields, so edits to those fields do not reach it.
    /// </summary>
    private static readonly StatementParagraph[] MiscInstructions =
    [
        new("Recipient’s taxpayer identification number (TIN)",
            "For your protection, this form may show only the last four digits of " +
            "your social security number (SSN), individual taxpayer identification " +
            "number (ITIN), adoption taxpayer identification number (ATIN), or " +
            "employer identification number (EIN). However, the payer has reported " +
            "your complete TIN to the IRS."),
        new("Account number",
            "May show an account or other unique number the payer assigned to " +
            "distinguish your account."),
        new("FATCA filing requirement",
            "If the FATCA filing requirement box is checked, the payer is " +
            "reporting on this Form 1099 to satisfy its account reporting " +
            "requirement under chapter 4 of the Internal Revenue Code. You may also " +
            "have a filing requirement. See the Instructions for Form 8938."),
        new(string.Empty,
            "Amounts shown may be subject to self-employment (SE) tax. Individuals " +
            "should see the Instructions for Schedule SE (Form 1040). Corporations, " +
            "fiduciaries, or partnerships must report the amounts on the appropriate " +
            "lines of their tax returns."),
        new("Form 1099-MISC incorrect?",
            "If this form is incorrect or has been issued in error, contact the " +
            "payer. If you cannot get this form corrected, attach an explanation to " +
            "your tax return and report your information correctly."),
        new("Box 1",
            "Report rents from real estate on Schedule E (Form 1040). However, " +
            "report rents on Schedule C (Form 1040) if you provided significant " +
            "services to the tenant, sold real estate as a business, or rented " +
            "personal property as a business. See Pub. 527."),
        new("Box 2",
            "Report royalties from oil, gas, or mineral properties; copyrights; and " +
            "patents on Schedule E (Form 1040). However, report payments for a " +
            "working interest as explained in the Schedule E (Form 1040) " +
            "instructions. For royalties on timber, coal, and iron ore, see Pub. 544."),
        new("Box 3",
            "Generally, report this amount on the “Other income” line of Schedule " +
            "1 (Form 1040) and identify the payment. The amount shown may be " +
            "payments received as the beneficiary of a deceased employee, prizes, " +
            "awards, taxable damages, Indian gaming profits, or other taxable " +
            "income. See Pub. 525. If it is trade or business income, report this " +
            "amount on Schedule C or F (Form 1040)."),
        new("Box 4",
            "Shows backup withholding or withholding on Indian gaming profits. " +
            "Generally, a payer must backup withhold if you did not furnish your " +
            "TIN. See Form W-9 and Pub. 505 for more information. Report this " +
            "amount on your income tax return as tax withheld."),
        new("Box 5",
            "Shows the amount paid to you as a fishing boat crew member by the " +
            "operator, who considers you to be self-employed. Self-employed " +
            "individuals must report this amount on Schedule C (Form 1040). See " +
            "Pub. 334."),
        new("Box 6",
            "For individuals, report on Schedule C (Form 1040)."),
        new("Box 7",
            "If checked, consumer products totaling $5,000 or more were sold to " +
            "you for resale on a buy-sell, a deposit-commission, or another basis. " +
            "Generally, report any income from your sale of these products on " +
            "Schedule C (Form 1040)."),
        new("Box 8",
            "Shows substitute payments in lieu of dividends or tax-exempt interest " +
            "received by your broker on your behalf as a result of a loan of your " +
            "securities. Report on the “Other income” line of Schedule 1 (Form " +
            "1040)."),
        new("Box 9",
            "Report this amount on Schedule F (Form 1040)."),
        new("Box 10",
            "Shows gross proceeds paid to an attorney in connection with legal " +
            "services. Report only the taxable part as income on your return."),
        new("Box 11",
            "Shows the amount of cash you received for the sale of fish if you are " +
            "in the trade or business of catching fish."),
        new("Box 12",
            "May show current-year deferrals as a nonemployee under a nonqualified " +
            "deferred compensation (NQDC) plan that is subject to the requirements " +
            "of section 409A plus any earnings on current- and prior-year deferrals."),
        new("Box 13a",
            "Shows the total amount of cash tips. “Cash tips” include tips received " +
            "in cash or charged. This amount has been included in the amount " +
            "reported in box 3. Use the amount in box 13a when determining the " +
            "qualified tip deduction in Part II of Schedule 1-A (Form 1040)."),
        new("Box 13b",
            "Shows up to two Treasury Tipped Occupation Code(s) (TTOC) for your " +
            "tipped occupation(s). Use this code(s) in determining the deduction " +
            "for qualified tips in Part II of Schedule 1-A (Form 1040). If the " +
            "occupation code 000 is used, and no other code is included in box 13b, " +
            "your cash tips are not qualified tips; do not use the amount reported " +
            "in box 13a for the deduction for qualified tips."),
        new("Box 14",
            "Shows the total amount of qualified overtime compensation. This amount " +
            "has been included in the amount reported in box 3. Use the amount in " +
            "box 14 when determining the qualified overtime compensation deduction " +
            "in Part III of Schedule 1-A (Form 1040)."),
        new("Box 15",
            "Shows income as a nonemployee under an NQDC plan that does not meet " +
            "the requirements of section 409A. Any amount included in box 12 that " +
            "is currently taxable is also included in this box. Report this amount " +
            "as income on your tax return. This income is also subject to a " +
            "substantial additional tax to be reported on Form 1040, 1040-SR, or " +
            "1040-NR. See the instructions for your tax return."),
        new("Boxes 16–18",
            "Show state or local income tax withheld from the payments."),
        new("Future developments",
            "For the latest information about developments related to Form 1099-MISC " +
            "and its instructions, such as legislation enacted after they were " +
            "published, go to www.irs.gov/Form1099MISC."),
    ];

    // Truncated recipient identification, the account number and the FATCA
    // box, repeated on most forms.
    private static readonly StatementParagraph TruncatedTin =
        new("Recipient’s taxpayer identification number (TIN)",
            "For your protection, this form may show only the last four digits of " +
            "your TIN (social security number (SSN), individual taxpayer " +
            "identification number (ITIN), adoption taxpayer identification number " +
            "(ATIN), or employer identification number (EIN)). However, the issuer " +
            "has reported your complete TIN to the IRS.");

    /// <summary>
    /// This account-number paragraph is shared by most arrays from DivInstructions onward.
    /// W2GInstructions omits it, and the NEC, MISC and INT arrays repeat the same text inline
    /// instead. Static field initializers run in textual order, so this field and the others like
    /// it must stay declared above every array that lists them. If one were moved below, those
    /// arrays would be built before it is set and would capture the field's default value instead
    /// of the paragraph.
    /// </summary>
    private static readonly StatementParagraph AccountNumber =
        new("Account number",
            "May show an account or other unique number the payer assigned to " +
            "distinguish your account.");

    /// <summary>
    /// The shared FATCA paragraph is placed only in the DivInstructions, BInstructions and
    /// OidInstructions arrays. IntInstructions carries an identical inline copy, and the revised
    /// MISC list has its own differently worded FATCA paragraph, so a wording change here reaches
    /// just those three forms. The same declaration-order rule as for AccountNumber applies: the
    /// field must be declared above the arrays that use it.
    /// </summary>
    private static readonly StatementParagraph Fatca =
        new("FATCA filing requirement",
            "If the FATCA filing requirement box is checked, the payer is reporting " +
            "on this Form 1099 to satisfy its chapter 4 account reporting " +
            "requirement. You may also have a filing requirement. See the " +
            "Instructions for Form 8938.");

    // Dividends and distributions.
    private static readonly StatementParagraph[] DivInstructions =
    [
        TruncatedTin,
        AccountNumber,
        Fatca,
        new("Box 1a",
            "Shows total ordinary dividends that are taxable. Include this amount " +
            "on the “Ordinary dividends” line of Form 1040 or 1040-SR. Also report " +
            "it on Schedule B (Form 1040), if required."),
        new("Box 1b",
            "Shows the portion of the amount in box 1a that may be eligible for " +
            "the reduced capital gains rates. See the Instructions for Form 1040 " +
            "for how to determine this amount and where to report it. The amount " +
            "shown may be dividends a corporation paid directly to you as a " +
            "participant (or beneficiary of a participant) in an employee stock " +
            "ownership plan; report it as a dividend on your income tax return, " +
            "but treat it as a plan distribution, not as investment income, for " +
            "any other purpose."),
        new("Box 2a",
            "Shows total capital gain distributions from a regulated investment " +
            "company or real estate investment trust. See How To Report in the " +
            "Instructions for Schedule D (Form 1040). But if no amount is shown " +
            "in boxes 2c–2f and your only capital gains and losses are capital " +
            "gain distributions, you may be able to report the amount on the " +
            "“Capital gain or (loss)” line of Form 1040 or 1040-SR rather than " +
            "Schedule D."),
        new("Box 2b",
            "Shows the portion of the amount in box 2a that is unrecaptured " +
            "section 1250 gain from certain depreciable real property. Report it " +
            "on the Unrecaptured Section 1250 Gain Worksheet in the Instructions " +
            "for Schedule D (Form 1040)."),
        new("Box 2c",
            "Shows the portion of the amount in box 2a that is section 1202 gain " +
            "from certain qualified small business stock that may be subject to an " +
            "exclusion. See the Instructions for Schedule D (Form 1040)."),
        new("Box 2d",
            "Shows 28% rate gain from sales or exchanges of collectibles. If " +
            "required, use this amount when completing the 28% Rate Gain Worksheet " +
            "in the Instructions for Schedule D (Form 1040)."),
        new("Box 2e",
            "Shows the portion of the amount in box 1a that is section 897 gain " +
            "attributable to disposition of U.S. real property interests (USRPI)."),
        new("Box 2f",
            "Shows the portion of the amount in box 2a that is section 897 gain " +
            "attributable to disposition of USRPI. Boxes 2e and 2f apply only to " +
            "foreign persons and entities whose income maintains its character " +
            "when passed through or distributed to its direct or indirect foreign " +
            "owners or beneficiaries. They are generally ignored by all other " +
            "taxpayers."),
        new("Box 3",
            "Shows a return of capital. To the extent of your basis in the stock, " +
            "a nondividend distribution reduces that basis and is not taxable. Any " +
            "amount received in excess of your basis is taxable to you as a " +
            "capital gain. See Pub. 550."),
        new("Box 4",
            "Shows backup withholding. A payer must backup withhold on certain " +
            "payments if you did not give your TIN to the payer. See Form W-9 for " +
            "information on backup withholding. Include this amount on your income " +
            "tax return as tax withheld."),
        new("Box 5",
            "Shows the portion of the amount in box 1a that may be eligible for " +
            "the 20% qualified business income deduction under section 199A. See " +
            "the Instructions for Form 8995 and Form 8995-A."),
        new("Box 6",
            "Shows your share of expenses of a nonpublicly offered regulated " +
            "investment company, generally a nonpublicly offered mutual fund. This " +
            "amount is included in box 1a."),
        new("Box 7",
            "Shows the foreign tax that you may be able to claim as a deduction or " +
            "a credit on Form 1040 or 1040-SR. See the Instructions for Form 1040."),
        new("Box 8",
            "This box should be left blank if a regulated investment company " +
            "reported the foreign tax shown in box 7."),
        new("Boxes 9 and 10",
            "Show cash and noncash liquidation distributions."),
        new("Box 12",
            "Shows exempt-interest dividends from a mutual fund or other regulated " +
            "investment company paid to you during the calendar year. See the " +
            "Instructions for Form 1040 for where to report. This amount may be " +
            "subject to backup withholding. See box 4."),
        new("Box 13",
            "Shows exempt-interest dividends subject to the alternative minimum " +
            "tax. This amount is included in box 12. See the Instructions for " +
            "Form 6251."),
        new("Boxes 14–16",
            "State income tax withheld reporting boxes."),
        new("Future developments",
            "For the latest information about developments related to Form 1099-DIV " +
            "and its instructions, such as legislation enacted after they were " +
            "published, go to www.irs.gov/Form1099DIV."),
    ];

    // Distributions from pensions, annuities, retirement or profit-sharing
    // plans, IRAs, insurance contracts.
    private static readonly StatementParagraph[] RInstructions =
    [
        new(string.Empty,
            "Qualified plans and section 403(b) plans. If your annuity starting " +
            "date is after 1997, you must use the simplified method to figure your " +
            "taxable amount if your payer did not show the taxable amount in box 2a. " +
            "See the Instructions for Form 1040."),
        TruncatedTin,
        AccountNumber,
        new("Box 1",
            "Shows the total amount you received this year. The amount may have " +
            "been a direct rollover, a transfer or conversion to a Roth IRA, a " +
            "recharacterized IRA contribution, or you may have received it as " +
            "periodic payments, as nonperiodic payments, or as a total " +
            "distribution. Report the amount on Form 1040 or 1040-SR on the line " +
            "for IRAs, pensions, and annuities."),
        new("Box 2a",
            "This part of the distribution is generally taxable. If there is no " +
            "entry in this box, the payer may not have had all the facts needed to " +
            "figure the taxable amount. In that case, the first box in box 2b " +
            "should be checked. You may want to get one of the free publications " +
            "from the IRS to help you figure the taxable amount. See Additional " +
            "information on the back of Copy 2."),
        new("Box 2b",
            "If the first box is checked, the payer was unable to determine the " +
            "taxable amount and box 2a should be blank, except for an IRA. If the " +
            "second box is checked, the distribution was a total distribution that " +
            "closed out your account."),
        new("Box 3",
            "If you received a lump-sum distribution from a qualified plan and were " +
            "born before January 2, 1936 (or you are the beneficiary of someone " +
            "born before January 2, 1936), you may be able to elect to treat this " +
            "amount as a capital gain on Form 4972. See the Instructions for " +
            "Form 4972."),
        new("Box 4",
            "Shows federal income tax withheld. Include this amount on your income " +
            "tax return as tax withheld, and if box 4 shows an amount (other than " +
            "zero), attach Copy B to your return."),
        new("Box 5",
            "Generally, this shows the employee’s investment in the contract " +
            "(after-tax contributions), if any, recovered tax free this year; the " +
            "portion that is your basis in a designated Roth account; the part of " +
            "premiums paid on commercial annuities or insurance contracts " +
            "recovered tax free; or the nontaxable part of a charitable gift " +
            "annuity. This box does not show any IRA contributions."),
        new("Box 6",
            "If you received a lump-sum distribution from a qualified plan that " +
            "includes securities of the employer’s company, the net unrealized " +
            "appreciation (NUA) of those securities is not taxable until you sell " +
            "them. Federal estate tax may be excluded from your income. See " +
            "Pub. 575."),
        new("Box 7",
            "The following codes identify the distribution you received. For more " +
            "information on these distributions, see the Instructions for Forms " +
            "1099-R and 5498. If the IRA/SEP/SIMPLE box is checked, you have " +
            "received a traditional IRA, SEP, or SIMPLE distribution."),
        new("Box 8",
            "Shows the current actuarial value of an annuity contract that was " +
            "part of a lump-sum distribution. The value is not taxable now but " +
            "should be used to figure the tax on any excess distributions and on " +
            "your investment in the contract."),
        new("Boxes 9a and 9b",
            "Box 9a shows your share of a distribution made to more than one " +
            "person, as a percentage. Box 9b shows your total investment in an " +
            "annuity contract."),
        new("Box 10",
            "If you are under age 59½ and the amount shown is allocable to an " +
            "in-plan Roth rollover (IRR) made within the 5-year period beginning " +
            "with the first day of the year in which the rollover was made, you " +
            "must report the allocable amount as income in the year of the " +
            "distribution. See the Instructions for Form 5329."),
        new("Box 11",
            "Shows the first year of the 5-taxable-year period for designated Roth " +
            "contributions. This is the year in which the designated Roth account " +
            "was first established."),
        new("Box 13",
            "For reportable death benefits under section 6050Y, shows the date of " +
            "payment."),
        new("Boxes 14–19",
            "State and local income tax withheld reporting boxes. If state or " +
            "local income tax was withheld from the distribution, boxes 16 and 19 " +
            "may show the part of the distribution subject to state and local tax."),
        new("Future developments",
            "For the latest information about developments related to Form 1099-R " +
            "and its instructions, such as legislation enacted after they were " +
            "published, go to www.irs.gov/Form1099R."),
    ];

    // Proceeds from real estate transactions.
    private static readonly StatementParagraph[] SInstructions =
    [
        new(string.Empty,
            "This form reports the sale or exchange of real estate. Use it to " +
            "figure any gain or loss on the transaction. Report the gain or loss " +
            "following the Instructions for Schedule D (Form 1040) and, if the " +
            "property was your main home, the Instructions for Form 8949 and " +
            "Pub. 523."),
        TruncatedTin,
        AccountNumber,
        new("Box 1",
            "Shows the date of closing."),
        new("Box 2",
            "Shows the gross proceeds from a real estate transaction, generally " +
            "the sales price. Gross proceeds include cash and notes payable to " +
            "you, notes assumed by the transferee (buyer), and any notes paid off " +
            "at settlement. Box 2 does not include the value of other property or " +
            "services you received or will receive. See box 4."),
        new("Box 3",
            "Shows the address or a legal description of the property transferred."),
        new("Box 4",
            "If checked, shows that you received or will receive services or " +
            "property (other than cash or notes) as part of the consideration for " +
            "the property transferred."),
        new("Box 5",
            "If checked, shows that you are a foreign person (nonresident alien, " +
            "foreign partnership, foreign estate, or foreign trust)."),
        new("Box 6",
            "Shows certain real estate tax on a residence charged to the buyer at " +
            "settlement. If you have already deducted the real estate tax in a " +
            "prior year, generally report this amount as income on the “Other " +
            "income” line of Schedule 1 (Form 1040). For more information, see " +
            "Pub. 523, Pub. 525, and Pub. 530."),
        new("Future developments",
            "For the latest information about developments related to Form 1099-S " +
            "and its instructions, such as legislation enacted after they were " +
            "published, go to www.irs.gov/Form1099S."),
    ];

    // Proceeds from broker and barter exchange transactions.
    private static readonly StatementParagraph[] BInstructions =
    [
        new(string.Empty,
            "Brokers and barter exchanges must report proceeds from, and in some " +
            "cases basis for, transactions to you and the IRS on Form 1099-B. " +
            "Reporting is also required when your broker knows or has reason to " +
            "know that a corporation in which you own stock has had a reportable " +
            "change in control or capital structure. You may be required to " +
            "recognize gain from the receipt of cash, stock, or other property " +
            "that was exchanged for the corporation’s stock."),
        TruncatedTin,
        AccountNumber,
        Fatca,
        new("Applicable checkbox on Form 8949",
            "Indicates where to report this transaction on Form 8949 and Schedule " +
            "D (Form 1040), and which checkbox is applicable. See the Instructions " +
            "for Form 8949 and the Instructions for Schedule D (Form 1040)."),
        new("Box 1a",
            "Shows a brief description of the item or service for which amounts " +
            "are being reported. For regulated futures contracts and forward " +
            "contracts, “RFC” or other appropriate description may be shown."),
        new("Box 1b",
            "This box may be blank if box 5 is checked or if the securities sold " +
            "were acquired on a variety of dates. For short sales, the date shown " +
            "is the date you acquired the security delivered to close the short " +
            "sale."),
        new("Box 1c",
            "Shows the trade date of the sale or exchange. For short sales, the " +
            "date shown is the date the security was delivered to close the short " +
            "sale. For aggregate reporting, no entry will be present."),
        new("Box 1d",
            "Shows the cash proceeds, reduced by any commissions or transfer taxes " +
            "related to the sale, for transactions involving stocks, debt, " +
            "commodities, forward contracts, non-section 1256 option contracts, or " +
            "securities futures contracts. Report this amount on Form 8949 or " +
            "Schedule D (Form 1040), whichever applies."),
        new("Box 1e",
            "Shows the cost or other basis of securities sold. If the securities " +
            "were acquired through the exercise of a noncompensatory option " +
            "granted or acquired on or after January 1, 2014, the basis has been " +
            "adjusted to reflect your option premium. If box 5 is checked, box 1e " +
            "may be blank. See the Instructions for Form 8949, the Instructions " +
            "for Schedule D (Form 1040), or Pub. 550 for details."),
        new("Box 1f",
            "Shows the amount of accrued market discount. For details on market " +
            "discount, see the Instructions for Schedule D (Form 1040), the " +
            "Instructions for Form 8949, and Pub. 550. If box 5 is checked, box 1f " +
            "may be blank."),
        new("Box 1g",
            "Shows the amount of nondeductible loss in a wash sale transaction or " +
            "the amount of disallowed loss in a sale to a related party. For " +
            "details on wash sales, see the Instructions for Schedule D " +
            "(Form 1040), the Instructions for Form 8949, and Pub. 550. If box 5 " +
            "is checked, box 1g may be blank."),
        new("Box 2",
            "The short-term and long-term boxes pertain to short-term gain or loss " +
            "and long-term gain or loss. If the “Ordinary” box is checked, your " +
            "security may be subject to special rules. For example, gain on a " +
            "contingent payment debt instrument subject to the noncontingent bond " +
            "method is generally treated as ordinary interest income rather than " +
            "as capital gain. See the Instructions for Form 8949, Pub. 550, or " +
            "Pub. 1212 for more details."),
        new("Box 3",
            "If checked, proceeds are from a transaction involving collectibles or " +
            "from a Qualified Opportunity Fund (QOF)."),
        new("Box 4",
            "Shows backup withholding. Generally, a payer must backup withhold if " +
            "you did not furnish your TIN to the payer. See Form W-9 for " +
            "information on backup withholding. Include this amount on your " +
            "income tax return as tax withheld."),
        new("Box 5",
            "If checked, the securities sold were noncovered securities and boxes " +
            "1b, 1e, 1f, 1g, and 2 may be blank. Generally, a noncovered security " +
            "means: stock purchased before 2011, stock in most mutual funds " +
            "purchased before 2012, stock purchased in or transferred to a " +
            "dividend reinvestment plan before 2012, debt acquired before 2014, " +
            "options granted or acquired before 2014, and securities futures " +
            "contracts entered into before 2014."),
        new("Box 6",
            "If the exercise of a noncompensatory option resulted in a sale of a " +
            "security, a checked “net proceeds” box indicates whether the amount " +
            "in box 1d was adjusted for option premium."),
        new("Box 7",
            "If checked, you cannot take a loss on your tax return based on gross " +
            "proceeds from a reportable change in control or capital structure " +
            "reported in box 1d. See the Instructions for Form 8949."),
        new("Boxes 8–11",
            "Show information about your section 1256 contracts. If the " +
            "“Ordinary” box in box 2 is not checked and the “QOF” box in box 3 is " +
            "not checked, the aggregate amount in box 11 is treated as a " +
            "short-term capital gain or loss for 40% of the amount and as a " +
            "long-term capital gain or loss for 60% of the amount. Report the " +
            "amount from box 11 on Form 6781."),
        new("Box 12",
            "If checked, the basis in box 1e has been reported to the IRS and " +
            "either the short-term or the long-term gain or loss box in box 2 will " +
            "be checked. If box 12 is not checked, box 1e may be blank or not " +
            "reported to the IRS."),
        new("Box 13",
            "Shows the cash you received, the fair market value of any property or " +
            "services you received, and the fair market value of any trade credits " +
            "or scrip credited to your account by a barter exchange. See Pub. 525."),
        new("Boxes 14–16",
            "State income tax withheld reporting boxes."),
        new("Future developments",
            "For the latest information about developments related to Form 1099-B " +
            "and its instructions, such as legislation enacted after they were " +
            "published, go to www.irs.gov/Form1099B."),
    ];

    // Acquisition or abandonment of secured property.
    private static readonly StatementParagraph[] AInstructions =
    [
        new(string.Empty,
            "Certain lenders who acquire an interest in property that was security " +
            "for a loan or who have reason to know that such property has been " +
            "abandoned must provide you with this statement. You may have reportable " +
            "income or loss because of such acquisition or abandonment. Gain or " +
            "loss from an acquisition generally is measured by the difference " +
            "between your adjusted basis in the property and the amount of your " +
            "debt canceled in exchange for the property, or, if greater, the sale " +
            "proceeds. If you abandoned the property, you may have income from the " +
            "discharge of indebtedness in the amount of the unpaid balance of your " +
            "canceled debt. The tax consequences of abandoning property depend on " +
            "whether or not you were personally liable for the debt. Reportable " +
            "gain or loss is generally reported on Form 8949 and Schedule D " +
            "(Form 1040). See Pub. 4681 for more information."),
        TruncatedTin,
        AccountNumber,
        new("Box 1",
            "For a lender’s acquisition of property that was security for a loan, the " +
            "date shown is generally the earlier of the date title was transferred " +
            "to the lender or the date possession and the burdens and benefits of " +
            "ownership were transferred to the lender. This may be the date of a " +
            "foreclosure or execution sale or the date your right of redemption or " +
            "objection expired. For an abandonment, the date shown is the date on " +
            "which the lender first knew or had reason to know that the property " +
            "was abandoned, or the date of a foreclosure, execution, or similar sale."),
        new("Box 2",
            "Shows the debt (principal only) owed to the lender on the loan when " +
            "the interest in the property was acquired by the lender or on the date " +
            "the lender first knew or had reason to know that the property was " +
            "abandoned."),
        new("Box 4",
            "Shows the fair market value of the property. If the amount in box 4 " +
            "is less than the amount in box 2, and your debt is canceled, you may " +
            "have cancellation of debt income. If the property was your main home, " +
            "see Pub. 523 to figure any taxable gain or ordinary income."),
        new("Box 5",
            "Shows whether you were personally liable for repayment of the debt " +
            "when the debt was created or, if modified, when it was last modified."),
        new("Box 6",
            "Shows the description of the property acquired by the lender or " +
            "abandoned by you. If “CCC” is shown, the form indicates the amount of " +
            "any Commodity Credit Corporation loan outstanding when you forfeited " +
            "your commodity."),
        new("Future developments",
            "For the latest information about developments related to Form 1099-A " +
            "and its instructions, such as legislation enacted after they were " +
            "published, go to www.irs.gov/Form1099A."),
    ];

    // Cancellation of debt, including code H for an actual discharge that
    // occurred before an identifiable event.
    private static readonly StatementParagraph[] CInstructions =
    [
        new(string.Empty,
            "You received this form because a federal government agency or an " +
            "applicable financial entity (a lender) has discharged (canceled or " +
            "forgiven) a debt you owed, or because an identifiable event has occurred " +
            "that either is or is deemed to be a discharge of a debt of $600 or " +
            "more. If a creditor has discharged a debt you owed, you are required " +
            "to include the discharged amount in your income, even if it is less " +
            "than $600, on the “Other income” line of Schedule 1 (Form 1040). " +
            "However, you may not have to include all of the canceled debt in your " +
            "income. There are exceptions and exclusions, such as bankruptcy and " +
            "insolvency. See Pub. 4681 for more details. If an identifiable event " +
            "has occurred but the debt has not actually been discharged, then " +
            "include any discharged debt in your income in the year that it is " +
            "actually discharged, unless an exception or exclusion applies to you " +
            "in that year."),
        TruncatedTin,
        AccountNumber,
        new("Box 1",
            "Shows the date the earliest identifiable event occurred or, at the " +
            "creditor’s discretion, the date of an actual discharge that occurred " +
            "before an identifiable event. See the code in box 6."),
        new("Box 2",
            "Shows the amount of debt either actually or deemed discharged. If you " +
            "do not agree with the amount, contact your creditor."),
        new("Box 3",
            "Shows interest if included in the debt reported in box 2. See Pub. " +
            "4681 to see if you must include the interest in gross income."),
        new("Box 4",
            "Shows a description of the debt. If box 7 is completed, box 4 also " +
            "shows a description of the property."),
        new("Box 5",
            "Shows whether you were personally liable for repayment of the debt " +
            "when the debt was created or, if modified, at the time of the last " +
            "modification. See Pub. 4681."),
        new("Box 6",
            "Shows the reason your creditor has filed this form. The codes in this " +
            "box are described in more detail in Pub. 4681. A — Bankruptcy; " +
            "B — Other judicial debt relief; C — Statute of limitations or " +
            "expiration of deficiency period; D — Foreclosure election; " +
            "E — Debt relief from probate or similar proceeding; F — By agreement; " +
            "G — Decision or policy to discontinue collection; H — Other actual " +
            "discharge before identifiable event."),
        new("Box 7",
            "If, in the same calendar year, a foreclosure or abandonment of " +
            "property occurred in connection with the cancellation of the debt, " +
            "the fair market value (FMV) of the property will be shown, or you " +
            "will receive a separate Form 1099-A. Generally, the gross foreclosure " +
            "bid price is considered to be the FMV. For an abandonment or " +
            "voluntary conveyance in lieu of foreclosure, the FMV is generally the " +
            "appraised value of the property. You may have income or loss because " +
            "of the acquisition or abandonment. See Pub. 4681."),
        new("Future developments",
            "For the latest information about developments related to Form 1099-C " +
            "and its instructions, such as legislation enacted after they were " +
            "published, go to www.irs.gov/Form1099C."),
    ];

    // Certain government payments.
    private static readonly StatementParagraph[] GInstructions =
    [
        TruncatedTin,
        AccountNumber,
        new("Box 1",
            "Shows the total unemployment compensation paid to you this year. " +
            "Combine the box 1 amounts from all Forms 1099-G and report the total " +
            "as income on the unemployment compensation line of Schedule 1 " +
            "(Form 1040). However, if you made contributions to a governmental " +
            "unemployment compensation program or to a governmental paid family leave " +
            "program and you are not itemizing deductions, reduce the total amount " +
            "you report by those contributions."),
        new("Box 2",
            "Shows refunds, credits, or offsets of state or local income tax you " +
            "received. It may be taxable to you if you deducted the state or local " +
            "income tax paid on Schedule A (Form 1040). Even if you did not " +
            "receive the amount shown — because it was credited to your estimated " +
            "tax, offset against a debt, or applied as a refund of an overpayment — " +
            "it is still taxable if it was deducted. If you received interest on " +
            "this amount, you should receive Form 1099-INT."),
        new("Box 3",
            "Identifies the tax year for which the box 2 refunds, credits, or " +
            "offsets were made. If there is no entry in this box, the refund is " +
            "for the current tax year."),
        new("Box 4",
            "Shows backup withholding or withholding you requested on unemployment " +
            "compensation, Commodity Credit Corporation (CCC) loans, or certain crop " +
            "disaster payments. Generally, a payer must backup withhold if you did " +
            "not furnish your TIN. See Form W-9. Include this amount on your " +
            "income tax return as tax withheld."),
        new("Box 5",
            "Shows your total reemployment trade adjustment assistance (RTAA) " +
            "payments received. Report this amount on the “Other income” line of " +
            "Schedule 1 (Form 1040)."),
        new("Box 6",
            "Shows taxable grants you received from a federal, state, or local " +
            "government."),
        new("Box 7",
            "Shows your taxable Department of Agriculture payments. If the payer " +
            "shows an amount in this box and you are in the business of farming, " +
            "report it on Schedule F (Form 1040)."),
        new("Box 8",
            "If this box is checked, the amount in box 2 is attributable to an " +
            "income tax that applies exclusively to income from a trade or business " +
            "and is not a tax of general application. If taxable, report the " +
            "amount in box 2 on the line for your trade or business income."),
        new("Box 9",
            "Shows market gain on CCC loans, whether repaid using cash or CCC " +
            "certificates. See the Instructions for Schedule F (Form 1040)."),
        new("Boxes 10a–11",
            "State income tax withheld reporting boxes."),
        new("Future developments",
            "For the latest information about developments related to Form 1099-G " +
            "and its instructions, such as legislation enacted after they were " +
            "published, go to www.irs.gov/Form1099G."),
    ];

    // Early withdrawal penalties and original issue discount.
    private static readonly StatementParagraph[] OidInstructions =
    [
        new(string.Empty,
            "Original issue discount (OID) is the excess of an obligation’s stated " +
            "redemption price at maturity over its issue price (acquisition price " +
            "for a stripped bond or coupon). OID is taxable as interest over the " +
            "life of the obligation. If you are the holder of an OID obligation, " +
            "generally you must include an amount of OID in your gross income each " +
            "year you hold the obligation. Obligations that may have OID include a " +
            "bond, debenture, note, certificate, or other evidence of indebtedness " +
            "having a term of more than 1 year. See Pub. 1212 to figure any " +
            "appropriate adjustments to the amounts shown."),
        TruncatedTin,
        AccountNumber,
        Fatca,
        new("Box 1",
            "Shows the OID on a taxable obligation for the part of the year you " +
            "owned it. Report this amount as interest income on your federal " +
            "income tax return, and see Pub. 1212 to figure any appropriate " +
            "adjustment to the amount you report. This amount may or may not be " +
            "your correct taxable OID."),
        new("Box 2",
            "Shows qualified stated interest paid on this obligation for the year, " +
            "which is generally the stated interest that is unconditionally " +
            "payable in cash or property at least annually at a fixed rate. " +
            "Interest reported here is not included in box 1."),
        new("Box 3",
            "Shows interest or principal forfeited if you withdrew the money before " +
            "the maturity date of the obligation, such as from a certificate of " +
            "deposit. You may deduct this amount to figure your adjusted gross " +
            "income on your income tax return."),
        new("Box 4",
            "Shows backup withholding. Generally, a payer must backup withhold if " +
            "you did not furnish your TIN or you did not furnish the correct TIN to " +
            "the payer. See Form W-9. Include this amount on your income tax return " +
            "as tax withheld."),
        new("Box 5",
            "For a taxable or tax-exempt covered security, if you made an election " +
            "under section 1278(b) to include market discount in income as it " +
            "accrues and you notified your payer of the election in writing, shows " +
            "the market discount that accrued on the debt instrument during the " +
            "year while held by you."),
        new("Box 6",
            "For a taxable covered security, shows the amount of premium " +
            "amortization for the year, unless you notified the payer in writing " +
            "that you did not want to amortize bond premium under section 171."),
        new("Box 8",
            "Shows OID on a U.S. Treasury obligation for the part of the year you " +
            "owned it. Report this amount as interest income on your federal " +
            "income tax return, and see Pub. 1212 to figure any appropriate " +
            "adjustments. This OID is exempt from state and local income taxes and " +
            "is not included in box 1."),
        new("Box 9",
            "Shows investment expenses. This amount is not deductible."),
        new("Box 10",
            "For a U.S. Treasury obligation that is a covered security, shows the " +
            "amount of bond premium amortization allocable to the interest paid " +
            "during the tax year, unless you notified the payer in writing that " +
            "you did not want to amortize bond premium under section 171."),
        new("Box 11",
            "For a tax-exempt obligation that is a covered security acquired on or " +
            "after January 1, 2017, shows the tax-exempt OID on the obligation " +
            "for the part of the year you owned it. Report it as tax-exempt " +
            "interest on your income tax return."),
        new("Boxes 12–14",
            "State income tax withheld reporting boxes."),
        new("Future developments",
            "For the latest information about developments related to Form 1099-OID " +
            "and its instructions, such as legislation enacted after they were " +
            "published, go to www.irs.gov/Form1099OID."),
    ];

    // Payment card and third party network transactions.
    private static readonly StatementParagraph[] KInstructions =
    [
        new(string.Empty,
            "Payment card and third party network transactions made to you are " +
            "reported on this form. Merchant acquirers and third party settlement " +
            "organizations, as payment settlement entities (PSE), must report the " +
            "proceeds of payment card and third party network transactions made to " +
            "you on Form 1099-K under section 6050W. The PSE may have contracted " +
            "with an electronic payment facilitator (EPF) or other third party payer " +
            "to make payments to you."),
        new(string.Empty,
            "If you have questions about the amounts reported on this form, contact " +
            "the FILER whose information is shown in the upper left corner. If you " +
            "do not recognize the FILER shown, contact the PSE whose name and phone " +
            "number are shown in the lower left corner of the form."),
        TruncatedTin,
        AccountNumber,
        new("Box 1a",
            "Shows the aggregate gross amount of payment card/third party network " +
            "transactions made to you through the PSE during the calendar year. " +
            "This is the gross amount before any adjustments for credits, cash " +
            "equivalents, discount amounts, fees, refunded amounts, or any other " +
            "amounts."),
        new("Box 1b",
            "Shows the aggregate gross amount of all reportable payment " +
            "transactions made to you through the PSE during the calendar year " +
            "where the card was not present at the time of the transaction or the " +
            "card number was keyed into the terminal. Typically, this relates to " +
            "online, phone, or catalog sales."),
        new("Boxes 1c and 1d",
            "Show cash tips reported to the payment settlement entity and, where " +
            "one applies, the Treasury tipped occupation code for the work the " +
            "tips were earned in."),
        new("Box 2",
            "Shows the merchant category code used for payment card/third party " +
            "network transactions reported on this form."),
        new("Box 3",
            "Shows the number of payment transactions (not including refund " +
            "transactions) processed through the payment card/third party network."),
        new("Box 4",
            "Shows backup withholding. Generally, a payer must backup withhold if " +
            "you did not furnish your TIN to the payer. See Form W-9. Include " +
            "this amount on your income tax return as tax withheld."),
        new("Boxes 5a–5l",
            "Show the gross amount of payment card/third party network " +
            "transactions made to you for each month of the calendar year."),
        new("Boxes 6–8",
            "State income tax withheld reporting boxes."),
        new("Future developments",
            "For the latest information about developments related to Form 1099-K " +
            "and its instructions, such as legislation enacted after they were " +
            "published, go to www.irs.gov/Form1099K."),
    ];

    // Mortgage interest.
    private static readonly StatementParagraph[] MortgageInstructions =
    [
        new(string.Empty,
            "The information in boxes 1 through 9 and 11 is important tax " +
            "information and is being furnished to the IRS. If you are required to " +
            "file a return, a negligence penalty or other sanction may be imposed on " +
            "you if the IRS determines that an underpayment of tax results because " +
            "you overstated a deduction for this mortgage interest or for these " +
            "points, reported in boxes 1 and 6; because you did not report the " +
            "refund of interest (box 4); or because you claimed a nondeductible " +
            "item."),
        new("Recipient's/Lender's name and TIN",
            "Shows the name, address, and taxpayer identification number of the " +
            "recipient or lender of record."),
        TruncatedTin,
        AccountNumber,
        new("Box 1",
            "Shows the mortgage interest received by the recipient/lender during " +
            "the year. This amount includes interest on any obligation secured by " +
            "real property, including a mortgage, home equity loan, or line of " +
            "credit. It does not include points. It also does not include government " +
            "subsidy payments, seller payments, or prepaid interest that does not " +
            "meet the requirements to be reportable for this year. If this box is " +
            "blank, the lender is not reporting it."),
        new("Box 2",
            "Shows the outstanding principal on the mortgage as of January 1 of the " +
            "calendar year. If the mortgage originated during the year, shows the " +
            "mortgage principal as of the date of origination."),
        new("Box 3",
            "Shows the date of the mortgage origination."),
        new("Box 4",
            "Do not deduct this amount. It is a refund or credit of overpaid " +
            "interest made to you in this year for one or more prior years. If you " +
            "itemized deductions in the year or years you paid the interest, you " +
            "may have to include part or all of the box 4 amount on the “Other " +
            "income” line of Schedule 1 (Form 1040). No adjustment to your prior " +
            "year tax return is required. See the Instructions for Form 1040 for " +
            "how to report the refund amount."),
        new("Box 5",
            "If an amount is reported in this box, it may qualify to be treated as " +
            "deductible mortgage interest. See the Instructions for Schedule A " +
            "(Form 1040)."),
        new("Box 6",
            "Not all points are reportable to you. Points you paid for the purchase of " +
            "your principal residence that are reportable are shown here. Generally, " +
            "these points are fully deductible in the year paid, but you must " +
            "subtract seller-paid points from the basis of your residence. Other " +
            "points not reported here may also be deductible. See Pub. 936."),
        new("Box 7",
            "If the address of the property securing the mortgage is the same as " +
            "the payer's/borrower's mailing address, this box is checked, or the address " +
            "or description is entered in box 8."),
        new("Box 8",
            "Shows the address or description of the property securing the mortgage."),
        new("Box 9",
            "If more than one property secures the loan, shows the number of " +
            "properties securing the mortgage. If only one property secures the " +
            "loan, this box may be blank."),
        new("Box 10",
            "The interest recipient may use this box to give you other information, " +
            "such as real estate taxes or insurance paid from escrow."),
        new("Box 11",
            "If the recipient/lender acquired the mortgage in the calendar year, " +
            "shows the date of acquisition."),
        new("Future developments",
            "For the latest information about developments related to Form 1098 " +
            "and its instructions, such as legislation enacted after they were " +
            "published, go to www.irs.gov/Form1098."),
    ];

    // Tuition statement. Boxes 2 and 3 are not described.
    private static readonly StatementParagraph[] TuitionInstructions =
    [
        new(string.Empty,
            "This is important tax information and is being furnished to the IRS. " +
            "This form must be used to complete Form 8863 to claim education " +
            "credits. Give it to the tax preparer or use it to prepare the tax " +
            "return."),
        new("Student's taxpayer identification number (TIN)",
            "For your protection, this form may show only the last four digits of " +
            "your TIN (SSN, ITIN, ATIN, or EIN). However, the issuer has reported " +
            "your complete TIN to the IRS."),
        new("Filer's information",
            "Includes the name, address, and telephone number of the filer of " +
            "this Form 1098-T, which may be the educational institution or the " +
            "insurer."),
        AccountNumber,
        new("Box 1",
            "Shows the total payments received by an eligible educational " +
            "institution in the calendar year from any source for qualified tuition " +
            "and related expenses, less any reimbursements or refunds made during " +
            "the year that relate to those payments received during the year."),
        new("Box 4",
            "Shows any adjustment made by an eligible educational institution for " +
            "a prior year for qualified tuition and related expenses that were " +
            "reported on a prior year Form 1098-T. This amount may reduce any " +
            "allowable education credit you claimed for the prior year. See the " +
            "Instructions for Form 1040."),
        new("Box 5",
            "Shows the total of all scholarships or grants administered and processed " +
            "by the eligible educational institution. The amount may reduce any " +
            "allowable education credit you claimed for the year. It does not include " +
            "amounts received under the Veterans Administration or the Department of " +
            "Defense educational assistance programs."),
        new("Box 6",
            "Shows adjustments to scholarships or grants for a prior year. This " +
            "amount may affect the amount of any allowable tuition and fees " +
            "deduction or education credit you claimed for the prior year. See the " +
            "Instructions for Form 1040."),
        new("Box 7",
            "Shows whether the amount in box 1 includes amounts for an academic " +
            "period beginning January through March of the following year. See " +
            "Pub. 970."),
        new("Box 8",
            "Shows whether you are considered to be carrying at least one-half the " +
            "normal full-time workload for your course of study at the reporting " +
            "institution. If you are at least a half-time student for at least one " +
            "academic period that begins during the year, you may be eligible for " +
            "the American opportunity credit."),
        new("Box 9",
            "Shows whether you are considered to be enrolled in a program leading " +
            "to a graduate degree, graduate-level certificate, or other recognized " +
            "graduate-level educational credential. If you are enrolled in a " +
            "graduate program, you are not eligible for the American opportunity " +
            "credit, but you may qualify for the lifetime learning credit."),
        new("Box 10",
            "Shows the total amount of reimbursements or refunds of qualified " +
            "tuition and related expenses made by an insurer. The amount of " +
            "reimbursements or refunds for the year may reduce the amount of any " +
            "education credit you can claim."),
        new("Future developments",
            "For the latest information about developments related to Form 1098-T " +
            "and its instructions, such as legislation enacted after they were " +
            "published, go to www.irs.gov/Form1098T."),
    ];

    // Student loan interest.
    private static readonly StatementParagraph[] StudentLoanInstructions =
    [
        new(string.Empty,
            "This is important tax information and is being furnished to the IRS. " +
            "If you are required to file a return, a negligence penalty or other " +
            "sanction may be imposed on you if the IRS determines that an " +
            "underpayment of tax results because you overstated a deduction for " +
            "student loan interest."),
        TruncatedTin,
        AccountNumber,
        new("Box 1",
            "Shows the interest received by the lender during the year on one or " +
            "more student loans made to you. For loans made on or after September 1, " +
            "2004, box 1 must include loan origination fees and capitalized interest " +
            "received in the year. See the Instructions for Form 1040 to determine " +
            "whether you can deduct this interest, and Pub. 970 for more information."),
        new("Box 2",
            "If checked, box 1 does not include loan origination fees and/or " +
            "capitalized interest for loans made before September 1, 2004."),
        new("Future developments",
            "For the latest information about developments related to Form 1098-E " +
            "and its instructions, such as legislation enacted after they were " +
            "published, go to www.irs.gov/Form1098E."),
    ];

    // HSA, Archer MSA and MA MSA distributions.
    private static readonly StatementParagraph[] SaInstructions =
    [
        new(string.Empty,
            "Distributions from a health savings account (HSA), Archer medical " +
            "savings account (MSA), or Medicare Advantage (MA) MSA are reported to " +
            "you on this form. Only one type of account is reported on each " +
            "Form 1099-SA. Distributions from these accounts may be taxable if they " +
            "are not used for qualified medical expenses. See Form 8853 or " +
            "Form 8889 and their instructions."),
        TruncatedTin,
        AccountNumber,
        new("Box 1",
            "Shows the amount received this year. The amount may have been a " +
            "direct payment to the medical service provider or distributed to you."),
        new("Box 2",
            "Shows the earnings on any excess contributions you withdrew from an " +
            "HSA or Archer MSA by the due date of your income tax return. If you " +
            "withdrew the excess plus earnings by the due date of your return, you " +
            "must include the earnings in your income in the year you received the " +
            "distribution, even if you used it to pay qualified medical expenses. " +
            "This amount is included in box 1."),
        new("Box 3",
            "Identifies the distribution you received. 1 — normal distribution; " +
            "2 — excess contributions; 3 — disability; 4 — death distribution " +
            "other than code 6; 5 — prohibited transaction; 6 — death distribution " +
            "after year of death to a nonspouse beneficiary."),
        new("Box 4",
            "If the account holder died, shows the fair market value of the account " +
            "on the date of death. See Pub. 969."),
        new("Box 5",
            "Shows the type of account that is reported on this Form 1099-SA."),
        new("Future developments",
            "For the latest information about developments related to Form 1099-SA " +
            "and its instructions, such as legislation enacted after they were " +
            "published, go to www.irs.gov/Form1099SA."),
    ];

    // HSA, Archer MSA and MA MSA contributions.
    private static readonly StatementParagraph[] SaContributionInstructions =
    [
        new(string.Empty,
            "The information on this form is submitted to the IRS by the trustee " +
            "or custodian of your health savings account (HSA), Archer medical " +
            "savings account (MSA), or Medicare Advantage (MA) MSA. Only one type " +
            "of account is reported on each Form 5498-SA. See Form 8853 or " +
            "Form 8889 and their instructions."),
        TruncatedTin,
        AccountNumber,
        new("Box 1",
            "Shows contributions to an Archer MSA made this year and through April 15 " +
            "of next year for this year. Contributions to an HSA or Archer MSA made by " +
            "your employer are shown on your Form W-2 in box 12 with code W."),
        new("Box 2",
            "Shows the total HSA or Archer MSA contributions made this year, and any " +
            "qualified HSA funding distribution from an IRA."),
        new("Box 3",
            "Shows the total HSA or Archer MSA contributions made this year and through " +
            "April 15 of next year for this year."),
        new("Box 4",
            "Shows any rollover contribution to this HSA or Archer MSA received from " +
            "another HSA or Archer MSA. A rollover is not included in the contribution " +
            "limits."),
        new("Box 5",
            "Shows the fair market value of your HSA, Archer MSA, or MA MSA at the end of " +
            "the year."),
        new("Box 6",
            "Shows the type of account that is reported on this Form 5498-SA."),
        new("When you receive this",
            "The trustee is required to furnish this statement to you by May 31, and " +
            "to file it with the IRS by the same date — a contribution for a tax " +
            "year can be made up to the due date of that year's return, so the form " +
            "cannot be completed in January. You do not need this form to file your " +
            "return; use your own records of contributions made."),
        new("Future developments",
            "For the latest information about developments related to Form 5498-SA " +
            "and its instructions, such as legislation enacted after they were " +
            "published, go to www.irs.gov/Form5498SA."),
    ];

    // Qualified tuition programs and Coverdell ESAs.
    private static readonly StatementParagraph[] QInstructions =
    [
        new(string.Empty,
            "This form reports distributions from a qualified tuition program (QTP) " +
            "under section 529 or a Coverdell education savings account (ESA) " +
            "under section 530. A distribution is not taxable if you used it to " +
            "pay qualified education expenses, if you transferred it between " +
            "trustees, or if you rolled it over to another qualified program " +
            "within 60 days. See Pub. 970."),
        new("Recipient's taxpayer identification number (TIN)",
            "For your protection, this form may show only the last four digits of " +
            "your TIN. However, the issuer has reported your complete TIN to the " +
            "IRS. If the distribution was made to the designated beneficiary, box 6 " +
            "is not checked."),
        AccountNumber,
        new("Box 1",
            "Shows the gross distribution paid to you this year from a QTP or a " +
            "Coverdell ESA. This amount is the total of the amounts shown in boxes 2 and 3."),
        new("Box 2",
            "Shows the earnings part of the gross distribution shown in box 1. It may be " +
            "negative if the account lost value. Generally, amounts distributed are " +
            "included in income unless they are used to pay qualified education " +
            "expenses, transferred between trustees, or rolled over."),
        new("Box 3",
            "Shows the basis part of the gross distribution shown in box 1."),
        new("Box 4",
            "Box 4a shows whether the distribution was a trustee-to-trustee transfer. " +
            "Box 4b shows whether it was a transfer from a QTP to a Roth IRA."),
        new("Box 5",
            "Shows whether the gross distribution was from a private or state QTP or from a " +
            "Coverdell ESA."),
        new("Box 6",
            "Shows whether the recipient is not the designated beneficiary of the account."),
        new("Future developments",
            "For the latest information about developments related to Form 1099-Q and its " +
            "instructions, such as legislation enacted after they were published, go to " +
            "www.irs.gov/Form1099Q."),
    ];

    // IRA contributions, required minimum distributions and fair market value.
    private static readonly StatementParagraph[] IraInstructions =
    [
        new(string.Empty,
            "The information on this form is submitted to the IRS by the trustee or " +
            "issuer of your individual retirement arrangement (IRA) to report " +
            "contributions, including any catch-up contributions, required minimum " +
            "distributions (RMDs), and the fair market value of the account. For " +
            "information about IRAs, see Pubs. 590-A, 590-B, and 560."),
        TruncatedTin,
        AccountNumber,
        new("Box 1",
            "Shows traditional IRA contributions for the year you made them, " +
            "including catch-up contributions. These contributions may be " +
            "deductible on your Form 1040 or 1040-SR. However, if you or your " +
            "spouse was an active participant in an employer's pension plan, these " +
            "contributions may not be deductible."),
        new("Box 2",
            "Shows any rollover, including a direct rollover to a traditional IRA " +
            "or Roth IRA, or a qualified rollover contribution to a Roth IRA, that " +
            "you made this year. It does not show any amounts you converted from " +
            "your traditional IRA, SEP IRA, or SIMPLE IRA to a Roth IRA — they are " +
            "shown in box 3."),
        new("Box 3",
            "Shows the amount converted from a traditional IRA, SEP IRA, or SIMPLE " +
            "IRA to a Roth IRA this year."),
        new("Box 4",
            "Shows amounts recharacterized from transferring any part of the " +
            "contribution (plus earnings) from one type of IRA to another."),
        new("Box 5",
            "Shows the fair market value of all investments in your account at " +
            "year end. However, if a decedent's name is shown, the amount reported " +
            "may be the fair market value on the date of death."),
        new("Box 6",
            "For endowment contracts only, shows the amount allocable to the cost " +
            "of life insurance. Subtract this amount from your allowable IRA " +
            "contribution included in box 1 to figure your IRA deduction."),
        new("Box 7",
            "May show the kind of IRA reported on this Form 5498."),
        new("Boxes 8 and 9",
            "Show SEP and SIMPLE contributions made in this year, including " +
            "contributions made in this year for a prior year."),
        new("Box 10",
            "Shows Roth IRA contributions you made this year and through April 15 " +
            "of next year. Do not deduct them on your income tax return."),
        new("Boxes 11–12b",
            "If box 11 is checked, you must take a required minimum distribution " +
            "(RMD) for next year. An RMD may be required even if this box is not " +
            "checked. If you do not take the RMD, you are subject to an excise tax. " +
            "Box 12a shows the date by which it must be made and box 12b the amount. " +
            "See Pub. 590-B."),
        new("Boxes 13a–13c",
            "Show the amount of a postponed or late contribution made this year " +
            "for a prior year, the year it is for, and the code describing why it " +
            "was allowed — a federally declared disaster, service in a combat " +
            "zone, or similar."),
        new("Boxes 14a and 14b",
            "Show the amount of any repayment of a qualified reservist " +
            "distribution, a qualified disaster distribution, or a birth or " +
            "adoption distribution, and the code for which kind it was."),
        new("Boxes 15a and 15b",
            "Show the fair market value of certain specified assets held in your " +
            "IRA that may not have a readily available fair market value, and a " +
            "code for the kind of asset. See the Instructions for Forms 1099-R " +
            "and 5498."),
        new("When you receive this",
            "The trustee is required to furnish this statement to you by May 31, " +
            "and to file it with the IRS by the same date — a contribution for a " +
            "tax year can be made up to the due date of that year's return, so the " +
            "form cannot be completed in January. You do not need it to file your " +
            "return. The fair market value and RMD information must reach you by " +
            "January 31 and may arrive separately."),
        new("Future developments",
            "For the latest information about developments related to Form 5498 " +
            "and its instructions, such as legislation enacted after they were " +
            "published, go to www.irs.gov/Form5498."),
    ];

    // Patronage dividends from cooperatives.
    private static readonly StatementParagraph[] PatrInstructions =
    [
        new(string.Empty,
            "Distributions you received from a cooperative may be includible in " +
            "your income. Generally, if you are an individual, report any amounts " +
            "shown in boxes 1, 2, 3, and 5 as income on Schedule C (Form 1040) or " +
            "Schedule F (Form 1040), unless the distribution relates to personal " +
            "items purchased from the cooperative. See Pub. 225 and the " +
            "Instructions for Form 8995 and Form 8995-A."),
        TruncatedTin,
        AccountNumber,
        new("Box 1",
            "Shows patronage dividends paid to you during the year in cash, " +
            "qualified written notices of allocation (at stated dollar value), or " +
            "other property (not including nonqualified written notices of allocation)."),
        new("Box 2",
            "Shows nonpatronage distributions paid to you during the year in cash, " +
            "qualified written notices of allocation, or other property. Only a " +
            "cooperative exempt under section 521 completes this box."),
        new("Box 3",
            "Shows per-unit retain allocations paid to you during the year in " +
            "cash, qualified per-unit retain certificates, or other property."),
        new("Box 4",
            "Shows backup withholding. Generally, a cooperative must backup " +
            "withhold if you did not furnish your TIN. See Form W-9. Include this " +
            "amount on your income tax return as tax withheld."),
        new("Box 5",
            "Shows amounts you received when you redeemed nonqualified written " +
            "notices of allocation and nonqualified per-unit retain certificates. " +
            "Because these were not taxable when issued to you, you must report " +
            "the redemption as ordinary income to the extent of the stated dollar value."),
        new("Box 6",
            "Shows your portion of the cooperative's section 199A(g) deduction " +
            "passed through to you. See the Instructions for Form 8995-A."),
        new("Box 7",
            "Shows qualified payments under section 199A(b)(7), used to figure " +
            "any patron reduction to your section 199A(a) deduction."),
        new("Boxes 8 and 9",
            "Show the section 199A(a) qualified items, and the portion of them " +
            "that is from a specified service trade or business (SSTB), from the " +
            "cooperative's trade or business."),
        new("Boxes 10–12",
            "Show credits and deductions passed through to you: the investment " +
            "credit, the work opportunity credit, and other credits and deductions " +
            "named by the form they are claimed on. Take them into account when " +
            "figuring any allowable credit."),
        new("Box 13",
            "If checked, shows that the cooperative is a specified agricultural " +
            "or horticultural cooperative."),
        new("Boxes 14–16",
            "State income tax withheld reporting boxes."),
        new("Future developments",
            "For the latest information about developments related to Form 1099-PATR " +
            "and its instructions, such as legislation enacted after they were " +
            "published, go to www.irs.gov/Form1099PATR."),
    ];

    // Gambling winnings and withholding.
    private static readonly StatementParagraph[] W2GInstructions =
    [
        new(string.Empty,
            "This is important tax information and is being furnished to the IRS. " +
            "If you are required to file a return, a negligence penalty or other " +
            "sanction may be imposed on you if this income is taxable and the IRS " +
            "determines that it has not been reported."),
        new(string.Empty,
            "Generally, report gambling winnings on the “Other income” line of " +
            "Schedule 1 (Form 1040). You can deduct gambling losses as an " +
            "itemized deduction on Schedule A (Form 1040), but only up to the " +
            "amount of your winnings. You cannot deduct losses that are more than " +
            "your winnings, and you cannot reduce your winnings by your losses and " +
            "report the difference. Keep an accurate record of your winnings and " +
            "losses and be able to prove them with receipts, tickets, statements, " +
            "or similar records. See Pub. 529."),
        new("Recipient's taxpayer identification number (TIN)",
            "For your protection, this form may show only the last four digits of " +
            "your TIN. However, the issuer has reported your complete TIN to the " +
            "IRS. If you did not provide your TIN to the payer, the winnings are " +
            "subject to backup withholding at the rate in effect when they were paid."),
        new("Box 1",
            "Shows the amount of gambling winnings you received this year. If you " +
            "receive winnings as part of a group, see the instructions for Form 5754."),
        new("Box 2",
            "Shows the date you won."),
        new("Box 3",
            "Shows the type of wager — a horse or dog race, jai-alai, a " +
            "state-conducted lottery, keno, bingo, slot machines, poker, or " +
            "another type of gambling."),
        new("Box 4",
            "Shows any federal income tax withheld from your winnings. Include " +
            "this amount on your income tax return as tax withheld. Regular " +
            "gambling withholding applies where the winnings are more than a set " +
            "threshold for the type of wager; backup withholding applies where " +
            "you did not give the payer your TIN."),
        new("Boxes 5 and 6",
            "Show the machine, race, game, or lottery drawing the winnings came from."),
        new("Box 7",
            "Shows winnings from identical wagers — wagers placed on the same " +
            "outcome and paid at the same time. See the instructions for Form W-2G."),
        new("Boxes 8, 10 and 11–12",
            "Show the cashier, the window, and the identification the payer checked " +
            "to confirm who you are. These are the payer's own records of the transaction."),
        new("Boxes 13–15",
            "State income tax withheld reporting boxes. If state tax was withheld, " +
            "you may be required to file a return with that state even if you do " +
            "not live there."),
        new("Not a Form W-2",
            "Gambling winnings are not wages. This form is filed with the IRS as an " +
            "information return; a Form W-2 reports employment and is filed with the " +
            "Social Security Administration."),
        new("Future developments",
            "For the latest information about developments related to Form W-2G " +
            "and its instructions, such as legislation enacted after they were " +
            "published, go to www.irs.gov/FormW2G."),
    ];

    // Interest on qualified passenger vehicle loans, deductible for 2025 through 2028.
    private static readonly StatementParagraph[] VehicleLoanInstructions =
    [
        new(string.Empty,
            "This statement reports interest you paid during the year on a loan " +
            "secured by a qualifying passenger vehicle. Under legislation enacted " +
            "in 2025, you may be able to deduct this interest on your federal " +
            "income tax return for tax years 2025 through 2028, whether or not " +
            "you itemize deductions. The deduction is limited, and it phases out " +
            "above certain income levels."),
        new(string.Empty,
            "The interest qualifies only if the loan was used to buy a vehicle " +
            "whose original use began with you and whose final assembly took " +
            "place in the United States. Boxes 6 and 7 show whether your lender " +
            "has recorded those two conditions as met. If either is unchecked, " +
            "the interest in box 1 is generally not deductible."),
        TruncatedTin,
        AccountNumber,
        new("Box 1",
            "Shows the interest you paid on the vehicle loan during the calendar " +
            "year. This amount does not include amounts paid toward the principal " +
            "of the loan, nor any fees or insurance charged with your payments."),
        new("Boxes 2a–2d",
            "Show the year, make and model of the vehicle, and its vehicle " +
            "identification number (VIN). Check the VIN against your own records — the " +
            "IRS matches this statement to your return by it."),
        new("Boxes 3a and 3b",
            "Show the date the loan was made and, where the lender acquired " +
            "the loan from someone else, the date it was acquired. Interest on a " +
            "loan made before January 1, 2025 does not qualify for the deduction."),
        new("Box 4",
            "Shows the principal outstanding on the loan. If the loan originated during " +
            "the year, this is the principal as of the origination date; otherwise it is " +
            "the principal as of January 1."),
        new("Box 5",
            "Do not deduct this amount. It is a refund or credit of interest you " +
            "overpaid in an earlier year. If you deducted that interest, you may " +
            "have to include part or all of this amount in income. No adjustment " +
            "to your earlier return is required."),
        new("Box 6",
            "If checked, the original use of the vehicle began with you — the " +
            "vehicle was new when you bought it. Interest on a loan for a used " +
            "vehicle does not qualify."),
        new("Box 7",
            "If checked, final assembly of the vehicle occurred in the United States."),
        new("Future developments",
            "For the latest information about developments related to Form 1098-VLI " +
            "and its instructions, such as legislation enacted after they were " +
            "published, go to www.irs.gov/Form1098VLI."),
    ];

    // Coverdell education savings account contributions.
    private static readonly StatementParagraph[] CoverdellInstructions =
    [
        new(string.Empty,
            "This form reports contributions made to your Coverdell education savings " +
            "account (ESA). The information is submitted to the IRS by the trustee or " +
            "issuer of the account. Contributions to a Coverdell ESA are not deductible, " +
            "but distributions used to pay qualified education expenses are generally " +
            "tax free. See Pub. 970."),
        TruncatedTin,
        AccountNumber,
        new("Box 1",
            "Shows contributions to your Coverdell ESA made this year and through April 15 " +
            "of next year for this year. Contributions are limited, and the limit is reduced " +
            "or eliminated above certain income levels."),
        new("Box 2",
            "Shows any rollover contribution to this Coverdell ESA received from another " +
            "Coverdell ESA or from a qualified tuition program. A rollover does not count " +
            "against the contribution limit."),
        new("When you receive this",
            "The trustee is required to furnish this statement by May 31, because a " +
            "contribution for a tax year can be made up to the due date of that year’s return. " +
            "You do not need it to file your return."),
        new("Future developments",
            "For the latest information about developments related to Form 5498-ESA " +
            "and its instructions, such as legislation enacted after they were " +
            "published, go to www.irs.gov/Form5498ESA."),
    ];

    // Changes in corporate control and capital structure.
    private static readonly StatementParagraph[] CapInstructions =
    [
        new(string.Empty,
            "This form reports that a corporation in which you held stock has had a change " +
            "in control or a substantial change in capital structure, and that you received " +
            "cash, stock or other property in exchange for your shares. You may have to " +
            "recognize a gain. Report it on Form 8949 and Schedule D (Form 1040). See Pub. 550."),
        TruncatedTin,
        AccountNumber,
        new("Box 1",
            "Shows the date on which the shares were exchanged for cash, stock or other property."),
        new("Box 2",
            "Shows the aggregate amount of cash and the fair market value of any stock or " +
            "other property you received in exchange for your shares. Your gain is this " +
            "amount less your basis in the shares."),
        new("Box 3",
            "Shows the number of shares of the corporation’s stock you exchanged."),
        new("Box 4",
            "Shows the classes of stock exchanged."),
        new("Future developments",
            "For the latest information about developments related to Form 1099-CAP " +
            "and its instructions, such as legislation enacted after they were " +
            "published, go to www.irs.gov/Form1099CAP."),
    ];

    // Long-term care insurance premiums.
    private static readonly StatementParagraph[] LpsInstructions =
    [
        new(string.Empty,
            "This statement reports premiums you paid during the year on a qualified " +
            "long-term care insurance contract. Depending on your circumstances, some or all " +
            "of these premiums may be treated as a medical expense on Schedule A (Form 1040), " +
            "subject to an age-based limit. See Pub. 502."),
        TruncatedTin,
        AccountNumber,
        new("Box 1",
            "Shows the premiums received for the long-term care insurance contract during "+
            "the calendar year."),
        new("Box 2",
            "Shows whether the insured is you or your spouse. Where the insured is neither — " +
            "a parent, for example — the insured’s name and taxpayer identification number " +
            "are shown separately on this statement."),
        new("Future developments",
            "For the latest information about developments related to Form 1099-LPS " +
            "and its instructions, such as legislation enacted after they were " +
            "published, go to www.irs.gov/Form1099LPS."),
    ];

    // Investment in a life insurance contract and its surrender amount.
    private static readonly StatementParagraph[] SbInstructions =
    [
        new(string.Empty,
            "You received this statement because you sold or transferred a life " +
            "insurance contract, or an interest in one, in a reportable policy sale. " +
            "It reports your investment in the contract and its surrender amount, " +
            "which you need in order to figure your gain on the sale. See Pub. 525 " +
            "and the Instructions for Form 1099-LS and Form 1099-SB."),
        TruncatedTin,
        AccountNumber,
        new("Policy number",
            "Shows the number of the life insurance contract that was sold or " +
            "transferred."),
        new("Box 1",
            "Shows your investment in the contract, as determined by the issuer. " +
            "Generally this is the total premiums you paid, less any amounts " +
            "previously received under the contract that were not included in income."),
        new("Box 2",
            "Shows the surrender amount of the contract. This is the amount you " +
            "would have received had you surrendered the policy rather than selling it."),
        new("Future developments",
            "For the latest information about developments related to Form 1099-SB " +
            "and its instructions, such as legislation enacted after they were " +
            "published, go to www.irs.gov/Form1099SB."),
    ];

    // Payments for the sale or assignment of a life insurance contract.
    private static readonly StatementParagraph[] LsInstructions =
    [
        new(string.Empty,
            "You received this statement because you were paid for selling or " +
            "transferring a life insurance contract, or an interest in one, in a " +
            "reportable policy sale. The amount you were paid may be partly taxable. " +
            "To figure any gain, you also need your investment in the contract, " +
            "which the issuer reports to you on Form 1099-SB. See Pub. 525."),
        TruncatedTin,
        AccountNumber,
        new("Policy number",
            "Shows the number of the life insurance contract that was sold or " +
            "transferred."),
        new("Box 1",
            "Shows the amount paid to you for the contract or the interest in it."),
        new("Box 2",
            "Shows the date of the sale."),
        new("Issuer’s name",
            "Shows the entity responsible for administering the contract, where " +
            "that is not the acquirer named on this statement. It is the issuer who " +
            "will report your investment in the contract on Form 1099-SB."),
        new("Future developments",
            "For the latest information about developments related to Form 1099-LS " +
            "and its instructions, such as legislation enacted after they were " +
            "published, go to www.irs.gov/Form1099LS."),
    ];

    // ABLE account distributions.
    private static readonly StatementParagraph[] QaInstructions =
    [
        new(string.Empty,
            "This form reports distributions from an ABLE account — a tax-advantaged " +
            "savings account for an eligible individual with a disability, established " +
            "under section 529A. A distribution is not taxable to the extent it does not " +
            "exceed the designated beneficiary’s qualified disability expenses for the " +
            "year. See Pub. 907 and the Instructions for Form 5329."),
        TruncatedTin,
        AccountNumber,
        new("Box 1",
            "Shows the gross distribution paid to you this year from the ABLE account. " +
            "This is the total of boxes 2 and 3."),
        new("Box 2",
            "Shows the earnings part of the gross distribution in box 1. It may be negative " +
            "if the account lost value. Earnings are included in income only to the extent " +
            "the distribution exceeds qualified disability expenses, and an amount included " +
            "in income may also be subject to a 10% additional tax."),
        new("Box 3",
            "Shows the basis part of the gross distribution in box 1. The basis is never " +
            "taxable."),
        new("Box 4",
            "Shows whether the distribution was a program-to-program transfer to another " +
            "ABLE account for the same beneficiary or an eligible family member. A transfer " +
            "is not a taxable distribution."),
        new("Box 5",
            "If checked, the account was closed during the year and this is the final " +
            "Form 1099-QA for it."),
        new("Box 6",
            "If checked, the recipient of the distribution is not the designated " +
            "beneficiary of the account."),
        new("Future developments",
            "For the latest information about developments related to Form 1099-QA " +
            "and its instructions, such as legislation enacted after they were " +
            "published, go to www.irs.gov/Form1099QA."),
    ];

    // ABLE account contributions.
    private static readonly StatementParagraph[] QaContributionInstructions =
    [
        new(string.Empty,
            "This form reports contributions to an ABLE account, established under section " +
            "529A for an eligible individual with a disability. Contributions are not " +
            "deductible on your federal return, but the earnings grow tax free and " +
            "distributions used for qualified disability expenses are not taxed. Some states " +
            "allow a deduction. See Pub. 907."),
        TruncatedTin,
        AccountNumber,
        new("Box 1",
            "Shows contributions made to the ABLE account this year, including any allowed " +
            "under the ABLE to Work rules for a working beneficiary. Total annual " +
            "contributions from all sources are limited."),
        new("Box 2",
            "Shows rollovers from another ABLE account, or from a qualified tuition program " +
            "to an ABLE account for the same beneficiary or an eligible family member."),
        new("Box 3",
            "Shows cumulative contributions made to the account since it was opened, " +
            "including rollovers and program-to-program transfers."),
        new("Box 4",
            "Shows the fair market value of the ABLE account at the end of the year."),
        new("Box 5",
            "If checked, the account was opened during the year covered by this form."),
        new("Boxes 6 and 7",
            "Show the basis on which the designated beneficiary is eligible for an ABLE account, " +
            "and a code for the type of disability."),
        new("Box 8",
            "Shows any rollover from a Trump account to this ABLE account."),
        new("When you receive this",
            "The issuer is required to furnish this statement by May 31. You do not need it " +
            "to file your return."),
        new("Future developments",
            "For the latest information about developments related to Form 5498-QA " +
            "and its instructions, such as legislation enacted after they were " +
            "published, go to www.irs.gov/Form5498QA."),
    ];

    // Trump (children's savings) accounts.
    private static readonly StatementParagraph[] TrumpAccountInstructions =
    [
        new(string.Empty,
            "This form reports contributions to a Trump account, a tax-advantaged savings " +
            "account for a child established under legislation enacted in 2025. The " +
            "information is submitted to the IRS by the trustee of the account."),
        TruncatedTin,
        AccountNumber,
        new("Box 1",
            "Shows contributions made to the account this year, including any one-time " +
            "federal pilot program contribution and any qualified general contributions."),
        new("Box 2",
            "Shows any qualified rollover contribution received from another account."),
        new("Box 3",
            "Shows contributions made by an employer under section 128. Employer contributions " +
            "within the limit are not included in your income."),
        new("Box 4",
            "Shows any other contributions to the account."),
        new("Box 5",
            "Shows the basis, or investment in the contract. Distributions are not taxed to " +
            "the extent of basis."),
        new("Box 6",
            "Shows the fair market value of the account at the end of the year."),
        new("When you receive this",
            "The trustee is required to furnish this statement by May 31. You do not need it " +
            "to file your return."),
        new("Future developments",
            "For the latest information about developments related to Form 5498-TA " +
            "and its instructions, such as legislation enacted after they were " +
            "published, go to www.irs.gov/Form5498TA."),
    ];

    // Exercise of an incentive stock option.
    private static readonly StatementParagraph[] IsoInstructions =
    [
        new(string.Empty,
            "You received this form because you exercised an incentive stock option (ISO) " +
            "during the year. No income is recognized when you exercise an ISO, and the " +
            "exercise is not reported on your Form W-2 — but the difference between the " +
            "fair market value on the exercise date and the price you paid is an adjustment " +
            "for the alternative minimum tax. See the Instructions for Form 6251."),
        new(string.Empty,
            "Keep this form. You will need it to figure your basis, and your gain or " +
            "loss, when you sell the shares. Whether the sale is taxed as a capital gain " +
            "or partly as ordinary income depends on how long you hold them after the " +
            "exercise and after the grant. See Pub. 525."),
        TruncatedTin,
        AccountNumber,
        new("Box 1",
            "Shows the date the incentive stock option was granted to you."),
        new("Box 2",
            "Shows the date you exercised the option."),
        new("Box 3",
            "Shows the price per share you paid to exercise the option."),
        new("Box 4",
            "Shows the fair market value of a share on the date you exercised the option. " +
            "The excess of box 4 over box 3, times the shares in box 5, is generally " +
            "the amount of your alternative minimum tax adjustment."),
        new("Box 5",
            "Shows the number of shares transferred to you when you exercised the option."),
        new("Box 6",
            "If the corporation whose stock was transferred is not the corporation that " +
            "granted the option, shows the name of the corporation whose stock you hold."),
        new("Future developments",
            "For the latest information about developments related to Form 3921 " +
            "and its instructions, such as legislation enacted after they were " +
            "published, go to www.irs.gov/Form3921."),
    ];

    // Transfer of stock acquired under an employee stock purchase plan.
    private static readonly StatementParagraph[] EsppInstructions =
    [
        new(string.Empty,
            "You received this form because you acquired shares under an employee stock " +
            "purchase plan and legal title to them was transferred to you. You do not " +
            "report anything on your return because of the transfer itself — but you will " +
            "need this form to figure your basis and your gain or loss when you sell the " +
            "shares, and part of that gain may be ordinary income rather than capital " +
            "gain. See Pub. 525."),
        TruncatedTin,
        AccountNumber,
        new("Box 1",
            "Shows the date the option was granted, which for most plans is the first day " +
            "of the offering period."),
        new("Box 2",
            "Shows the date the option was exercised, which for most plans is the date the " +
            "shares were bought for you at the end of the offering period."),
        new("Box 3",
            "Shows the fair market value of a share on the grant date."),
        new("Box 4",
            "Shows the fair market value of a share on the exercise date."),
        new("Box 5",
            "Shows the price per share you actually paid."),
        new("Box 6",
            "Shows the number of shares to which legal title was transferred."),
        new("Box 7",
            "Shows the date legal title to the shares was transferred to you."),
        new("Box 8",
            "If the exercise price was not fixed or determinable on the grant date, shows " +
            "the price per share as if the option had been exercised on that date. Where " +
            "this box is filled in, use it rather than box 5 to figure the ordinary income " +
            "part of your gain."),
        new("Future developments",
            "For the latest information about developments related to Form 3922 " +
            "and its instructions, such as legislation enacted after they were " +
            "published, go to www.irs.gov/Form3922."),
    ];

    // Sales or exchanges of digital assets.
    private static readonly StatementParagraph[] DigitalAssetInstructions =
    [
        new(string.Empty,
            "Brokers must report proceeds from sales and exchanges of digital assets to " +
            "you and to the IRS. A digital asset is any digital representation of value " +
            "recorded on a cryptographically secured distributed ledger, including " +
            "convertible virtual currency, stablecoins and non-fungible tokens. See the " +
            "Instructions for Form 8949 and Pub. 544."),
        new(string.Empty,
            "Report each disposition on Form 8949 and Schedule D (Form 1040). A sale, an " +
            "exchange of one digital asset for another, and a payment for goods or " +
            "services are all dispositions — exchanging one token for another is taxable " +
            "even though no cash changed hands."),
        TruncatedTin,
        AccountNumber,
        new("Boxes 1a–1c",
            "Show the code for the kind of digital asset, its name, and the number of " +
            "units you disposed of. The unit quantity may carry many decimal places; use " +
            "it as shown rather than rounding it."),
        new("Boxes 1d and 1e",
            "Show the dates the asset was acquired and disposed of. Box 1d may be blank " +
            "if box 9 is checked or if the units were acquired on a variety of dates."),
        new("Box 1f",
            "Shows the gross proceeds, reduced by transaction costs where the broker has " +
            "them. Report this on Form 8949."),
        new("Box 1g",
            "Shows the cost or other basis of the units disposed of. If box 2 is not " +
            "checked, the basis was not reported to the IRS and may be blank — you are " +
            "responsible for determining it. Keep your own records of what you paid."),
        new("Boxes 1h and 1i",
            "Show accrued market discount and any loss disallowed by a wash sale."),
        new("Box 2",
            "If checked, the basis in box 1g was reported to the IRS."),
        new("Boxes 3a and 3b",
            "Show whether box 1f is gross or net proceeds, and whether the asset was held in " +
            "a Qualified Opportunity Fund."),
        new("Box 4",
            "Shows backup withholding. Generally a broker must backup withhold if you did " +
            "not furnish your TIN. Include this amount on your return as tax withheld."),
        new("Box 5",
            "If checked, you cannot take a loss on this disposition based on the proceeds shown."),
        new("Box 6",
            "Shows whether the gain or loss is short-term, long-term or ordinary."),
        new("Box 7",
            "If checked, you received only cash. If it is not checked, you received other " +
            "property or a service and the fair market value of what you received is part " +
            "of your proceeds."),
        new("Box 8",
            "If checked, the broker relied on information you provided about when and for " +
            "how much you acquired the asset. The broker did not verify it and you remain " +
            "responsible for its accuracy."),
        new("Box 9",
            "If checked, the units were a noncovered security and boxes 1d, 1g, 1h, 1i and 2 " +
            "may be blank."),
        new("Boxes 11a–11c",
            "Show whether the proceeds were from qualifying stablecoins or specified " +
            "non-fungible tokens, the number of transactions aggregated, and the part of " +
            "the proceeds attributable to a first sale of an NFT."),
        new("Boxes 12a and 12b",
            "Show units transferred into your account and the date, where the broker has " +
            "that information."),
        new("Boxes 14–16",
            "State income tax withheld reporting boxes."),
        new("Future developments",
            "For the latest information about developments related to Form 1099-DA " +
            "and its instructions, such as legislation enacted after they were " +
            "published, go to www.irs.gov/Form1099DA."),
    ];

    // Long-term care and accelerated death benefits.
    private static readonly StatementParagraph[] LtcInstructions =
    [
        new(string.Empty,
            "Payments you received under a long-term care insurance contract, or accelerated " +
            "death benefits paid under a life insurance contract because the insured is " +
            "chronically or terminally ill, are reported on this form. They may or may not " +
            "be taxable. Use Form 8853 to figure the taxable amount, and see Pub. 525."),
        new(string.Empty,
            "Benefits paid under a qualified contract to reimburse actual costs of care " +
            "are generally not taxable. Benefits paid on a per diem basis are not taxable " +
            "up to a daily limit, which changes each year — anything above it is taxable " +
            "unless your actual costs were higher."),
        TruncatedTin,
        AccountNumber,
        new("Box 1",
            "Shows the gross benefits paid under a long-term care insurance contract during " +
            "the year."),
        new("Box 2",
            "Shows accelerated death benefits paid under a life insurance contract."),
        new("Box 3",
            "Shows whether the benefits were paid on a per diem basis or reimbursed actual " +
            "expenses. This determines how you figure the taxable amount on Form 8853."),
        new("Insured's name",
            "Shows who was insured, where that is not the person this statement is addressed " +
            "to — a child paying premiums on a parent's policy receives the form, and the " +
            "parent is the insured."),
        new("Box 4",
            "If checked, the contract is a qualified long-term care insurance contract " +
            "under section 7702B."),
        new("Box 5",
            "Shows whether the insured was certified chronically ill or terminally ill, and " +
            "the date of the certification. A physician must certify the illness within " +
            "the 12 months before the benefits were paid."),
        new("Future developments",
            "For the latest information about developments related to Form 1099-LTC " +
            "and its instructions, such as legislation enacted after they were " +
            "published, go to www.irs.gov/Form1099LTC."),
    ];

    // Motor vehicle, boat, and airplane donations.
    private static readonly StatementParagraph[] DonatedVehicleInstructions =
    [
        new(string.Empty,
            "This acknowledges your contribution of a motor vehicle, boat or airplane to the charity " +
            "named on it. <b>Keep it.</b> You must attach Copy B to your return to claim a " +
            "deduction of more than $500, and the return will be disallowed without it."),
        new(string.Empty,
            "What you may deduct depends on what the charity did with the vehicle, which is " +
            "what boxes 4, 5 and 7 record. If the charity sold it without significant use or " +
            "material improvement, your deduction is generally limited to the gross proceeds " +
            "in box 4c — not to the vehicle's fair market value. See Pub. 526 and Pub. 561."),
        TruncatedTin,
        AccountNumber,
        new("Box 1",
            "Shows the date you contributed the vehicle."),
        new("Boxes 2a–2d and 3",
            "Show the odometer reading, the year, make and model, and the vehicle identification " +
            "number, hull number or aircraft registration."),
        new("Boxes 4a–4c",
            "If box 4a is checked, the charity sold the vehicle to an unrelated party in an arm's " +
            "length transaction and your deduction is generally limited to the gross proceeds " +
            "in box 4c."),
        new("Boxes 5a–5c",
            "If box 5a or 5b is checked, the charity intends to make significant use of the " +
            "vehicle, materially improve it, or give it to a needy individual. In those cases " +
            "your deduction is generally the vehicle's fair market value rather than the sale proceeds."),
        new("Boxes 6a–6c",
            "Show whether the charity gave you goods or services in return, and what they were " +
            "worth. Reduce your deduction by that value. An intangible religious benefit does " +
            "not reduce it."),
        new("Box 7",
            "If checked, you may not claim a deduction of more than $500 for this vehicle whatever " +
            "its value."),
        new("Future developments",
            "For the latest information about developments related to Form 1098-C " +
            "and its instructions, such as legislation enacted after they were " +
            "published, go to www.irs.gov/Form1098C."),
    ];

    // Payments under a government order or agreement.
    private static readonly StatementParagraph[] FineInstructions =
    [
        new(string.Empty,
            "A government or governmental entity reports on this form amounts you are required " +
            "to pay under a court order or an agreement in relation to a violation of law or a " +
            "potential violation. It is filed under section 6050X."),
        new(string.Empty,
            "<b>This form does not tell you what you may deduct.</b> Section 162(f) generally " +
            "disallows a deduction for a fine or penalty paid to a government, but amounts " +
            "identified as restitution, remediation or coming into compliance may be deductible " +
            "if you can establish them. The amounts in boxes 2, 3 and 4 are what the order " +
            "identified, not a determination of deductibility. See section 162(f) and the " +
            "regulations under it."),
        TruncatedTin,
        AccountNumber,
        new("Box 1",
            "Shows the total you are required to pay under the order or agreement."),
        new("Box 2",
            "Shows the amount identified as for a violation or potential violation of law."),
        new("Box 3",
            "Shows the amount identified as restitution or remediation."),
        new("Box 4",
            "Shows the amount identified as paid to come into compliance with a law."),
        new("Boxes 5–8",
            "Show the date of the order or agreement, the court or entity that issued it, " +
            "the case number and the case name."),
        new("Box 9",
            "Shows a code describing the order or agreement."),
        new("Future developments",
            "For the latest information about developments related to Form 1098-F " +
            "and its instructions, such as legislation enacted after they were " +
            "published, go to www.irs.gov/Form1098F."),
    ];

    // Credit distributions from tax credit bonds.
    private static readonly StatementParagraph[] BondCreditInstructions =
    [
        new(string.Empty,
            "This form reports tax credits distributed to you from tax credit bonds or from a " +
            "regulated investment company or partnership holding them. The credit is treated " +
            "as interest income and is also allowable as a credit. See Form 8912."),
        TruncatedTin,
        AccountNumber,
        new("Box 1",
            "Shows the total credit distributed to you during the year. This is the total of " +
            "the monthly amounts in boxes 5a through 5l."),
        new("Boxes 2a and 2b",
            "Show a code for the kind of identifier and the identifier the issuer assigned to " +
            "the bond."),
        new("Box 3",
            "Shows a code for the kind of bond the credit came from."),
        new("Boxes 5a–5l",
            "Show the credit allowed for each month of the year."),
        new("Box 6",
            "May carry additional information from the issuer."),
        new("Future developments",
            "For the latest information about developments related to Form 1097-BTC " +
            "and its instructions, such as legislation enacted after they were " +
            "published, go to www.irs.gov/Form1097BTC."),
    ];

    // Qualifying longevity annuity contract premiums.
    private static readonly StatementParagraph[] QlacInstructions =
    [
        new(string.Empty,
            "A qualifying longevity annuity contract (QLAC) is an annuity bought inside an " +
            "IRA or a retirement plan that begins paying at an advanced age. Its value is " +
            "left out of the account balance used to figure your required minimum " +
            "distributions, which is why it is reported separately. See Pub. 590-B."),
        new(string.Empty,
            "You do not report anything from this form on your return. Keep it with your " +
            "records — it is what supports leaving the contract's value out of the balance " +
            "your required minimum distribution is figured from."),
        TruncatedTin,
        AccountNumber,
        new("Boxes 1a and 1b",
            "Show the annuity amount payable and the date payments are scheduled to start."),
        new("Box 2",
            "If checked, the start date may be accelerated."),
        new("Box 3",
            "Shows the total premiums paid for the contract."),
        new("Box 4",
            "Shows the fair market value of the contract at the end of the year."),
        new("Boxes 5a–5l",
            "Show each premium paid during the year and the day of the month it was paid."),
        new("Future developments",
            "For the latest information about developments related to Form 1098-Q " +
            "and its instructions, such as legislation enacted after they were " +
            "published, go to www.irs.gov/Form1098Q."),
    ];
}
