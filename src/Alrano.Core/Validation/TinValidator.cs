using System.Text.RegularExpressions;
using Alrano.Core.Domain;

namespace Alrano.Core.Validation;

/// <summary>
/// TIN/EIN/SSN/ITIN format and consistency checks.
///
/// These checks verify that a number is syntactically valid and internally consistent. They do NOT - and cannot - verify that the TIN actually belongs to the named payee. That determination requires querying the IRS TIN Matching system. A number can pass every check here and still draw a CP2100 notice.
/// </summary>
public static partial class TinValidator
{
    /// <summary>EIN prefixes the IRS has never issued.</summary>
    private static readonly HashSet<string> NeverIssuedEinPrefixes =
    [
        "00", "07", "08", "09", "17", "18", "19", "28", "29",
        "49", "69", "70", "78", "79", "89",
    ];

    [GeneratedRegex(@"^\d{9}$")]
    private static partial Regex NineDigits();

    /// <summary>Strips dashes and whitespace. Returns an empty string when there is nothing left - useful because a blank TIN is a distinct error from a malformed one.</summary>
    public static string Normalize(string? tin)
    {
        // Every character that is not an ASCII digit is dropped, not only dashes and whitespace.
        // "12-345 6789" becomes "123456789", and "12a" becomes "12".
        return string.IsNullOrWhiteSpace(tin) ? string.Empty : new string(tin.Where(char.IsAsciiDigit).ToArray());
    }

    /// <summary>
    /// Formats nine normalized digits as NN-NNNNNNN (EIN) or NNN-NN-NNNN (SSN/ITIN). Shorter or longer input is returned as-is - a formatting function should not throw.
    /// </summary>
    public static string Format(string? tin, TinType type)
    {
        var digits = Normalize(tin);
        if (digits.Length != 9)
        {
            // The caller's original text comes back, not the normalized digits, so "12-34" stays
            // "12-34".
            return tin ?? string.Empty;
        }

        return type == TinType.Ein
            ? $"{digits[..2]}-{digits[2..]}"
            : $"{digits[..3]}-{digits[3..5]}-{digits[5..]}";
    }

    /// <summary>
    /// Masks everything but the final four digits.
    /// </summary>
    public static string Truncate(string? tin, TinType type)
    {
        var digits = Normalize(tin);
        if (digits.Length != 9)
        {
            return tin ?? string.Empty;
        }

        // These are the last four digits. The masks keep the formatted shape: an EIN ending 6789
        // becomes "XX-XXX6789", and an SSN becomes "XXX-XX-6789".
        var last4 = digits[5..];

        return type == TinType.Ein
            ? $"XX-XXX{last4}"
            : $"XXX-XX-{last4}";
    }

    /// <summary>
    /// Infers the TIN type from the shape of the number itself. Only numbers in the ITIN range are recognized; everything else stays Unknown.
    /// </summary>
    public static TinType InferType(string? tin)
    {
        var digits = Normalize(tin);
        if (digits.Length != 9)
        {
            return TinType.Unknown;
        }

        // This method can only ever return Itin or Unknown. Callers must still have EIN and SSN
        // chosen explicitly.
        if (IsItinRange(digits))
        {
            return TinType.Itin;
        }

        // Nine-digit numbers starting with 9 are ITINs only if they also satisfy the published range; otherwise they would be rejected as SSN area 9XX. An unrecognized number stays Unknown rather than being guessed as an SSN.
        return TinType.Unknown;
    }

    /// <summary>
    /// True when the number is a nine-digit number beginning with 000, the shape used for test numbers.
    /// </summary>
    public static bool IsAtsTestTin(string? tin)
    {
        var digits = Normalize(tin);
        return digits.Length == 9 && digits.StartsWith("000", StringComparison.Ordinal);
    }

    /// <summary>Validates a TIN, returning every issue found rather than stopping at the first.</summary>
    public static IEnumerable<ValidationIssue> Validate(
        string? tin,
        TinType type,
        string fieldName = "Tin",
        bool allowAtsTestTins = false)
    {
        // This is an iterator, so nothing here runs until the caller enumerates the result, and
        // each enumeration validates again.
        var digits = Normalize(tin);

        // Null, whitespace and input with no digits at all (such as "N/A") all land here, so they
        // report TIN_MISSING rather than TIN_LENGTH.
        if (string.IsNullOrEmpty(digits))
        {
            yield return ValidationIssue.Error("TIN_MISSING", fieldName, "A taxpayer identification number is required on every information return.");
            yield break;
        }

        // Since digits holds only ASCII digits, only the length can fail this match. "12345678"
        // reports 8.
        if (!NineDigits().IsMatch(digits))
        {
            yield return ValidationIssue.Error("TIN_LENGTH", fieldName, $"A TIN must be exactly 9 digits; this one has {digits.Length}.");
            yield break;
        }

        // This runs before the test-number bypass below, so "000000000" is rejected even when
        // allowAtsTestTins is true.
        if (digits.Distinct().Count() == 1)
        {
            yield return ValidationIssue.Error("TIN_REPEATED_DIGIT", fieldName, "A TIN of nine identical digits is a placeholder, not a real number.");
            yield break;
        }

        if (digits == "123456789")
        {
            yield return ValidationIssue.Error("TIN_SEQUENTIAL", fieldName, "123456789 is not a valid TIN.");
            yield break;
        }

        // Only the generic checks above have run by this point, so a test number still has to be
        // nine digits, not repeated and not sequential.
        if (allowAtsTestTins && IsAtsTestTin(digits))
        {
            // Test numbers skip every check below on purpose; rejecting them here would make a test batch impossible to build.
            yield break;
        }

        if (type == TinType.Atin)
        {
            // Aggregate TINs are SSN-shaped, and the SSN area, group and serial rules do not apply to them.
            yield break;
        }

        switch (type)
        {
            case TinType.Ssn:
                foreach (var issue in ValidateSsn(digits, fieldName))
                {
                    yield return issue;
                }

                break;
            case TinType.Itin:
                foreach (var issue in ValidateItin(digits, fieldName))
                {
                    yield return issue;
                }

                break;
            case TinType.Ein:
                foreach (var issue in ValidateEin(digits, fieldName))
                {
                    yield return issue;
                }

                break;
            // This issue is reported against "TinType", not fieldName, because the fix is to the
            // type selection and not to the number.
            case TinType.Unknown:
                yield return ValidationIssue.Error(
                    "TIN_TYPE_MISSING",
                    "TinType",
                    "Select whether this is an EIN or an SSN. The IRS matches the name against the number differently for each, and the wrong choice draws a notice.");
                break;
        }
    }

    /// <summary>
    /// This method does not stop at the first problem. "000001234" reports both SSN_AREA_000 and
    /// SSN_GROUP_00.
    /// </summary>
    private static IEnumerable<ValidationIssue> ValidateSsn(string digits, string fieldName)
    {
        var area = digits[..3];
        var group = digits[3..5];
        var serial = digits[5..];

        if (area == "000")
        {
            yield return ValidationIssue.Error("SSN_AREA_000", fieldName, "An SSN cannot begin with 000.");
        }

        if (area == "666")
        {
            yield return ValidationIssue.Error("SSN_AREA_666", fieldName, "An SSN cannot begin with 666.");
        }

        if (area[0] == '9')
        {
            yield return ValidationIssue.Error(
                "SSN_AREA_9XX",
                fieldName,
                "Numbers starting with 9 are ITINs, not SSNs. Change the TIN type to ITIN if this payee files with an individual taxpayer identification number.");
        }

        if (group == "00")
        {
            yield return ValidationIssue.Error("SSN_GROUP_00", fieldName, "The middle two digits of an SSN cannot be 00.");
        }

        if (serial == "0000")
        {
            yield return ValidationIssue.Error("SSN_SERIAL_0000", fieldName, "The last four digits of an SSN cannot be 0000.");
        }
    }

    private static IEnumerable<ValidationIssue> ValidateItin(string digits, string fieldName)
    {
        if (digits[0] != '9')
        {
            yield return ValidationIssue.Error("ITIN_PREFIX", fieldName, "An ITIN always begins with 9.");
            yield break;
        }

        if (!IsItinRange(digits))
        {
            yield return ValidationIssue.Error(
                "ITIN_GROUP",
                fieldName,
                "The middle two digits are outside the ranges the IRS issues ITINs from (50-65, 70-88, 90-92, 94-99).");
        }
    }

    private static IEnumerable<ValidationIssue> ValidateEin(string digits, string fieldName)
    {
        var prefix = digits[..2];

        if (NeverIssuedEinPrefixes.Contains(prefix))
        {
            // This range check catches typos and swapped digits, but it will confidently pass a number nobody owns. The IRS TIN Matching system is the only real confirmation.
            yield return ValidationIssue.Warning(
                "EIN_PREFIX_UNUSED",
                fieldName,
                $"The IRS has not issued EINs beginning with {prefix}. Check the number against the payee's Form W-9 before filing.");
        }
    }

    private static bool IsItinRange(string digits)
    {
        if (digits[0] != '9')
        {
            return false;
        }

        // The group is the fourth and fifth digits. In "912703456" it is 70, which is in range.
        // Groups 66-69, 89 and 93 fall outside it.
        if (!int.TryParse(digits.AsSpan(3, 2), out var group))
        {
            return false;
        }

        return group is >= 50 and <= 65
            or >= 70 and <= 88
            or >= 90 and <= 92
            or >= 94 and <= 99;
    }
}

public record ValidationIssue(ValidationSeverity Severity, string Code, string Field, string Message)
{
    public static ValidationIssue Error(string code, string field, string message)
        => new(ValidationSeverity.Error, code, field, message);

    public static ValidationIssue Warning(string code, string field, string message)
        => new(ValidationSeverity.Warning, code, field, message);

    public static ValidationIssue Info(string code, string field, string message)
        => new(ValidationSeverity.Info, code, field, message);
}

public class ValidationResult
{
    private readonly List<ValidationIssue> _issues = [];

    public IReadOnlyList<ValidationIssue> Issues => _issues;

    /// <summary>
    /// Info issues count toward neither HasErrors nor HasWarnings.
    /// </summary>
    public bool HasErrors => _issues.Any(i => i.Severity == ValidationSeverity.Error);

    public bool HasWarnings => _issues.Any(i => i.Severity == ValidationSeverity.Warning);

    public IEnumerable<ValidationIssue> Errors => _issues.Where(i => i.Severity == ValidationSeverity.Error);

    public IEnumerable<ValidationIssue> Warnings => _issues.Where(i => i.Severity == ValidationSeverity.Warning);

    public void Add(ValidationIssue issue) => _issues.Add(issue);

    public void AddRange(IEnumerable<ValidationIssue> issues) => _issues.AddRange(issues);

    public void Error(string code, string field, string message) => _issues.Add(ValidationIssue.Error(code, field, message));

    public void Warn(string code, string field, string message) => _issues.Add(ValidationIssue.Warning(code, field, message));
}
