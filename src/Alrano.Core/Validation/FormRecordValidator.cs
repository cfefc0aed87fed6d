/*
 * Checks one FormRecord against the form type and tax year it will be filed under, and collects
 * every problem as a coded error or warning in a single ValidationResult instead of stopping at
 * the first one. Validate runs six passes in a fixed order: payee identity and address, the sign,
 * precision and size of every money box, which boxes belong on the chosen form, federal
 * withholding against the payment, the state blocks, and the link a correction needs. Each pass
 * only appends to the shared result. Box membership comes from static tables of (getter, field
 * name, label) tuples, so one loop can serve a whole group of boxes. Layout questions, such as the
 * primary amount, the tip parent box and whether a form reports anything, are delegated to
 * FormBoxLayout.
 */
using Alrano.Core.Domain;
using Alrano.Core.Forms;

namespace Alrano.Core.Validation;

/// <summary>
/// Everything that needs only a <see cref="FormRecord"/> in hand: the payee's
/// name, TIN and address, the money, and which boxes belong on which form.
/// </summary>
public class FormRecordValidator
{
    /// <param name="allowAtsTestTins">
    /// Accept the TINs used in the IRS's test files.
    /// </param>
    public ValidationResult Validate(FormRecord record, FormType formType, int taxYear, bool allowAtsTestTins = false)
    {
        // One result is shared by every pass. A pass can return early only from itself, so a
        // record with a bad TIN still gets its money, box, state and correction checks. The caller
        // sees all findings at once.
        var result = new ValidationResult();
        // The TIN check is an identity check, so the ATS test-TIN switch is passed only to this
        // pass.
        ValidateRecipient(record, result, allowAtsTestTins);
        ValidateMoneyShape(record, result);
        ValidateFormBoxes(record, formType, taxYear, result);
        ValidateWithholding(record, formType, result);
        ValidateStateRecords(record, result);
        ValidateCorrection(record, result);
        return result;
    }

    // ---------------------------------------------------------------------
    // Payee identity.
    // ---------------------------------------------------------------------
    private static void ValidateRecipient(FormRecord record, ValidationResult result, bool allowAtsTestTins)
    {
        // All identity checks read from the record's recipient snapshot. The field names used in
        // messages are RecipientSnapshot property names, not FormRecord ones.
        var r = record.Recipient;

        // The length test runs on the trimmed name, so "  A " counts as one character and gets
        // RECIPIENT_NAME_SHORT rather than passing. A blank name gets only the missing error
        // because of the else.
        if (string.IsNullOrWhiteSpace(r.Name))
            result.Error("RECIPIENT_NAME_MISSING", nameof(RecipientSnapshot.Name),
                "The payee name is required.");
        else if (r.Name.Trim().Length < 2)
            result.Error("RECIPIENT_NAME_SHORT", nameof(RecipientSnapshot.Name),
                "The payee name is too short to be a real name.");

        // TIN rules are not repeated here. Whatever TinValidator returns is merged into this
        // result with AddRange, under the Tin field name.
        result.AddRange(TinValidator.Validate(
            r.Tin, r.TinType, nameof(RecipientSnapshot.Tin), allowAtsTestTins));

        // The street and city checks run for domestic and foreign addresses alike, before the
        // split below.
        if (string.IsNullOrWhiteSpace(r.AddressLine1))
            result.Error("ADDRESS_MISSING", nameof(RecipientSnapshot.AddressLine1),
                "A street address is required on every information return.");

        if (string.IsNullOrWhiteSpace(r.City))
            result.Error("CITY_MISSING", nameof(RecipientSnapshot.City), "A city is required.");

        // A blank country code counts as a US address, and so does "US" in any letter case. Any
        // other code, such as "CA", takes the foreign path, which checks the code and does no ZIP
        // check.
        if (string.IsNullOrWhiteSpace(r.CountryCode) ||
            r.CountryCode.Equals("US", StringComparison.OrdinalIgnoreCase))
            ValidateDomesticAddress(r, result);
        else
            ValidateForeignAddress(r, result);
    }

    /// <summary>
    /// Runs for US addresses only. The state is checked for presence and then against the reference
    /// list, and the ZIP for presence and digit count. A blank state and a blank ZIP each add their
    /// own error.
    /// </summary>
    private static void ValidateDomesticAddress(RecipientSnapshot r, ValidationResult result)
    {
        // STATE_INVALID is checked only when the field is non-blank, so a missing state gets one
        // error, not two.
        if (string.IsNullOrWhiteSpace(r.State))
            result.Error("STATE_MISSING", nameof(RecipientSnapshot.State),
                "A state is required for a US address.");
        else if (!ReferenceData.IsValidState(r.State))
            result.Error("STATE_INVALID", nameof(RecipientSnapshot.State),
                $"'{r.State}' is not a USPS state or territory code.");

        // Return early so the digit count below never runs on a blank value, which would otherwise
        // add ZIP_INVALID on top of ZIP_MISSING.
        if (string.IsNullOrWhiteSpace(r.PostalCode))
        {
            result.Error("ZIP_MISSING", nameof(RecipientSnapshot.PostalCode),
                "A ZIP code is required for a US address.");
            return;
        }

        // Only ASCII digits are kept, so separators are ignored. "12345-6789" becomes nine digits
        // and passes, and "1234" keeps four and fails.
        var digits = new string(r.PostalCode.Where(char.IsAsciiDigit).ToArray());
        // The pattern accepts exactly a five-digit or a nine-digit ZIP. The all-zero test compares
        // against the five-digit string only.
        if (digits.Length is not (5 or 9))
            result.Error("ZIP_INVALID", nameof(RecipientSnapshot.PostalCode),
                "A US ZIP code must be 5 or 9 digits.");
        else if (digits == "00000")
            result.Error("ZIP_ZERO", nameof(RecipientSnapshot.PostalCode),
                "00000 is not a deliverable ZIP code.");
    }

    /// <summary>
    /// Reached only when the country code is non-blank and not US, so the country check here never
    /// sees an empty value.
    /// </summary>
    private static void ValidateForeignAddress(RecipientSnapshot r, ValidationResult result)
    {
        // An unknown country is an error, but a state on a foreign address is only a warning. The
        // record is still fileable; the state boxes just should not hold a foreign region.
        if (!ReferenceData.IsValidCountry(r.CountryCode))
            result.Error("COUNTRY_INVALID", nameof(RecipientSnapshot.CountryCode),
                $"'{r.CountryCode}' is not a two-letter ISO country code.");

        if (!string.IsNullOrWhiteSpace(r.State))
            result.Warn("STATE_ON_FOREIGN", nameof(RecipientSnapshot.State),
                "A US state is set on an address in another country. Put the region in the " +
                "province field instead — the state boxes are for US withholding.");
    }

    // ---------------------------------------------------------------------
    // Money.
    // ---------------------------------------------------------------------
    private static void ValidateMoneyShape(FormRecord record, ValidationResult result)
    {
        // AllMoneyBoxes covers every box in the three per-form tables, plus federal withholding,
        // cash tips and overtime. The three checks are independent, so one amount can collect
        // several errors. For example, -1.234 is both negative and over-precise.
        foreach (var (value, field, label) in AllMoneyBoxes)
        {
            // A null amount means the box was left empty and is skipped. Zero is still checked,
            // and it passes all three tests.
            var amount = value(record);
            if (amount is null) continue;

            if (amount < 0)
                result.Error("AMOUNT_NEGATIVE", field,
                    $"{label} is negative. Information returns report gross amounts paid; to undo " +
                    "a return already filed, void it instead.");

            // Decimal equality ignores scale, so 10.50m and 10.500m both equal their two-place
            // rounding and pass. 10.005m rounds to 10.00m, does not match, and fails.
            if (decimal.Round(amount.Value, 2) != amount.Value)
                result.Error("AMOUNT_PRECISION", field, $"{label} has more than two decimal places.");

            // A number that big is not an income figure, it is a keying error.
            if (amount > 999_999_999.99m)
                result.Error("AMOUNT_TOO_LARGE", field,
                    $"{label} exceeds the largest amount the schema accepts.");
        }
    }

    // ---------------------------------------------------------------------
    // Which boxes belong on which form, and whether the return says anything.
    // ---------------------------------------------------------------------

    /// <summary>
    /// Boxes that exist on the 1099-MISC but not the 1099-NEC.
    /// </summary>
    private static readonly (Func<FormRecord, decimal?> Value, string Field, string Label)[] MiscOnlyBoxes =
    [
        (r => r.Rents, nameof(FormRecord.Rents), "Rents (box 1)"),
        (r => r.Royalties, nameof(FormRecord.Royalties), "Royalties (box 2)"),
        (r => r.OtherIncome, nameof(FormRecord.OtherIncome), "Other income (box 3)"),
        (r => r.FishingBoatProceeds, nameof(FormRecord.FishingBoatProceeds), "Fishing boat proceeds (box 5)"),
        (r => r.MedicalHealthPayments, nameof(FormRecord.MedicalHealthPayments), "Medical and health care payments (box 6)"),
        (r => r.SubstitutePayments, nameof(FormRecord.SubstitutePayments), "Substitute payments (box 8)"),
        (r => r.CropInsuranceProceeds, nameof(FormRecord.CropInsuranceProceeds), "Crop insurance proceeds (box 9)"),
        (r => r.GrossProceedsToAttorney, nameof(FormRecord.GrossProceedsToAttorney), "Gross proceeds to an attorney (box 10)"),
        (r => r.FishPurchasedForResale, nameof(FormRecord.FishPurchasedForResale), "Fish purchased for resale (box 11)"),
        (r => r.Section409ADeferrals, nameof(FormRecord.Section409ADeferrals), "Section 409A deferrals (box 12)"),
        (r => r.NonqualifiedDeferredComp, nameof(FormRecord.NonqualifiedDeferredComp), "Nonqualified deferred compensation (box 15)"),
    ];

    /// <summary>
    /// Boxes that exist on the 1099-NEC but not the 1099-MISC. These per-form arrays must stay
    /// declared above AllMoneyBoxes and NonInterestBoxes. Static field initializers run in textual
    /// order, and spreading an array that is not yet assigned would throw when the type
    /// initializes.
    /// </summary>
    private static readonly (Func<FormRecord, decimal?> Value, string Field, string Label)[] NecOnlyBoxes =
    [
        (r => r.NonemployeeCompensation, nameof(FormRecord.NonemployeeCompensation),
            "Nonemployee compensation (box 1a)"),
        (r => r.ExcessGoldenParachute, nameof(FormRecord.ExcessGoldenParachute),
            "Excess golden parachute payments (box 3)"),
    ];

    /// <summary>Boxes that exist on the 1099-INT only.</summary>
    private static readonly (Func<FormRecord, decimal?> Value, string Field, string Label)[] IntOnlyBoxes =
    [
        (r => r.InterestIncome, nameof(FormRecord.InterestIncome), "Interest income (box 1)"),
        (r => r.EarlyWithdrawalPenalty, nameof(FormRecord.EarlyWithdrawalPenalty), "Early withdrawal penalty (box 2)"),
        (r => r.InterestOnUsSavingsBonds, nameof(FormRecord.InterestOnUsSavingsBonds), "Interest on U.S. Savings Bonds and Treasury obligations (box 3)"),
        (r => r.InvestmentExpenses, nameof(FormRecord.InvestmentExpenses), "Investment expenses (box 5)"),
        (r => r.ForeignTaxPaid, nameof(FormRecord.ForeignTaxPaid), "Foreign tax paid (box 6)"),
        (r => r.TaxExemptInterest, nameof(FormRecord.TaxExemptInterest), "Tax-exempt interest (box 8)"),
        (r => r.SpecifiedPrivateActivityBondInterest, nameof(FormRecord.SpecifiedPrivateActivityBondInterest), "Specified private activity bond interest (box 9)"),
        (r => r.MarketDiscount, nameof(FormRecord.MarketDiscount), "Market discount (box 10)"),
        (r => r.BondPremium, nameof(FormRecord.BondPremium), "Bond premium (box 11)"),
        (r => r.BondPremiumOnTreasuryObligations, nameof(FormRecord.BondPremiumOnTreasuryObligations), "Bond premium on Treasury obligations (box 12)"),
        (r => r.BondPremiumOnTaxExemptBond, nameof(FormRecord.BondPremiumOnTaxExemptBond), "Bond premium on tax-exempt bond (box 13)"),
    ];

    /// <summary>Every money box, checked for sign, precision and size.</summary>
    private static readonly (Func<FormRecord, decimal?> Value, string Field, string Label)[] AllMoneyBoxes =
    [
        ..MiscOnlyBoxes,
        ..NecOnlyBoxes,
        ..IntOnlyBoxes,
        (r => r.FederalIncomeTaxWithheld, nameof(FormRecord.FederalIncomeTaxWithheld), "Federal income tax withheld (box 4)"),
        (r => r.CashTips, nameof(FormRecord.CashTips), "Cash tips"),
        (r => r.QualifiedOvertimeCompensation, nameof(FormRecord.QualifiedOvertimeCompensation), "Overtime compensation"),
    ];

    /// <summary>Boxes of the 1099-MISC and 1099-NEC that do not appear on the 1099-INT.</summary>
    private static readonly (Func<FormRecord, decimal?> Value, string Field, string Label)[] NonInterestBoxes =
    [
        ..MiscOnlyBoxes,
        ..NecOnlyBoxes,
    ];

    // These boxes also exist on the 1099-OID.
    private static bool SharedWithOid(string field) =>
        field is nameof(FormRecord.EarlyWithdrawalPenalty) or nameof(FormRecord.InvestmentExpenses)
            or nameof(FormRecord.MarketDiscount) or nameof(FormRecord.BondPremium);

    /// <summary>
    /// Rejects positive amounts in boxes that belong to another form, then hands off to the
    /// per-form amount checks. For INT the method returns before the tip and overtime check,
    /// because ValidateInterest rejects those boxes itself. OID gets the INT-only checks minus its
    /// four shared boxes, then the generic ValidateOtherForm path. NEC, MISC and all other forms
    /// end with ValidateTipsAndOvertime.
    /// </summary>
    private static void ValidateFormBoxes(
        FormRecord record, FormType formType, int taxYear, ValidationResult result)
    {
        // Every form other than INT and OID rejects each positive INT-only box. Only positive
        // amounts count, so a null or zero box is left alone.
        if (formType is not (FormType.Form1099INT or FormType.Form1099OID))
            foreach (var (value, field, label) in IntOnlyBoxes)
            {
                var amount = value(record);
                if (amount is > 0)
                    result.Error("BOX_WRONG_FORM", field,
                        $"{label} belongs on Form 1099-INT. Move this payee to a 1099-INT batch.");
            }
        else if (formType == FormType.Form1099OID)
            foreach (var (value, field, label) in IntOnlyBoxes.Where(b => !SharedWithOid(b.Field)))
            {
                // For OID, the boxes SharedWithOid names (early withdrawal penalty, investment
                // expenses, market discount, bond premium) are allowed. The remaining INT-only
                // boxes are still rejected.
                var amount = value(record);
                if (amount is > 0)
                    result.Error("BOX_WRONG_FORM", field,
                        $"{label} belongs on Form 1099-INT. Move this payee to a 1099-INT batch.");
            }

        if (formType == FormType.Form1099INT)
        {
            // INT has its own emptiness, withholding-fit and foreign-tax rules in
            // ValidateInterest. The early return skips the shared tip and overtime check below.
            ValidateInterest(record, result);
            return;
        }

        if (formType == FormType.Form1099NEC)
        {
            // An NEC record must leave every MISC-only box empty or zero. The MISC branch below
            // rejects the two NEC boxes in the same way, so neither form can carry the other's
            // amounts.
            foreach (var (value, field, label) in MiscOnlyBoxes)
            {
                var amount = value(record);
                if (amount is > 0)
                    result.Error("BOX_WRONG_FORM", field,
                        $"{label} belongs on Form 1099-MISC. Move this payee to a 1099-MISC batch.");
            }

            if (record.FatcaFilingRequirement)
                result.Error("FATCA_WRONG_FORM", nameof(FormRecord.FatcaFilingRequirement),
                    "The FATCA filing requirement box is on Form 1099-MISC, not 1099-NEC.");

            // The amount and threshold checks run after the wrong-box errors, so a record can get
            // both a box error and an empty or threshold finding.
            ValidateNecAmounts(record, result);
        }
        else if (formType == FormType.Form1099MISC)
        {
            // The MISC branch names the NEC boxes one by one instead of looping over NecOnlyBoxes,
            // so each can carry its own message.
            if (record.NonemployeeCompensation is > 0)
                result.Error("BOX_WRONG_FORM", nameof(FormRecord.NonemployeeCompensation),
                    "Nonemployee compensation belongs on Form 1099-NEC. Since 2020 it is no longer " +
                    "reported in box 7 of the 1099-MISC.");

            if (record.ExcessGoldenParachute is > 0)
                result.Error("BOX_WRONG_FORM", nameof(FormRecord.ExcessGoldenParachute),
                    "Excess golden parachute payments are reported in box 3 of Form 1099-NEC. " +
                    "They were box 14 of the 1099-MISC until the April 2025 revision.");

            ValidateMiscAmounts(record, result);
        }
        else
        {
            ValidateOtherForm(record, formType, taxYear, result);
        }

        // Reached for NEC, MISC, OID and every other non-INT form. ValidateTipsAndOvertime decides
        // from FormBoxLayout whether the form and year have tip boxes at all.
        ValidateTipsAndOvertime(record, formType, taxYear, result);
    }

    /// <summary>
    /// Checks for the forms that do not fit the NEC/MISC/INT branches above.
    /// </summary>
    private static void ValidateOtherForm(
        FormRecord record, FormType formType, int taxYear, ValidationResult result)
    {
        // FORM_EMPTY is attached to no field (null), so it applies to the record as a whole. The
        // required-field checks still run after it.
        if (!FormBoxLayout.ReportsSomething(record, formType, taxYear))
            result.Error("FORM_EMPTY", null,
                $"This Form {FormCatalog.Label(formType)} reports nothing. Enter an amount in at " +
                "least one box, or remove the payee from the batch.");

        // Adds the form-specific required-box rules even for an empty record. Those errors then
        // point at the exact box to fill.
        ValidateRequiredFields(record, formType, result);
    }

    /// <summary>
    /// A few identifying boxes the IRS marks as required, checked so a batch is
    /// not transmitted with one missing. These are the boxes whose absence
    /// leaves the recipient without anything they can use to file.
    /// </summary>
    private static void ValidateRequiredFields(
        FormRecord record, FormType formType, ValidationResult result)
    {
        // There is no default branch, so a form type not listed here adds nothing. The two
        // multi-form cases (SB/LS and 3921/3922) use or-patterns to share one rule set.
        switch (formType)
        {
            case FormType.FormW2G:
                // A W-2G can get both errors at once, because the date and the wager code are
                // checked independently.
                if (record.GamblingWinningDate is null)
                    result.Error("W2G_DATE_REQUIRED", nameof(FormRecord.GamblingWinningDate),
                        "The date won (box 2) is required on every W-2G.");
                // Validity of the wager code is left wholly to ReferenceData. The message text
                // describes the accepted codes.
                if (!ReferenceData.IsValidWagerType(record.WagerTypeCode))
                    result.Error("W2G_WAGER_TYPE_REQUIRED", nameof(FormRecord.WagerTypeCode),
                        "The type of wager (box 3) is required, as a code from 1 to 9. " +
                        "Slot machines are 7; 9 is any other type of gambling winnings.");
                break;

            case FormType.Form1099SA:
                if (string.IsNullOrWhiteSpace(record.SaDistributionCode))
                    result.Error("SA_CODE_REQUIRED", nameof(FormRecord.SaDistributionCode),
                        "The distribution code (box 3) is required on every 1099-SA. 1 is a normal " +
                        "distribution.");
                // Both SA forms require exactly one account type. Only the 1099-SA also needs a
                // distribution code.
                RequireOneAccountType(record, formType, result);
                break;

            case FormType.Form5498SA:
                RequireOneAccountType(record, formType, result);
                break;

            case FormType.Form5498:
                // The reason code is required only when a postponed amount is positive. A blank
                // code with no amount passes.
                if (record.PostponedContributionAmount is > 0 &&
                    string.IsNullOrWhiteSpace(record.PostponedContributionCode))
                    result.Error("IRA_POSTPONED_CODE_REQUIRED", nameof(FormRecord.PostponedContributionCode),
                        "A postponed or late contribution (box 13a) needs its reason code (box 13c) — " +
                        "the disaster, combat zone or other rule that allowed it.");
                break;

            case FormType.Form1099K:
                // The two 1099-K checks are separate "at least one" rules. Ticking both options of
                // a pair passes.
                if (!record.IsPaymentSettlementEntity && !record.IsElectronicPaymentFacilitator)
                    result.Error("K_FILER_TYPE_REQUIRED", nameof(FormRecord.IsPaymentSettlementEntity),
                        "Check whether the filer is a payment settlement entity or an electronic " +
                        "payment facilitator/other third party.");
                if (!record.IsPaymentCardTransaction && !record.IsThirdPartyNetworkTransaction)
                    result.Error("K_TRANSACTION_TYPE_REQUIRED", nameof(FormRecord.IsPaymentCardTransaction),
                        "Check whether the transactions reported are payment card or third party " +
                        "network.");
                break;

            case FormType.Form1098:
                // The property address is needed only when box 7 does not say it matches the
                // borrower's address. A ticked box 7 with a blank address passes.
                if (!record.PropertyAddressIsBorrowerAddress &&
                    string.IsNullOrWhiteSpace(record.PropertyAddress))
                    result.Error("MORTGAGE_PROPERTY_REQUIRED", nameof(FormRecord.PropertyAddress),
                        "Give the address or description of the property securing the mortgage " +
                        "(box 8), or tick box 7 if it is the borrower's address.");
                break;

            case FormType.Form1098VLI:
                ValidateVehicleLoan(record, result);
                break;

            case FormType.Form1099SB or FormType.Form1099LS:
                if (string.IsNullOrWhiteSpace(record.PolicyNumber))
                    result.Error("POLICY_NUMBER_REQUIRED", nameof(FormRecord.PolicyNumber),
                        "The policy number is required. It is how the two halves of a reportable " +
                        "policy sale are matched — the 1099-LS from the buyer and the 1099-SB from " +
                        "the issuer.");
                break;

            case FormType.Form1099LPS:
                // The insured is identified if self or spouse is ticked, or if RelatedParty is
                // non-null with HasValue true. An error is added only when none of the three
                // holds.
                if (!record.InsuredIsSelf && !record.InsuredIsSpouse && record.RelatedParty is not { HasValue: true })
                    result.Error("LPS_INSURED_REQUIRED", nameof(FormRecord.RelatedParty),
                        "Say who is insured: tick self or spouse in box 2, or name the insured person.");
                break;

            case FormType.Form1099LTC:
                // The per diem and reimbursed flags are an "at least one" rule. The illness check
                // below only warns, and only when a certification date is given.
                if (!record.PerDiemBenefits && !record.ReimbursedBenefits)
                    result.Error("LTC_BASIS_REQUIRED", nameof(FormRecord.PerDiemBenefits),
                        "Say whether the benefits were paid per diem or reimbursed actual expenses " +
                        "(box 3). The payee figures the taxable amount from it.");
                if (record.IllnessCertifiedDate is not null &&
                    !record.InsuredChronicallyIll && !record.InsuredTerminallyIll)
                    result.Warn("LTC_ILLNESS_NOT_STATED", nameof(FormRecord.InsuredChronicallyIll),
                        "A certification date is given but box 5 does not say whether the insured " +
                        "was chronically or terminally ill.");
                break;

            case FormType.Form1098C:
                // At least one of 4a, 5a and 5b has to be ticked.
                if (!record.SoldToUnrelatedParty && !record.VehicleNotTransferred &&
                    !record.VehicleToNeedyIndividual)
                    result.Error("DONATED_VEHICLE_DISPOSITION_REQUIRED", nameof(FormRecord.SoldToUnrelatedParty),
                        "Certify what happened to the vehicle in box 4a, 5a or 5b. " +
                        "The donor's deduction depends on it and only the charity knows.");
                // "is not > 0" is true for null as well as for zero or a negative value, so a sale
                // with no proceeds entered is an error.
                if (record.SoldToUnrelatedParty &&
                    record.VehicleSaleProceeds is not > 0)
                    result.Error("DONATED_VEHICLE_PROCEEDS_REQUIRED", nameof(FormRecord.VehicleSaleProceeds),
                        "Box 4a says the vehicle was sold, so box 4c needs the gross proceeds — " +
                        "that figure is the donor's deduction limit.");
                break;

            case FormType.Form1099DA:
                if (string.IsNullOrWhiteSpace(record.DigitalAssetName))
                    result.Error("DA_NAME_REQUIRED", nameof(FormRecord.DigitalAssetName),
                        "Name the digital asset (box 1b).");
                // Same pattern as the proceeds check: a null, zero or negative unit quantity all
                // count as missing.
                if (record.DigitalAssetUnitQuantity is not > 0)
                    result.Error("DA_UNITS_REQUIRED", nameof(FormRecord.DigitalAssetUnitQuantity),
                        "Give the number of units disposed of (box 1c).");
                break;

            case FormType.Form3921 or FormType.Form3922:
                if (record.OptionGrantedDate is null)
                    result.Error("OPTION_GRANT_DATE_REQUIRED", nameof(FormRecord.OptionGrantedDate),
                        "The date the option was granted (box 1) is required.");
                if (record.OptionExercisedDate is null)
                    result.Error("OPTION_EXERCISE_DATE_REQUIRED", nameof(FormRecord.OptionExercisedDate),
                        "The date the option was exercised (box 2) is required.");
                // The fractional-share warning is reached only when the count is positive. For
                // example, 10.5 shares passes the first test, differs from its truncation 10, and
                // warns that 10 will be sent.
                if (record.SharesTransferred is not > 0)
                    result.Error("SHARES_REQUIRED", nameof(FormRecord.SharesTransferred),
                        "The number of shares transferred is required, and has to be more than none.");
                else if (record.SharesTransferred != decimal.Truncate(record.SharesTransferred.Value))
                    result.Warn("SHARES_FRACTIONAL", nameof(FormRecord.SharesTransferred),
                        $"The IRS takes a whole number of shares, so {record.SharesTransferred:0.####} " +
                        $"will be transmitted as {decimal.Truncate(record.SharesTransferred.Value):0}. " +
                        "The payee's statement shows the exact figure.");
                break;
        }
    }

    /// <summary>
    /// Box 2d identifies the vehicle. Only the VIN's shape is checked here, not
    /// whether it names a real car.
    /// </summary>
    private static void ValidateVehicleLoan(FormRecord record, ValidationResult result)
    {
        // The null-conditional trim turns a null VIN into null, which the blank test below treats
        // as missing. Trimming first means stray spaces do not count toward the 17-character
        // length.
        var vin = record.VehicleIdentificationNumber?.Trim();

        // The three VIN checks are an else chain, so only the first failure is reported. A
        // 16-character VIN containing an O gets the length error only.
        if (string.IsNullOrWhiteSpace(vin))
            result.Error("VLI_VIN_REQUIRED", nameof(FormRecord.VehicleIdentificationNumber),
                "The vehicle identification number (box 2d) is required. The IRS matches " +
                "this statement to the borrower's return by it.");
        else if (vin.Length != 17)
            result.Error("VLI_VIN_LENGTH", nameof(FormRecord.VehicleIdentificationNumber),
                $"A vehicle identification number is 17 characters; this one is {vin.Length}.");
        else if (vin.Any(c => c is 'I' or 'O' or 'Q' or 'i' or 'o' or 'q'))
            result.Error("VLI_VIN_INVALID", nameof(FormRecord.VehicleIdentificationNumber),
                "A vehicle identification number never contains I, O or Q. Check for a 1 or a 0 " +
                "mistyped as a letter.");

        // A loan dated before the cutoff in the code only warns, because filing is still allowed.
        // A null date is an error.
        if (record.VehicleLoanDate is null)
            result.Error("VLI_LOAN_DATE_REQUIRED", nameof(FormRecord.VehicleLoanDate),
                "The loan date (box 3a) is required.");
        else if (record.VehicleLoanDate < new DateOnly(2025, 1, 1))
            result.Warn("VLI_LOAN_BEFORE_2025", nameof(FormRecord.VehicleLoanDate),
                "Interest on a loan made before 1 January 2025 does not qualify for the deduction. " +
                "Filing the form anyway is allowed; the borrower cannot claim the interest.");

        // Only null is rejected. Zero principal is valid, for a loan paid off within the year.
        if (record.VehicleLoanPrincipal is null)
            result.Error("VLI_PRINCIPAL_REQUIRED", nameof(FormRecord.VehicleLoanPrincipal),
                "The outstanding principal (box 4) is required, even where it is zero because " +
                "the loan was paid off during the year.");

        // If either box is unticked, one warning is added. It is attached to the
        // OriginalUsePurchaser field even when only the assembly box is unticked.
        if (!record.OriginalUsePurchaser || !record.FinalAssemblyInUsa)
            result.Warn("VLI_NOT_QUALIFYING", nameof(FormRecord.OriginalUsePurchaser),
                "Boxes 6 and 7 are not both checked, so this statement tells the borrower their " +
                "interest is not deductible. Check them if the vehicle was new and assembled in " +
                "the United States.");
    }

    private static void RequireOneAccountType(FormRecord record, FormType formType, ValidationResult result)
    {
        // Counts the ticked flags. Exactly one passes. Zero gives the "tick one" message, and two
        // or three give a message with the count. For example, HSA and Archer MSA both ticked on a
        // 1099-SA reports "Box 5 has 2 ticked". The box number is 6 for any other form, which here
        // means the 5498-SA.
        var ticked = new[] { record.IsHsa, record.IsArcherMsa, record.IsMedicareAdvantageMsa }
            .Count(t => t);
        if (ticked == 1) return;

        var box = formType == FormType.Form1099SA ? "5" : "6";
        result.Error("ACCOUNT_TYPE_REQUIRED", nameof(FormRecord.IsHsa),
            ticked == 0
                ? $"Tick the type of account in box {box}: HSA, Archer MSA or MA MSA."
                : $"Only one account type can be reported on a Form {FormCatalog.Label(formType)}. " +
                  $"Box {box} has {ticked} ticked.");
    }

    private static void ValidateInterest(FormRecord record, ValidationResult result)
    {
        // For INT, every MISC-only and NEC-only box with a positive amount is rejected, one error
        // per box.
        foreach (var (value, field, label) in NonInterestBoxes)
            if (value(record) is > 0)
                result.Error("BOX_WRONG_FORM", field, $"{label} does not appear on Form 1099-INT.");

        // Tips, overtime and an occupation code are rejected together in one error. The skipped
        // ValidateTipsAndOvertime would otherwise have judged them.
        if (record.CashTips is > 0 || record.QualifiedOvertimeCompensation is > 0 ||
            !string.IsNullOrWhiteSpace(record.TtocCodes))
            result.Error("BOX_WRONG_FORM", nameof(FormRecord.CashTips),
                "Tips and overtime are reported on Forms 1099-NEC and 1099-MISC, not on the 1099-INT.");

        if (record.DirectSalesIndicator)
            result.Error("BOX_WRONG_FORM", nameof(FormRecord.DirectSalesIndicator),
                "The direct sales box does not appear on Form 1099-INT.");

        // Missing amounts are read as zero so they can be compared below. For example, a null box
        // 1 makes any positive investment expense exceed it.
        var interest = record.InterestIncome ?? 0;
        var bonds = record.InterestOnUsSavingsBonds ?? 0;
        var exempt = record.TaxExemptInterest ?? 0;
        var withheld = record.FederalIncomeTaxWithheld ?? 0;

        // The return counts as empty when interest, savings-bond interest, tax-exempt interest,
        // withholding and the early withdrawal penalty are all zero or null. The return stops the
        // remaining INT checks, so an empty return gets only this error.
        if (interest == 0 && bonds == 0 && exempt == 0 && withheld == 0 &&
            (record.EarlyWithdrawalPenalty ?? 0) == 0)
        {
            result.Error("INT_EMPTY", nameof(FormRecord.InterestIncome),
                "This return reports nothing. Enter the interest paid, or remove the payee from " +
                "the batch.");
            return;
        }

        // Box 5 must not exceed box 1. For example, 50 of expenses against 40 of interest is an
        // error, while 40 against 40 passes.
        if (record.InvestmentExpenses is > 0 && record.InvestmentExpenses > interest)
            result.Error("INT_EXPENSES_EXCEED_INTEREST", nameof(FormRecord.InvestmentExpenses),
                $"Investment expenses of {record.InvestmentExpenses:C} are more than the " +
                $"{interest:C} of interest in box 1. Box 5 is part of box 1, not an addition to it.");

        // The same part-of rule for box 9 against box 8. Both values are positive-tested before
        // comparison, so an empty box 9 never triggers it.
        if (record.SpecifiedPrivateActivityBondInterest is > 0 &&
            record.SpecifiedPrivateActivityBondInterest > exempt)
            result.Error("INT_AMT_EXCEEDS_EXEMPT", nameof(FormRecord.SpecifiedPrivateActivityBondInterest),
                $"Private activity bond interest of {record.SpecifiedPrivateActivityBondInterest:C} " +
                $"is more than the {exempt:C} of tax-exempt interest in box 8. Box 9 is part of " +
                "box 8.");

        // Two mirror warnings: tax without a country, or a country without tax. Both are warnings,
        // so the return stays fileable.
        if (record.ForeignTaxPaid is > 0 && string.IsNullOrWhiteSpace(record.ForeignTaxCountry))
            result.Warn("INT_FOREIGN_COUNTRY_MISSING", nameof(FormRecord.ForeignTaxCountry),
                "Foreign tax is reported without the country it was paid to. The payee needs box 7 " +
                "to claim the foreign tax credit.");
        else if (record.ForeignTaxPaid is null or 0 && !string.IsNullOrWhiteSpace(record.ForeignTaxCountry))
            result.Warn("INT_FOREIGN_COUNTRY_WITHOUT_TAX", nameof(FormRecord.ForeignTaxCountry),
                "A foreign country is named but no foreign tax is reported.");

        if (exempt > 0 && string.IsNullOrWhiteSpace(record.TaxExemptBondCusip))
            result.Warn("INT_CUSIP_MISSING", nameof(FormRecord.TaxExemptBondCusip),
                "Tax-exempt interest is reported without a CUSIP in box 14.");

        // Only the trimmed length of a non-blank routing number is checked, not whether it is all
        // digits.
        if (!string.IsNullOrWhiteSpace(record.PayersRtn) && record.PayersRtn.Trim().Length != 9)
            result.Error("INT_RTN_LENGTH", nameof(FormRecord.PayersRtn),
                "A routing transit number is nine digits.");

        // A single state block with positive income is enough for the warning. The figure is not
        // removed; the message tells the user it will not be reported.
        if (record.StateRecords.Any(s => s.StateIncome is > 0))
            result.Warn("INT_STATE_INCOME_IGNORED", nameof(FormRecord.StateRecords),
                "Form 1099-INT has no state income box, so that figure will not be reported. " +
                "Boxes 15 to 17 carry the state, its identification number and the tax withheld.");
    }

    /// <summary>
    /// Cash tips and overtime are only reportable where the form and tax year
    /// have boxes for them, and each has to fit inside the amount it is part of.
    /// </summary>
    private static void ValidateTipsAndOvertime(
        FormRecord record, FormType formType, int taxYear, ValidationResult result)
    {
        // When the form and year have no tip boxes, any tip, overtime or occupation code is an
        // error. The early return skips the part-of and code checks, which assume the boxes exist.
        if (!FormBoxLayout.HasTipBoxes(formType, taxYear))
        {
            if (record.CashTips is > 0)
                result.Error("BOX_WRONG_YEAR", nameof(FormRecord.CashTips),
                    $"Cash tips are not reportable for tax year {taxYear}. The box arrived " +
                    $"with the December 2026 revision, first used for tax year {FormBoxLayout.FirstTipAndOvertimeTaxYear}.");
            if (record.QualifiedOvertimeCompensation is > 0)
                result.Error("BOX_WRONG_YEAR", nameof(FormRecord.QualifiedOvertimeCompensation),
                    $"Overtime compensation is not reportable for tax year {taxYear}.");
            if (!string.IsNullOrWhiteSpace(record.TtocCodes))
                result.Error("BOX_WRONG_YEAR", nameof(FormRecord.TtocCodes),
                    $"A tipped occupation code is not reportable for tax year {taxYear}.");
            return;
        }

        // FormBoxLayout supplies both the label for messages and the getter for the amount that
        // tips and overtime are part of. A null parent is read as zero.
        var (parentLabel, parent) = FormBoxLayout.TipParentBox(formType);
        var parentAmount = parent(record) ?? 0;
        var cash = record.CashTips ?? 0;
        var overtime = record.QualifiedOvertimeCompensation ?? 0;

        // Each amount is tested against the parent on its own, and errors are added only when one
        // alone exceeds it. For example, 1200 of tips against a parent of 1000 is an error.
        if (cash > 0 && cash > parentAmount)
            result.Error("TIPS_EXCEED_PARENT", nameof(FormRecord.CashTips),
                $"Cash tips of {cash:C} are more than the {parentAmount:C} in box {parentLabel}. " +
                "Tips are part of that figure, not an addition to it.");

        if (overtime > 0 && overtime > parentAmount)
            result.Error("OVERTIME_EXCEEDS_PARENT", nameof(FormRecord.QualifiedOvertimeCompensation),
                $"Overtime compensation of {overtime:C} is more than the {parentAmount:C} in " +
                $"box {parentLabel}. It is part of that figure, not an addition to it.");

        // The combined test only warns. For example, 400 of tips and 700 of overtime against 1000
        // pass one at a time but total 1100, so this warning fires.
        if (cash > 0 && overtime > 0 && cash + overtime > parentAmount)
            result.Warn("TIPS_AND_OVERTIME_EXCEED_PARENT", nameof(FormRecord.CashTips),
                $"Tips and overtime together come to more than the {parentAmount:C} in " +
                $"box {parentLabel}. That is possible if overtime hours were themselves tipped, " +
                "but check the figures.");

        // A malformed code string still returns its part count. Text such as "12" gets
        // TTOC_INVALID but not TTOC_MISSING.
        var codes = ParseTtoc(record.TtocCodes);
        if (codes.Malformed)
            result.Error("TTOC_INVALID", nameof(FormRecord.TtocCodes),
                "A Treasury Tipped Occupation Code is three digits. Enter at most two, separated by a comma.");
        // These two warnings are mutually exclusive: one needs cash above zero and the other cash
        // equal to zero.
        if (cash > 0 && codes.Count == 0)
            result.Warn("TTOC_MISSING", nameof(FormRecord.TtocCodes),
                "Cash tips are reported without an occupation code. The payee needs the code to " +
                "claim the qualified tip deduction.");
        if (cash == 0 && codes.Count > 0)
            result.Warn("TTOC_WITHOUT_TIPS", nameof(FormRecord.TtocCodes),
                "An occupation code is set but no cash tips are reported.");
    }

    /// <returns>A count of 0 when blank, and <c>Malformed = true</c> when the text is not
    /// at most two three-digit codes separated by commas.</returns>
    private static (int Count, bool Malformed) ParseTtoc(string? codes)
    {
        // Whitespace-only input counts as no codes.
        if (string.IsNullOrWhiteSpace(codes)) return (0, false);
        // Empty entries are dropped after trimming. "123, 456" gives two parts, "123,,456" also
        // gives two, and " , " gives none, returning (0, false).
        var parts = codes.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        // Three or more parts, or any part that is not exactly three ASCII digits, marks the text
        // malformed. For example, "123,456,789" returns (3, true).
        var malformed = parts.Length > 2 ||
                        parts.Any(p => p.Length != 3 || !p.All(char.IsAsciiDigit));
        return (parts.Length, malformed);
    }

    private static void ValidateNecAmounts(FormRecord record, ValidationResult result)
    {
        // Null boxes are read as zero. The NEC return is empty only when compensation, withholding
        // and the golden parachute amount are all zero and the direct sales box is unticked.
        var compensation = record.NonemployeeCompensation ?? 0;
        var withheld = record.FederalIncomeTaxWithheld ?? 0;
        var parachute = record.ExcessGoldenParachute ?? 0;

        if (compensation == 0 && withheld == 0 && parachute == 0 && !record.DirectSalesIndicator)
        {
            result.Error("NEC_EMPTY", nameof(FormRecord.NonemployeeCompensation),
                "This return reports nothing. Enter the nonemployee compensation, or remove the " +
                "payee from the batch.");
            return;
        }

        // Any withholding suppresses the threshold warning. For example, 599.99 of compensation
        // with nothing withheld warns, but the same amount with 50 withheld does not.
        if (compensation is > 0 and < 600m && withheld == 0)
            result.Warn("NEC_BELOW_THRESHOLD", nameof(FormRecord.NonemployeeCompensation),
                $"{compensation:C} is below the {600m:C} reporting threshold. Filing anyway is " +
                "allowed, but check this is not a partial year of payments.");
    }

    private static void ValidateMiscAmounts(FormRecord record, ValidationResult result)
    {
        // Emptiness on MISC is judged from the record's TotalAmount together with withholding and
        // the direct sales flag, not box by box.
        var withheld = record.FederalIncomeTaxWithheld ?? 0;

        if (record.TotalAmount == 0 && withheld == 0 && !record.DirectSalesIndicator)
        {
            result.Error("MISC_EMPTY", null,
                "This return reports nothing. Enter an amount in at least one box, or remove the " +
                "payee from the batch.");
            return;
        }

        // Each listed box gets its own threshold. Rents, other income and medical payments use
        // 600; royalties and substitute payments use 10. Boxes not listed get no threshold check.
        CheckThreshold(record.Rents, 600m, nameof(FormRecord.Rents), "Rents (box 1)", withheld, result);
        CheckThreshold(record.Royalties, 10m, nameof(FormRecord.Royalties), "Royalties (box 2)", withheld, result);
        CheckThreshold(record.OtherIncome, 600m, nameof(FormRecord.OtherIncome), "Other income (box 3)", withheld, result);
        CheckThreshold(record.MedicalHealthPayments, 600m, nameof(FormRecord.MedicalHealthPayments), "Medical and health care payments (box 6)", withheld, result);
        CheckThreshold(record.SubstitutePayments, 10m, nameof(FormRecord.SubstitutePayments), "Substitute payments (box 8)", withheld, result);
    }

    private static void CheckThreshold(
        decimal? value, decimal threshold, string field, string label, decimal withheld, ValidationResult result)
    {
        // Warns only for a positive value under the threshold when nothing was withheld. For
        // example, royalties of 9.99 warn, while an empty box or exactly 10 does not.
        if (value is > 0 && value < threshold && withheld == 0)
            result.Warn("BOX_BELOW_THRESHOLD", field,
                $"{label} of {value:C} is below the {threshold:C} reporting threshold. " +
                "Filing anyway is allowed.");
    }

    private static void ValidateWithholding(FormRecord record, FormType formType, ValidationResult result)
    {
        // Nothing to check unless positive withholding is present. This also skips a negative
        // value, which ValidateMoneyShape has already reported.
        var withheld = record.FederalIncomeTaxWithheld ?? 0;
        if (withheld <= 0) return;

        // The payment is whatever FormBoxLayout treats as the form's primary amount. Withholding
        // with a zero payment is an error, and the return prevents a division by zero in the
        // percentage below.
        var payment = FormBoxLayout.PrimaryAmount(record, formType);
        if (payment == 0)
        {
            result.Error("WITHHOLDING_NO_PAYMENT", nameof(FormRecord.FederalIncomeTaxWithheld),
                "Federal tax was withheld but no payment is reported. Enter the gross amount paid — " +
                "the reported payment is before withholding, not after.");
            return;
        }

        // Above the payment is an error; above 30 percent is only a warning. For example, 300
        // withheld on 1000 is exactly 30 percent and passes, while 301 warns and shows 30.1%.
        if (withheld > payment)
            result.Error("WITHHOLDING_EXCEEDS_PAYMENT", nameof(FormRecord.FederalIncomeTaxWithheld),
                $"Withholding of {withheld:C} is more than the {payment:C} reported as paid. " +
                "The boxes report the gross payment and the tax taken out of it.");
        else if (withheld > payment * 0.30m)
            result.Warn("WITHHOLDING_HIGH", nameof(FormRecord.FederalIncomeTaxWithheld),
                $"Withholding is {withheld / payment:P1} of the payment. Backup withholding " +
                "is 24%, so check this figure.");
    }

    private static void ValidateStateRecords(FormRecord record, ValidationResult result)
    {
        // The sequence is materialized once into a list so it can be counted, checked for
        // duplicates and looped over. An empty list means no state checks.
        var states = record.StateRecords.ToList();
        if (states.Count == 0) return;

        // Too many blocks is an error, but the loop below still checks every block so all problems
        // surface together.
        if (states.Count > 2)
            result.Error("STATE_TOO_MANY", nameof(FormRecord.StateRecords),
                "A 1099 has room for two state blocks. Split the payee across two returns if " +
                "withholding was reported to more than two states.");

        // Compares the count of distinct sequence numbers with the block count. For example,
        // sequences 1 and 1 give one distinct value against two blocks.
        if (states.Select(s => s.Sequence).Distinct().Count() != states.Count)
            result.Error("STATE_SEQUENCE_DUPLICATE", nameof(FormRecord.StateRecords),
                "Two state blocks share the same line number.");

        foreach (var block in states)
        {
            // Findings for a block name the field with its sequence, for example
            // "StateRecords[2]".
            var where = $"{nameof(FormRecord.StateRecords)}[{block.Sequence}]";

            // An invalid state code skips the rest of that block's checks. The later lookups key
            // on a code that has passed this test.
            if (!ReferenceData.IsValidState(block.State))
            {
                result.Error("STATE_CODE_INVALID", where, $"'{block.State}' is not a USPS state code.");
                continue;
            }

            // The code is normalized to trimmed upper case before it is used as a key for
            // StatesWithoutIncomeTax and States and in messages.
            var state = block.State.Trim().ToUpperInvariant();

            if (block.StateTaxWithheld is < 0 || block.StateIncome is < 0)
                result.Error("STATE_AMOUNT_NEGATIVE", where, $"State amounts for {state} cannot be negative.");

            // The payer-ID, no-income-tax and income-versus-withholding checks apply only when
            // state tax was withheld.
            if (block.StateTaxWithheld is > 0)
            {
                if (string.IsNullOrWhiteSpace(block.PayerStateNumber))
                    result.Warn("STATE_PAYER_NUMBER_MISSING", where,
                        $"State tax was withheld for {state} but the payer's state ID is blank. " +
                        "Most states reject a return without it.");

                if (ReferenceData.StatesWithoutIncomeTax.Contains(state))
                    result.Warn("STATE_NO_INCOME_TAX", where,
                        $"{ReferenceData.States[state]} has no personal income tax withholding, " +
                        "so an amount here is probably a data error.");

                if (block.StateIncome is > 0 && block.StateTaxWithheld > block.StateIncome)
                    result.Error("STATE_WITHHOLDING_EXCEEDS_INCOME", where,
                        $"{state} withholding of {block.StateTaxWithheld:C} exceeds the " +
                        $"{block.StateIncome:C} of state income reported.");
            }

            // State income is compared with the record's TotalAmount and only warns, since the
            // message allows that some states legitimately exceed it.
            if (block.StateIncome is > 0 && block.StateIncome > record.TotalAmount)
                result.Warn("STATE_INCOME_EXCEEDS_FEDERAL", where,
                    $"State income for {state} is more than the federal total on this return. " +
                    "That happens legitimately in a few states, but check it.");
        }
    }

    /// <summary>
    /// A correction has to point at the accepted return it replaces, either as
    /// a linked return in this workspace or as the unique record id from the
    /// acknowledgement.
    /// </summary>
    private static void ValidateCorrection(FormRecord record, ValidationResult result)
    {
        // An original return needs no link; every other correction type goes through both checks
        // below.
        if (record.CorrectionType is CorrectionType.Original) return;

        // Either a linked record id or an acknowledgement id satisfies the link. When the
        // acknowledgement id is given, its shape is checked on its own by counting exactly two
        // pipe characters. Only the pipe count is tested, not the content between them.
        if (record.CorrectsRecordId is null &&
            string.IsNullOrWhiteSpace(record.CorrectsUniqueRecordId))
            result.Error("CORRECTION_NO_ORIGINAL", nameof(FormRecord.CorrectsRecordId),
                "A correction has to point at the accepted return it replaces, so the IRS can match " +
                "it to the original filing. Either link the return in this workspace, or give the " +
                "ReceiptId|SubmissionId|RecordId from the acknowledgement it was accepted under.");

        // A unique record id is receipt id, submission id and record number, joined by two pipes.
        if (!string.IsNullOrWhiteSpace(record.CorrectsUniqueRecordId))
            if (record.CorrectsUniqueRecordId.Count(c => c == '|') != 2)
                result.Error("CORRECTION_RECORD_ID_SHAPE", nameof(FormRecord.CorrectsUniqueRecordId),
                    $"'{record.CorrectsUniqueRecordId}' is not a unique record id. The IRS expects " +
                    "receipt id, submission id and record number separated by pipes.");
    }
}
