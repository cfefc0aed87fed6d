/*
 * Builds the IRIS XML elements for a filer's identification block and for each form record's
 * detail element, using XElement trees from System.Xml.Linq. BuildFormDetail drives each record.
 * It picks the detail element name from the batch's form type and writes the tax year, record id
 * and void and corrected flags. It then adds any prior-record reference, the recipient block and
 * account number, the FATCA and second TIN notice indicators, and that form's box group, followed
 * by any state blocks. The name, address and state helpers are shared by the issuer, recipient and
 * state parts. Every method is static and shares no state. The order of the Add calls in each
 * method sets the element order of the output.
 */
using System.Xml.Linq;
using Alrano.Core.Domain;
using Alrano.Core.Forms;
using Alrano.Core.Validation;

namespace Alrano.Core.Iris;

public partial class IrisXmlBuilder
{
    /// <summary>
    /// The IssuerDetail element several IRIS messages carry: the filer identification block.
    /// </summary>
    private static XElement BuildIssuerDetail(Issuer issuer)
    {
        // The issuer's address passes null as the foreign province, so a foreign issuer's
        // ProvinceOrStateNm comes from issuer.State. The name choice depends on the issuer's TIN
        // type in the same way as for recipients.
        var detail = new XElement(IrisElements.N("IssuerDetail"),
            new XElement(IrisElements.N("ForeignEntityInd"), IrisElements.Boolean(IsForeign(issuer.CountryCode))),
            new XElement(IrisElements.N("TIN"), TinValidator.Normalize(issuer.Tin)),
            new XElement(IrisElements.N("TINSubmittedTypeCd"), TinTypeCode(issuer.TinType)),
            BuildNameChoice(issuer.Name, issuer.NameLine2, issuer.TinType),
            BuildAddress("MailingAddressGrp", issuer.AddressLine1, issuer.AddressLine2, issuer.City, issuer.State,
                issuer.PostalCode, null, issuer.CountryCode));
        // PhoneNum comes after the address group and goes through AddIfPresent, after DigitsOnly
        // has been applied to the phone value.
        AddIfPresent(detail, "PhoneNum", DigitsOnly(issuer.Phone));
        return detail;
    }

    /// <summary>
    /// Assembles one record's detail element for the batch's form type. fallbackSequence supplies
    /// RecordId only when the record carries no positive sequence of its own.
    /// </summary>
    private static XElement BuildFormDetail(FormRecord record, FilingBatch batch, int fallbackSequence)
    {
        // Each supported FormType maps to its detail element name. Any other value throws
        // NotSupportedException before any XML is built. A new form type needs an entry here and
        // one in the box switch further down. That switch has no default branch, so a type mapped
        // here but missing there would produce a detail element with no boxes.
        var detailName = batch.FormType switch
        {
            FormType.Form1099NEC => "Form1099NECDetail",
            FormType.Form1099MISC => "Form1099MISCDetail",
            FormType.Form1099INT => "Form1099INTDetail",
            FormType.Form1099DIV => "Form1099DIVDetail",
            FormType.Form1099R => "Form1099RDetail",
            FormType.Form1099S => "Form1099SDetail",
            FormType.Form1099B => "Form1099BDetail",
            FormType.Form1099A => "Form1099ADetail",
            FormType.Form1099C => "Form1099CDetail",
            FormType.Form1099G => "Form1099GDetail",
            FormType.Form1099OID => "Form1099OIDDetail",
            FormType.Form1099K => "Form1099KDetail",
            FormType.Form1098 => "Form1098Detail",
            FormType.Form1098T => "Form1098TDetail",
            FormType.Form1098E => "Form1098EDetail",
            FormType.Form1099SA => "Form1099SADetail",
            FormType.Form5498SA => "Form5498SADetail",
            FormType.Form1099Q => "Form1099QDetail",
            FormType.Form5498 => "Form5498Detail",
            FormType.Form1099PATR => "Form1099PATRDetail",
            FormType.FormW2G => "FormW2GDetail",
            FormType.Form1098VLI => "Form1098VLIDetail",
            FormType.Form5498ESA => "Form5498ESADetail",
            FormType.Form1099CAP => "Form1099CAPDetail",
            FormType.Form1099LPS => "Form1099LPSDetail",
            FormType.Form1099SB => "Form1099SBDetail",
            FormType.Form1099LS => "Form1099LSDetail",
            FormType.Form1099QA => "Form1099QADetail",
            FormType.Form5498QA => "Form5498QADetail",
            FormType.Form5498TA => "Form5498TADetail",
            FormType.Form3921 => "Form3921Detail",
            FormType.Form3922 => "Form3922Detail",
            FormType.Form1099DA => "Form1099DADetail",
            FormType.Form1099LTC => "Form1099LTCDetail",
            FormType.Form1098C => "Form1098CDetail",
            FormType.Form1098F => "Form1098FDetail",
            FormType.Form1097BTC => "Form1097BTCDetail",
            FormType.Form1098Q => "Form1098QDetail",
            _ => throw new NotSupportedException($"No IRIS mapping is implemented for {batch.FormType}.")
        };
        // For example, RecordSequence 3 gives RecordId 3 whatever the fallback is. RecordSequence
        // 0 or a negative value with fallbackSequence 7 gives RecordId 7.
        var sequence = record.RecordSequence > 0 ? record.RecordSequence : fallbackSequence;
        // VoidInd is always written as false. CorrectedInd is true for every CorrectionType other
        // than Original.
        var detail = new XElement(IrisElements.N(detailName),
            new XElement(IrisElements.N("TaxYr"), batch.TaxYear),
            new XElement(IrisElements.N("RecordId"), sequence),
            new XElement(IrisElements.N("VoidInd"), IrisElements.Boolean(false)),
            new XElement(IrisElements.N("CorrectedInd"),
                IrisElements.Boolean(record.CorrectionType != CorrectionType.Original)));
        // The prior-record reference comes right after the header fields and before
        // RecipientDetail. For an original record it adds nothing.
        AddPreviousRecord(detail, record);
        detail.Add(BuildRecipientDetail(record.Recipient));
        if (batch.FormType == FormType.Form1098VLI)
        {
            // The IRIS 1098-VLI schema requires a RecipientAccountNum element; when the filer has not
            // recorded a vehicle identification number, schema validation requires the element to be
            // present, so the element carries the required literal "NONE".
            detail.Add(new XElement(IrisElements.N("RecipientAccountNum"),
                Clean(record.Recipient.AccountNumber, 30) ?? "NONE"));
        }
        else
        {
            // For every form type except 1098-VLI, the account number element goes through
            // AddIfPresent instead of the forced "NONE" value.
            AddIfPresent(detail, "RecipientAccountNum", Clean(record.Recipient.AccountNumber, 30));
        }
        // This runs before the box group, so whichever indicators the form type calls for sit
        // between the account number and the first box.
        AddFatcaAndSecondTinNotice(detail, record, batch.FormType);
        // The flag is true for any correction and is passed to the box group's AddAmount calls and
        // to AddTipsAndOvertime. The Form1098E group is called without it.
        var zeros = record.CorrectionType != CorrectionType.Original;
        switch (batch.FormType)
        {
            // NEC and MISC also receive the tax year, because their tip and overtime elements
            // depend on the form revision for that year.
            case FormType.Form1099NEC: AddNecBoxes(detail, record, batch.TaxYear, zeros); break;
            case FormType.Form1099MISC: AddMiscBoxes(detail, record, batch.TaxYear, zeros); break;
            case FormType.Form1099INT: AddIntBoxes(detail, record, zeros); break;
            case FormType.Form1099DIV: AddDivBoxes(detail, record, zeros); break;
            case FormType.Form1099R: AddRBoxes(detail, record, zeros); break;
            case FormType.Form1099S: AddSBoxes(detail, record, zeros); break;
            case FormType.Form1099B: AddBBoxes(detail, record, zeros); break;
            case FormType.Form1099A: AddABoxes(detail, record, zeros); break;
            case FormType.Form1099C: AddCBoxes(detail, record, zeros); break;
            case FormType.Form1099G: AddGBoxes(detail, record, zeros); break;
            case FormType.Form1099OID: AddOidBoxes(detail, record, zeros); break;
            case FormType.Form1099K: AddKBoxes(detail, record, zeros); break;
            case FormType.Form1098: AddMortgageBoxes(detail, record, zeros); break;
            case FormType.Form1098T: AddTuitionBoxes(detail, record, zeros); break;
            // Unlike every other case, this call passes no zeros flag.
            case FormType.Form1098E: AddStudentLoanBoxes(detail, record); break;
            case FormType.Form1099SA: AddSaBoxes(detail, record, zeros); break;
            case FormType.Form5498SA: AddSaContributionBoxes(detail, record, zeros); break;
            case FormType.Form1099Q: AddQBoxes(detail, record, zeros); break;
            case FormType.Form5498: AddIraBoxes(detail, record, zeros); break;
            case FormType.Form1099PATR: AddPatrBoxes(detail, record, zeros); break;
            case FormType.FormW2G: AddW2GBoxes(detail, record, zeros); break;
            case FormType.Form1098VLI: AddVehicleLoanBoxes(detail, record, zeros); break;
            case FormType.Form5498ESA: AddCoverdellBoxes(detail, record, zeros); break;
            case FormType.Form1099CAP: AddCapBoxes(detail, record, zeros); break;
            case FormType.Form1099LPS: AddLpsBoxes(detail, record, zeros); break;
            case FormType.Form1099SB: AddSbBoxes(detail, record, zeros); break;
            case FormType.Form1099LS: AddLsBoxes(detail, record, zeros); break;
            case FormType.Form1099QA: AddQaBoxes(detail, record, zeros); break;
            case FormType.Form5498QA: AddQaContributionBoxes(detail, record, zeros); break;
            case FormType.Form5498TA: AddTrumpAccountBoxes(detail, record, zeros); break;
            case FormType.Form3921: AddIsoBoxes(detail, record, zeros); break;
            case FormType.Form3922: AddEsppBoxes(detail, record, zeros); break;
            case FormType.Form1099DA: AddDigitalAssetBoxes(detail, record, zeros); break;
            case FormType.Form1099LTC: AddLtcBoxes(detail, record, zeros); break;
            case FormType.Form1098C: AddDonatedVehicleBoxes(detail, record, zeros); break;
            case FormType.Form1098F: AddFineBoxes(detail, record, zeros); break;
            case FormType.Form1097BTC: AddBondCreditBoxes(detail, record, zeros); break;
            case FormType.Form1098Q: AddQlacBoxes(detail, record, zeros); break;
        }
        // State blocks follow the boxes, but only for form types FormBoxLayout reports as having
        // one. Each StateTaxRecord becomes its own StateLocalTaxGrp, ordered by ascending
        // Sequence.
        if (FormBoxLayout.HasStateBlock(batch.FormType))
        {
            foreach (var state in record.StateRecords.OrderBy(s => s.Sequence))
                detail.Add(BuildStateGroup(state, batch.FormType));
        }
        return detail;
    }

    /// <summary>
    /// Marks a correction by echoing the identifier assigned to the record being replaced.
    /// </summary>
    private static void AddPreviousRecord(XElement detail, FormRecord record)
    {
        // Original records never get a previous-record group.
        if (record.CorrectionType == CorrectionType.Original)
            return;
        // A correction with a blank or missing CorrectsUniqueRecordId also gets none, so
        // CorrectedInd can be true with no PrevSubmittedRecRecipientGrp present.
        if (string.IsNullOrWhiteSpace(record.CorrectsUniqueRecordId))
            return;
        detail.Add(new XElement(IrisElements.N("PrevSubmittedRecRecipientGrp"),
            new XElement(IrisElements.N("UniqueRecordId"), record.CorrectsUniqueRecordId)));
    }

    /// <summary>
    /// Recipient counterpart of the issuer detail, with the same TIN, type code, name choice and
    /// mailing address layout. Unlike the issuer, it passes the recipient's ForeignProvince, so a
    /// foreign recipient's province takes precedence over its state.
    /// </summary>
    private static XElement BuildRecipientDetail(RecipientSnapshot r) => new(IrisElements.N("RecipientDetail"),
        new XElement(IrisElements.N("TIN"), TinValidator.Normalize(r.Tin)),
        new XElement(IrisElements.N("TINSubmittedTypeCd"), TinTypeCode(r.TinType)),
        BuildNameChoice(r.Name, r.NameLine2, r.TinType),
        BuildAddress("MailingAddressGrp", r.AddressLine1, r.AddressLine2, r.City, r.State, r.PostalCode,
            r.ForeignProvince, r.CountryCode));

    /// <summary>
    /// Returns PersonName or BusinessName. Only an individual TIN type can yield PersonName, and
    /// only if the name splits at its last space into two parts that PersonPart both accepts. Every
    /// other case falls through to BusinessName.
    /// </summary>
    private static XElement BuildNameChoice(string? name, string? nameLine2, TinType tinType)
    {
        // A null result from Clean becomes an empty string, so the method always has text to split
        // or write as the business line.
        var value = Clean(name, 80) ?? string.Empty;
        if (IsIndividual(tinType))
        {
            // The split uses the last space. "Mary Ann Smith" yields "Mary Ann" as the first part
            // and "Smith" as the last part before PersonPart sees them. With no space (-1) or a
            // space only at index 0, the name is written as a business name.
            var split = value.LastIndexOf(' ');
            if (split > 0)
            {
                var first = PersonPart(value[..split]);
                var last = PersonPart(value[(split + 1)..]);
                if (first is not null && last is not null)
                {
                    return new XElement(IrisElements.N("PersonName"),
                        new XElement(IrisElements.N("PersonFirstNm"), first),
                        new XElement(IrisElements.N("PersonLastNm"), last));
                }
            }
        }
        // This path is reached for non-individual TIN types and for individual names that could
        // not be split. nameLine2 is used only here, never in PersonName.
        var business = new XElement(IrisElements.N("BusinessName"),
            new XElement(IrisElements.N("BusinessNameLine1Txt"), BusinessLine1(value)));
        AddIfPresent(business, "BusinessNameLine2Txt", BusinessLine2(nameLine2));
        return business;
    }

    /// <summary>
    /// Always returns PersonName, even when the name has no space. A one-word name like "Cher"
    /// gives split -1, so no first name, and the last name is PersonPart("Cher").
    /// </summary>
    private static XElement BuildPersonName(string? name)
    {
        var value = Clean(name, 80) ?? string.Empty;
        var split = value.LastIndexOf(' ');
        var first = split > 0 ? PersonPart(value[..split]) : null;
        var last = PersonPart(split > 0 ? value[(split + 1)..] : value);
        var person = new XElement(IrisElements.N("PersonName"));
        if (first is not null) person.Add(new XElement(IrisElements.N("PersonFirstNm"), first));
        // The last name is always written. When PersonPart returns null, the raw cleaned value is
        // used instead.
        person.Add(new XElement(IrisElements.N("PersonLastNm"), last ?? value));
        return person;
    }

    /// <summary>
    /// Only SSN, ITIN and ATIN count as individual TIN types. Every other TinType goes to the
    /// business name path.
    /// </summary>
    private static bool IsIndividual(TinType type) => type is TinType.Ssn or TinType.Itin or TinType.Atin;

    /// <summary>
    /// A null or blank country code counts as domestic, as does "US" in any letter case. Any other
    /// non-blank code, such as "CA", counts as foreign.
    /// </summary>
    private static bool IsForeign(string? countryCode) =>
        !string.IsNullOrWhiteSpace(countryCode) && !countryCode.Equals("US", StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// An address group: <c>USAddress</c> for a US address, otherwise <c>ForeignAddress</c>, which
    /// carries the province (or, failing that, the state) and the country instead of a state and ZIP.
    /// </summary>
    private static XElement BuildAddress(string group, string? line1, string? line2, string? city, string? state,
        string? postalCode, string? foreignProvince, string? countryCode)
    {
        // The same test decides the ForeignEntityInd value for issuers, so both the address shape
        // and the indicator follow the country code.
        var foreign = IsForeign(countryCode);
        // A null result from Street still writes AddressLine1Txt, as an empty element. The same
        // applies to CityNm below.
        var address = new XElement(IrisElements.N(foreign ? "ForeignAddress" : "USAddress"),
            new XElement(IrisElements.N("AddressLine1Txt"), Street(line1) ?? string.Empty));
        AddIfPresent(address, "AddressLine2Txt", Street(line2));
        address.Add(new XElement(IrisElements.N("CityNm"), City(city) ?? string.Empty));
        if (foreign)
        {
            // The province takes precedence. When foreignProvince is null, the state value is used
            // in its place.
            AddIfPresent(address, "ProvinceOrStateNm", Clean(foreignProvince ?? state, 17));
            // The null-forgiving operator holds because IsForeign returned true, which needs a
            // non-blank code. The code is trimmed and uppercased, so " ca" becomes "CA".
            address.Add(new XElement(IrisElements.N("CountryCd"), countryCode!.Trim().ToUpperInvariant()));
            AddIfPresent(address, "ForeignPostalCd", Clean(postalCode, 16));
        }
        else
        {
            // A missing state writes an empty StateAbbreviationCd instead of omitting the element.
            // The ZIP element is always added, from DigitsOnly applied to the postal code.
            address.Add(new XElement(IrisElements.N("StateAbbreviationCd"), state?.Trim().ToUpperInvariant() ?? string.Empty));
            address.Add(new XElement(IrisElements.N("ZIPCd"), DigitsOnly(postalCode)));
        }
        // The caller's group name, such as MailingAddressGrp, wraps the US or foreign address
        // element.
        return new XElement(IrisElements.N(group), address);
    }

    /// <summary>
    /// One state block: the state, the payer's state number, the state tax withheld and, where the
    /// form's state block has the column, the state income.
    /// </summary>
    private static XElement BuildStateGroup(StateTaxRecord state, FormType formType)
    {
        // The state identification number and amounts go inside StateTaxGrp, which sits after the
        // state abbreviation in StateLocalTaxGrp.
        var stateTax = new XElement(IrisElements.N("StateTaxGrp"));
        AddIfPresent(stateTax, "StateIdNum", Clean(state.PayerStateNumber, 20));
        AddAmount(stateTax, "StateTaxWithheldAmt", state.StateTaxWithheld);
        // StateIncomeAmt is added only when the form's state block has an income column. Otherwise
        // the record's StateIncome is never written.
        if (FormBoxLayout.HasStateIncomeBox(formType))
            AddAmount(stateTax, "StateIncomeAmt", state.StateIncome);
        // state.State is trimmed directly with no null check, so every state record must carry a
        // non-null State.
        return new XElement(IrisElements.N("StateLocalTaxGrp"),
            new XElement(IrisElements.N("StateAbbreviationCd"), state.State.Trim().ToUpperInvariant()),
            stateTax);
    }

    // --- Box groups -------------------------------------------------------------------------------
    private static void AddNecBoxes(XElement detail, FormRecord record, int taxYear, bool zeros)
    {
        // Box groups write elements in the order of their calls here. Tips and overtime fall
        // between compensation and the direct sales indicator.
        AddAmount(detail, "NonemployeeCompensationAmt", record.NonemployeeCompensation, zeros);
        AddTipsAndOvertime(detail, record, taxYear, zeros);
        // The direct sales indicator is always written, as false when not set, unlike the amounts
        // that go through AddAmount.
        detail.Add(new XElement(IrisElements.N("DirectSaleAboveThresholdInd"),
            IrisElements.Boolean(record.DirectSalesIndicator)));
        AddAmount(detail, "ExcessParachutePaymentAmt", record.ExcessGoldenParachute, zeros);
        AddAmount(detail, "FederalIncomeTaxWithheldAmt", record.FederalIncomeTaxWithheld, zeros);
    }

    /// <summary>
    /// Cash tips, tipped occupation codes and qualified overtime, emitted only for tax years that
    /// use the tip and overtime revision of the form.
    /// </summary>
    private static void AddTipsAndOvertime(XElement detail, FormRecord record, int taxYear, bool zeros)
    {
        // For tax years before the revision, nothing is added, and the cash tips, TTOC codes and
        // overtime values on the record are ignored.
        if (!FormBoxLayout.UsesTipAndOvertimeRevision(taxYear))
            return;
        AddAmount(detail, "CashTipsAmt", record.CashTips, zeros);
        // The tipped occupation codes go through AddIfPresent after Clean(record.TtocCodes, 7).
        AddIfPresent(detail, "TreasuryTippedOccupationCd", Clean(record.TtocCodes, 7));
        AddAmount(detail, "QualifiedOvertimeCompensationAmt", record.QualifiedOvertimeCompensation, zeros);
    }

    /// <summary>
    /// MISC amounts in element order. As in NEC, the direct sales indicator is always written.
    /// </summary>
    private static void AddMiscBoxes(XElement detail, FormRecord record, int taxYear, bool zeros)
    {
        AddAmount(detail, "RentAmt", record.Rents, zeros);
        AddAmount(detail, "RoyaltyAmt", record.Royalties, zeros);
        AddAmount(detail, "OtherIncomeAmt", record.OtherIncome, zeros);
        AddAmount(detail, "FederalIncomeTaxWithheldAmt", record.FederalIncomeTaxWithheld, zeros);
        AddAmount(detail, "FishingBoatProceedsAmt", record.FishingBoatProceeds, zeros);
        AddAmount(detail, "MedicalHealthCarePaymentsAmt", record.MedicalHealthPayments, zeros);
        detail.Add(new XElement(IrisElements.N("DirectSaleAboveThresholdInd"),
            IrisElements.Boolean(record.DirectSalesIndicator)));
        AddAmount(detail, "SubstitutePaymentsAmt", record.SubstitutePayments, zeros);
        AddAmount(detail, "CropInsuranceProceedsAmt", record.CropInsuranceProceeds, zeros);
        AddAmount(detail, "AttorneyGrossProceedsPaidAmt", record.GrossProceedsToAttorney, zeros);
        AddAmount(detail, "FishPurchasedForResaleAmt", record.FishPurchasedForResale, zeros);
        AddAmount(detail, "Section409ADeferralsAmt", record.Section409ADeferrals, zeros);
        // In MISC, tips and overtime sit between Section 409A deferrals and nonqualified deferred
        // compensation rather than right after the first amount as in NEC.
        AddTipsAndOvertime(detail, record, taxYear, zeros);
        AddAmount(detail, "NonqlfyDeferredCompensationAmt", record.NonqualifiedDeferredComp, zeros);
    }

    /// <summary>
    /// Places the FATCA and second TIN notice indicators, or neither, depending on the form type.
    /// Both elements are built on every call but added only by the matching branch.
    /// </summary>
    private static void AddFatcaAndSecondTinNotice(XElement detail, FormRecord record, FormType formType)
    {
        var fatca = new XElement(IrisElements.N("FATCAFilingRequirementInd"),
            IrisElements.Boolean(record.FatcaFilingRequirement));
        var noticeInd = new XElement(IrisElements.N("SecondTINNoticeInd"),
            IrisElements.Boolean(record.Recipient.SecondTinNotice));
        switch (formType)
        {
            // 1099-DIV writes FATCA first, then the notice. The default branch uses the reverse
            // order.
            case FormType.Form1099DIV:
                detail.Add(fatca);
                detail.Add(noticeInd);
                break;
            // NEC, B, G and PATR get only the second TIN notice indicator.
            case FormType.Form1099NEC:
                detail.Add(noticeInd);
                break;
            case FormType.Form1099B:
                detail.Add(noticeInd);
                break;
            case FormType.Form1099G:
                detail.Add(noticeInd);
                break;
            case FormType.Form1099PATR:
                detail.Add(noticeInd);
                break;
            // These form types get neither indicator here. 1099-R writes its own FATCA indicator
            // inside its box group.
            case FormType.Form1099R:
            case FormType.Form1099S:
            case FormType.Form1099A:
            case FormType.Form1099C:
            case FormType.Form1099K:
            case FormType.Form1098:
            case FormType.Form1098T:
            case FormType.Form1098E:
            case FormType.Form1099SA:
            case FormType.Form5498SA:
            case FormType.Form1099Q:
            case FormType.Form5498:
            case FormType.FormW2G:
            case FormType.Form1098VLI:
            case FormType.Form5498ESA:
            case FormType.Form1099CAP:
            case FormType.Form1099LPS:
            case FormType.Form1099SB:
            case FormType.Form1099LS:
            case FormType.Form1099QA:
            case FormType.Form5498QA:
            case FormType.Form5498TA:
            case FormType.Form3921:
            case FormType.Form3922:
            case FormType.Form1099DA:
            case FormType.Form1099LTC:
            case FormType.Form1098C:
            case FormType.Form1098F:
            case FormType.Form1097BTC:
            case FormType.Form1098Q:
                break;
            // Among the mapped form types, the default is reached by MISC, INT and OID, which get
            // the notice indicator and then FATCA.
            default:
                detail.Add(noticeInd);
                detail.Add(fatca);
                break;
        }
    }

    private static void AddIntBoxes(XElement detail, FormRecord record, bool zeros)
    {
        // The routing number goes through AddIfPresent after DigitsOnly.
        AddIfPresent(detail, "PayerRoutingTransitNum", DigitsOnly(record.PayersRtn));
        AddAmount(detail, "InterestIncomeAmt", record.InterestIncome, zeros);
        AddAmount(detail, "EarlyWithdrawalPenaltyAmt", record.EarlyWithdrawalPenalty, zeros);
        AddAmount(detail, "USSavingsBondsTreasObligIntAmt", record.InterestOnUsSavingsBonds, zeros);
        AddAmount(detail, "FederalIncomeTaxWithheldAmt", record.FederalIncomeTaxWithheld, zeros);
        AddAmount(detail, "InvestmentExpenseAmt", record.InvestmentExpenses, zeros);
        AddAmount(detail, "ForeignTaxesPaidAmt", record.ForeignTaxPaid, zeros);
        // The foreign country code passes through Clean with 2 as its second argument. Unlike the
        // 1099-R distribution code, it is not uppercased here.
        AddIfPresent(detail, "ForeignCountryOrUSPossessionCd", Clean(record.ForeignTaxCountry, 2));
        AddAmount(detail, "TaxExemptInterestAmt", record.TaxExemptInterest, zeros);
        AddAmount(detail, "SpcfdPrvtActyBondInterestAmt", record.SpecifiedPrivateActivityBondInterest, zeros);
        AddAmount(detail, "MarketDiscountAmt", record.MarketDiscount, zeros);
        AddAmount(detail, "BondPremiumAmt", record.BondPremium, zeros);
        AddAmount(detail, "TreasuryObligBondPremiumAmt", record.BondPremiumOnTreasuryObligations, zeros);
        AddAmount(detail, "TaxExemptBondPremiumAmt", record.BondPremiumOnTaxExemptBond, zeros);
        // The tax-exempt bond CUSIP goes through Clean with 13 and is the last INT element.
        AddIfPresent(detail, "TaxExemptTaxCreditBondCUSIPNum", Clean(record.TaxExemptBondCusip, 13));
    }

    /// <summary>
    /// DIV amounts in element order. The foreign country code sits between foreign tax paid and the
    /// liquidation distributions.
    /// </summary>
    private static void AddDivBoxes(XElement detail, FormRecord record, bool zeros)
    {
        AddAmount(detail, "TotalOrdinaryDividendsAmt", record.TotalOrdinaryDividends, zeros);
        AddAmount(detail, "QualifiedDividendsAmt", record.QualifiedDividends, zeros);
        AddAmount(detail, "TotalCapitalDistributionsAmt", record.TotalCapitalGainDistributions, zeros);
        AddAmount(detail, "UnrecapturedSection1250GainAmt", record.UnrecapturedSection1250Gain, zeros);
        AddAmount(detail, "CapitalGainSect1202Amt", record.Section1202Gain, zeros);
        AddAmount(detail, "Collectibles28PercentGainAmt", record.Collectibles28PercentGain, zeros);
        AddAmount(detail, "Section897OrdinaryDividendsAmt", record.Section897OrdinaryDividends, zeros);
        AddAmount(detail, "Section897CapitalGainAmt", record.Section897CapitalGain, zeros);
        AddAmount(detail, "NondividendDistributionsAmt", record.NondividendDistributions, zeros);
        AddAmount(detail, "FederalIncomeTaxWithheldAmt", record.FederalIncomeTaxWithheld, zeros);
        AddAmount(detail, "Section199ADividendsAmt", record.Section199ADividends, zeros);
        AddAmount(detail, "InvestmentExpenseAmt", record.InvestmentExpenses, zeros);
        AddAmount(detail, "ForeignTaxesPaidAmt", record.ForeignTaxPaid, zeros);
        AddIfPresent(detail, "ForeignCountryOrUSPossessionCd", Clean(record.ForeignTaxCountry, 2));
        AddAmount(detail, "CashLiquidationDistriAmt", record.CashLiquidationDistributions, zeros);
        AddAmount(detail, "NoncashLiquidationDistriAmt", record.NoncashLiquidationDistributions, zeros);
        AddAmount(detail, "ExemptInterestDividendsAmt", record.ExemptInterestDividends, zeros);
        AddAmount(detail, "PrivateActivityBondIntDivAmt", record.PrivateActivityBondDividends, zeros);
    }

    /// <summary>
    /// 1099-R boxes, including two indicators that are always written even when false.
    /// </summary>
    private static void AddRBoxes(XElement detail, FormRecord record, bool zeros)
    {
        AddAmount(detail, "GrossDistributionAmt", record.GrossDistribution, zeros);
        AddAmount(detail, "TaxableAmt", record.TaxableAmount, zeros);
        detail.Add(new XElement(IrisElements.N("TxblAmountNotDeterminedInd"),
            IrisElements.Boolean(record.TaxableAmountNotDetermined)));
        detail.Add(new XElement(IrisElements.N("TotalDistributionInd"),
            IrisElements.Boolean(record.TotalDistribution)));
        AddAmount(detail, "CapitalGainAmt", record.CapitalGain, zeros);
        AddAmount(detail, "FederalIncomeTaxWithheldAmt", record.FederalIncomeTaxWithheld, zeros);
        AddAmount(detail, "EmployeeContributionsAmt", record.EmployeeContributions, zeros);
        AddAmount(detail, "NetUnrlzdSecuritiesApprcnAmt", record.NetUnrealizedAppreciation, zeros);
        // The distribution code is cleaned and then uppercased. The null-conditional call leaves a
        // null result null for AddIfPresent.
        AddIfPresent(detail, "Form1099RDistributionCd", Clean(record.DistributionCodes, 2)?.ToUpperInvariant());
        detail.Add(new XElement(IrisElements.N("IRASEPSIMPLEInd"), IrisElements.Boolean(record.IraSepSimple)));
        detail.Add(new XElement(IrisElements.N("TrumpAccountInd"), IrisElements.Boolean(record.TrumpAccount)));
        AddAmount(detail, "ExcessContributionsEarningsAmt", record.ExcessContributionsEarnings, zeros);
        AddAmount(detail, "OtherDistributionAmt", record.OtherDistribution, zeros);
        // The two percentage fields also go through AddAmount with the zeros flag, just like the
        // dollar amounts.
        AddAmount(detail, "RcpntOthDistributionPct", record.OtherDistributionPercent, zeros);
        AddAmount(detail, "RcpntTotalDistributionPct", record.PercentageOfTotalDistribution, zeros);
        AddAmount(detail, "TotalEmployeeContributionsAmt", record.TotalEmployeeContributions, zeros);
        AddAmount(detail, "IRRAllocatedAmt", record.AmountAllocableToIrr, zeros);
        // DesignatedROTHAcctFirstYr is written only when the record has a year. A null year omits
        // the element.
        if (record.DesignatedRothFirstYear is int rothYear)
            detail.Add(new XElement(IrisElements.N("DesignatedROTHAcctFirstYr"), rothYear));
        // Because of this element, 1099-R is excluded from the FATCA placement in
        // AddFatcaAndSecondTinNotice. Otherwise it would appear twice.
        detail.Add(new XElement(IrisElements.N("FATCAFilingRequirementInd"),
            IrisElements.Boolean(record.FatcaFilingRequirement)));
        // Dates are written in ISO form yyyy-MM-dd. A payment date of March 5 is written with the
        // year first, then "-03-05".
        if (record.PaymentDate is DateOnly payDate)
            detail.Add(new XElement(IrisElements.N("PaymentDt"), payDate.ToString("yyyy-MM-dd")));
    }

    /// <summary>
    /// 1099-S boxes, starting with an optional ClosingDt in the same yyyy-MM-dd format. A null
    /// closing date omits the element.
    /// </summary>
    private static void AddSBoxes(XElement detail, FormRecord record, bool zeros)
    {
        if (record.ClosingDate is DateOnly closing)
            detail.Add(new XElement(IrisElements.N("ClosingDt"), closing.ToString("yyyy-MM-dd")));
        AddAmount(detail, "TotalGrossProceedsAmt", record.GrossProceeds, zeros);
        AddAmount(detail, "CashGrossProceedsAmt", record.CashGrossProceeds, zeros);
        AddAmount(detail, "DAGrossProceedsAmt", record.DigitalAssetGrossProceeds, zeros);
        AddIfPresent(detail, "AddressOrLegalDesc", Clean(record.AddressOrLegalDescription, 100));
        AddAmount(detail, "BuyerRealEstateTaxAmt", record.BuyerPartOfRealEstateTax, zeros);
        // Both transferor indicators are always written, as false when not set.
        detail.Add(new XElement(IrisElements.N("TransferorRcvdConsiderationInd"),
            IrisElements.Boolean(record.TransferorReceivedConsideration)));
        detail.Add(new XElement(IrisElements.N("TransferorForeignPersonInd"),
            IrisElements.Boolean(record.TransferorIsForeignPerson)));
        // The digital asset type code is cleaned and uppercased. The name and unit quantity go
        // through Clean with their own limits, without any case change.
        AddIfPresent(detail, "DATypeCd", Clean(record.DigitalAssetTypeCode, 9)?.ToUpperInvariant());
        AddIfPresent(detail, "DANm", Clean(record.DigitalAssetName, 35));
        AddIfPresent(detail, "DAUnitQty", Clean(record.DigitalAssetUnits, 51));
        // AcquiredDt is the last 1099-S element and is written only when the record has an
        // acquisition date.
        if (record.DigitalAssetAcquiredDate is DateOnly acquired)
            detail.Add(new XElement(IrisElements.N("AcquiredDt"), acquired.ToString("yyyy-MM-dd")));
    }
}
