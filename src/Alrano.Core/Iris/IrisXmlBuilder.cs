/*
 * Turns a transmission of one or more filings into a single XML document. Build first checks that
 * there is at least one submission and that no submission id repeats, then creates a root holding
 * one manifest followed by one group per submission in input order. The manifest takes its tax
 * year from the first submission and its counts from all submissions, while each group carries its
 * own header and its records. Transmitter identity, codes and contact details all come from the
 * options given to the constructor.
 */
using System.Xml.Linq;
using Alrano.Core.Domain;
using Alrano.Core.Forms;
using Alrano.Core.Validation;

namespace Alrano.Core.Iris;

/// <summary>
/// Builds an IRS IRIS electronic submission document for one or more issuer filings
/// of the same form and tax year: one document, one shared manifest, and one
/// <c>IRSubmission1Grp</c> per combined submission.
/// </summary>
public partial class IrisXmlBuilder
{
    /// <summary>
    /// Read on every build for the manifest's codes and schema version and for the transmitter
    /// group.
    /// </summary>
    private readonly IrisTransmitterOptions _options;

    public IrisXmlBuilder(IrisTransmitterOptions options)
    {
        _options = options;
    }

    /// <summary>Builds one submission on its own.</summary>
    public XDocument Build(IrisTransmissionRequest request) =>
        Build(new IrisTransmission(
            [new IrisSubmission(request.Batch, request.Issuer, request.SubmissionId)],
            request.UniqueTransmissionId,
            request.TimestampUtc));

    public XDocument Build(IrisTransmission transmission)
    {
        // Rejecting an empty list here matters because BuildManifest reads Submissions[0] and
        // TransmissionType reads kinds[0], and both would fail with an index error otherwise.
        if (transmission.Submissions.Count == 0)
        {
            throw new ArgumentException("A transmission needs at least one submission.", nameof(transmission));
        }

        // Ids are compared ignoring case, so "abc" and "ABC" count as the same id, and only the
        // first repeated id is named in the error.
        var duplicate = transmission.Submissions
            .GroupBy(s => s.SubmissionId, StringComparer.OrdinalIgnoreCase)
            .FirstOrDefault(g => g.Count() > 1);
        if (duplicate is not null)
        {
            throw new ArgumentException(
                $"Submission id '{duplicate.Key}' is used more than once in this transmission.", nameof(transmission));
        }

        // The manifest is the first child, and the submission groups are appended after it in the
        // order they appear in the list.
        var root = new XElement(IrisElements.N("IRTransmission"), BuildManifest(transmission));

        foreach (var submission in transmission.Submissions)
        {
            root.Add(BuildSubmissionGroup(submission));
        }

        // A null standalone value leaves the standalone attribute out of the XML declaration.
        return new XDocument(new XDeclaration("1.0", "UTF-8", null), root);
    }

    private XElement BuildManifest(IrisTransmission transmission)
    {
        // Only the first submission's tax year is read, and the same value feeds TaxYr,
        // PriorYearDataInd and SoftwareId.
        var taxYear = transmission.Submissions[0].Batch.TaxYear;

        // TotalIssuerFormCnt counts submissions and TotalRecipientFormCnt sums their records, so
        // two submissions holding 3 and 5 records give 2 and 8.
        return new XElement(IrisElements.N("IRTransmissionManifest"),
            new XElement(IrisElements.N("SchemaVersionNum"), _options.ManifestSchemaVersion),
            new XElement(IrisElements.N("UniqueTransmissionId"), transmission.UniqueTransmissionId),
            new XElement(IrisElements.N("TaxYr"), taxYear),
            new XElement(IrisElements.N("PriorYearDataInd"), PriorYearData(taxYear)),
            new XElement(IrisElements.N("TransmissionTypeCd"), TransmissionType(transmission)),
            new XElement(IrisElements.N("TestCd"), _options.TestFileCode),
            BuildTransmitterGroup(),
            new XElement(IrisElements.N("VendorCd"), _options.VendorCode),
            new XElement(IrisElements.N("SoftwareId"), _options.SoftwareIdFor(taxYear)),
            new XElement(IrisElements.N("TotalIssuerFormCnt"), transmission.Submissions.Count),
            new XElement(IrisElements.N("TotalRecipientFormCnt"),
                transmission.Submissions.Sum(s => s.Batch.Records.Count)),
            new XElement(IrisElements.N("PaperSubmissionInd"), IrisElements.Boolean(false)),
            new XElement(IrisElements.N("MediaSourceCd"), "M"),
            new XElement(IrisElements.N("SubmissionChannelCd"), "A2A"));
    }

    /// <summary>
    /// Resolves the manifest's <c>PriorYearDataInd</c>: it is set when the tax year being
    /// filed is a prior year.
    ///
    /// <para>
    /// <c>PriorYearDataOverride</c> — <c>0</c> or <c>1</c> — takes precedence when set.
    /// </para>
    /// </summary>
    private string PriorYearData(int taxYear)
    {
        // Trimming lets " 1 " count as "1"; a null override, or any other text such as "true",
        // falls through to the computed value.
        var forced = _options.PriorYearDataOverride?.Trim();
        if (forced is "0" or "1")
        {
            return forced;
        }

        return IrisElements.Boolean(TaxYears.IsPriorYear(taxYear));
    }

    private XElement BuildTransmitterGroup()
    {
        // The TIN type is always written as EIN, the control code is upper-cased, the name is
        // written twice (once on its own and once inside CompanyGrp), and the address has no
        // second line and a fixed country of US.
        var group = new XElement(IrisElements.N("TransmitterGrp"),
            new XElement(IrisElements.N("TIN"), TinValidator.Normalize(_options.TransmitterTin)),
            new XElement(IrisElements.N("TINSubmittedTypeCd"), TinTypeCode(TinType.Ein)),
            new XElement(IrisElements.N("TransmitterControlCd"), _options.ActiveControlCode.ToUpperInvariant()),
            new XElement(IrisElements.N("ForeignEntityInd"), IrisElements.Boolean(false)),
            new XElement(IrisElements.N("BusinessName"),
                new XElement(IrisElements.N("BusinessNameLine1Txt"), BusinessLine1(_options.TransmitterName))),
            new XElement(IrisElements.N("CompanyGrp"),
                new XElement(IrisElements.N("BusinessName"),
                    new XElement(IrisElements.N("BusinessNameLine1Txt"), BusinessLine1(_options.TransmitterName))),
                BuildAddress(
                    "MailingAddressGrp",
                    _options.TransmitterAddressLine1,
                    null,
                    _options.TransmitterCity,
                    _options.TransmitterState,
                    _options.TransmitterPostalCode,
                    null,
                    "US")),
            new XElement(IrisElements.N("ContactNameGrp"),
                new XElement(IrisElements.N("PersonNm"), ContactName(_options.ContactName))));

        // The email goes through Clean with a limit of 80 and then AddIfPresent, while the phone
        // element is always added with whatever DigitsOnly returns; the child elements follow the
        // order of these Add calls.
        AddIfPresent(group, "ContactEmailAddressTxt", Clean(_options.ContactEmail, 80));
        group.Add(new XElement(IrisElements.N("ContactPhoneNum"), DigitsOnly(_options.ContactPhone)));
        return group;
    }

    /// <remarks>
    /// <c>TransmissionTypeCd</c> is declared once, on the manifest — so every submission in it must
    /// agree: a transmission that mixes original and correction submissions is rejected.
    /// </remarks>
    private static string TransmissionType(IrisTransmission transmission)
    {
        // Original maps to "O" and every other correction type to "C", so submissions with two
        // different non-original types collapse to "C" and are accepted together.
        var kinds = transmission.Submissions
            .Select(s => s.Batch.CorrectionType == CorrectionType.Original ? "O" : "C")
            .Distinct()
            .ToList();

        if (kinds.Count > 1)
        {
            throw new ArgumentException(
                "A transmission cannot mix original and correction submissions; the type is declared once, on the manifest.",
                nameof(transmission));
        }

        // The list holds exactly one entry here, because Build rejects an empty submission list
        // before the manifest is built.
        return kinds[0];
    }

    private XElement BuildSubmissionGroup(IrisSubmission submission)
    {
        var group = new XElement(IrisElements.N("IRSubmission1Grp"),
            BuildSubmissionHeader(submission));

        // With no records the detail element is left out entirely, while the header is still
        // written with a reported count of 0.
        if (submission.Batch.Records.Count > 0)
        {
            var detail = new XElement(IrisElements.N("IRSubmission1Detail"));
            var documentCount = 1;

            // Numbers follow the sorted order, not the list order: records with sequences 7, 2 and
            // 5 are written as 2, 5, 7 and numbered 1, 2, 3.
            foreach (var record in submission.Batch.Records.OrderBy(r => r.RecordSequence))
            {
                detail.Add(BuildFormDetail(record, submission.Batch, documentCount++));
            }

            group.Add(detail);
        }

        return group;
    }

    /// <summary>
    /// The submission header — one per filer, since each carries that filer's issuer identity.
    /// </summary>
    private static XElement BuildSubmissionHeader(IrisSubmission submission)
    {
        // TotalReportedRcpntFormCnt counts only this batch's records, and ParentFormTypeCd is
        // always 1096 whatever the form type.
        return new XElement(IrisElements.N("IRSubmission1Header"),
            new XElement(IrisElements.N("SubmissionId"), submission.SubmissionId),
            new XElement(IrisElements.N("TaxYr"), submission.Batch.TaxYear),
            BuildIssuerDetail(submission.Issuer),
            new XElement(IrisElements.N("FormTypeCd"), FormTypeCode(submission.Batch.FormType)),
            new XElement(IrisElements.N("ParentFormTypeCd"), "1096"),
            new XElement(IrisElements.N("CFSFElectionInd"), IrisElements.Boolean(submission.Batch.CombinedFederalStateFiling)),
            new XElement(IrisElements.N("TotalReportedRcpntFormCnt"), submission.Batch.Records.Count),
            BuildFormTotals(submission.Batch));
    }
}
