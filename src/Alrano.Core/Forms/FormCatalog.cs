/*
 * Holds one static table describing each supported form, and answers questions about a form by
 * searching that table for the first entry whose Type matches. Every lookup falls back to a fixed
 * answer when the form has no entry: its enum name for labels, winter for the season, and false
 * for the two flags. For(true) filters the same table by its CSV flag. For(false) returns the
 * whole table, in the order it was declared.
 */
using Alrano.Core.Domain;

namespace Alrano.Core.Forms;

/// <summary>
/// Everything about a form that is not its data: the name a person recognises,
/// and whether the form belongs in this application at all.
///
/// The portal takes a flat CSV for some forms and an XML package for the rest.
/// `FilesByPortalCsv` is how a form says which it is.
/// </summary>
public sealed record FormDescription(
    FormType Type,
    string Label,
    string Summary,
    bool ImportsAmounts,
    FilingSeason Season = FilingSeason.Winter,
    bool FilesByPortalCsv = true);

public static class FormCatalog
{
    /// <summary>
    /// Entries that give only four arguments take the record's defaults: winter, and filing by
    /// portal CSV. Only the 1099-NEC, 1099-MISC and 1099-INT entries set ImportsAmounts to true. If
    /// a type were listed twice, only its first entry would be visible, because every lookup stops
    /// at the first match.
    /// </summary>
    public static IReadOnlyList<FormDescription> All { get; } =
    [
        // --- Winter filing loop ---
        new(FormType.Form1099NEC, "1099-NEC", "contractor and service payments", true),
        new(FormType.Form1099MISC, "1099-MISC", "rents, royalties, attorney proceeds, and other", true),
        new(FormType.Form1099INT, "1099-INT", "interest paid", true),
        new(FormType.Form1099DIV, "1099-DIV", "dividends and distributions", false),
        new(FormType.Form1099R, "1099-R", "retirement and pension distributions", false),
        new(FormType.Form1099B, "1099-B", "broker and barter exchange transactions", false),
        new(FormType.Form1099S, "1099-S", "real estate closings", false),
        new(FormType.Form1099G, "1099-G", "government payments, grants and refunds", false),
        new(FormType.Form1099OID, "1099-OID", "original issue discount", false),
        new(FormType.Form1099A, "1099-A", "acquisition or abandonment of secured property", false),
        new(FormType.Form1099C, "1099-C", "cancellation of debt", false),
        new(FormType.Form1099K, "1099-K", "payment card and third party network payments", false),
        new(FormType.Form1098, "1098", "mortgage interest received", false),
        new(FormType.Form1098T, "1098-T", "tuition payments", false),
        new(FormType.Form1098E, "1098-E", "student loan interest received", false),
        new(FormType.Form1099SA, "1099-SA", "HSA and MSA distributions", false),
        new(FormType.Form1099Q, "1099-Q", "education program distributions", false),
        new(FormType.Form1099PATR, "1099-PATR", "cooperative distributions to patrons", false),
        new(FormType.FormW2G, "W-2G", "gambling winnings", false),

        // --- Forms filed with the IRS in the spring rather than the winter ---
        new(FormType.Form5498SA, "5498-SA", "HSA and MSA contributions", false, FilingSeason.Spring),
        new(FormType.Form5498, "5498", "IRA contributions and fair market value", false, FilingSeason.Spring),

        // --- Further forms ---
        new(FormType.Form1098VLI, "1098-VLI", "vehicle loan interest received", false, FilingSeason.Winter, FilesByPortalCsv: false),
        new(FormType.Form3921, "3921", "incentive stock option exercises", false),
        new(FormType.Form3922, "3922", "employee stock purchase plan transfers", false),
        new(FormType.Form1099QA, "1099-QA", "ABLE account distributions", false),
        new(FormType.Form1099LPS, "1099-LPS", "long-term care premium statements", false, FilingSeason.Winter, FilesByPortalCsv: false),
        new(FormType.Form1099LS, "1099-LS", "reportable life insurance sales", false),
        new(FormType.Form1099SB, "1099-SB", "seller's investment in a life insurance contract", false),
        new(FormType.Form1099CAP, "1099-CAP", "changes in corporate control or capital structure", false),
        new(FormType.Form5498ESA, "5498-ESA", "Coverdell ESA contributions", false, FilingSeason.Spring),
        new(FormType.Form5498QA, "5498-QA", "ABLE account contributions", false, FilingSeason.Spring),
        new(FormType.Form5498TA, "5498-TA", "Trump account contributions", false, FilingSeason.Spring,
            FilesByPortalCsv: false),

        new(FormType.Form1099DA, "1099-DA", "digital asset sales and exchanges", false, FilingSeason.Winter,
            FilesByPortalCsv: false),
        new(FormType.Form1099LTC, "1099-LTC", "long-term care and accelerated death benefits", false,
            FilingSeason.Winter, FilesByPortalCsv: false),

        // --- Other information returns ---
        new(FormType.Form1098C, "1098-C", "donated motor vehicles, boats and airplanes", false,
            FilingSeason.Winter, FilesByPortalCsv: false),
        new(FormType.Form1098F, "1098-F", "court-ordered fines and penalties", false,
            FilingSeason.Winter, FilesByPortalCsv: false),
        new(FormType.Form1097BTC, "1097-BTC", "bond tax credit distributions", false,
            FilingSeason.Winter, FilesByPortalCsv: false),
        new(FormType.Form1098Q, "1098-Q", "qualifying longevity annuity contracts", false,
            FilingSeason.Winter, FilesByPortalCsv: false),
    ];

    /// <summary>
    /// Falls back to the enum member's name for a form with no entry, so callers always get a
    /// non-null string to display.
    /// </summary>
    public static string Label(FormType formType) =>
        All.FirstOrDefault(f => f.Type == formType)?.Label ?? formType.ToString();

    public static string LabelWithSummary(FormType formType)
    {
        // Each call scans the list from the start. With about forty entries this costs little, but
        // it is repeated on every call.
        var description = All.FirstOrDefault(f => f.Type == formType);
        // For example, Form1099INT yields "1099-INT — interest paid", with an em dash between the
        // parts. An unlisted form gets only its enum name, with no summary.
        return description is null ? formType.ToString() : $"{description.Label} — {description.Summary}";
    }

    /// <summary>
    /// An unlisted form reports false, so it is treated as not importing amounts.
    /// </summary>
    public static bool ImportsAmounts(FormType formType) =>
        All.FirstOrDefault(f => f.Type == formType)?.ImportsAmounts ?? false;

    /// <summary>
    /// The filing season a form belongs to.
    /// </summary>
    // Forms not yet described default to winter.
    public static FilingSeason Season(FormType formType) =>
        All.FirstOrDefault(f => f.Type == formType)?.Season ?? FilingSeason.Winter;

    /// <summary>
    /// An unlisted form answers false here, although a listed entry that omits the flag gets true
    /// from the record's default. Only entries that pass FilesByPortalCsv: false, such as 1098-C or
    /// 1099-DA, answer false while listed.
    /// </summary>
    public static bool FilesByPortalCsv(FormType formType) =>
        All.FirstOrDefault(f => f.Type == formType)?.FilesByPortalCsv ?? false;

    /// <param name="portalCsvOnly">
    /// true limits the list to the forms the portal files from a CSV upload.
    /// </param>
    public static IEnumerable<FormDescription> For(bool portalCsvOnly) =>
        portalCsvOnly ? All.Where(f => f.FilesByPortalCsv) : All;
}
