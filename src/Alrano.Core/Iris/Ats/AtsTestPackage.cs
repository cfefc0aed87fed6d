using Alrano.Core.Domain;

namespace Alrano.Core.Iris.Ats;

// ATS accepts a test "package" with a fixed shape:
//
//   - five submissions in one transmission,
//   - two records in each,
//   - a TIN beginning with 000 everywhere, because live TINs are not allowed
//     in testing.
//
// Submission 1 elects Combined Federal/State Filing, and that is the
// submission id the Help Desk asks for in a test request.
public static class AtsTestPackage
{
    // ATS's program rules for a test package.
    public const int RequiredSubmissionCount = 5;
    public const int RecordsPerSubmission = 2;

    // The 000 prefix is reserved for test TINs; ATS rejects live ones.
    public const string TestTinPrefix = "000";

    // The position the CF/SF submission has to occupy in the package.
    public const int CombinedFilingSubmission = 1;

    /// <summary>
    /// This is "1", the same text SubmissionId gives position 1.
    /// </summary>
    public static string CombinedFilingSubmissionId => CombinedFilingSubmission.ToString();

    // The form type of each submission, in order.
    static readonly FormType[] Rotation =
    [
        FormType.Form1099NEC,
        FormType.Form1099MISC,
        FormType.Form1099INT,
        FormType.Form1099NEC,
        FormType.Form1099MISC,
    ];

    public static IrisTransmission Build(IrisTransmitterOptions options, int taxYear, DateTimeOffset timestampUtc, Guid? uuid = null)
    {
        // The rotation fixes the form of each position. The CF/SF submission at position 1 is
        // therefore always a 1099-NEC, and positions 1 and 4 share that form.
        var submissions = Rotation.Select((formType, index) => BuildSubmission(formType, index, taxYear)).ToList();
        var transmissionId = uuid is null
            ? UniqueTransmissionIdFactory.Create(options.ControlCodeFor(IrisEnvironment.Ats))
            : UniqueTransmissionIdFactory.Create(uuid.Value, options.ControlCodeFor(IrisEnvironment.Ats));

        return new IrisTransmission(submissions, transmissionId, timestampUtc);
    }

    // A correction transmission is checked on its own terms: one submission
    // with one record, marked as a correction and naming the accepted return
    // it corrects.
    static IEnumerable<string> CheckCorrection(IrisTransmission transmission)
    {
        // The checks here yield independently, so one transmission can report a count problem and
        // record problems together.
        if (transmission.Submissions.Count != 1)
        {
            yield return
                $"The corrections transmission has {transmission.Submissions.Count} " +
                "submissions; ATS expects one.";
        }

        foreach (var submission in transmission.Submissions)
        {
            if (submission.Batch.Records.Count != 1)
            {
                yield return
                    $"Submission {submission.SubmissionId} has {submission.Batch.Records.Count} record(s); the corrections " +
                    "transmission expects one.";
            }

            foreach (var record in submission.Batch.Records)
            {
                if (record.CorrectionType is CorrectionType.Original)
                {
                    yield return
                        "The corrections transmission carries a record marked as an original. The manifest declares the type once for the whole file, so a mixed transmission cannot be described honestly.";
                }

                if (string.IsNullOrWhiteSpace(record.CorrectsUniqueRecordId))
                {
                    yield return
                        "The corrected record does not say which accepted return it corrects. It needs ReceiptId|SubmissionId|RecordId from an acknowledgement, which only exists once the original was accepted.";
                }
            }
        }
    }

    public static IrisTransmission BuildCorrection(
        IrisTransmitterOptions options, int taxYear, DateTimeOffset timestampUtc,
        string acceptedReceiptId, string submissionId = "1", int recordId = 1, Guid? uuid = null)
    {
        // A correction cannot reference an accepted return without the receipt id from its
        // acknowledgement.
        ArgumentException.ThrowIfNullOrWhiteSpace(acceptedReceiptId);

        // One manifest names one correction type for every form in the file, so
        // correcting two different forms is two transmissions, as for any batch.
        var position = int.TryParse(submissionId, out var parsed) ? parsed : CombinedFilingSubmission;
        // A non-numeric submission id falls back to position 1 for the issuer and the figures. The
        // id itself still goes into the correction reference unchanged.
        var issuer = BuildIssuer(position);
        var batch = new FilingBatch
        {
            Name = "ATS correction — " + FormName(FormType.Form1099NEC),
            TaxYear = taxYear,
            FormType = FormType.Form1099NEC,
            IssuerId = issuer.Id,
            Issuer = issuer,
            CorrectionType = CorrectionType.CorrectedType1,
        };

        var record = BuildRecord(FormType.Form1099NEC, position, recordId, batch);
        record.CorrectionType = CorrectionType.CorrectedType1;
        // The reference reads receipt|submission|record. With the defaults it ends in |1|1.
        record.CorrectsUniqueRecordId = $"{acceptedReceiptId}|{submissionId}|{recordId}";
        record.RecordSequence = 1;

        // A corrected record carries the corrected figures, not the originals.
        record.NonemployeeCompensation = 12_345.67m;
        record.FederalIncomeTaxWithheld = 1_234.56m;

        batch.Records.Add(record);

        // The correction transmission always numbers its one submission 1, whatever submission it
        // corrects.
        var submissions = new[] { new IrisSubmission(batch, issuer, SubmissionId(1)) };
        var transmissionId = uuid is null
            ? UniqueTransmissionIdFactory.Create(options.ControlCodeFor(IrisEnvironment.Ats))
            : UniqueTransmissionIdFactory.Create(uuid.Value, options.ControlCodeFor(IrisEnvironment.Ats));

        return new IrisTransmission(submissions, transmissionId, timestampUtc);
    }

    static IrisSubmission BuildSubmission(FormType formType, int index, int taxYear)
    {
        // Positions are 1-based because that is what the CF/SF rule numbers.
        var position = index + 1;
        var issuer = BuildIssuer(position);

        var batch = new FilingBatch
        {
            Name = $"ATS submission {position} — {FormName(formType)}",
            TaxYear = taxYear,
            FormType = formType,
            IssuerId = issuer.Id,
            Issuer = issuer,
            CorrectionType = CorrectionType.Original,

            // The CF/SF submission must be submission 1. The checker counts
            // CF/SF submissions but does not check their position, so this
            // batch is where the guarantee is made.
            CombinedFederalStateFiling = position == CombinedFilingSubmission,
        };

        // Records run from 1 to RecordsPerSubmission, so recipient 1 is the SSN payee and
        // recipient 2 the EIN payee.
        for (var recipient = 1; recipient <= RecordsPerSubmission; recipient++)
            batch.Records.Add(BuildRecord(formType, position, recipient, batch));

        return new IrisSubmission(batch, issuer, SubmissionId(position));
    }

    // Submission ids are numbered by position, starting at 1.
    static string SubmissionId(int position) => position.ToString();

    /// <summary>
    /// All issuer fields derive from the position. For example, position 2 gives TIN 000000022,
    /// "200 Test Street" and phone 5035550102.
    /// </summary>
    static Issuer BuildIssuer(int position) => new()
    {
        Name = $"ATS Test Payer {position}",
        Tin = TestTin(position * 11),
        TinType = TinType.Ein,
        AddressLine1 = $"{position}00 Test Street",
        City = "Portland",
        State = "OR",
        PostalCode = "97204",
        CountryCode = "US",
        Phone = $"50355501{position:D2}",
    };

    static FormRecord BuildRecord(FormType formType, int submission, int recipient, FilingBatch batch)
    {
        // Recipients alternate between an SSN and an EIN, so both TIN types
        // are exercised.
        var useSsn = recipient % 2 == 1;
        // The sequence is unique per record while a submission has fewer than ten records. For
        // example, submission 3, recipient 1 gives 31, TIN 000000031, account ATS-0031 and surname
        // Okonkwo.
        var sequence = submission * 10 + recipient;

        var record = new FormRecord
        {
            FilingBatchId = batch.Id,
            Recipient = new RecipientSnapshot
            {
                Name = useSsn ? $"Pat {Surname(sequence)}" : $"ATS Vendor {sequence} LLC",
                Tin = TestTin(sequence),
                TinType = useSsn ? TinType.Ssn : TinType.Ein,
                AddressLine1 = $"{sequence} Sample Avenue",
                City = "Salem",
                State = "OR",
                PostalCode = "97301",
                CountryCode = "US",
                AccountNumber = $"ATS-{sequence:0000}",
            },
        };

        ApplyAmounts(record, formType, sequence);
        return record;
    }

    // Amounts that let the totals mean something: each form gets its own
    // boxes and some withholding, and every record carries one state slice.
    static void ApplyAmounts(FormRecord record, FormType formType, int sequence)
    {
        // For example, sequence 11 gives a base of 2507, a 1099-NEC box of 30084.00 and
        // withholding of 3008.40.
        var baseAmount = 1000m + sequence * 137m;

        switch (formType)
        {
            case FormType.Form1099NEC:
                record.NonemployeeCompensation = Round(baseAmount * 12m);
                record.FederalIncomeTaxWithheld = Round(baseAmount * 12m * 0.10m);
                break;
            case FormType.Form1099MISC:
                record.Rents = Round(baseAmount * 6m);
                record.OtherIncome = Round(baseAmount * 1m);
                record.FederalIncomeTaxWithheld = Round(baseAmount * 0.07m);
                break;
            case FormType.Form1099INT:
                record.InterestIncome = Round(baseAmount * 0.8m);
                record.EarlyWithdrawalPenalty = Round(baseAmount * 0.05m);
                // For example, sequence 31 gives a base of 5247, interest of 4197.60, a penalty of
                // 262.35 and withholding of 251.86.
                record.FederalIncomeTaxWithheld = Round(baseAmount * 0.8m * 0.06m);
                break;
        }

        record.StateRecords.Add(new StateTaxRecord
        {
            Sequence = 1,
            // A state in the Combined Federal/State Filing program, which the CF/SF
            // submission has to report to (Oregon is not one).
            State = "CA",
            PayerStateNumber = "CA-ATS-0001",
            // A 1099-INT state slice carries no state income, so it is left null.
            StateIncome = formType == FormType.Form1099INT ? null : Round(baseAmount * 2m),
            StateTaxWithheld = Round(baseAmount * 0.02m),
        });
    }

    // A different family per recipient keeps the name field varied without
    // anyone having to invent more one-off identities.
    static string Surname(int sequence)
    {
        string[] names = ["Nakamura", "Okonkwo", "Delgado", "Lindqvist", "Whitfield", "Marchetti", "Abadi", "Sorensen", "Vargas", "Thornbury"];
        // The index wraps modulo ten. For example, sequence 12 picks names[2].
        return names[sequence % names.Length];
    }

    /// <summary>
    /// Midpoints round away from zero, so 0.125 becomes 0.13 rather than the banker's 0.12.
    /// </summary>
    static decimal Round(decimal value) => Math.Round(value, 2, MidpointRounding.AwayFromZero);

    // Nine digits: the reserved prefix, then six more with leading zeros kept.
    static string TestTin(int sequence) => TestTinPrefix + $"{sequence:000000}";

    static string FormName(FormType formType) => formType switch
    {
        FormType.Form1099NEC => "1099-NEC",
        FormType.Form1099MISC => "1099-MISC",
        FormType.Form1099INT => "1099-INT",
        _ => formType.ToString(),
    };

    // What a test package has to look like before there is any point sending
    // it. An empty list means nothing was found.
    public static IReadOnlyList<string> Check(IrisTransmission transmission, IrisTransmitterOptions options)
    {
        var problems = new List<string>();
        // An empty transmission checks the software id against tax year 0.
        var taxYear = transmission.Submissions.FirstOrDefault()?.Batch.TaxYear ?? 0;

        // A test package and a correction are checked by different count
        // rules; running the package's counts over a correction would call it
        // broken for the one reason it is correct.
        var correction = transmission.Submissions.Any(s => s.Batch.CorrectionType != CorrectionType.Original);

        if (correction)
        {
            problems.AddRange(CheckCorrection(transmission));
        }
        else if (transmission.Submissions.Count != RequiredSubmissionCount)
        {
            problems.Add(
                $"ATS expects {RequiredSubmissionCount} submissions in the transmission; " +
                $"this one has {transmission.Submissions.Count}.");
        }

        foreach (var submission in transmission.Submissions)
        {
            var records = submission.Batch.Records.Count;
            // The record count rule applies only to a test package. A correction's record counts
            // are checked by CheckCorrection.
            if (!correction && records != RecordsPerSubmission)
            {
                problems.Add(
                    $"Submission {submission.SubmissionId} has {records} record(s); " +
                    $"ATS expects {RecordsPerSubmission}.");
            }

            if (!IsTestTin(submission.Issuer.Tin))
            {
                problems.Add(
                    $"Issuer '{submission.Issuer.Name}' has TIN {submission.Issuer.Tin}, which " +
                    $"does not begin with {TestTinPrefix}. ATS is not a secure environment and " +
                    "rejects live TINs.");
            }

            foreach (var record in submission.Batch.Records.Where(r => !IsTestTin(r.Recipient.Tin)))
            {
                problems.Add(
                    $"Recipient '{record.Recipient.Name}' has TIN {record.Recipient.Tin}, which " +
                    $"does not begin with {TestTinPrefix}.");
            }
        }

        // Exactly one submission of a test package may elect Combined
        // Federal/State Filing, and it should report only to states that take
        // part in the program.
        var combinedSubmissions = transmission.Submissions.Where(s => s.Batch.CombinedFederalStateFiling).ToList();
        if (!correction)
        {
            if (combinedSubmissions.Count != 1)
            {
                problems.Add(
                    $"{combinedSubmissions.Count} submission(s) elect Combined Federal/State " +
                    "Filing; ATS wants exactly one when the software's application declares " +
                    "participation, and the Help Desk asks for that submission's id.");
            }
            else
            {
                // Each distinct state across the CF/SF submission's records is reported once, in
                // the order first seen.
                var nonParticipatingStates = combinedSubmissions[0].Batch.Records
                    .SelectMany(r => r.StateRecords).Select(s => s.State).Distinct().Where(s => !Validation.ReferenceData.ParticipatesInCombinedFiling(s)).ToList();

                if (nonParticipatingStates.Count > 0)
                {
                    problems.Add(
                        "The CF/SF submission reports to " + string.Join(", ", nonParticipatingStates) +
                        ", which the IRS does not forward to. A test filing the program would not act on proves nothing.");
                }
            }
        }

        // This checks the transmitter's own TIN after normalisation, the same way the issuer and
        // recipient TINs are checked.
        if (IsTestTin(options.TransmitterTin))
        {
            problems.Add(
                "The transmitter's own EIN begins with three zeros. The test-TIN rule covers issuers and recipients; the transmitter group must carry the real EIN from the IRIS TCC application.");
        }

        if (string.IsNullOrWhiteSpace(options.SoftwareIdFor(taxYear)))
        {
            // The software id is issued per tax year, so the year the records
            // are dated to decides which one is needed.
            problems.Add(
                $"No software id is configured for tax year {taxYear}. The IRS issues one " +
                "per year, and ATS rejects a transmission whose software id it cannot verify." +
                DescribeConfiguredYears(options));
        }

        // The comparison is exact and case-sensitive, so "t" fails.
        if (options.TestFileCode != "T")
        {
            problems.Add(
                $"The test file indicator is '{options.TestFileCode}'. An ATS transmission has to " +
                "carry 'T' to match the TCC's test status, or it is rejected.");
        }

        if (!UniqueTransmissionIdFactory.MatchesTcc(transmission.UniqueTransmissionId, options.ControlCodeFor(IrisEnvironment.Ats)))
        {
            problems.Add("The TCC inside the unique transmission id does not match the configured TCC.");
        }

        // Each record is also run through the strict validator; a record with
        // errors cannot be part of a useful test package.
        problems.AddRange(ValidationProblems(transmission));

        return problems;
    }

    static IEnumerable<string> ValidationProblems(IrisTransmission transmission)
    {
        var validator = new Validation.FormRecordValidator();

        foreach (var submission in transmission.Submissions)
        {
            foreach (var record in submission.Batch.Records)
            {
                // Test TINs are allowed here, so the 000 prefix alone raises no error. Only
                // error-severity issues are kept; warnings are dropped.
                var result = validator.Validate(record, submission.Batch.FormType, submission.Batch.TaxYear, allowAtsTestTins: true);
                foreach (var issue in result.Issues.Where(i => i.Severity == ValidationSeverity.Error))
                {
                    yield return $"Submission {submission.SubmissionId}, {record.Recipient.Name}: {issue.Message} ({issue.Code})";
                }
            }
        }
    }

    static string DescribeConfiguredYears(IrisTransmitterOptions options)
    {
        var configured = options.SoftwareIdYears;
        if (configured.Count > 0)
            return " Ids are configured for " + string.Join(", ", configured) + ".";
        if (!string.IsNullOrWhiteSpace(options.SoftwareId))
            return " One id is configured without a year, and it is being used for every year.";
        return " None is configured for any year.";
    }

    /// <summary>
    /// A null TIN is treated as empty before it is normalised.
    /// </summary>
    static bool IsTestTin(string? tin) => Validation.TinValidator.Normalize(tin ?? string.Empty).StartsWith(TestTinPrefix, StringComparison.Ordinal);
}
