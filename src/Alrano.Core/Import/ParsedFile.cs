namespace Alrano.Core.Import;

/// <summary>
/// One row, with each cell keyed by the header as written in the file.
/// </summary>
public record ParsedRow(int RowNumber, IReadOnlyDictionary<string, string> Values);

public record ParsedFile(IReadOnlyList<string> Columns, IReadOnlyList<ParsedRow> Rows);

/// <summary>
/// Carries only a message; no inner exception is kept.
/// </summary>
public class FileReadException : Exception
{
    public FileReadException(string message) : base(message) { }
}
