namespace Alrano.Core.Licensing;

/// <summary>
/// The license as it was last checked: its state, a sentence for the user, and the terms it
/// grants when it could be read.
/// </summary>
public record LicenseStatus(LicenseState State, string Message, LicenseTerms? Terms = null)
{
    /// <summary>True when a valid license is installed.</summary>
    public bool IsLicensed => State == LicenseState.Valid;
}

/// <summary>
/// What a license key grants: to whom, which tax years, how many payers, and until when.
/// </summary>
/// <param name="MaxPayers">Null when the number of payers is not limited.</param>
/// <param name="ExpiresUtc">Null when the license does not expire.</param>
public record LicenseTerms(
    string Id,
    string Licensee,
    IReadOnlyList<int> TaxYears,
    int? MaxPayers = null,
    DateTimeOffset? ExpiresUtc = null);
