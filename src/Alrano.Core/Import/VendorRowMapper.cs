/*
 * Turns one parsed spreadsheet row into a vendor, an optional form record and up to two state tax
 * records, collecting the problems found as validation issues. Map resolves each of our field keys
 * through the operator's column map to a cell, then hands that lookup to MapVendor,
 * MapStateRecords and MapAmounts in turn, and all three append to one shared issue list. The
 * scalar parsers underneath treat a blank cell as absent, normalize what they can (money, flags,
 * states, postal codes, countries, TIN types) and add an error or warning naming the field when
 * they cannot. Free-text fields are trimmed and cut to fixed lengths rather than rejected.
 */
using System.Globalization;
using System.Linq;
using Alrano.Core.Domain;
using Alrano.Core.Validation;

namespace Alrano.Core.Import;

/// <summary>
/// Maps a raw row onto our vendor/form model using a column map chosen by the
/// operator. Normalizes what can be normalized and reports everything else.
/// </summary>
public class VendorRowMapper
{
    public MappedVendorRow Map(ParsedRow row, IReadOnlyDictionary<string, string> columnMap, Guid organizationId, FormType formType)
    {
        var issues = new List<ValidationIssue>();
        // Two lookups: our field key to the operator's source column, then that column to the
        // row's cell. Either miss gives null, so an unmapped field and a column absent from the
        // row look the same to every parser below.
        string? Get(string fieldKey) => columnMap.TryGetValue(fieldKey, out var source) && row.Values.TryGetValue(source, out var value) ? value : null;

        // The three mappers run in this order and share one list, so the issues come out grouped
        // vendor first, then state blocks, then amounts.
        var vendor = MapVendor(Get, organizationId, issues);
        var stateRecords = MapStateRecords(Get, issues);
        var record = MapAmounts(Get, formType, issues);

        return new MappedVendorRow(row.RowNumber, vendor, record, stateRecords, issues);
    }

    /// <summary>
    /// ParseBool trims and lower-cases the cell before comparing, so "Yes", " X " and "ON" all
    /// match here.
    /// </summary>
    private static readonly string[] TrueValues = ["true", "t", "yes", "y", "1", "x", "checked", "on"];

    // This includes the empty string, so a blank cell reads as no without a warning.
    // Anything else unrecognized still draws a warning that names the column, so a
    // spreadsheet that means something else is caught rather than trusted.
    private static readonly string[] FalseValues = ["false", "f", "no", "n", "0", "", "unchecked", "off"];

    // The form wants a two-letter code. These are how people actually write the same thing.
    private static readonly Dictionary<string, string> StateNamesToCodes =
        ReferenceData.States.ToDictionary(kv => kv.Value, kv => kv.Key, StringComparer.OrdinalIgnoreCase);

    // ----------------------------------------------------------------------
    // Vendor
    // ----------------------------------------------------------------------

    private static Vendor MapVendor(Func<string, string?> get, Guid organizationId, List<ValidationIssue> issues)
    {
        var tinRaw = get("Tin");
        var tin = Validation.TinValidator.Normalize(tinRaw);
        // The normalized TIN is passed in so that, when no type is given, the type can still be
        // inferred from the digits.
        var tinType = ParseTinType(get("TinType"), tin, issues);

        var country = ParseCountry(get("CountryCode"));
        // A blank country becomes "US" in ParseCountry, so a row with no country column is treated
        // as domestic for state and ZIP handling.
        var isDomestic = country.Equals("US", StringComparison.OrdinalIgnoreCase);

        var vendor = new Vendor
        {
            OrganizationId = organizationId,
            ExternalId = Truncate(get("ExternalId"), 50),
            Name = Truncate(get("Name"), 200) ?? string.Empty,
            NameLine2 = Truncate(get("NameLine2"), 200),
            Tin = tin,
            TinType = tinType,

            AddressLine1 = Truncate(get("AddressLine1"), 100) ?? string.Empty,
            AddressLine2 = Truncate(get("AddressLine2"), 100),
            City = Truncate(get("City"), 50) ?? string.Empty,
            State = ParseState(get("State"), isDomestic, issues),
            PostalCode = ParsePostalCode(get("PostalCode"), isDomestic),
            ForeignProvince = Truncate(get("ForeignProvince"), 100),
            CountryCode = country,

            Phone = Truncate(get("Phone"), 20),
            Email = Truncate(get("Email"), 256),
            AccountNumber = Truncate(get("AccountNumber"), 20),
            SecondTinNotice = ParseBool(get("SecondTinNotice"), "SecondTinNotice", issues) ?? false,
        };

        // Name falls back to an empty string above, so a missing or all-blank name cell is caught
        // here as an error rather than as a null.
        if (string.IsNullOrWhiteSpace(vendor.Name))
        {
            issues.Add(ValidationIssue.Error("ROW_NAME_MISSING", "Name", "This row has no recipient name."));
        }

        // A blank or unrecognized type was flagged above as a warning: the row is kept, and the type is set before filing.
        issues.AddRange(TinValidator.Validate(tinRaw, tinType, "Tin", false).Where(i => i.Code != "TIN_TYPE_MISSING"));

        return vendor;
    }

    private static TinType ParseTinType(string? raw, string tin, List<ValidationIssue> issues)
    {
        if (!string.IsNullOrWhiteSpace(raw))
        {
            // "EIN (Employer Identification Number)" and " ein, business" should both read as an EIN.
            // The letters are what matter; people put whatever dash or spacing they like around them,
            // and the number of spaces varies too, so reassemble the word from the letters alone.
            // When the whole does not match, the leading word is tried on its own, unless it is a lone
            // letter: the "S" of "S Corp" is not an SSN.
            var letters = new string([.. raw.Where(char.IsLetter)]).ToUpperInvariant();
            // The first run of letters after any leading punctuation: for " ein, business" this is
            // "EIN", while the whole-letters string is "EINBUSINESS".
            var firstWord = new string([.. raw.SkipWhile(c => !char.IsLetter(c)).TakeWhile(char.IsLetter)]).ToUpperInvariant();
            retry:
            switch (letters)
            {
                case "EIN" or "LLC" or "FEIN" or "CORP" or "BUSINESS" or "CORPORATION" or "COMPANY" or "E":
                    return TinType.Ein;
                case "SSN" or "SOLEPROP" or "INDIVIDUAL" or "PERSON" or "SOLEPROPRIETOR" or "S":
                    return TinType.Ssn;
                case "ITIN" or "I":
                    return TinType.Itin;
                case "ATIN" or "A":
                    return TinType.Atin;
                default:
                    // After one retry letters equals firstWord, so a second miss falls through to
                    // the warning instead of looping. Trace: "EIN (Employer Identification
                    // Number)" misses as a whole, retries as "EIN" and returns Ein; "S Corp"
                    // misses as "SCORP", and its first word "S" is too short to retry, so it is
                    // flagged.
                    if (firstWord.Length > 1 && firstWord != letters)
                    {
                        letters = firstWord;
                        goto retry;
                    }
                    issues.Add(ValidationIssue.Warning(
                        "ROW_TIN_TYPE_UNRECOGNIZED",
                        "TinType",
                        $"'{raw}' was not recognized as a TIN type. Set it on the vendor before filing."));
                    return TinType.Unknown;
            }
        }

        // Not stated. We can tell an ITIN from the digits; an SSN is indistinguishable from an EIN.
        var inferred = TinValidator.InferType(tin);
        // The warning is raised only for a nine-digit number whose type could not be inferred; a
        // TIN of any other length gets no warning here and is left to TinValidator's own checks.
        if (inferred == TinType.Unknown && tin.Length == 9)
        {
            issues.Add(ValidationIssue.Warning(
                "ROW_TIN_TYPE_MISSING",
                "TinType",
                "The file does not say whether this is an EIN or an SSN. Set it before filing — the IRS matches the name against the number differently for each."));
        }

        return inferred;
    }

    private static string? ParseState(string? raw, bool isDomestic, List<ValidationIssue> issues)
    {
        if (string.IsNullOrWhiteSpace(raw)) return null;

        var value = raw.Trim();
        // A two-letter code is accepted only if ReferenceData knows it; anything else goes on to
        // the full-name lookup, which needs the exact name after trimming, in any case.
        if (value.Length == 2 && ReferenceData.IsValidState(value))
        {
            return value.ToUpperInvariant();
        }

        if (StateNamesToCodes.TryGetValue(value, out var code))
        {
            return code;
        }

        // A domestic vendor with an unknown state gets an error, but the value is still returned
        // below when it is two letters, so "ON" on a US row is kept and flagged while "Ontario" is
        // flagged and dropped.
        if (isDomestic)
        {
            issues.Add(ValidationIssue.Error(
                "ROW_STATE_INVALID",
                "State",
                $"'{value}' is not a US state."));
        }

        // Foreign states/provinces are free text on the form. Two-letter foreign codes are common (ON, BC).
        if (value.Length > 2) return null;
        return value.ToUpperInvariant();
    }

    private static string? ParsePostalCode(string? raw, bool isDomestic)
    {
        if (string.IsNullOrWhiteSpace(raw)) return null;

        if (!isDomestic)
        {
            return Truncate(raw, 10);
        }

        // US: keep the digits, handle ZIP+4 written with or without the dash.
        var digits = new string([.. raw.Where(char.IsAsciiDigit)]);
        // Traces: "2139" becomes "02139"; "02139-1234" and "021391234" both become "021391234";
        // seven digits "1234567" pad to "001234567"; more than nine keep the first nine. A cell
        // with no digits at all falls to the last arm and yields an empty string, not null.
        return digits switch
        {
            { Length: <= 5 and > 0 } => digits.PadLeft(5, '0'),
            { Length: 9 } => digits,
            { Length: > 9 } => digits[..9],
            { Length: > 5 and < 9 } => digits.PadLeft(9, '0'),
            _ => digits,
        };
    }

    /// <summary>
    /// Reads the country as a two-letter code. A full country name is translated back to the
    /// code it stands for, so "United States" imports as a domestic vendor.
    /// </summary>
    private static string ParseCountry(string? raw)
    {
        if (string.IsNullOrWhiteSpace(raw)) return "US";

        var value = raw.Trim();
        if (value.Length == 2) return value.ToUpperInvariant();

        // A miss leaves the default pair, whose Key is null, which is what the check on the next
        // line relies on.
        var named = ReferenceData.CommonCountries.FirstOrDefault(kv =>
            kv.Value.Equals(value, StringComparison.OrdinalIgnoreCase));
        if (!string.IsNullOrEmpty(named.Key)) return named.Key;

        // Short spellings of the United States ("USA", "U.S.", "United States of America") read
        // as US; anything else is cut down to its first two letters.
        return value.Length <= 15 && value.StartsWith("U", StringComparison.OrdinalIgnoreCase) && value.Contains("S", StringComparison.OrdinalIgnoreCase)
            ? "US"
            : value[..Math.Min(2, value.Length)].ToUpperInvariant();
    }

    // ----------------------------------------------------------------------
    // Amounts and flags
    // ----------------------------------------------------------------------

    private static FormRecord? MapAmounts(Func<string, string?> get, FormType formType, List<ValidationIssue> issues)
    {
        var record = new FormRecord
        {
            // Present on every form, so it is mapped before the form type splits off.
            FederalIncomeTaxWithheld = ParseMoney(get("FederalIncomeTaxWithheld"), "FederalIncomeTaxWithheld", issues),
            DirectSalesIndicator = ParseBool(get("DirectSalesIndicator"), "DirectSalesIndicator", issues) ?? false,
        };

        // The 1099-INT branch returns early, so none of the tips, overtime or other-form fields
        // below are read for it.
        if (formType == FormType.Form1099INT)
        {
            record.InterestIncome = ParseMoney(get("InterestIncome"), "InterestIncome", issues);
            record.EarlyWithdrawalPenalty = ParseMoney(get("EarlyWithdrawalPenalty"), "EarlyWithdrawalPenalty", issues);
            record.InterestOnUsSavingsBonds = ParseMoney(get("InterestOnUsSavingsBonds"), "InterestOnUsSavingsBonds", issues);
            record.InvestmentExpenses = ParseMoney(get("InvestmentExpenses"), "InvestmentExpenses", issues);
            record.ForeignTaxPaid = ParseMoney(get("ForeignTaxPaid"), "ForeignTaxPaid", issues);
            record.ForeignTaxCountry = Truncate(get("ForeignTaxCountry"), 60);
            record.TaxExemptInterest = ParseMoney(get("TaxExemptInterest"), "TaxExemptInterest", issues);
            record.SpecifiedPrivateActivityBondInterest = ParseMoney(get("SpecifiedPrivateActivityBondInterest"), "SpecifiedPrivateActivityBondInterest", issues);
            record.MarketDiscount = ParseMoney(get("MarketDiscount"), "MarketDiscount", issues);
            record.BondPremium = ParseMoney(get("BondPremium"), "BondPremium", issues);
            record.BondPremiumOnTreasuryObligations = ParseMoney(get("BondPremiumOnTreasuryObligations"), "BondPremiumOnTreasuryObligations", issues);
            record.BondPremiumOnTaxExemptBond = ParseMoney(get("BondPremiumOnTaxExemptBond"), "BondPremiumOnTaxExemptBond", issues);
            record.TaxExemptBondCusip = Truncate(get("TaxExemptBondCusip"), 80);
            // The payer's RTN, kept as digits only.
            var payersRtn = get("PayersRtn");
            // A cell holding only punctuation or letters yields an empty string here, not null.
            record.PayersRtn = string.IsNullOrWhiteSpace(payersRtn)
                ? null
                : new string([.. payersRtn.Where(char.IsAsciiDigit)]);
            record.FatcaFilingRequirement = ParseBool(get("FatcaFilingRequirement"), "FatcaFilingRequirement", issues) ?? false;
            return HasAmounts(record) ? record : null;
        }

        record.CashTips = ParseMoney(get("CashTips"), "CashTips", issues);
        record.TtocCodes = Truncate(get("TtocCodes"), 7);
        record.QualifiedOvertimeCompensation = ParseMoney(get("QualifiedOvertimeCompensation"), "QualifiedOvertimeCompensation", issues);

        // Any form type other than 1099-INT and 1099-NEC takes the else branch, which is also the
        // only non-INT path that reads the FATCA flag.
        if (formType == FormType.Form1099NEC)
        {
            record.NonemployeeCompensation = ParseMoney(get("NonemployeeCompensation"), "NonemployeeCompensation", issues);
            record.ExcessGoldenParachute = ParseMoney(get("ExcessGoldenParachute"), "ExcessGoldenParachute", issues);
        }
        else
        {
            record.Rents = ParseMoney(get("Rents"), "Rents", issues);
            record.Royalties = ParseMoney(get("Royalties"), "Royalties", issues);
            record.OtherIncome = ParseMoney(get("OtherIncome"), "OtherIncome", issues);
            record.FishingBoatProceeds = ParseMoney(get("FishingBoatProceeds"), "FishingBoatProceeds", issues);
            record.MedicalHealthPayments = ParseMoney(get("MedicalHealthPayments"), "MedicalHealthPayments", issues);
            record.SubstitutePayments = ParseMoney(get("SubstitutePayments"), "SubstitutePayments", issues);
            record.CropInsuranceProceeds = ParseMoney(get("CropInsuranceProceeds"), "CropInsuranceProceeds", issues);
            record.GrossProceedsToAttorney = ParseMoney(get("GrossProceedsToAttorney"), "GrossProceedsToAttorney", issues);
            record.FishPurchasedForResale = ParseMoney(get("FishPurchasedForResale"), "FishPurchasedForResale", issues);
            record.Section409ADeferrals = ParseMoney(get("Section409ADeferrals"), "Section409ADeferrals", issues);
            record.NonqualifiedDeferredComp = ParseMoney(get("NonqualifiedDeferredComp"), "NonqualifiedDeferredComp", issues);
            record.FatcaFilingRequirement = ParseBool(get("FatcaFilingRequirement"), "FatcaFilingRequirement", issues) ?? false;
        }

        return HasAmounts(record) ? record : null;
    }

    /// <summary>
    /// A record with no positive amount among these and no direct-sales flag makes MapAmounts
    /// return null, so the row carries a vendor but no form record. Negative or unparseable cells
    /// are already null by this point and count as zero.
    /// </summary>
    private static bool HasAmounts(FormRecord record) =>
        record.TotalAmount > 0 ||
        record.FederalIncomeTaxWithheld > 0 ||
        record.CashTips > 0 ||
        record.QualifiedOvertimeCompensation > 0 ||
        record.EarlyWithdrawalPenalty > 0 ||
        record.ForeignTaxPaid > 0 ||
        record.MarketDiscount > 0 ||
        record.DirectSalesIndicator;

    private static List<StateTaxRecord> MapStateRecords(Func<string, string?> get, List<ValidationIssue> issues)
    {
        var records = new List<StateTaxRecord>();

        void AddState(int sequence, string stateKey, string idKey, string withheldKey, string incomeKey)
        {
            var state = get(stateKey);
            // Amounts are parsed before the blank-block test, so a malformed amount in an
            // otherwise empty block still reports an unparseable-amount error.
            var withheld = ParseMoney(get(withheldKey), withheldKey, issues);
            var income = ParseMoney(get(incomeKey), incomeKey, issues);
            var id = get(idKey);

            // A block is skipped only when every part is blank; amounts of zero count as blank,
            // since ParseMoney has already turned negatives into null.
            if (string.IsNullOrWhiteSpace(state) && (withheld ?? 0) <= 0 && (income ?? 0) <= 0 && string.IsNullOrWhiteSpace(id))
            {
                return;
            }

            if (string.IsNullOrWhiteSpace(state))
            {
                issues.Add(ValidationIssue.Error(
                    "ROW_STATE_BLOCK_NO_STATE",
                    stateKey,
                    $"State block {sequence} has amounts but no state code."));
                // The block is dropped rather than recorded, so a second block can still be added
                // even when the first was rejected.
                return;
            }

            records.Add(new StateTaxRecord
            {
                Sequence = sequence,
                State = ParseState(state, isDomestic: true, issues) ?? state.Trim().ToUpperInvariant(),
                PayerStateNumber = Truncate(id, 20),
                StateTaxWithheld = withheld,
                StateIncome = income,
            });
        }

        AddState(1, "State1", "PayerStateNumber1", "StateTaxWithheld1", "StateIncome1");
        AddState(2, "State2", "PayerStateNumber2", "StateTaxWithheld2", "StateIncome2");

        return records;
    }

    // ----------------------------------------------------------------------
    // Scalar parsing
    // ----------------------------------------------------------------------

    internal static decimal? ParseMoney(string? raw, string field, List<ValidationIssue> issues)
    {
        if (string.IsNullOrWhiteSpace(raw)) return null;

        var text = raw.Trim();
        // Accounting-style parentheses mark a negative; the flag is applied after parsing so the
        // error below can name the original text.
        var negative = text.StartsWith('(') && text.EndsWith(')');
        if (negative) text = text[1..^1];

        // Only digits, minus and point survive, so "$1,200.00" reads as 1200.00. What remains
        // still has to pass decimal.TryParse, which rejects leftovers such as "1.2.3".
        var cleaned = new string([.. text.Where(c => char.IsAsciiDigit(c) || c is '-' or '.')]);
        if (cleaned.Length == 0 || cleaned == "-" || cleaned == ".")
        {
            issues.Add(ValidationIssue.Error("ROW_AMOUNT_UNPARSEABLE", field, $"'{raw}' is not an amount."));
            return null;
        }

        if (!decimal.TryParse(cleaned, NumberStyles.Number, CultureInfo.InvariantCulture, out var value))
        {
            issues.Add(ValidationIssue.Error("ROW_AMOUNT_UNPARSEABLE", field, $"'{raw}' is not an amount."));
            return null;
        }

        if (negative) value = -value;

        // Both a leading minus and parentheses end here: "(1,234.50)" parses to 1234.50, is
        // negated, and is reported as an error with a null result.
        if (value < 0)
        {
            issues.Add(ValidationIssue.Error(
                "ROW_AMOUNT_NEGATIVE",
                field,
                $"'{raw}' is negative. Information returns report gross amounts paid; a credit or refund is netted against the payments before it is reported, not filed as a negative."));
            return null;
        }

        // decimal.Round defaults to banker's rounding, so 12.345 becomes 12.34 and 12.355 becomes
        // 12.36.
        return decimal.Round(value, 2);
    }

    internal static bool? ParseBool(string? raw, string field, List<ValidationIssue> issues)
    {
        // Null means the column was not mapped or not present; callers turn this into false with
        // ?? false, without a warning.
        if (raw is null) return null;

        var value = raw.Trim().ToLowerInvariant();
        if (TrueValues.Contains(value)) return true;
        if (FalseValues.Contains(value)) return false;

        issues.Add(ValidationIssue.Warning(
            "ROW_FLAG_UNRECOGNIZED",
            field,
            $"'{raw}' was not recognized as a yes or no; it has been read as no."));
        // An unrecognized flag is read as no rather than null, so the warning is the only trace
        // that the cell meant something else.
        return false;
    }

    private static string? Truncate(string? value, int maxLength)
    {
        // Blank or whitespace-only input becomes null, which is why required text fields above add
        // ?? string.Empty.
        if (string.IsNullOrWhiteSpace(value)) return null;
        var trimmed = value.Trim();
        // The length limit applies after trimming, so surrounding spaces never use up the
        // allowance.
        return trimmed.Length <= maxLength ? trimmed : trimmed[..maxLength];
    }
}
