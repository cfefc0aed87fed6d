using PdfSharp.Fonts;

namespace Alrano.Core.Forms.Pdf;

/// <summary>
/// Serves the bundled DejaVu Sans Condensed faces to PDFsharp.
///
/// Windows ships <c>arial.ttf</c> and <c>arialbd.ttf</c>. Linux and macOS do not,
/// so a build that names Arial draws the PDF in whatever fallback the host happens
/// to have installed.
///
/// Bundling the face fixes that at source: the same bytes are drawn on every
/// platform.
/// </summary>
public class StatementFontResolver : IFontResolver
{
    /// <summary>
    /// ResolveTypeface hands these names back and GetFont matches on them, so the two must stay in
    /// step.
    /// </summary>
    public const string RegularFace = "statement-regular";
    public const string BoldFace = "statement-bold";

    /// <summary>
    /// Manifest names are the default namespace plus the folder path, dot-separated, so moving or
    /// renaming the .ttf files changes them.
    /// </summary>
    private const string RegularResource = "Alrano.Core.Forms.Pdf.Fonts.DejaVuSansCondensed.ttf";
    private const string BoldResource = "Alrano.Core.Forms.Pdf.Fonts.DejaVuSansCondensed-Bold.ttf";

    /// <summary>
    /// Both faces load together on the first GetFont, once per process. With Lazy's default mode a
    /// failed Load is cached, so every later call rethrows the same exception.
    /// </summary>
    private static readonly Lazy<(byte[] regular, byte[] bold)> Fonts = new(Load);

    /// <summary>
    /// Register this resolver with PDFsharp, at most once. PdfSharp refuses to
    /// replace the global resolver after a font has been created, so the renderer
    /// calls this rather than assigning to <c>GlobalFontSettings.FontResolver</c>.
    /// </summary>
    public static void EnsureRegistered()
    {
        // A resolver already in place, of any type, is left as it is.
        if (GlobalFontSettings.FontResolver is null)
            GlobalFontSettings.FontResolver = new StatementFontResolver();
    }

    public byte[] GetFont(string faceName) => faceName switch
    {
        BoldFace => Fonts.Value.bold,
        // PDFsharp only asks for the two faces we name in ResolveTypeface below,
        // but fall back to the regular face rather than null if that ever changes.
        _ => Fonts.Value.regular,
    };

    /// <summary>
    /// The family name and italic flag are ignored; the bold flag picks the face.
    /// </summary>
    public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
        => new(isBold ? BoldFace : RegularFace);

    private static (byte[] regular, byte[] bold) Load()
        => (Read(RegularResource), Read(BoldResource));

    /// <summary>
    /// The faces are embedded rather than read from disk so the bundled .NET tool
    /// never has to resolve a path inside its own tool directory.
    /// </summary>
    private static byte[] Read(string resourceName)
    {
        using var stream = typeof(StatementFontResolver).Assembly.GetManifestResourceStream(resourceName)
            ?? throw new InvalidOperationException(
                $"The embedded font '{resourceName}' is missing from the assembly. " +
                "Check that the .ttf files under Forms/Pdf/Fonts are still marked as " +
                "EmbeddedResource in Alrano.Core.csproj.");

        // ToArray returns a copy sized to the bytes read.
        using var buffer = new MemoryStream();
        stream.CopyTo(buffer);
        return buffer.ToArray();
    }

    /// <summary>The manifest resource names, for the smoke test.</summary>
    public static IEnumerable<string> EmbeddedResourceNames()
        => typeof(StatementFontResolver).Assembly.GetManifestResourceNames();
}
