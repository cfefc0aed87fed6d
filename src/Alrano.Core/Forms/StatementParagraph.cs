namespace Alrano.Core.Forms;

/// <summary>
/// One paragraph of a recipient statement: an optional heading and its body text.
/// </summary>
public record StatementParagraph(string Heading, string Body)
{
    /// <summary>
    /// A null heading and an empty one both count as none.
    /// </summary>
    public bool HasHeading => !string.IsNullOrEmpty(Heading);
}
