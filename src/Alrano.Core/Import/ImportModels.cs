/*
 * Defines the catalogue of fields that a vendor spreadsheet column can map onto, and guesses a
 * column-to-field mapping from a file's headers. Each catalogue entry has a key, a label, a group,
 * a boolean, lowercase aliases and optional help text. ForForm filters the catalogue by form type.
 * Identity, address, contact and state-tax fields apply to every form, while each amount group
 * follows its form; federal withholding is shared by NEC, MISC and INT, and the direct-sales
 * indicator by NEC and MISC. AutoMap normalizes headers, claims columns by exact key or alias
 * across the whole catalogue, then fills the remaining fields by substring alias match, using
 * ForForm to choose and order candidates when a form type is given. MappedVendorRow carries one
 * mapped row together with its validation issues.
 */
using Alrano.Core.Domain;
using Alrano.Core.Validation;

namespace Alrano.Core.Import;

/// <summary>
/// The fields a vendor spreadsheet column can be mapped onto.
///
/// Each field declares its own <see cref="Aliases"/> list rather than a central switch
/// statement, so adding a recognised spelling is a one-line change local to the field it
/// belongs to.
/// </summary>
public static class VendorImportFields
{
    /// <summary>
    /// Each key is the constant's own name via nameof, so a field's Key is, for example, the string
    /// "ExternalId". Normalize turns that into "externalid", which is why AutoMap's exact pass
    /// matches a header spelled like the key without listing it as an alias.
    /// </summary>
    public const string ExternalId = nameof(ExternalId);
    public const string Name = nameof(Name);
    public const string NameLine2 = nameof(NameLine2);
    public const string Tin = nameof(Tin);
    public const string TinType = nameof(TinType);
    public const string AddressLine1 = nameof(AddressLine1);
    public const string AddressLine2 = nameof(AddressLine2);
    public const string City = nameof(City);
    public const string State = nameof(State);
    public const string PostalCode = nameof(PostalCode);
    public const string ForeignProvince = nameof(ForeignProvince);
    public const string CountryCode = nameof(CountryCode);
    public const string Phone = nameof(Phone);
    public const string Email = nameof(Email);
    public const string AccountNumber = nameof(AccountNumber);
    public const string SecondTinNotice = nameof(SecondTinNotice);
    public const string NonemployeeCompensation = nameof(NonemployeeCompensation);
    public const string FederalIncomeTaxWithheld = nameof(FederalIncomeTaxWithheld);
    public const string DirectSalesIndicator = nameof(DirectSalesIndicator);
    public const string Rents = nameof(Rents);
    public const string Royalties = nameof(Royalties);
    public const string OtherIncome = nameof(OtherIncome);
    public const string FishingBoatProceeds = nameof(FishingBoatProceeds);
    public const string MedicalHealthPayments = nameof(MedicalHealthPayments);
    public const string SubstitutePayments = nameof(SubstitutePayments);
    public const string CropInsuranceProceeds = nameof(CropInsuranceProceeds);
    public const string GrossProceedsToAttorney = nameof(GrossProceedsToAttorney);
    public const string FishPurchasedForResale = nameof(FishPurchasedForResale);
    public const string Section409ADeferrals = nameof(Section409ADeferrals);
    public const string NonqualifiedDeferredComp = nameof(NonqualifiedDeferredComp);
    public const string FatcaFilingRequirement = nameof(FatcaFilingRequirement);
    public const string InterestIncome = nameof(InterestIncome);
    public const string EarlyWithdrawalPenalty = nameof(EarlyWithdrawalPenalty);
    public const string InterestOnUsSavingsBonds = nameof(InterestOnUsSavingsBonds);
    public const string InvestmentExpenses = nameof(InvestmentExpenses);
    public const string ForeignTaxPaid = nameof(ForeignTaxPaid);
    public const string ForeignTaxCountry = nameof(ForeignTaxCountry);
    public const string TaxExemptInterest = nameof(TaxExemptInterest);
    public const string SpecifiedPrivateActivityBondInterest = nameof(SpecifiedPrivateActivityBondInterest);
    public const string MarketDiscount = nameof(MarketDiscount);
    public const string BondPremium = nameof(BondPremium);
    public const string BondPremiumOnTreasuryObligations = nameof(BondPremiumOnTreasuryObligations);
    public const string BondPremiumOnTaxExemptBond = nameof(BondPremiumOnTaxExemptBond);
    public const string TaxExemptBondCusip = nameof(TaxExemptBondCusip);
    public const string PayersRtn = nameof(PayersRtn);
    public const string CashTips = nameof(CashTips);
    public const string TtocCodes = nameof(TtocCodes);
    public const string QualifiedOvertimeCompensation = nameof(QualifiedOvertimeCompensation);
    public const string ExcessGoldenParachute = nameof(ExcessGoldenParachute);
    /// <summary>
    /// The state fields form two parallel slots of state, payer ID, tax withheld and income,
    /// distinguished by the trailing 1 or 2. All eight sit in the StateTax group, which ForForm's
    /// default arm offers for every form type.
    /// </summary>
    public const string State1 = nameof(State1);
    public const string PayerStateNumber1 = nameof(PayerStateNumber1);
    public const string StateTaxWithheld1 = nameof(StateTaxWithheld1);
    public const string StateIncome1 = nameof(StateIncome1);
    public const string State2 = nameof(State2);
    public const string PayerStateNumber2 = nameof(PayerStateNumber2);
    public const string StateTaxWithheld2 = nameof(StateTaxWithheld2);
    public const string StateIncome2 = nameof(StateIncome2);

    /// <summary>
    /// Order matters here. AutoMap's exact pass walks this list top to bottom, so an earlier field
    /// claims a column before a later one with the same alias, and ForForm returns fields in this
    /// order. Aliases are written in lowercase letters and digits only, the same form Normalize
    /// produces; otherwise they could never equal or be found inside a normalized header. The
    /// fourth argument is true only for Name, Tin, AddressLine1 and City.
    /// </summary>
    public static readonly IReadOnlyList<VendorImportField> All =
    [
        new(ExternalId, "Vendor ID", FieldGroup.Identity, false,
            ["vendorid", "vendorno", "vendornumber", "vendorcode", "supplierid", "id", "externalid", "acctid"],
            "Your own identifier for the vendor. Rows that carry one are matched " +
            "to an existing vendor on re-upload instead of creating a duplicate."),
        new(Name, "Recipient name", FieldGroup.Identity, true,
            ["name", "vendorname", "recipientname", "payeename", "suppliername", "legalname", "companyname", "name1"],
            "The legal name that goes with the TIN. For a sole proprietor this is " +
            "the person's name, not the business name — the IRS matches the " +
            "individual's name against the SSN."),
        new(NameLine2, "Second name line", FieldGroup.Identity, false,
            ["name2", "namelin2", "namelinetwo", "dba", "doingbusinessas", "tradename", "secondname"],
            "The DBA or trade name, where the business name differs from the legal name."),
        new(Tin, "TIN", FieldGroup.Identity, true,
            ["tin", "taxid", "taxidnumber", "ein", "ssn", "federalid", "fedid", "taxpayerid", "einssn"],
            "Nine digits. Dashes and spaces are stripped on import."),
        new(TinType, "TIN type", FieldGroup.Identity, false,
            ["tintype", "taxidtype", "idtype", "einorssn", "entitytype"],
            "EIN or SSN. Left blank, it is inferred where the number itself " +
            "makes it obvious, and flagged for review where it does not."),
        new(AddressLine1, "Address line 1", FieldGroup.Address, true,
            ["address", "address1", "addressline1", "street", "streetaddress", "addr1", "mailingaddress"]),
        new(AddressLine2, "Address line 2", FieldGroup.Address, false,
            ["address2", "addressline2", "addr2", "suite", "unit"]),
        new(City, "City", FieldGroup.Address, true,
            ["city", "town", "cityname"]),
        new(State, "State", FieldGroup.Address, false,
            ["state", "st", "province", "stateprovince", "statecode"],
            "Two-letter USPS code. Full state names are recognized and converted."),
        new(PostalCode, "ZIP / postal code", FieldGroup.Address, false,
            ["zip", "zipcode", "postalcode", "postcode", "zip5", "zipplus4"]),
        new(ForeignProvince, "Foreign province", FieldGroup.Address, false,
            ["foreignprovince", "provincename", "region", "county"]),
        new(CountryCode, "Country", FieldGroup.Address, false,
            ["country", "countrycode", "countryname", "nation"],
            "Two-letter ISO code. Defaults to US when the column is absent or empty."),
        new(Phone, "Phone", FieldGroup.Contact, false,
            ["phone", "phonenumber", "telephone", "tel", "contactphone"]),
        new(Email, "Email", FieldGroup.Contact, false,
            ["email", "emailaddress", "contactemail", "recipientemail"],
            "Used to deliver the payee's copy electronically, where the payee has consented to that."),
        new(AccountNumber, "Account number", FieldGroup.Contact, false,
            ["accountnumber", "accountno", "acctnumber", "acctno", "account"],
            "Required by the IRS when you file more than one return of the same " +
            "type for the same payee — it is what tells the two returns apart."),
        new(SecondTinNotice, "2nd TIN notice", FieldGroup.Contact, false,
            ["secondtinnotice", "2ndtinnotice", "tinnotice", "secondtinnot"],
            "Set when the IRS has twice notified you within three years that this TIN was wrong."),

        new(NonemployeeCompensation, "Nonemployee compensation (NEC box 1)", FieldGroup.NecAmounts, false,
            ["nonemployeecompensation", "nec", "box1", "necbox1", "compensation", "amount", "totalpaid", "paidamount", "ytdpaid"]),
        new(FederalIncomeTaxWithheld, "Federal tax withheld (box 4)", FieldGroup.NecAmounts, false,
            ["federalincometaxwithheld", "fedtaxwithheld", "federalwithholding", "backupwithholding", "box4", "withheld"]),
        new(DirectSalesIndicator, "Direct sales $5,000+ (NEC box 2 / MISC box 7)", FieldGroup.NecAmounts, false,
            ["directsales", "directsalesindicator", "box2", "directsalesind"]),
        new(CashTips, "Cash tips (NEC box 1b / MISC box 13a)", FieldGroup.TipsAndOvertime, false,
            ["cashtips", "tips", "box1b", "box13a", "tipsreceived"],
            "Already part of the nonemployee compensation or other income figure, not an addition to it."),
        new(TtocCodes, "Tipped occupation code (NEC box 1c / MISC box 13b)", FieldGroup.TipsAndOvertime, false,
            ["ttoc", "ttoccode", "ttoccodes", "tippedoccupationcode", "box1c", "box13b"],
            "Up to two three-digit Treasury Tipped Occupation Codes, comma " +
            "separated. The payee needs it to claim the tip deduction."),
        new(QualifiedOvertimeCompensation, "Overtime compensation (NEC box 1d / MISC box 14)", FieldGroup.TipsAndOvertime, false,
            ["overtime", "overtimecompensation", "qualifiedovertime", "box1d", "box14"],
            "Also already part of the box 1a or box 3 figure."),
        new(ExcessGoldenParachute, "Excess golden parachute (NEC box 3)", FieldGroup.NecAmounts, false,
            ["excessgoldenparachute", "goldenparachute", "box3"]),

        new(Rents, "Rents (MISC box 1)", FieldGroup.MiscAmounts, false,
            ["rents", "rent", "miscbox1", "rentpaid"]),
        new(Royalties, "Royalties (MISC box 2)", FieldGroup.MiscAmounts, false,
            ["royalties", "royalty", "miscbox2"]),
        new(OtherIncome, "Other income (MISC box 3)", FieldGroup.MiscAmounts, false,
            ["otherincome", "other", "miscbox3"]),
        new(FishingBoatProceeds, "Fishing boat proceeds (MISC box 5)", FieldGroup.MiscAmounts, false,
            ["fishingboatproceeds", "fishingboat", "miscbox5"]),
        new(MedicalHealthPayments, "Medical and health care payments (MISC box 6)", FieldGroup.MiscAmounts, false,
            ["medicalhealthpayments", "medicalpayments", "healthcarepayments", "medical", "miscbox6"]),
        new(SubstitutePayments, "Substitute payments (MISC box 8)", FieldGroup.MiscAmounts, false,
            ["substitutepayments", "substitute", "miscbox8"]),
        new(CropInsuranceProceeds, "Crop insurance proceeds (MISC box 9)", FieldGroup.MiscAmounts, false,
            ["cropinsuranceproceeds", "cropinsurance", "miscbox9"]),
        new(GrossProceedsToAttorney, "Gross proceeds to attorney (MISC box 10)", FieldGroup.MiscAmounts, false,
            ["grossproceedstoattorney", "attorneyproceeds", "attorneyfees", "grossproceedsattorney", "miscbox10"],
            "Settlement money paid through an attorney. Reported whatever the " +
            "amount — there is no threshold on this box."),
        new(FishPurchasedForResale, "Fish purchased for resale (MISC box 11)", FieldGroup.MiscAmounts, false,
            ["fishpurchasedforresale", "fishpurchased", "miscbox11"]),
        new(Section409ADeferrals, "Section 409A deferrals (MISC box 12)", FieldGroup.MiscAmounts, false,
            ["section409adeferrals", "409adeferrals", "miscbox12"]),
        new(NonqualifiedDeferredComp, "Nonqualified deferred compensation (MISC box 15)", FieldGroup.MiscAmounts, false,
            ["nonqualifieddeferredcomp", "nqdc", "deferredcompensation", "miscbox15"]),
        new(FatcaFilingRequirement, "FATCA filing requirement (MISC box 13)", FieldGroup.MiscAmounts, false,
            ["fatca", "fatcafilingrequirement", "miscbox13"]),

        new(InterestIncome, "Interest income (INT box 1)", FieldGroup.IntAmounts, false,
            ["interestincome", "interest", "intbox1", "taxableinterest"]),
        new(EarlyWithdrawalPenalty, "Early withdrawal penalty (INT box 2)", FieldGroup.IntAmounts, false,
            ["earlywithdrawalpenalty", "earlywithdrawal", "penalty", "intbox2"]),
        new(InterestOnUsSavingsBonds, "Interest on U.S. Savings Bonds and Treasury obligations (INT box 3)", FieldGroup.IntAmounts, false,
            ["interestonussavingsbonds", "savingsbonds", "treasuryinterest", "intbox3"],
            "Not part of box 1, and exempt from state and local income tax."),
        new(InvestmentExpenses, "Investment expenses (INT box 5)", FieldGroup.IntAmounts, false,
            ["investmentexpenses", "intbox5"],
            "A share of a single-class REMIC's expenses. Already part of box 1."),
        new(ForeignTaxPaid, "Foreign tax paid (INT box 6)", FieldGroup.IntAmounts, false,
            ["foreigntaxpaid", "foreigntax", "intbox6"]),
        new(ForeignTaxCountry, "Foreign country or U.S. territory (INT box 7)", FieldGroup.IntAmounts, false,
            ["foreigncountry", "foreigntaxcountry", "intbox7"],
            "The payee needs this to claim the foreign tax credit."),
        new(TaxExemptInterest, "Tax-exempt interest (INT box 8)", FieldGroup.IntAmounts, false,
            ["taxexemptinterest", "exemptinterest", "intbox8"]),
        new(SpecifiedPrivateActivityBondInterest, "Specified private activity bond interest (INT box 9)", FieldGroup.IntAmounts, false,
            ["specifiedprivateactivitybondinterest", "privateactivitybond", "amtinterest", "intbox9"],
            "The alternative minimum tax portion of box 8, already counted inside it."),
        new(MarketDiscount, "Market discount (INT box 10)", FieldGroup.IntAmounts, false,
            ["marketdiscount", "intbox10"]),
        new(BondPremium, "Bond premium (INT box 11)", FieldGroup.IntAmounts, false,
            ["bondpremium", "intbox11"]),
        new(BondPremiumOnTreasuryObligations, "Bond premium on Treasury obligations (INT box 12)", FieldGroup.IntAmounts, false,
            ["bondpremiumontreasuryobligations", "treasurybondpremium", "intbox12"]),
        new(BondPremiumOnTaxExemptBond, "Bond premium on tax-exempt bond (INT box 13)", FieldGroup.IntAmounts, false,
            ["bondpremiumontaxexemptbond", "taxexemptbondpremium", "intbox13"]),
        new(TaxExemptBondCusip, "Tax-exempt and tax credit bond CUSIP no. (INT box 14)", FieldGroup.IntAmounts, false,
            ["taxexemptbondcusip", "cusip", "cusipnumber", "intbox14"]),
        new(PayersRtn, "Payer's routing transit number", FieldGroup.IntAmounts, false,
            ["payersrtn", "rtn", "routingnumber", "routingtransitnumber", "aba"],
            "Optional. Nine digits identifying the bank holding the account."),

        new(State1, "Tax state", FieldGroup.StateTax, false,
            ["state1", "taxstate", "withholdingstate", "statecode1"]),
        new(PayerStateNumber1, "Payer state ID", FieldGroup.StateTax, false,
            ["payerstatenumber", "payerstateid", "stateidnumber", "payerstateno1", "stateid1"]),
        new(StateTaxWithheld1, "State tax withheld", FieldGroup.StateTax, false,
            ["statetaxwithheld", "statewithholding", "statetax1", "statewithheld1"]),
        new(StateIncome1, "State income", FieldGroup.StateTax, false,
            ["stateincome", "stateincome1", "stateamount1"]),

        new(State2, "Second state", FieldGroup.StateTax, false,
            ["state2", "secondstate", "statecode2"]),
        new(PayerStateNumber2, "Second payer state ID", FieldGroup.StateTax, false,
            ["payerstatenumber2", "payerstateid2", "stateid2"]),
        new(StateTaxWithheld2, "Second state tax withheld", FieldGroup.StateTax, false,
            ["statetaxwithheld2", "statewithholding2", "statewithheld2"]),
        new(StateIncome2, "Second state income", FieldGroup.StateTax, false,
            ["stateincome2", "stateamount2"]),
    ];

    /// <summary>
    /// Returns the first field whose key equals the given text ignoring case, so "tin" and "TIN"
    /// both find Tin; it returns null for an unknown key.
    /// </summary>
    public static VendorImportField? ByKey(string key) =>
        All.FirstOrDefault(f => f.Key.Equals(key, StringComparison.OrdinalIgnoreCase));

    /// <summary>The fields that apply to <paramref name="formType"/> — amount fields follow the form.</summary>
    public static IEnumerable<VendorImportField> ForForm(FormType formType) =>
        All.Where(f => (f.Key == FederalIncomeTaxWithheld && formType is FormType.Form1099MISC or FormType.Form1099INT)
            || (f.Key == DirectSalesIndicator && formType == FormType.Form1099MISC)
            || f.Group switch
        {
            FieldGroup.NecAmounts => formType == FormType.Form1099NEC,
            FieldGroup.MiscAmounts => formType == FormType.Form1099MISC,
            FieldGroup.IntAmounts => formType == FormType.Form1099INT,
            FieldGroup.TipsAndOvertime => formType is FormType.Form1099NEC or FormType.Form1099MISC,

            _ => true,
        });

    /// <summary>
    /// Best-guess source-column-to-field mapping for a set of headers, keyed by field key.
    /// Used only to pre-select the mapping grid — the user always confirms it.
    /// </summary>
    /// <param name="formType">The form the file is for; its fields alone are matched loosely.</param>
    public static Dictionary<string, string> AutoMap(IEnumerable<string> sourceColumns, FormType? formType = null)
    {
        // Records source headers already claimed so that no column feeds two fields. Because it
        // ignores case, a second header differing only in letter case, such as "Amount" after
        // "amount", also counts as taken and is never mapped.
        var taken = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        // Keyed by field key, with the original header text as the value rather than its
        // normalized form, so the caller can find the actual column again.
        var map = new Dictionary<string, string>();

        // Null or whitespace headers are dropped before matching. Each remaining header keeps its
        // original text beside a normalized copy; for example "Vendor No." is paired with
        // "vendorno".
        var normalized = sourceColumns
            .Where(c => !string.IsNullOrWhiteSpace(c))
            .Select(c => (Original: c, Normal: Normalize(c)))
            .ToList();

        // Primary pass: the column is exactly the normalized field key or one of its
        // aliases. Every exact match claims its column before any substring matching.
        foreach (var field in All)
        {
            // Exact match uses ordinal equality against the normalized key or any alias, and takes
            // the first free column in source order. "Vendor No." becomes "vendorno", which equals
            // an ExternalId alias. This pass runs over All regardless of formType, so a "Box 1"
            // column goes to NonemployeeCompensation even when another form is chosen.
            var match = normalized.FirstOrDefault(c =>
                !taken.Contains(c.Original) &&
                (c.Normal == Normalize(field.Key)
                 || field.Aliases.Contains(c.Normal)));

            // When nothing matches, FirstOrDefault yields a default tuple whose Original is null.
            // Blank headers were filtered out, so a non-null Original always means a real column
            // was found.
            if (match.Original is not null)
            {
                // Claiming the column immediately keeps later fields in this pass from taking it,
                // which gives earlier catalogue entries priority.
                map[field.Key] = match.Original;
                taken.Add(match.Original);
            }
        }

        // Secondary pass, only for fields still unmapped: an alias of at least four
        // characters found anywhere inside a column name that is still free. Another form's
        // generic aliases ("box1", "amount") would otherwise take this form's columns, so the
        // fields shared from the NEC group come after this form's own.
        IEnumerable<VendorImportField> candidates = formType is { } form
            ? ForForm(form).OrderBy(f => f.Group == FieldGroup.NecAmounts && form != FormType.Form1099NEC)
            : All;
        // With a form type, candidates are that form's fields only. OrderBy moves NecAmounts
        // fields to the end unless the form is NEC, and because OrderBy is stable the catalogue
        // order is otherwise kept. For a MISC file this defers FederalIncomeTaxWithheld and
        // DirectSalesIndicator; for an INT file it defers FederalIncomeTaxWithheld alone. Without
        // a form type, all fields are tried in catalogue order. Fields already mapped by the exact
        // pass are skipped.
        foreach (var field in candidates.Where(f => !map.ContainsKey(f.Key)))
        {
            // An alias counts only if it has at least four characters, so short aliases such as
            // "id", "st", "tin" or "ssn" never match by accident inside longer headers. Example:
            // in an INT file, "Foreign Tax Withheld" normalizes to "foreigntaxwithheld" and
            // contains "foreigntax", so ForeignTaxPaid takes it. Federal withholding's "withheld"
            // alias is tried only afterwards, by which time the column is taken.
            var match = normalized.FirstOrDefault(c =>
                !taken.Contains(c.Original) &&
                field.Aliases.Any(a => a.Length >= 4
                    && c.Normal.Contains(a, StringComparison.Ordinal)));

            // Same null check as the exact pass: a default tuple means no free column contained
            // any qualifying alias.
            if (match.Original is not null)
            {
                // Claiming here also follows candidate order, so the first field whose alias
                // appears in a free column wins it. In a MISC file, "Total Rent Paid YTD" goes to
                // Rents through its "rent" alias.
                map[field.Key] = match.Original;
                taken.Add(match.Original);
            }
        }

        // Fields with no matching column are simply absent from the result, so an empty or
        // all-blank header list gives an empty map. Entries from the exact pass may name fields
        // outside ForForm for the given form type.
        return map;
    }

    /// <summary>
    /// Keeps only Unicode letters and digits and lowercases them invariantly, so spaces,
    /// punctuation and case never affect matching. For example, "Box 1 (NEC)" becomes "box1nec".
    /// </summary>
    private static string Normalize(string value) =>
        new(value.Where(char.IsLetterOrDigit).Select(char.ToLowerInvariant).ToArray());
}

/// <summary>
/// One spreadsheet row after its source columns have been mapped onto the known fields,
/// with a vendor built, amounts converted, and per-row validation already run.
/// </summary>
public record MappedVendorRow(
    int RowNumber,
    Vendor Vendor,
    FormRecord Amounts,
    IReadOnlyList<StateTaxRecord> StateRecords,
    IReadOnlyList<ValidationIssue> Issues)
{
    /// <summary>
    /// True when at least one issue has Error severity; a row with no issues, or only non-error
    /// ones, returns false.
    /// </summary>
    public bool HasErrors => Issues.Any(i => i.Severity == ValidationSeverity.Error);
}
