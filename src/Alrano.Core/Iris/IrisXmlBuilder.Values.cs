/*
 * Helpers for the IRIS XML builder that write an element only when its value is worth sending,
 * format money and counts as invariant-culture text, map domain enums to IRIS code strings, and
 * reduce free text to each field's allowed character set and maximum length. The Add* methods
 * decide whether an element appears at all, and FormatAmount and WholeCount decide its text.
 * Street, City and the other per-field wrappers pair a character predicate with a length limit and
 * pass both to Normalize.
 */
using System.Globalization;
using System.Text;
using System.Xml.Linq;
using Alrano.Core.Domain;

namespace Alrano.Core.Iris;

public partial class IrisXmlBuilder
{
    private static void AddIfPresent(XElement parent, string elementName, string? value)
    {
        if (!string.IsNullOrWhiteSpace(value))
            parent.Add(new XElement(IrisElements.N(elementName), value));
    }

    /// <summary>
    /// Without includeZero only positive amounts are written, so zero and negative values are
    /// dropped. With includeZero any non-null value is written, negatives included.
    /// </summary>
    private static void AddAmount(XElement parent, string elementName, decimal? amount, bool includeZero = false)
    {
        if (includeZero ? amount.HasValue : amount is > 0)
            parent.Add(new XElement(IrisElements.N(elementName), FormatAmount(amount!.Value)));
    }

    /// <summary>
    /// Amount element on the signed string form: negative values carry a leading '-'.
    /// </summary>
    private static void AddSignedAmount(XElement parent, string elementName, decimal? amount, bool includeZero = false)
    {
        // Unlike AddAmount, negative values are written by default and only zero is skipped unless
        // includeZero is set; for example, -12.5 becomes "-12.50".
        if (amount is null) return;
        var v = amount.Value;
        if (!includeZero && v == 0) return;
        parent.Add(new XElement(IrisElements.N(elementName), FormatAmount(v)));
    }

    /// <summary>
    /// Null and negative inputs become "0", and fractions are truncated toward zero, so 3.9 gives
    /// "3".
    /// </summary>
    private static string WholeCount(decimal? value) =>
        ((long)decimal.Truncate(Math.Max(value ?? 0, 0))).ToString(CultureInfo.InvariantCulture);

    private static void AddCount(XElement parent, string elementName, decimal? value)
    {
        // A positive fraction below one still adds an element, whose text is "0" because
        // WholeCount truncates 0.4 to zero.
        if (value is > 0)
            parent.Add(new XElement(IrisElements.N(elementName), WholeCount(value)));
    }

    /// <summary>
    /// decimal.Round with no mode rounds midpoints to even, so 2.345 gives "2.34" and 2.355 gives
    /// "2.36"; the "0.00" format pads whole values, so 5 gives "5.00".
    /// </summary>
    internal static string FormatAmount(decimal amount) => decimal.Round(amount, 2).ToString("0.00", CultureInfo.InvariantCulture);

    /// <summary>
    /// Form types missing from this table throw rather than return a code.
    /// </summary>
    internal static string FormTypeCode(FormType formType) => formType switch
    {
        FormType.Form1099NEC => "1099NEC",
        FormType.Form1099MISC => "1099MISC",
        FormType.Form1099INT => "1099INT",
        FormType.Form1099DIV => "1099DIV",
        FormType.Form1099R => "1099R",
        FormType.Form1099S => "1099S",
        FormType.Form1099B => "1099B",
        FormType.Form1099A => "1099A",
        FormType.Form1099C => "1099C",
        FormType.Form1099G => "1099G",
        FormType.Form1099OID => "1099OID",
        FormType.Form1099K => "1099K",
        FormType.Form1098 => "1098",
        FormType.Form1098T => "1098T",
        FormType.Form1098E => "1098E",
        FormType.Form1099SA => "1099SA",
        FormType.Form5498SA => "5498SA",
        FormType.Form1099Q => "1099Q",
        FormType.Form5498 => "5498",
        FormType.Form1099PATR => "1099PATR",
        FormType.FormW2G => "W2G",
        FormType.Form1098VLI => "1098VLI",
        FormType.Form5498ESA => "5498ESA",
        FormType.Form1099CAP => "1099CAP",
        FormType.Form1099LPS => "1099LPS",
        FormType.Form1099SB => "1099SB",
        FormType.Form1099LS => "1099LS",
        FormType.Form1099QA => "1099QA",
        FormType.Form5498QA => "5498QA",
        FormType.Form5498TA => "5498TA",
        FormType.Form3921 => "3921",
        FormType.Form3922 => "3922",
        FormType.Form1099DA => "1099DA",
        FormType.Form1099LTC => "1099LTC",
        FormType.Form1098C => "1098C",
        FormType.Form1098F => "1098F",
        FormType.Form1097BTC => "1097BTC",
        FormType.Form1098Q => "1098Q",
        _ => throw new NotSupportedException($"No IRIS form code for {formType}."),
    };

    /// <summary>
    /// Unlike FormTypeCode, unmapped TIN types fall back to "UNKNOWN" instead of throwing.
    /// </summary>
    internal static string TinTypeCode(TinType type) => type switch
    {
        TinType.Ein => "BUSINESS_TIN",
        TinType.Ssn or TinType.Atin or TinType.Itin => "INDIVIDUAL_TIN",
        _ => "UNKNOWN",
    };

    /// <summary>
    /// Digits of the input only.
    /// </summary>
    private static string DigitsOnly(string? value) =>
        string.IsNullOrWhiteSpace(value) ? string.Empty : new string(value.Where(char.IsAsciiDigit).ToArray());

    /// <summary>
    /// Control characters are removed before trimming. A value made only of non-whitespace control
    /// characters comes back as an empty string, not null. The cut at maxLength is not trimmed
    /// again.
    /// </summary>
    private static string? Clean(string? value, int maxLength)
    {
        if (string.IsNullOrWhiteSpace(value)) return null;
        var t = new string(value.Where(c => !char.IsControl(c)).ToArray()).Trim();
        return t.Length <= maxLength ? t : t[..maxLength];
    }

    /// <summary>
    /// Restrict text to the character set allowed for a data element. Disallowed chars are
    /// substituted by delimiter class: apostrophe, period and typographic apostrophe are
    /// removed (so "SMITH'S" =&gt; "SMITHS"); all other non-control characters become a single
    /// space. Never transliterates.
    /// </summary>
    private static bool IsStreetChar(char c) => char.IsAsciiLetterOrDigit(c) || c is '-' or '/';
    private static bool IsCityChar(char c) => char.IsAsciiLetter(c);
    /// <summary>
    /// The allowed check in Normalize runs before the apostrophe-removal branch, so apostrophes are
    /// kept for business and contact names and dropped only for the other fields.
    /// </summary>
    private static bool IsBusinessNameChar(char c) => char.IsAsciiLetterOrDigit(c) || c is '\'' or '-' or '&' or '(' or ')' or '#';
    private static bool IsBusinessNameLine2Char(char c) => IsBusinessNameChar(c) || c is '/' or '%';
    private static bool IsPersonNameChar(char c) => char.IsAsciiLetter(c) || c is '-';
    private static bool IsContactNameChar(char c) => char.IsAsciiLetterOrDigit(c) || c is '\'' or '-';

    private static string? Normalize(string? value, Func<char, bool> allowed, int maxLength)
    {
        if (string.IsNullOrWhiteSpace(value)) return null;
        var sb = new StringBuilder(value.Length);
        foreach (var c in value)
        {
            if (allowed(c)) sb.Append(c);
            else if (c is '\'' or '.' or '’') { /* delimiter-removal: SMITH'S -> SMITHS */ }
            else if (!char.IsControl(c)) sb.Append(' '); // delimiter: space, collapsed and trimmed below
        }
        // Splitting on spaces and rejoining collapses runs of substituted spaces and trims both
        // ends. For example, City("ST. LOUIS") gives "ST LOUIS".
        var t = string.Join(' ', sb.ToString().Split(' ', StringSplitOptions.RemoveEmptyEntries));
        // Input with nothing left after filtering yields null, the same as blank input.
        if (t.Length == 0) return null;
        // TrimEnd after the cut stops a truncated value from ending in the space that was at the
        // cut point.
        return t.Length <= maxLength ? t : t[..maxLength].TrimEnd();
    }

    private static string? Street(string? v) => Normalize(v, IsStreetChar, 35);
    private static string? City(string? v) => Normalize(v, IsCityChar, 40);
    private static string? BusinessLine1(string? v) => Normalize(v, IsBusinessNameChar, 75);
    private static string? BusinessLine2(string? v) => Normalize(v, IsBusinessNameLine2Char, 75);
    /// <summary>
    /// Person name parts keep only letters and hyphens, so "O'BRIEN" becomes "OBRIEN" and digits
    /// turn into spaces.
    /// </summary>
    private static string? PersonPart(string? v) => Normalize(v, IsPersonNameChar, 20);
    private static string? ContactName(string? v) => Normalize(v, IsContactNameChar, 35);
}
