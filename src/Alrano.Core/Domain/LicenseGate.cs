namespace Alrano.Core.Licensing;

/// <summary>
/// Decides, per tax year, whether filing may go ahead under the installed license.
/// </summary>
public interface ILicenseGate
{
    LicenseStatus Status { get; }

    /// <summary>Why the tax year cannot be filed under the current license; null when it can.</summary>
    string? WhyBlocked(int taxYear);
}

/// <summary>
/// What a caller must do about the current license.
///
/// Valid means go ahead. Missing means the single grace year at the start.
/// Everything else is a real problem worth surfacing cleanly.
/// </summary>
public enum LicenseState
{
    /// <summary>No license file was found. Allowed for the current tax year only.</summary>
    Missing,

    /// <summary>
    /// The only state for which LicenseStatus.IsLicensed is true.
    /// </summary>
    Valid,

    Malformed,

    NotSigned,

    Expired,

    UnsupportedVersion,
}
