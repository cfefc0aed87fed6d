using System.Text;
using Alrano.Core.Domain;

namespace Alrano.Core.TinMatching;

/// <summary>
/// Builds and reads the TIN Matching bulk upload format, one `TinType;TIN;Name;Reference`
/// record per line.
/// </summary>
public static class BulkTinMatchFile
{
    /// <summary>Records per file; further files are split at this size.</summary>
    public const int MaxRecordsPerFile = 100_000;

    /// <summary>The TIN name field is forty characters.</summary>
    public const int MaxNameLength = 40;

    /// <summary>The control field is twenty characters and returns unchanged.</summary>
    public const int MaxReferenceLength = 20;

    /// <summary>
    /// Builds one document per hundred thousand payees. Payees whose record cannot be made
    /// acceptable are skipped and reported, never sent wrong.
    /// </summary>
    public static BulkTinMatchExport Build(IEnumerable<Vendor> payees, DateOnly date)
    {
        var lines = new List<string>();
        var skipped = new List<SkippedPayee>();

        foreach (var payee in payees)
        {
            // The checks run in this order, so a payee with no TIN and an empty name is reported
            // for the TIN only.
            var name = SanitizeName(payee.Name);
            var digits = Digits(payee.Tin);

            // Digits keeps only ASCII digits, so "12-3456789" passes with nine digits, and a TIN
            // made only of punctuation counts as missing.
            if (string.IsNullOrWhiteSpace(digits))
            {
                skipped.Add(new SkippedPayee(payee.Id, payee.Name, "No taxpayer identification number."));
                continue;
            }

            if (digits.Length != 9)
            {
                skipped.Add(new SkippedPayee(payee.Id, payee.Name,
                    $"The TIN has {digits.Length} digits rather than nine."));
                continue;
            }

            if (name.Length == 0)
            {
                skipped.Add(new SkippedPayee(payee.Id, payee.Name,
                    "The name is empty once punctuation is removed."));
                continue;
            }

            // SanitizeName removes ';', so a name can never add a field to the record.
            lines.Add($"{TinTypeCode(payee.TinType)};{digits};{name};{Reference(payee.Id)}");
        }

        var documents = new List<BulkTinMatchDocument>();
        // When no payee is accepted, Chunk yields nothing, so there are no documents and
        // SubmittedCount is 0.
        foreach (var (chunk, index) in Chunk(lines).Select((c, i) => (c, i)))
        {
            // The suffix appears only when the lines are split. 100,000 lines give one unnumbered
            // file, and 100,001 give "-1" and "-2".
            var part = lines.Count > MaxRecordsPerFile ? $"-{index + 1}" : "";
            documents.Add(new BulkTinMatchDocument(
                $"tin-matching-{date:yyyy-MM-dd}{part}.txt",
                string.Join("\r\n", chunk) + "\r\n",
                chunk.Count));
        }

        return new BulkTinMatchExport(documents, skipped);
    }

    /// <summary>
    /// Reads a results file. Each line ends with a numeric match code. Lines that do not
    /// carry one are ignored rather than invented.
    /// </summary>
    public static IReadOnlyList<BulkTinMatchResultRow> ReadResults(string text)
    {
        var rows = new List<BulkTinMatchResultRow>();
        foreach (var raw in text.Split('\n'))
        {
            // Trimming '\r' lets both CRLF and LF results files split cleanly on '\n'.
            var line = raw.Trim('\r', ' ', '\t');
            if (line.Length == 0) continue;

            var fields = line.Split(';');
            if (fields.Length < 4) continue;

            // A line whose last field is not an integer, such as a header, is dropped.
            if (!int.TryParse(fields[^1].Trim(), out var code)) continue;

            // The TIN is the second field.
            var tin = Digits(fields.ElementAtOrDefault(1));

            if (tin.Length != 9) continue;

            // With exactly four fields the last one is the code, so no reference field is present
            // and the reference is left empty.
            rows.Add(new BulkTinMatchResultRow(
                Reference: fields.Length >= 5 ? fields[3].Trim() : "",
                Tin: tin,
                Name: fields[2].Trim(),
                Outcome: Outcome(code),
                Code: code));
        }

        return rows;
    }

    /// <summary>The IRS control field for a payee: a stable handle, unchanged on the results file.</summary>
    public static string Reference(Guid vendorId) =>
        vendorId.ToString("N")[..MaxReferenceLength];

    /// <summary>
    /// Removes punctuation other than hyphens and ampersands, collapses whitespace and
    /// shortens the name to the name field's length.
    /// </summary>
    public static string SanitizeName(string? name)
    {
        if (string.IsNullOrWhiteSpace(name)) return "";

        var sb = new StringBuilder(name.Length);
        var pendingSpace = false;

        foreach (var c in name)
        {
            if (char.IsLetterOrDigit(c) || c is '-' or '&')
            {
                sb.Append(c);
                pendingSpace = false;
            }
            else if (char.IsWhiteSpace(c))
            {
                // Leading whitespace is dropped because the builder is still empty, and a run of
                // whitespace becomes one space. Other punctuation vanishes without a space, so
                // "A.B" becomes "AB".
                if (!pendingSpace && sb.Length > 0) sb.Append(' ');
                pendingSpace = true;
            }
        }

        var cleaned = sb.ToString().TrimEnd();
        // Trimming after the cut keeps a trailing space off a name split at a word gap, so the
        // result can be shorter than forty.
        return cleaned.Length <= MaxNameLength ? cleaned : cleaned[..MaxNameLength].TrimEnd();
    }

    /// <summary>The TIN type field: 1 for an EIN, 2 for an SSN, 3 for any other kind.</summary>
    public static int TinTypeCode(TinType type) => type switch
    {
        TinType.Ein => 1,
        TinType.Ssn => 2,
        _ => 3,
    };

    /// <summary>
    /// Codes outside the enum become Unrecognized, as in TinMatchResult.From.
    /// </summary>
    private static TinMatchOutcome Outcome(int code) =>
        Enum.IsDefined(typeof(TinMatchOutcome), code) ? (TinMatchOutcome)code : TinMatchOutcome.Unrecognized;

    private static string Digits(string? value) => new((value ?? "").Where(char.IsAsciiDigit).ToArray());

    private static IEnumerable<List<string>> Chunk(List<string> lines)
    {
        if (lines.Count == 0) yield break;
        for (var i = 0; i < lines.Count; i += MaxRecordsPerFile)
            yield return lines.GetRange(i, Math.Min(MaxRecordsPerFile, lines.Count - i));
    }
}
