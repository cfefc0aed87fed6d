namespace Alrano.Core.Iris.Portal;

// One CSV that can be selected on the upload page. A batch bigger than the
// per-upload limit becomes several of these; each is complete on its own —
// its own header row — so no one has to stitch files back together.
public record PortalCsvFile(
    string FileName,
    string Content,
    int RecordCount,
    int PartNumber,
    int PartCount)
{
    /// <summary>
    /// GetBytes never adds the UTF-8 byte order mark, so the bytes start with the header row.
    /// </summary>
    public byte[] ToBytes() => System.Text.Encoding.UTF8.GetBytes(Content);

    /// <summary>
    /// A batch that fit within the upload limit has PartCount 1.
    /// </summary>
    public bool IsSplit => PartCount > 1;
}
