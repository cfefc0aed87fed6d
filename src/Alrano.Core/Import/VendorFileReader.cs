using System.Globalization;
using CsvHelper;
using CsvHelper.Configuration;
using CsvHelper.Configuration.Attributes;
using ClosedXML.Excel;

namespace Alrano.Core.Import;

/// <summary>
/// Reads an uploaded vendor spreadsheet into headers plus rows keyed by those headers: CSV / TSV
/// via CsvHelper (a tab-delimited <c>.tsv</c> is a real TSV, not CSV with tabs swapped in) and
/// first sheet of an Excel workbook via ClosedXML.
/// </summary>
public class VendorFileReader
{
    public static readonly string[] SupportedExtensions = [".csv", ".txt", ".tsv", ".xlsx", ".xlsm"];

    /// <summary>The upload limit.</summary>
    public const long MaxFileSizeBytes = 25L * 1024 * 1024;

    /// <summary>
    /// A vendor file is single digits of thousands of rows; this stops an accidental huge upload
    /// exhausting the server.
    /// </summary>
    public const int MaxRows = 100_000;

    public ParsedFile Read(Stream stream, string fileName)
    {
        // Path.GetExtension returns an empty string for a name with no extension, so such a file
        // is rejected along with any unlisted extension.
        var extension = Path.GetExtension(fileName).ToLowerInvariant();
        if (!SupportedExtensions.Contains(extension))
            throw new FileReadException(
                $"'{extension}' files are not supported. Upload a CSV, a tab-delimited text file, or an Excel workbook.");

        return extension is ".xlsx" or ".xlsm"
            ? ReadExcel(stream)
            : ReadDelimited(stream, extension);
    }

    private static ParsedFile ReadDelimited(Stream stream, string extension)
    {
        var config = new CsvConfiguration(CultureInfo.InvariantCulture)
        {
            // A .tsv is a real TSV; anything else may hold either delimiter.
            DetectDelimiter = extension != ".tsv",
            Delimiter = extension == ".tsv" ? "\t" : ",",
            // Vendor exports pad their values; pad-stripping off would leave " 123-45-6789 " as
            // the SSN and every match on it would fail.
            TrimOptions = TrimOptions.Trim,
            // Optional trailing columns may simply be absent on a row.
            MissingFieldFound = null,
            // A stray quote or an over-long quoted field is a row problem in the data, not a file
            // we should refuse to open.
            BadDataFound = null,
            HeaderValidated = null,
            IgnoreBlankLines = true
        };

        // leaveOpen keeps the caller's stream open after parsing; the caller owns it. A byte-order
        // mark, if present, picks the encoding.
        using var reader = new StreamReader(stream, encoding: null, detectEncodingFromByteOrderMarks: true, bufferSize: -1, leaveOpen: true);
        using var csv = new CsvReader(reader, config);

        if (!csv.Read() || !csv.ReadHeader())
            throw new FileReadException("The file has no header row.");

        var headers = DeduplicateHeaders(csv.HeaderRecord ?? []);
        var rows = new List<ParsedRow>();

        while (csv.Read())
        {
            // The check runs before a row is added, so exactly MaxRows data rows are accepted.
            // Reading one more record fails the file even if that record would have been skipped
            // as empty.
            if (rows.Count >= MaxRows)
                throw new FileReadException(
                    $"The file has more than {MaxRows:N0} rows. Split it and upload the parts separately.");

            // A field that can't be read comes out empty; it must not throw the whole import away.
            var values = new Dictionary<string, string?>(StringComparer.OrdinalIgnoreCase);
            for (var i = 0; i < headers.Count; i++)
                values[headers[i]] = csv.TryGetField(i, out string? value) ? NullIfBlank(value) : null;

            // A row of only delimiters, such as ",,,", passes IgnoreBlankLines. It is dropped here
            // so it is neither counted nor mapped.
            if (values.Values.All(string.IsNullOrWhiteSpace))
                continue;

            // This is the parser's row counter, which counts the header, so the first data row is
            // reported as row 2.
            rows.Add(new ParsedRow(csv.Parser.Row, values));
        }

        return rows.Count == 0
            ? throw new FileReadException("The file has a header row but no data rows.")
            : new ParsedFile(headers, rows);
    }

    private static ParsedFile ReadExcel(Stream stream)
    {
        using var workbook = new XLWorkbook(stream);

        var sheet = workbook.Worksheets.FirstOrDefault()
            ?? throw new FileReadException("The workbook has no sheets.");
        // RangeUsed ignores empty rows and columns around the data, so the header is the first
        // used row, wherever it sits on the sheet.
        var range = sheet.RangeUsed()
            ?? throw new FileReadException("The first sheet of the workbook is empty.");

        // RowsUsed skips empty rows. RowNumber() below still reports the sheet's own row number,
        // so gaps in the numbering are expected.
        var excelRows = range.RowsUsed().ToList();
        if (excelRows.Count < 2)
            throw new FileReadException("The first sheet has a header row but no data rows.");

        var header = excelRows[0];
        var headers = DeduplicateHeaders(
            header.Cells().Select(c => c.GetFormattedString()).ToArray());

        var rows = new List<ParsedRow>();
        foreach (var excelRow in excelRows.Skip(1))
        {
            if (rows.Count >= MaxRows)
                throw new FileReadException(
                    $"The sheet has more than {MaxRows:N0} rows. Split it and upload the parts separately.");

            var values = new Dictionary<string, string?>(StringComparer.OrdinalIgnoreCase);
            for (var i = 0; i < headers.Count; i++)
            {
                // A range row counts its cells from the range's first column, not the sheet's.
                var cell = excelRow.Cell(i + 1);
                // The formatted string is the text the cell displays, so a value shown through a
                // number format is read as displayed, not as its stored value.
                values[headers[i]] = NullIfBlank(cell.GetFormattedString());
            }

            if (values.Values.All(string.IsNullOrWhiteSpace))
                continue;

            rows.Add(new ParsedRow(excelRow.RowNumber(), values));
        }

        return rows.Count == 0
            ? throw new FileReadException("The first sheet has a header row but no data rows.")
            : new ParsedFile(headers, rows);
    }

    /// <summary>
    /// Two empty headers must not collapse into one dictionary key, and a repeated header must
    /// not silently overwrite the column it shadows.
    /// </summary>
    private static List<string> DeduplicateHeaders(IReadOnlyList<string> raw)
    {
        var headers = new List<string>(raw.Count);
        var seen = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

        for (var i = 0; i < raw.Count; i++)
        {
            // Blank headers are named by their 1-based position, for example "Column 3".
            var header = string.IsNullOrWhiteSpace(raw[i]) ? $"Column {i + 1}" : raw[i].Trim();
            // The comparison ignores case. "Name", "name", "" yields "Name", "name (2)", "Column
            // 3".
            if (seen.TryGetValue(header, out var occurrence))
            {
                seen[header] = occurrence + 1;
                header = $"{header} ({occurrence + 1})";
            }
            else
            {
                seen[header] = 1;
            }

            headers.Add(header);
        }

        return headers;
    }

    /// <summary>
    /// This is the single place where reader values are trimmed and blank becomes null. Downstream
    /// code sees either null or trimmed text.
    /// </summary>
    private static string? NullIfBlank(string? value) =>
        string.IsNullOrWhiteSpace(value) ? null : value.Trim();
}
