using System.Xml.Linq;
using Alrano.Core.Domain;

namespace Alrano.Core.Iris.A2A;

/// <summary>One error carried in an acknowledgement document.</summary>
public record IrisAckError(string? RuleCode, string? RecordId, string? XPath, string Message, ValidationSeverity Severity);

/// <summary>
/// An acknowledgement as read: the status, the record counts, the errors, and the document
/// itself as received.
/// </summary>
public record IrisAckResult(
    TransmissionStatus Status,
    int AcceptedRecordCount,
    int RejectedRecordCount,
    IReadOnlyList<IrisAckError> Errors,
    string? RawResponse)
{
    /// <summary>True while IRIS is still processing and there is nothing to apply yet.</summary>
    public bool IsPending => Status == TransmissionStatus.Processing;

    /// <summary>No acknowledgement yet: ask again later.</summary>
    public static IrisAckResult Pending(string? rawResponse) =>
        new(TransmissionStatus.Processing, 0, 0, [], rawResponse);
}

/// <summary>
/// Parses the acknowledgement document returned for a batch.
/// </summary>
/// <remarks>
/// <para>
/// The element names below are taken from the published Pub 5719 electronic-filing materials. An
/// empty document, or one whose status is not recognised, is read as a transmission still in
/// progress rather than as a rejection.
/// </para>
/// <para>
/// Counts are taken from the document itself: explicit record counts first, then per-record result
/// groups, then submission result groups. Acceptance is never inferred from the number of errors.
/// </para>
/// </remarks>
public static class IrisAckParser
{
    /// <summary>Parses an acknowledgement document; an empty or unrecognisable one reads as in-process.</summary>
    public static IrisAckResult Parse(string ackXml)
    {
        // Null, empty or whitespace-only input reads as pending rather than failed, because there
        // is nothing yet to apply.
        if (string.IsNullOrWhiteSpace(ackXml))
        {
            return IrisAckResult.Pending(ackXml);
        }

        XDocument document;
        try
        {
            document = XDocument.Parse(ackXml);
        }
        catch (System.Xml.XmlException ex)
        {
            // Malformed XML is the one parse outcome reported as Failed. An empty document stays
            // pending, and so does an unrecognised status.
            return new IrisAckResult(
                TransmissionStatus.Failed,
                AcceptedRecordCount: 0,
                RejectedRecordCount: 0,
                Errors: [new IrisAckError(null, null, null, $"The acknowledgement could not be parsed: {ex.Message}", ValidationSeverity.Error)],
                RawResponse: ackXml);
        }

        var root = document.Root;
        if (root is null)
        {
            return IrisAckResult.Pending(ackXml);
        }

        // Each code is the first match anywhere in the document, in document order. The
        // transmission-level code wins, and a SubmissionStatusCd nested in a result group is used
        // only when it is absent.
        var status = MapStatus(FindValue(root, "TransmissionStatusCd") ?? FindValue(root, "SubmissionStatusCd"));

        // Error groups are collected at any depth and kept in document order. They do not affect
        // the status or the counts.
        var errors = root.Descendants()
            .Where(e => e.Name.LocalName == "ErrorInformationGrp")
            .Select(ParseError)
            .ToList();

        var (accepted, rejected) = CountOutcomes(root);

        return new IrisAckResult(status, accepted, rejected, errors, ackXml);
    }

    private static (int Accepted, int Rejected) CountOutcomes(XElement root)
    {
        // FindInt gives 0 for a missing or non-numeric count. For example, AcceptedRecordCnt 3
        // with no RejectedRecordCnt gives (3, 0).
        var counted = (Accepted: FindInt(root, "AcceptedRecordCnt"), Rejected: FindInt(root, "RejectedRecordCnt"));
        // Only when both counts are zero do the result groups decide. An explicit (0, 0) is
        // therefore treated as if no counts were sent.
        if (counted != (0, 0))
        {
            return counted;
        }

        // Without explicit counts, per-record RecordResultGrp elements are preferred when present;
        // otherwise each SubmissionResultGrp is counted by its SubmissionStatusCd.
        var recordResults = root.Descendants()
            .Where(e => e.Name.LocalName == "RecordResultGrp")
            .ToList();
        if (recordResults.Count > 0)
        {
            // Every record group lands in exactly one bucket. For example, 5 groups with 2
            // carrying a direct ErrorInformationGrp give (3, 2).
            return (recordResults.Count(r => !HasError(r)), recordResults.Count(HasError));
        }

        var submissionResults = root.Descendants()
            .Where(e => e.Name.LocalName == "SubmissionResultGrp")
            .ToList();
        // A submission with no SubmissionStatusCd, or any wording besides the two accepted forms,
        // counts as rejected.
        return (
            submissionResults.Count(s => IsAccepted(FindValue(s, "SubmissionStatusCd"))),
            submissionResults.Count(s => !IsAccepted(FindValue(s, "SubmissionStatusCd"))));
    }

    private static bool IsAccepted(string? status)
    {
        // Only spaces are removed here, so "Accepted With Errors" normalises to ACCEPTEDWITHERRORS
        // and counts as accepted.
        var normalised = status?.Replace(" ", string.Empty).ToUpperInvariant();
        return normalised is "ACCEPTED" or "ACCEPTEDWITHERRORS";
    }

    private static IrisAckError ParseError(XElement group)
    {
        var xpath = FindValue(group, "ElementPathTxt");
        // The RecordId is looked up within the enclosing record result group, falling back to the record index
        // carried in the element path.
        var enclosingRecord = group.Ancestors().FirstOrDefault(a => a.Name.LocalName == "RecordResultGrp");
        // The nearest enclosing RecordResultGrp is searched first. The Detail[n] index is used
        // only when there is no such group or it has no RecordId.
        var recordId = FindValue(enclosingRecord, "RecordId") ?? ExtractRecordIdFromXPath(xpath);

        var errorText = FindValue(group, "ErrorMessageTxt");
        var errorValue = FindValue(group, "ErrorValueTxt");
        var message = errorText;
        // The value is appended only when both texts are present, giving "text (value: v)". A
        // value with no text is dropped, and the fallback message is used.
        if (!string.IsNullOrWhiteSpace(errorValue) && !string.IsNullOrWhiteSpace(errorText))
        {
            message = $"{errorText} (value: {errorValue})";
        }

        return new IrisAckError(
            RuleCode: FindValue(group, "ErrorMessageCd"),
            RecordId: recordId,
            XPath: xpath,
            Message: message ?? "The IRS reported an error with no message.",
            Severity: ValidationSeverity.Error);
    }

    // An element path of the form Detail[n] names the record by its index; that number is taken as
    // the record id.
    private static string? ExtractRecordIdFromXPath(string? xpath)
    {
        if (string.IsNullOrWhiteSpace(xpath))
        {
            return null;
        }
        // Only the first Detail[n] in the path is used. For example, a path containing Detail[3]
        // gives "3"; a path without one gives null.
        var match = System.Text.RegularExpressions.Regex.Match(xpath, @"Detail\[(\d+)\]");
        return match.Success ? match.Groups[1].Value : null;
    }

    // Accepted wording is not documented, so this is deliberately permissive. Anything unrecognised is
    // reported as still in process rather than as a rejection, because the cost of the opposite
    // mistake is a filer abandoning a transmission that was actually accepted.
    private static TransmissionStatus MapStatus(string? code)
    {
        // All whitespace is removed and the code is upper-cased, so "Accepted With Errors" and
        // "acceptedwitherrors" both map to AcceptedWithErrors. A null code becomes empty and falls
        // to Processing.
        var normalised = new string((code ?? string.Empty).Where(c => !char.IsWhiteSpace(c)).ToArray()).ToUpperInvariant();
        return normalised switch
        {
            "ACCEPTED" or "A" => TransmissionStatus.Accepted,
            "ACCEPTEDWITHERRORS" or "PARTIALLYACCEPTED" or "E" => TransmissionStatus.AcceptedWithErrors,
            "REJECTED" or "R" => TransmissionStatus.Rejected,
            "NOTFOUND" or "PROCESSING" or "PENDING" or "P" => TransmissionStatus.Processing,
            _ => TransmissionStatus.Processing,
        };
    }

    private static string? FindValue(XElement? root, string localName)
    {
        if (root is null)
        {
            return null;
        }
        // The element itself is checked before its descendants. Otherwise the first descendant
        // with the name in document order is taken, whatever its namespace.
        var found = root.Name.LocalName == localName ? root : root.Descendants().FirstOrDefault(e => e.Name.LocalName == localName);
        var text = found?.Value.Trim();
        // The value is trimmed, so a whitespace-only value reads as absent, the same as a missing
        // element.
        return string.IsNullOrEmpty(text) ? null : text;
    }

    private static int FindInt(XElement root, string localName) =>
        int.TryParse(FindValue(root, localName), out var value) ? value : 0;

    // A record result that carries an ErrorInformationGrp as a direct child counts as rejected.
    internal static bool HasError(XElement record) => record.Elements().Any(e => e.Name.LocalName == "ErrorInformationGrp");
}
