/*
 * Runs each Core job through its own classes: the IRIS portal CSV writer, the statement PDF
 * renderer, the ATS test package and its check, the bulk TIN matching file, due dates, record
 * validation, price quotes, transmission IDs and acknowledgement parsing. Shared builders make an
 * EIN payer, a 1099-NEC record for an SSN recipient, and a 2025 NEC batch. Each call returns new
 * objects, so a test that changes a record or batch cannot affect another test.
 */
using Alrano.Core.Billing;
using Alrano.Core.Domain;
using Alrano.Core.Forms;
using Alrano.Core.Forms.Pdf;
using Alrano.Core.Iris;
using Alrano.Core.Iris.A2A;
using Alrano.Core.Iris.Ats;
using Alrano.Core.Iris.Portal;
using Alrano.Core.TinMatching;
using Alrano.Core.Validation;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;

namespace Alrano.Tests.Core;

/// <summary>One test per Core job through its own classes, then the rules those jobs rest on.</summary>
public class CoreJobTests
{
    internal static Issuer Payer() => new()
    {
        Name = "Acme Widgets, Inc.",
        Tin = "412345678",
        TinType = TinType.Ein,
        AddressLine1 = "100 Market St",
        City = "Salem",
        State = "OR",
        PostalCode = "97301",
        CountryCode = "US",
        Phone = "5035550100",
    };

    /// <summary>
    /// Withheld defaults to null, so a caller that leaves it out gets a record with no withholding
    /// amount rather than a zero.
    /// </summary>
    internal static FormRecord Nec(string name, string tin, decimal compensation, decimal? withheld = null) => new()
    {
        NonemployeeCompensation = compensation,
        FederalIncomeTaxWithheld = withheld,
        Recipient = new RecipientSnapshot
        {
            Name = name,
            Tin = tin,
            TinType = TinType.Ssn,
            AddressLine1 = "22 Oak Ave",
            City = "Eugene",
            State = "OR",
            PostalCode = "97401",
            CountryCode = "US",
        },
    };

    /// <summary>
    /// Records are added in argument order, so a caller controls the order the writer receives.
    /// </summary>
    static FilingBatch NecBatch(params FormRecord[] records)
    {
        var batch = new FilingBatch { Name = "NEC 2025", TaxYear = 2025, FormType = FormType.Form1099NEC };
        foreach (var record in records) batch.Records.Add(record);
        return batch;
    }

    /// <summary>
    /// The TCC "ABCDE" here is the one the ATS test later checks the transmission ID against.
    /// </summary>
    static IrisTransmitterOptions AtsOptions() => new()
    {
        Environment = IrisEnvironment.Ats,
        TransmitterControlCode = "ABCDE",
        TransmitterTin = "412345678",
        SoftwareId = "25A0001234",
    };

    [Fact]
    public void Portal_csv_writes_one_file_with_a_header_and_a_row_per_record_in_name_order()
    {
        // Zoe Young is passed before Adam Baker, so the row order asserted below can only come
        // from the writer's own sort.
        var batch = NecBatch(Nec("Zoe Young", "212456781", 900m), Nec("Adam Baker", "212456782", 1500m));

        var file = Assert.Single(new IrisPortalCsvWriter().Write(batch, Payer()));

        // The file name drops the payer name's comma and period and joins its words with hyphens.
        Assert.Equal("IRIS-1099-NEC-2025-Acme-Widgets-Inc.csv", file.FileName);
        Assert.Equal(2, file.RecordCount);
        // TrimEnd removes the final line break so the split gives the header plus two rows, with
        // no empty trailing entry.
        var lines = file.Content.TrimEnd().Split(Environment.NewLine);
        Assert.Equal(3, lines.Length);
        // The payer EIN is written as 41-2345678, and the payer name loses its comma and period
        // but keeps its spaces.
        Assert.StartsWith("1099-NEC,2025,EIN,41-2345678,B,Acme Widgets Inc,", lines[1]);
        // Adam Baker lands on the first data row although he was added second; his SSN is written
        // in 3-2-4 groups and his name is split into first name, an empty middle name and last
        // name.
        Assert.Contains(",SSN,212-45-6782,I,,,Adam,,Baker,", lines[1]);
        Assert.Contains(",Zoe,,Young,", lines[2]);
        // 1500m is written with two decimals, as 1500.00.
        Assert.Contains(",1500.00,", lines[1]);
    }

    [Fact]
    public void Portal_csv_refuses_a_batch_holding_corrections()
    {
        var correction = Nec("Adam Baker", "212456782", 1500m);
        correction.CorrectionType = CorrectionType.CorrectedType1;

        // The writer throws rather than returning a file when the batch holds a correction.
        Assert.Throws<InvalidOperationException>(() => new IrisPortalCsvWriter().Write(NecBatch(correction), Payer()));
    }

    [Fact]
    public void Statement_pdf_has_one_page_per_statement()
    {
        var statements = new[]
        {
            new StatementRequest(Nec("Adam Baker", "212456782", 1500m), FormCopy.Recipient),
            new StatementRequest(Nec("Zoe Young", "212456781", 900m), FormCopy.Recipient),
        };

        var pdf = new StatementPdfRenderer().Render(statements, Payer(), FormType.Form1099NEC, 2025);

        // The first four bytes must be the PDF header marker before the bytes are handed to
        // PdfSharp.
        Assert.Equal("%PDF"u8.ToArray(), pdf[..4]);
        using var document = PdfReader.Open(new MemoryStream(pdf), PdfDocumentOpenMode.Import);
        Assert.Equal(2, document.PageCount);
        // Every dictionary in the file is scanned for a /BaseFont name; one ending in Bold shows
        // that the renderer used a bold face.
        var fonts = document.Internals.GetAllObjects().OfType<PdfDictionary>().Select(d => d.Elements.GetName("/BaseFont"));
        Assert.Contains(fonts, name => name.EndsWith("Bold"));
        // An empty statement list throws ArgumentException instead of producing a PDF with no
        // pages.
        Assert.Throws<ArgumentException>(() => new StatementPdfRenderer().Render([], Payer(), FormType.Form1099NEC, 2025));
    }

    [Fact]
    public void Ats_package_builds_five_submissions_that_pass_its_own_check()
    {
        var options = AtsOptions();
        var package = AtsTestPackage.Build(options, 2025, DateTimeOffset.UtcNow);

        Assert.Equal(AtsTestPackage.RequiredSubmissionCount, package.Submissions.Count);
        Assert.All(package.Submissions, s => Assert.Equal(AtsTestPackage.RecordsPerSubmission, s.Batch.Records.Count));
        Assert.True(UniqueTransmissionIdFactory.MatchesTcc(package.UniqueTransmissionId, "ABCDE"));
        // An unchanged package gives an empty problem list, which is the baseline for the change
        // below.
        Assert.Empty(AtsTestPackage.Check(package, options));

        // A live TIN in a test package is the check's first reason to exist.
        package.Submissions[0].Batch.Records.First().Recipient.Tin = "212456781";
        // The problem text must name the TIN itself.
        Assert.Contains(AtsTestPackage.Check(package, options), p => p.Contains("212456781"));
    }

    [Fact]
    public void Bulk_tin_file_builds_lines_skips_bad_tins_and_reads_results_back()
    {
        // The name holds an apostrophe, an ampersand and a comma, and the TIN holds a hyphen, to
        // show which characters the file line keeps.
        var good = new Vendor { Name = "O'Brien & Sons, LLC", Tin = "41-2345678", TinType = TinType.Ein };
        // With only eight digits, this vendor must end up in Skipped rather than in the file.
        var bad = new Vendor { Name = "Short Tin", Tin = "12345678", TinType = TinType.Ssn };

        var export = BulkTinMatchFile.Build([good, bad], new DateOnly(2026, 1, 5));

        var document = Assert.Single(export.Documents);
        var reference = BulkTinMatchFile.Reference(good.Id);
        Assert.Equal("tin-matching-2026-01-05.txt", document.FileName);
        // The line is 1, the TIN without its hyphen, the name with its apostrophe and comma
        // removed but its ampersand kept, and the vendor's reference, joined by semicolons and
        // ended with CRLF.
        Assert.Equal($"1;412345678;OBrien & Sons LLC;{reference}\r\n", document.Text);
        Assert.Equal(bad.Id, Assert.Single(export.Skipped).VendorId);

        // A result line is the request line with one more field, here ";3"; the line that has no
        // such shape is passed over without throwing.
        var row = Assert.Single(BulkTinMatchFile.ReadResults(document.Text.TrimEnd() + ";3\r\nnot a result line\r\n"));
        // The trailing 3 must come back as Mismatch, with the reference and TIN taken from the
        // earlier fields.
        Assert.Equal((reference, "412345678", TinMatchOutcome.Mismatch), (row.Reference, row.Tin, row.Outcome));
    }

    [Theory]
    [InlineData(FormType.Form1099NEC, "2026-02-02", "2026-02-02")]
    [InlineData(FormType.Form1099MISC, "2026-03-31", "2026-02-02")]
    [InlineData(FormType.Form5498, "2026-06-01", "2026-02-02")]
    [InlineData(FormType.Form1099QA, "2026-03-31", "2026-02-02")]
    [InlineData(FormType.Form1098F, null, null)]
    public void Due_dates_move_off_weekends_and_may_be_absent(FormType form, string? file, string? furnish)
    {
        var deadlines = FormDueDates.For(form, 2025);

        // For tax year 2025, 2026-02-02 and 2026-06-01 are both Mondays directly after a weekend;
        // Form1098F has no dates at all.
        Assert.Equal(file is null ? null : DateOnly.Parse(file), deadlines.FileElectronically);
        Assert.Equal(furnish is null ? null : DateOnly.Parse(furnish), deadlines.FurnishToRecipient);
        Assert.Equal(file is not null, deadlines.HasFilingDate);
    }

    [Fact]
    public void Record_validation_passes_a_sound_return()
    {
        // Withholding of 150 on a payment of 1500 stays under the payment, so none of the broken
        // cases below applies.
        var result = new FormRecordValidator().Validate(Nec("Adam Baker", "212456782", 1500m, 150m), FormType.Form1099NEC, 2025);

        Assert.False(result.HasErrors, string.Join("; ", result.Issues.Select(i => i.Code)));
    }

    /// <summary>
    /// Each row changes one thing in a sound return: a sequential TIN, an SSN beginning 000,
    /// withholding above the payment, an NEC box on a MISC return, and a MISC return whose only
    /// amount is zero.
    /// </summary>
    public static TheoryData<FormType, FormRecord, string> BrokenRecords() => new()
    {
        { FormType.Form1099NEC, Nec("Adam Baker", "123456789", 1500m), "TIN_SEQUENTIAL" },
        { FormType.Form1099NEC, Nec("Adam Baker", "000456782", 1500m), "SSN_AREA_000" },
        { FormType.Form1099NEC, Nec("Adam Baker", "212456782", 500m, 600m), "WITHHOLDING_EXCEEDS_PAYMENT" },
        { FormType.Form1099MISC, Nec("Adam Baker", "212456782", 1500m), "BOX_WRONG_FORM" },
        { FormType.Form1099MISC, Nec("Adam Baker", "212456782", 0m), "MISC_EMPTY" },
    };

    [Theory]
    [MemberData(nameof(BrokenRecords))]
    public void Record_validation_reports_what_breaks_a_return(FormType form, FormRecord record, string code)
    {
        var result = new FormRecordValidator().Validate(record, form, 2025);

        // Only the expected code has to be among the errors; other errors may appear next to it.
        Assert.Contains(result.Errors, i => i.Code == code);
    }

    [Fact]
    public void State_income_is_compared_with_the_total_of_the_records_own_form()
    {
        var record = Nec("Adam Baker", "212456782", 0m);
        // Clearing the NEC box leaves the 1099-R boxes as the only amounts on the record.
        record.NonemployeeCompensation = null;
        record.GrossDistribution = 1000m;
        record.TaxableAmount = 1000m;
        record.DistributionCodes = "7";
        record.StateRecords.Add(new StateTaxRecord { Sequence = 1, State = "CA", PayerStateNumber = "123", StateIncome = 1000m, StateTaxWithheld = 50m });

        var result = new FormRecordValidator().Validate(record, FormType.Form1099R, 2025);

        // TotalAmount is 1000, not 2000, even though gross and taxable are both 1000, so state
        // income of 1000 does not exceed it.
        Assert.Equal(1000m, record.TotalAmount);
        Assert.DoesNotContain(result.Issues, i => i.Code == "STATE_INCOME_EXCEEDS_FEDERAL");
    }

    [Fact]
    public void Price_quote_charges_each_band_at_its_own_rate()
    {
        // For 25 filings at default prices, the first 20 cost 249 cents each (49.80) and the next
        // 5 cost 199 cents each (9.95), for a total of 59.75.
        var quote = new PriceBook().WithDefaults().Quote(BillingMeter.Filing, 25);

        Assert.Equal(59.75m, quote.Total);
        Assert.Equal([(20, 249L), (5, 199L)], quote.Lines.Select(l => (l.Quantity, l.UnitCents)));

        // The only tier in this book ends at 10, so no price exists for an eleventh filing and the
        // quote throws.
        var closed = new PriceBook { FilingTiers = [new PriceTier(10, 100)] };
        Assert.Throws<InvalidOperationException>(() => closed.Quote(BillingMeter.Filing, 11));
    }

    [Fact]
    public void Unique_transmission_id_carries_the_tcc_and_parses_back()
    {
        var uuid = Guid.NewGuid();
        // The TCC is passed in lower case; the expected string shows that Create upper-cases it.
        var utid = UniqueTransmissionIdFactory.Create(uuid, "abcde");

        Assert.Equal($"{uuid:D}:IRIS:ABCDE::A", utid);
        Assert.True(UniqueTransmissionIdFactory.TryParse(utid, out var parts));
        Assert.Equal(uuid, parts.Uuid);
        Assert.True(UniqueTransmissionIdFactory.MatchesTcc(utid, "ABCDE"));
        Assert.False(UniqueTransmissionIdFactory.MatchesTcc(utid, "ZZZZZ"));
        // A string that does not have the colon-separated shape makes TryParse return false
        // without throwing.
        Assert.False(UniqueTransmissionIdFactory.TryParse("not-a-utid", out _));
    }

    [Fact]
    public void Acknowledgement_counts_records_and_ties_each_error_to_its_record()
    {
        // Record 1 has no error and record 2 has one; a third error sits directly under the
        // submission, outside any record.
        const string ack = """
            <AcknowledgementResponse xmlns="urn:us:gov:treasury:irs:ir">
              <TransmissionStatusCd>Partially Accepted</TransmissionStatusCd>
              <SubmissionResultGrp>
                <RecordResultGrp><RecordId>1</RecordId></RecordResultGrp>
                <RecordResultGrp><RecordId>2</RecordId>
                  <ErrorInformationGrp>
                    <ErrorMessageCd>F1099NEC-502</ErrorMessageCd>
                    <ErrorMessageTxt>Recipient TIN is invalid</ErrorMessageTxt>
                    <ElementPathTxt>/IRTransmission/Form1099NECDetail[2]/RecipientTIN</ElementPathTxt>
                  </ErrorInformationGrp>
                </RecordResultGrp>
                <ErrorInformationGrp>
                  <ErrorMessageCd>F1099NEC-900</ErrorMessageCd>
                  <ErrorMessageTxt>Payer name control does not match</ErrorMessageTxt>
                </ErrorInformationGrp>
              </SubmissionResultGrp>
            </AcknowledgementResponse>
            """;

        var result = IrisAckParser.Parse(ack);

        Assert.Equal(TransmissionStatus.AcceptedWithErrors, result.Status);
        Assert.False(result.IsPending);
        // Each record is counted from its own error groups, so record 1 is accepted and record 2
        // rejected; the submission-level error changes neither count.
        Assert.Equal((1, 1), (result.AcceptedRecordCount, result.RejectedRecordCount));
        Assert.Equal(2, result.Errors.Count);
        var error = result.Errors[0];
        Assert.Equal(("F1099NEC-502", "2", ValidationSeverity.Error), (error.RuleCode, error.RecordId, error.Severity));
        // The submission-level error keeps a null RecordId because no record encloses it.
        Assert.Equal(("F1099NEC-900", null), (result.Errors[1].RuleCode, result.Errors[1].RecordId));
        Assert.Equal(ack, result.RawResponse);
    }

    /// <summary>
    /// An empty reply and an unknown status both stay Processing with no errors; the third reply
    /// has no closing tag, and that broken XML must give Failed with one error.
    /// </summary>
    [Theory]
    [InlineData("", TransmissionStatus.Processing, 0)]
    [InlineData("<Ack><TransmissionStatusCd>Something new</TransmissionStatusCd></Ack>", TransmissionStatus.Processing, 0)]
    [InlineData("<Ack><TransmissionStatusCd>Rejected</TransmissionStatusCd>", TransmissionStatus.Failed, 1)]
    public void Acknowledgement_that_says_nothing_final_stays_pending_and_a_broken_one_fails(string ack, TransmissionStatus status, int errors)
    {
        var result = IrisAckParser.Parse(ack);

        Assert.Equal(status, result.Status);
        Assert.Equal(status == TransmissionStatus.Processing, result.IsPending);
        Assert.Equal(errors, result.Errors.Count);
    }
}
