using System.Buffers.Text;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using Alrano.Core.Forms;
using Alrano.Core.Licensing;

namespace Alrano.Desktop.Services;

/// <summary>
/// The license on this computer: a key file in the data folder, checked here and never against a server.
///
/// <para>A key is <c>1099HELP-1.</c>, the terms as base64url JSON, <c>.</c>, and a base64url ECDSA P-256 / SHA-256
/// signature over everything before that last dot. White space and line breaks are ignored. Only the public half of
/// the signing key is in the product, so a key can be checked here but not made here.</para>
/// </summary>
public class DesktopLicenseService : ILicenseGate
{
    private const string Prefix = "1099HELP-";
    private const string Version = "1";

    // The public key, SubjectPublicKeyInfo, base64. Nothing else can stand in for it.
    private const string PublicKey =
        "MFkwEwYHKoZIzj0CAQYIKoZIzj0DAQcDQgAEGGlIyPCXDLZjJk1akaynKPMn66/xpbPQr61mSiFCNFc2C1EjajirXt6LwXv2ycbtXDbFchz+oOuwhpx2BVGfSw==";

    /// <summary>
    /// A test or another host can pass its own folder; null means the user's data folder.
    /// </summary>
    public DesktopLicenseService(string? dataDirectory = null)
    {
        KeyPath = Path.Combine(dataDirectory ?? DesktopEnvironment.DataDirectory, "license.key");
    }

    /// <summary>Where the key file lives. It survives updates and uninstalling.</summary>
    public string KeyPath { get; }

    /// <summary>The key file as it stands, checked afresh on every read.</summary>
    public LicenseStatus Status => File.Exists(KeyPath)
        ? Check(File.ReadAllText(KeyPath))
        : new LicenseStatus(LicenseState.Missing,
            $"No license is installed. Upload files can be produced for tax year {TaxYears.CurrentSeason} without one.");

    /// <summary>
    /// Checks a key and keeps it only when it is valid, so a typo can't replace a working key.
    /// </summary>
    public LicenseStatus Install(string key)
    {
        var status = Check(key);
        if (status.State == LicenseState.Valid)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(KeyPath)!);
            // The key is stored with its white space removed, so the file holds exactly the text
            // that was checked.
            File.WriteAllText(KeyPath, Strip(key));
        }

        return status;
    }

    public void Remove()
    {
        if (File.Exists(KeyPath))
        {
            File.Delete(KeyPath);
        }
    }

    /// <summary>Null when the upload file may be produced for the tax year; otherwise what the user is told.</summary>
    public string? WhyBlocked(int taxYear)
    {
        // Status is read once, so the file is read and checked once per call, and every arm sees
        // the same result. An expired, unsigned or malformed key falls to the last arm and is
        // explained with its own message.
        var status = Status;
        return status.State switch
        {
            LicenseState.Valid when status.Terms!.TaxYears.Contains(taxYear) => null,
            LicenseState.Valid =>
                $"Your license covers tax year {string.Join(", ", status.Terms!.TaxYears)}, not {taxYear}. " +
                "Each filing season is licensed separately.",
            LicenseState.Missing when taxYear == TaxYears.CurrentSeason => null,
            LicenseState.Missing =>
                $"Producing the upload file for tax year {taxYear} needs a license. Without one, only tax year " +
                $"{TaxYears.CurrentSeason} can be filed. Enter your key on the License page.",
            _ => status.Message + " The upload file can't be produced until the license is fixed on the License page.",
        };
    }

    private static LicenseStatus Check(string key)
    {
        var text = Strip(key);
        if (!text.StartsWith(Prefix, StringComparison.Ordinal))
        {
            return Malformed();
        }

        // What follows the prefix, split on dots: "1.<terms>.<signature>" gives ["1", "<terms>",
        // "<signature>"]. parts[0] always exists, even when nothing follows the prefix.
        var parts = text[Prefix.Length..].Split('.');
        // A version made of anything but digits is malformed, not "newer".
        if (parts[0].Length == 0 || !parts[0].All(char.IsAsciiDigit))
        {
            return Malformed();
        }

        // The version is judged before the part count, so a key from a newer scheme with a
        // different shape is reported as unsupported rather than malformed. The comparison is
        // exact text, so "2" and "01" both land here.
        if (parts[0] != Version)
        {
            return new LicenseStatus(LicenseState.UnsupportedVersion,
                "This key is for a newer version of 1099-Help. Update the application, then install the key again.");
        }

        // Two parts means terms with no signature. That shape passes on so it is reported as
        // unsigned below, not as malformed.
        if (parts.Length is < 2 or > 3)
        {
            return Malformed();
        }

        LicenseTerms? terms;
        byte[] signature;
        try
        {
            // Bad base64url throws FormatException and bad JSON throws JsonException; both become
            // Malformed. The Web options read camelCase names without regard to case.
            terms = JsonSerializer.Deserialize<LicenseTerms>(Base64Url.DecodeFromChars(parts[1]),
                JsonSerializerOptions.Web);
            signature = parts.Length == 3 ? Base64Url.DecodeFromChars(parts[2]) : [];
        }
        catch (Exception ex) when (ex is FormatException or JsonException)
        {
            return Malformed();
        }

        // The JSON literal null deserializes to null.
        if (terms is null)
        {
            return Malformed();
        }

        using var verifier = ECDsa.Create();
        verifier.ImportSubjectPublicKeyInfo(Convert.FromBase64String(PublicKey), out _);
        // The signed bytes are everything before the last dot, for example "1099HELP-1.<terms>".
        // The stripped key is all ASCII, so ASCII gives the same bytes that were signed.
        var signed = Encoding.ASCII.GetBytes(text[..text.LastIndexOf('.')]);
        // The signature is checked before the expiry, so no date from an unsigned key is ever
        // shown to the user.
        if (parts.Length != 3 || !verifier.VerifyData(signed, signature, HashAlgorithmName.SHA256))
        {
            return new LicenseStatus(LicenseState.NotSigned,
                "This key was not issued by 1099-Help, or it was changed after it was issued. " +
                "Paste it again, exactly as it is in your license email.");
        }

        // A key with no expiry never expires. Expired keeps its terms so the License page can
        // still show them.
        if (terms.ExpiresUtc is { } expires && expires < DateTimeOffset.UtcNow)
        {
            return new LicenseStatus(LicenseState.Expired,
                $"This license expired on {expires.ToString("MMMM d, yyyy", CultureInfo.InvariantCulture)}.",
                terms);
        }

        return new LicenseStatus(LicenseState.Valid,
            $"Licensed to {terms.Licensee} for tax year {string.Join(", ", terms.TaxYears)}.",
            terms);
    }

    private static LicenseStatus Malformed() => new(LicenseState.Malformed,
        "That is not a 1099-Help license key. Paste the whole block from your license email, " +
        "starting with 1099HELP-.");

    /// <summary>
    /// Every white-space character is removed, including those inside the key, so a key wrapped
    /// across lines in an email still checks.
    /// </summary>
    private static string Strip(string key) => string.Concat(key.Where(c => !char.IsWhiteSpace(c)));
}
