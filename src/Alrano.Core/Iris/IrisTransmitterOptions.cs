using System.ComponentModel.DataAnnotations;
using Alrano.Core.Domain;

namespace Alrano.Core.Iris;

/// <summary>
/// The IRS-issued credentials and the endpoints IRIS transmission talks to. A2A authenticates
/// with the application's API Client ID and a signing key, both read from configuration.
/// </summary>
public class IrisTransmitterOptions
{
    /// <summary>
    /// The configuration section these options bind from; the "Iris:" prefixes in the Validate
    /// messages name keys under it.
    /// </summary>
    public const string SectionName = "Iris";

    /// <summary>
    /// Where transmissions go. Left unset, neither ATS nor production is chosen, the endpoints
    /// fall back to the local mock and the credential checks in <see cref="Validate"/> are skipped.
    /// </summary>
    public IrisEnvironment Environment { get; set; }

    /// <summary>The Transmitter Control Code, kept for the manifest and for diagnostics. Ats files
    /// are sent under <see cref="SoftwareDeveloperControlCode"/> when it is set.</summary>
    [MaxLength(5)]
    public string TransmitterControlCode { get; set; } = "00000";

    /// <summary>
    /// The IRS-issued Software Developer Control Code, which is what an Ats file goes out under.
    /// Empty until the IRS has issued it.
    /// </summary>
    [MaxLength(5)]
    public string SoftwareDeveloperControlCode { get; set; } = string.Empty;

    /// <summary>IRS-assigned transmitter EIN.</summary>
    [MaxLength(9)]
    public string TransmitterTin { get; set; } = string.Empty;

    [MaxLength(200)]
    public string TransmitterName { get; set; } = string.Empty;

    /// <summary>The transmitter's own mailing address, required by the schema; it must match the
    /// IRIS TCC application.</summary>
    [MaxLength(100)]
    public string TransmitterAddressLine1 { get; set; } = string.Empty;

    [MaxLength(50)]
    public string TransmitterCity { get; set; } = string.Empty;

    [MaxLength(2)]
    public string TransmitterState { get; set; } = string.Empty;

    [MaxLength(10)]
    public string TransmitterPostalCode { get; set; } = string.Empty;

    [MaxLength(100)]
    public string ContactName { get; set; } = string.Empty;

    [MaxLength(20)]
    public string ContactPhone { get; set; } = string.Empty;

    [MaxLength(256)]
    public string ContactEmail { get; set; } = string.Empty;

    /// <summary>
    /// The software id used when <see cref="SoftwareIds"/> has no entry for a tax year.
    /// </summary>
    [MaxLength(20)]
    public string SoftwareId { get; set; } = string.Empty;

    /// <summary>
    /// Software ids keyed by tax year; see <see cref="SoftwareIdFor"/>.
    /// </summary>
    public Dictionary<string, string> SoftwareIds { get; set; } = new();

    [MaxLength(20)]
    public string SoftwareVersion { get; set; } = "1.0";

    [MaxLength(1)]
    public string VendorCode { get; set; } = "I";

    [MaxLength(20)]
    public string SchemaVersion { get; set; } = "2025v1.2";

    /// <summary>The version of the manifest schema the manifest conforms to.</summary>
    [MaxLength(20)]
    public string ManifestSchemaVersion { get; set; } = "2.0.3";

    /// <summary>The API Client ID the IRS issued with the application.</summary>
    public string ApiClientId { get; set; } = string.Empty;

    /// <summary>
    /// The IRIS user id the user JWT carries -- the TCC holder's IRIS account id, which is not the
    /// API client id.
    /// </summary>
    public string IrisUserId { get; set; } = string.Empty;

    /// <summary>The key id; must match a kid in the JWKS uploaded to the application.</summary>
    public string SigningKeyId { get; set; } = string.Empty;

    /// <summary>Backoff between attempts until IRIS reports a terminal status.</summary>
    public int PollIntervalSeconds { get; set; } = 60;

    /// <summary>The backoff ceiling.</summary>
    public int MaxPollIntervalSeconds { get; set; } = 900;

    /// <summary>Bounds the poll loop so a transmitter never waits on something that will not come.</summary>
    public int MaxPollAttempts { get; set; } = 48;

    public int RequestTimeoutSeconds { get; set; } = 120;

    /// <summary>A value starting with &lt; and ending with &gt; is a placeholder such as "enter
    /// your ...", not a real value. Checked before every other validation line.</summary>
    private IEnumerable<string> PlaceholderSettings()
    {
        (string Path, string Value)[] checks =
        [
            ("Iris:TransmitterControlCode", TransmitterControlCode),
            ("Iris:SoftwareDeveloperControlCode", SoftwareDeveloperControlCode),
            ("Iris:TransmitterTin", TransmitterTin),
            ("Iris:TransmitterName", TransmitterName),
            ("Iris:ApiClientId", ApiClientId),
            ("Iris:IrisUserId", IrisUserId),
            ("Iris:SigningKeyId", SigningKeyId),
            ("Iris:SoftwareId", SoftwareId),
        ];
        // Only these identity settings and the per-year software ids are scanned; address and
        // contact fields are not.
        foreach (var (path, value) in checks)
        {
            if (LooksLikePlaceholder(value))
            {
                // A non-blank placeholder passes every IsNullOrWhiteSpace check in Validate, so
                // this is the only place it is caught.
                yield return $"{path} is set to \"{value.Trim()}\", which is a placeholder rather " +
                    "than a value. Clear it or set the real one — an empty setting is reported as " +
                    "missing, this one is not.";
            }
        }
        // Keys are not checked to be years here; only the values are.
        foreach (var (year, value) in SoftwareIds)
        {
            if (LooksLikePlaceholder(value))
            {
                yield return $"Iris:SoftwareIds:{year} is set to \"{value.Trim()}\", which is " +
                    "a placeholder rather than a value.";
            }
        }
    }

    /// <summary>
    /// The length test turns away null and empty, and the value is trimmed before the bracket test,
    /// so " &lt;enter your TIN&gt; " matches while a lone "&lt;" does not.
    /// </summary>
    private static bool LooksLikePlaceholder(string? value) =>
        value is { Length: > 1, } && value.Trim() is ['<', .., '>'];

    /// <summary>The control code a transmission actually goes out under for an environment.</summary>
    public string ControlCodeFor(IrisEnvironment environment) =>
        environment == IrisEnvironment.Ats && !string.IsNullOrWhiteSpace(SoftwareDeveloperControlCode)
            ? SoftwareDeveloperControlCode.Trim()
            : TransmitterControlCode;

    /// <summary>The control code a transmission actually goes out under.</summary>
    public string ActiveControlCode => ControlCodeFor(Environment);

    /// <summary>
    /// The software id for one tax year: the configured table entry, or <see cref="SoftwareId"/>.
    /// </summary>
    public string SoftwareIdFor(int taxYear)
    {
        // With SoftwareIds {"2025": " X1 "}, year 2025 gives "X1" and 2024 gives SoftwareId. A
        // blank table entry also falls through to SoftwareId, which is returned untrimmed.
        return SoftwareIds.TryGetValue(taxYear.ToString(), out var id) && !string.IsNullOrWhiteSpace(id)
            ? id.Trim()
            : SoftwareId;
    }

    /// <summary>The tax years the configured software ids answer for, newest first.</summary>
    public IReadOnlyList<int> SoftwareIdYears =>
        SoftwareIds
            .Where(pair => !string.IsNullOrWhiteSpace(pair.Value))
            .Select(pair => int.TryParse(pair.Key, out var year) ? year : 0)
            .Where(year => year > 0)
            .OrderByDescending(year => year)
            .ToList();

    /// <summary>
    /// The prior-year data override indicator, one character at most.
    /// </summary>
    [MaxLength(1)]
    public string? PriorYearDataOverride { get; set; }

    /// <summary>
    /// The private half of the JWT signing key, inline.
    /// </summary>
    public string? SigningKeyPem { get; set; }

    /// <summary>
    /// A filesystem path to that same PEM, preferred over pasting one into appsettings.json or an
    /// environment variable: a bare PEM is not a shell-safe value (its newlines become spaces).
    /// </summary>
    public string? SigningKeyPath { get; set; }

    /// <summary>The OAuth token endpoint. Leave unset to take the standard URL from
    /// <see cref="IrisEndpoints"/> for <see cref="Environment"/>.</summary>
    public string? TokenEndpoint { get; set; }

    /// <summary>
    /// The endpoint the transmission is posted to. Leave unset to take the standard URL from
    /// <see cref="IrisEndpoints"/> for <see cref="Environment"/>.
    /// </summary>
    public string? TransmitEndpoint { get; set; }

    /// <summary>The Message Acknowledgement and Status Retrieval endpoint. Leave unset for the standard URL.</summary>
    public string? StatusEndpoint { get; set; }

    /// <summary>What a transmission is posted to: the configured endpoint, else the standard URL
    /// for <see cref="Environment"/>.</summary>
    public string TokenUrl => Resolve(TokenEndpoint, IrisEndpoints.Token(Environment));
    public string TransmitUrl => Resolve(TransmitEndpoint, IrisEndpoints.Intake(Environment));
    public string StatusUrl => Resolve(StatusEndpoint, IrisEndpoints.Status(Environment));

    /// <summary>
    /// A non-blank configured value wins, trimmed; blank or whitespace means the standard URL. An
    /// override applies in every environment, the default one included.
    /// </summary>
    private static string Resolve(string? configured, string standard) =>
        string.IsNullOrWhiteSpace(configured) ? standard : configured.Trim();

    /// <summary>The directory holding the IRS-supplied schema package.</summary>
    public string? SchemaDirectory { get; set; }

    /// <summary>The transaction file's process indicator under <see cref="Environment"/>.</summary>
    public string TestFileCode => Environment == IrisEnvironment.Production ? "P" : "T";

    /// <summary>True when an actual filing is about to go out. See <see cref="CanFileNow"/> for
    /// whether one is allowed to.</summary>
    public bool IsLiveFiling => Environment == IrisEnvironment.Production;

    /// <summary>
    /// Null means no one has said, and filing follows <see cref="IsLiveFiling"/>. True or false,
    /// someone has decided. Bound from configuration under "Iris:FilingEnabled".
    /// </summary>
    public bool? FilingEnabled { get; set; }

    /// <summary>Whether a transmission can actually be made from here.</summary>
    public bool CanFileNow =>
        FilingEnabled ?? IsLiveFiling;

    /// <summary>The IRS-issued application identity, which is what a transmitter file must carry.</summary>
    public bool HasTransmitterIdentity =>
        !string.IsNullOrWhiteSpace(TransmitterControlCode) && TransmitterControlCode != "00000"
        && !string.IsNullOrWhiteSpace(TransmitterTin);

    /// <summary>All the credentials OAuth needs.</summary>
    public bool HasApiCredentials =>
        !string.IsNullOrWhiteSpace(ApiClientId)
        && !string.IsNullOrWhiteSpace(IrisUserId)
        && !string.IsNullOrWhiteSpace(SigningKeyId)
        && (!string.IsNullOrWhiteSpace(SigningKeyPem) || !string.IsNullOrWhiteSpace(SigningKeyPath));

    /// <summary>
    /// Each enumeration re-runs the checks; an empty sequence means the options passed. Under the
    /// default environment only the placeholder, control-code and schema-version checks run.
    /// </summary>
    public IEnumerable<string> Validate()
    {
        // Placeholders come first so their messages lead; since a placeholder is non-blank, the
        // missing-value checks below would not report it.
        foreach (var placeholder in PlaceholderSettings())
        {
            yield return placeholder;
        }
        // The "00000" default counts as unset, the same rule HasTransmitterIdentity uses. The
        // length test below uses the untrimmed value, unlike the developer code.
        if (string.IsNullOrWhiteSpace(TransmitterControlCode) || TransmitterControlCode == "00000")
        {
            // The default environment means the local mock, which needs no TCC.
            if (Environment != default)
            {
                yield return "No IRIS Transmitter Control Code is configured. The IRS issues one after " +
                    "the application is approved; it is not the same as a FIRE or AIR TCC.";
            }
        }
        else if (TransmitterControlCode.Length != 5)
        {
            yield return "An IRIS TCC is five characters.";
        }
        // A set developer code is checked in every environment, not only Ats.
        if (!string.IsNullOrWhiteSpace(SoftwareDeveloperControlCode))
        {
            if (SoftwareDeveloperControlCode.Trim().Length != 5)
            {
                yield return "An IRIS TCC is five characters.";
            }
            // Compared trimmed and case-insensitively, so "abc12" and " ABC12" count as the same
            // code.
            if (string.Equals(
                    SoftwareDeveloperControlCode.Trim(),
                    TransmitterControlCode.Trim(),
                    StringComparison.OrdinalIgnoreCase))
            {
                yield return "The Transmitter and Software Developer control codes are the same. " +
                    "The IRS issues one per role: the developer's is permanently marked for test " +
                    "and certifies the software, the transmitter's is what a real filing goes out " +
                    "under.";
            }
        }
        else if (Environment == IrisEnvironment.Ats)
        {
            // ControlCodeFor falls back to the Transmitter code when this one is blank, which is
            // the situation this message reports.
            yield return "No Software Developer control code is configured, so ATS will transmit "
                + "under the Transmitter code. Publication 5719 section 6 says to certify under the "
                + "Software Developer TCC.";
        }
        if (Environment != default)
        {
            // Satisfied by the fallback id or by one table entry with a numeric year key and a
            // non-blank value; a key like "TY2025" does not parse and does not count.
            if (string.IsNullOrWhiteSpace(SoftwareId) && SoftwareIdYears.Count == 0)
            {
                yield return
                    "No software id is configured. The IRS assigns one when the software package is " +
                    "registered, and it is specific to the tax year and form types it was registered for.";
            }
            if (string.IsNullOrWhiteSpace(ApiClientId))
            {
                yield return "No API Client ID is configured. A2A authenticates with one, and it is " +
                    "issued by the e-Services API Client ID application rather than with the TCC.";
            }
            if (string.IsNullOrWhiteSpace(IrisUserId))
            {
                yield return "No IRIS user id is configured. The user JWT identifies the e-Services " +
                    "account that consented to this client acting for it.";
            }
            if (string.IsNullOrWhiteSpace(SigningKeyId))
            {
                yield return "No signing key id is configured. It has to match a key id in the JWKS " +
                    "uploaded to the API Client ID application, and it is case sensitive.";
            }
            // Either the inline PEM or the path is enough, the same rule HasApiCredentials uses.
            if (string.IsNullOrWhiteSpace(SigningKeyPem) && string.IsNullOrWhiteSpace(SigningKeyPath))
            {
                yield return "No signing key is configured. The JWTs are signed with the private half " +
                    "of a key whose public half is in the published JWKS.";
            }
            if (string.IsNullOrWhiteSpace(TransmitterTin))
            {
                yield return "The transmitter's EIN is required in the manifest.";
            }
            if (string.IsNullOrWhiteSpace(TransmitterName))
            {
                yield return "The transmitter's name is required, and must match the IRIS TCC " +
                    "application exactly.";
            }
            if (string.IsNullOrWhiteSpace(TransmitterAddressLine1) ||
                string.IsNullOrWhiteSpace(TransmitterCity) ||
                string.IsNullOrWhiteSpace(TransmitterState) ||
                string.IsNullOrWhiteSpace(TransmitterPostalCode))
            {
                yield return "The transmitter's own mailing address is required by the schema, and " +
                    "must match the IRIS TCC application.";
            }
            if (string.IsNullOrWhiteSpace(ContactName) || string.IsNullOrWhiteSpace(ContactPhone))
            {
                yield return "A contact name and phone number are required in the manifest.";
            }
            // Checked on the resolved URL, so a configured TransmitEndpoint is held to HTTPS as
            // well.
            if (!TransmitUrl.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                yield return "The transmit endpoint must be HTTPS.";
            }
        }
        // Outside the environment guard: a blank schema version is reported even for the mock.
        if (string.IsNullOrWhiteSpace(SchemaVersion))
        {
            yield return "A schema version is required; it changes every filing season.";
        }
    }
}
