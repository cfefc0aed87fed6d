using Alrano.Core.Domain;

namespace Alrano.Core.Iris.Portal;

// Writes the bulk-upload CSV the IRIS portal expects. It is straight data:
// one header row, then one row per record.
public class IrisPortalCsvWriter
{
    // A batch too large to take in one piece is written as several files
    // instead, split at row boundaries. Each file carries its own header row.
    private const int MaxRowsPerFile = IrisPortalCsvColumns.MaxRecordsPerFile;

    // The portal's bulk upload has no column saying whether a row corrects an
    // accepted return, so a batch holding corrections is refused here rather
    // than uploaded: filing one through this file would create a second
    // return alongside the original. Corrections belong in the portal's own
    // interface, against the accepted record.
    public IReadOnlyList<PortalCsvFile> Write(FilingBatch batch, Issuer issuer)
    {
        // Records are sorted by payee name, ignoring case, before being split. Each part therefore
        // holds a contiguous alphabetical range, whatever the batch order was.
        var records = batch.Records.OrderBy(r => r.Recipient.Name, StringComparer.OrdinalIgnoreCase).ToList();
        // An empty batch throws instead of producing a file with a header row only.
        if (records.Count == 0) throw new InvalidOperationException("There is nothing in this batch to write.");

        // This runs before anything is built, so one correction refuses the whole batch.
        RefuseCorrections(records);

        // Every part uses the same columns, chosen by form, tax year and broker variant.
        var columns = IrisPortalCsvColumns.For(batch.FormType, batch.TaxYear, batch.BrokerVariant);
        // If the limit were 100, 250 records would become parts of 100, 100 and 50.
        var chunks = records.Chunk(MaxRowsPerFile).ToList();

        // Part numbers start at 1. The total part count goes into both the file name and the
        // result.
        return chunks.Select((chunk, index) => new PortalCsvFile(
            BuildFileName(batch, issuer, index + 1, chunks.Count),
            BuildCsv(columns, chunk, issuer, batch.TaxYear),
            chunk.Length,
            index + 1,
            chunks.Count)).ToList();
    }

    private static void RefuseCorrections(IReadOnlyList<FormRecord> records)
    {
        var corrections = records.Count(r => r.CorrectionType != CorrectionType.Original);
        if (corrections == 0) return;

        throw new InvalidOperationException(
            $"This batch holds {corrections} correction(s), and the IRIS portal CSV has no column " +
            "for one — uploading it would file them as additional original returns. Corrections are " +
            "made in the portal against the accepted record.");
    }

    private static string BuildCsv(IReadOnlyList<PortalCsvColumn> columns, IReadOnlyList<FormRecord> records, Issuer issuer, int taxYear)
    {
        var sb = new System.Text.StringBuilder();
        // Header text is escaped the same way as the values.
        sb.AppendLine(string.Join(",", columns.Select(c => Escape(c.Header))));

        foreach (var record in records)
        {
            var row = new PortalCsvRow(issuer, record, taxYear);
            sb.AppendLine(string.Join(",", columns.Select(c => Escape(c.Value(row)))));
        }

        return sb.ToString();
    }

    private static string BuildFileName(FilingBatch batch, Issuer issuer, int part, int partCount)
    {
        var form = Forms.FormBoxLayout.FormNumber(batch.FormType);
        var company = Slug(issuer.Name);
        // The suffix appears only when there is more than one part; part 2 of 3 gives "-part2of3".
        var suffix = partCount > 1 ? $"-part{part}of{partCount}" : string.Empty;
        return $"IRIS-{form}-{batch.TaxYear}-{company}{suffix}.csv";
    }

    private static string Slug(string name)
    {
        // Anything other than a letter or digit becomes a dash, including non-ASCII letters'
        // neighbours such as "&". "Hill & Sons, Ltd." ends up as "Hill-Sons-Ltd".
        var slug = new string(name.Select(c => char.IsLetterOrDigit(c) ? c : '-').ToArray());
        while (slug.Contains("--", StringComparison.Ordinal)) slug = slug.Replace("--", "-", StringComparison.Ordinal);
        slug = slug.Trim('-');
        // Trailing dashes are trimmed after the cut at 40, so the result can be shorter than 40.
        return slug.Length > 40 ? slug[..40].TrimEnd('-') : slug;
    }

    private static string Escape(string value)
    {
        // Both null and empty become an empty field.
        if (string.IsNullOrEmpty(value)) return string.Empty;
        // Only a comma, a quote, CR or LF triggers quoting. Leading and trailing spaces are left
        // as they are.
        if (!value.Contains(',') && !value.Contains('"') && !value.Contains('\n') && !value.Contains('\r')) return value;

        // Embedded quotes are doubled, which lets a value with a comma or
        // line break sit safely inside one field.
        return "\"" + value.Replace("\"", "\"\"", StringComparison.Ordinal) + "\"";
    }
}
