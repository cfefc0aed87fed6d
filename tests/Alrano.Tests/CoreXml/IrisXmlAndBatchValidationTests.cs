/*
 * Checks two separate paths: IrisXmlBuilder turning a FilingBatch and its issuer into an IRIS
 * submission document, and BatchValidator sorting issues into batch-level and per-record reports.
 * NewIssuer, NewRecord and NecBatch start from the CoreJobTests fixtures and change only the
 * fields a test depends on. NecBatch yields a two-record NEC batch: one domestic record with a
 * state record, and one foreign record. The XML tests find elements by name within the
 * IrisElements namespace. The validation tests read CanTransmit, the error counts and the issue
 * codes from the report.
 */
using System.Xml.Linq;
using Alrano.Core.Domain;
using Alrano.Core.Iris;
using Alrano.Core.Validation;
using Alrano.Tests.Core;

namespace Alrano.Tests.CoreXml;

public class IrisXmlAndBatchValidationTests
{
    /// <summary>
    /// Every lookup adds this namespace to the element name. A bare name would match none of the
    /// namespaced elements, so Single would throw and Count would come back zero.
    /// </summary>
    static readonly XNamespace Ns = IrisElements.Ns;

    /// <summary>
    /// These transmitter settings are shared by every builder test. The first test also takes
    /// ActiveControlCode from them to create the unique transmission id.
    /// </summary>
    static readonly IrisTransmitterOptions Options = new()
    {
        Environment = IrisEnvironment.Ats,
        TransmitterControlCode = "ABCDE",
        TransmitterTin = "41-2345678",
        TransmitterName = "Alrano Filing Co",
        TransmitterAddressLine1 = "1 Main St",
        TransmitterCity = "Portland",
        TransmitterState = "OR",
        TransmitterPostalCode = "97204",
        ContactName = "Pat Doe",
        ContactPhone = "503-555-0100",
        SoftwareId = "25A0001234",
    };

    /// <summary>
    /// Starts from the shared payer fixture and replaces only the TIN, so the error test can pass a
    /// TIN that is too short.
    /// </summary>
    static Issuer NewIssuer(string tin = "41-2345678")
    {
        var issuer = CoreJobTests.Payer();
        issuer.Tin = tin;
        return issuer;
    }

    /// <summary>
    /// Builds an NEC fixture record with the given amount, then sets the sequence and the
    /// recipient's TIN type. The sequence keeps the two records of NecBatch distinct.
    /// </summary>
    static FormRecord NewRecord(int sequence, string name, string tin, TinType tinType, decimal amount)
    {
        var record = CoreJobTests.Nec(name, tin, amount);
        record.RecordSequence = sequence;
        record.Recipient.TinType = tinType;
        return record;
    }

    /// <summary>
    /// The domestic record's state is given in lowercase, so the builder test can check that it
    /// comes out uppercased. The foreign record clears State and sets a province and country code,
    /// which sends it down the foreign-address branch.
    /// </summary>
    static FilingBatch NecBatch(Issuer issuer)
    {
        var batch = new FilingBatch { Name = "NEC", TaxYear = 2025, FormType = FormType.Form1099NEC, Issuer = issuer };
        var domestic = NewRecord(1, "Jordan Smith", "212-45-6781", TinType.Ssn, 1500m);
        domestic.StateRecords.Add(new StateTaxRecord { Sequence = 1, State = "or", PayerStateNumber = "OR-1", StateTaxWithheld = 50m, StateIncome = 1500m });
        var foreign = NewRecord(2, "Maple Consulting Ltd", "98-7654321", TinType.Ein, 900m);
        foreign.Recipient.AddressLine1 = "200 King St W";
        foreign.Recipient.City = "Toronto";
        foreign.Recipient.State = null;
        foreign.Recipient.ForeignProvince = "ON";
        foreign.Recipient.PostalCode = "M5H 3T4";
        foreign.Recipient.CountryCode = "CA";
        batch.Records.Add(domestic);
        batch.Records.Add(foreign);
        return batch;
    }

    [Fact]
    public void Build_writes_the_batch_with_its_count_state_block_and_foreign_address()
    {
        var issuer = NewIssuer();
        var batch = NecBatch(issuer);

        // This call builds the whole submission in one go, from the batch, the issuer, a new
        // transmission id and the current time.
        var xml = new IrisXmlBuilder(Options).Build(new IrisTransmissionRequest(
            batch, issuer, UniqueTransmissionIdFactory.Create(Options.ActiveControlCode), "1", DateTimeOffset.UtcNow));

        var header = xml.Descendants(Ns + "IRSubmission1Header").Single();
        // The recipient form count in the header equals the number of records in the batch, which
        // here is two.
        Assert.Equal("2", header.Element(Ns + "TotalReportedRcpntFormCnt")!.Value);
        Assert.Equal(2, xml.Descendants(Ns + "Form1099NECDetail").Count());

        // Only the domestic record has a state record, so exactly one state group is expected. Its
        // "or" must come back as "OR".
        var state = xml.Descendants(Ns + "StateLocalTaxGrp").Single();
        Assert.Equal("OR", state.Element(Ns + "StateAbbreviationCd")!.Value);
        // Amounts are written with two decimal places: 50m becomes "50.00" and 1500m becomes
        // "1500.00".
        Assert.Equal("50.00", state.Descendants(Ns + "StateTaxWithheldAmt").Single().Value);
        Assert.Equal("1500.00", state.Descendants(Ns + "StateIncomeAmt").Single().Value);

        var foreign = xml.Descendants(Ns + "ForeignAddress").Single();
        Assert.Equal("CA", foreign.Element(Ns + "CountryCd")!.Value);
        Assert.Equal("ON", foreign.Element(Ns + "ProvinceOrStateNm")!.Value);
        // The foreign address has no ZIP element; its postal code is carried elsewhere.
        Assert.Null(foreign.Element(Ns + "ZIPCd"));
        // Transmitter, issuer and the domestic recipient.
        Assert.Equal(3, xml.Descendants(Ns + "USAddress").Count());
    }

    /// <summary>
    /// Each row gives a form type, the FormRecord property that holds that form's main amount, and
    /// the XML element expected to carry it in both the detail and the totals.
    /// </summary>
    public static TheoryData<FormType, string, string> NewerForms => new()
    {
        { FormType.Form1099LPS, nameof(FormRecord.LongTermCarePremiums), "LongTermCarePremiumsAmt" },
        { FormType.Form1099SB, nameof(FormRecord.SurrenderAmount), "SurrenderAmt" },
        { FormType.Form1099LS, nameof(FormRecord.PaidToRecipient), "PaidToRecipientAmt" },
        { FormType.Form1099QA, nameof(FormRecord.AbleBasis), "BasisAmt" },
        { FormType.Form5498QA, nameof(FormRecord.AbleContributions), "ContributionsAmt" },
        { FormType.Form5498TA, nameof(FormRecord.TrumpQualifiedRollover), "QualifiedRolloverContriAmt" },
        { FormType.Form3921, nameof(FormRecord.ExercisePricePerShare), "ExercisePricePerShareAmt" },
        { FormType.Form3922, nameof(FormRecord.FairMarketValueOnGrant), "FMVPerShareOnGrantDtAmt" },
        { FormType.Form1099DA, nameof(FormRecord.Proceeds), "ProceedsAmt" },
        { FormType.Form1099LTC, nameof(FormRecord.GrossLongTermCareBenefits), "GrossLTCBenefitPaidAmt" },
        { FormType.Form1098C, nameof(FormRecord.VehicleSaleProceeds), "GrossProceedsFromSaleOfVehAmt" },
        { FormType.Form1098F, nameof(FormRecord.TotalFineAmount), "TotalAmt" },
        { FormType.Form1097BTC, nameof(FormRecord.TotalBondCredits), "TotalCreditsAmt" },
        { FormType.Form1098Q, nameof(FormRecord.TotalQlacPremiums), "TotalPremiumsAmt" },
    };

    [Theory]
    [MemberData(nameof(NewerForms))]
    public void Build_writes_the_main_amount_of_each_newer_form(FormType formType, string property, string element)
    {
        var issuer = NewIssuer();
        // The amount is zero and NonemployeeCompensation is cleared, so the only amount on the
        // record is the one set by reflection below.
        var record = NewRecord(1, "Jordan Smith", "212-45-6781", TinType.Ssn, 0m);
        record.NonemployeeCompensation = null;
        // The property is set by name, so one theory covers every form. 1234.5m is expected to be
        // written as "1234.50".
        typeof(FormRecord).GetProperty(property)!.SetValue(record, 1234.5m);
        var batch = new FilingBatch { Name = "B", TaxYear = 2025, FormType = formType, Issuer = issuer, Records = { record } };

        var xml = new IrisXmlBuilder(Options).Build(new IrisTransmissionRequest(batch, issuer, "u", "1", DateTimeOffset.UtcNow));

        // With a single record, the detail wrapper holds exactly one form element, whatever the
        // form type is.
        var detail = xml.Descendants(Ns + "IRSubmission1Detail").Single().Elements().Single();
        Assert.Equal("1234.50", detail.Element(Ns + element)!.Value);
        // The form totals add up the single record, so the total element carries the same 1234.50.
        Assert.Equal("1234.50", xml.Descendants(Ns + "IRSubmission1FormTotals").Single().Descendants(Ns + element).Single().Value);
    }

    [Fact]
    public void Validate_passes_a_clean_batch()
    {
        var issuer = NewIssuer();

        var report = new BatchValidator().Validate(NecBatch(issuer), issuer);

        // If the assertion fails, its message lists every record and batch issue, which shows what
        // blocked transmission.
        Assert.True(report.CanTransmit, string.Join("; ", report.Records.Values.SelectMany(r => r.Issues).Concat(report.Batch.Issues)));
        Assert.Equal(0, report.ErrorCount);
        Assert.Equal(2, report.Records.Count);
    }

    [Fact]
    public void Validate_counts_issuer_and_record_errors_and_blocks_transmission()
    {
        // A five-character issuer TIN produces a TIN_LENGTH issue at batch level, not on any
        // record.
        var issuer = NewIssuer(tin: "12345");
        var batch = NecBatch(issuer);
        var bad = batch.Records.First();
        // An empty TIN and an unknown state give the first record two errors. The foreign record
        // is left valid, so exactly one record has errors.
        bad.Recipient.Tin = string.Empty;
        bad.Recipient.State = "XX";

        var report = new BatchValidator().Validate(batch, issuer);

        Assert.False(report.CanTransmit);
        Assert.Contains(report.Batch.Issues, i => i.Code == "TIN_LENGTH");
        Assert.Equal(1, report.RecordsWithErrors);
        Assert.Contains(report.Records[bad.Id].Issues, i => i.Code == "TIN_MISSING");
        Assert.Contains(report.Records[bad.Id].Issues, i => i.Code == "STATE_INVALID");
        // ErrorCount equals the batch errors plus this record's errors. This holds because the
        // other record has none.
        Assert.Equal(report.Batch.Errors.Count() + report.Records[bad.Id].Errors.Count(), report.ErrorCount);
    }
}
