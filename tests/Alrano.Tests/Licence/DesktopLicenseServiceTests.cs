/*
 * Tests DesktopLicenseService against a temporary folder, covering the paths that need no valid
 * signed key. These are the state with no key, key text that cannot be parsed, an unknown version,
 * a signature that fails, and removal. xUnit builds a new class instance for each test, so each
 * test gets its own folder, and Dispose deletes it with any key file written there.
 */
using System.Buffers.Text;
using System.Security.Cryptography;
using System.Text;
using Alrano.Core.Forms;
using Alrano.Core.Licensing;
using Alrano.Desktop.Services;

namespace Alrano.Tests.Licence;

// No valid key can be made here: only the public key is in the product. These are the paths behind the check.
public class DesktopLicenseServiceTests : IDisposable
{
    /// <summary>
    /// A fresh uniquely named folder per instance keeps key files from one test out of the next.
    /// </summary>
    private readonly string _folder = Directory.CreateTempSubdirectory("alrano-licence-").FullName;

    /// <summary>
    /// The delete is recursive because tests leave a key file behind in the folder.
    /// </summary>
    public void Dispose() => Directory.Delete(_folder, recursive: true);

    [Fact]
    public void Without_a_key_only_the_grace_year_can_be_filed()
    {
        var license = new DesktopLicenseService(_folder);

        Assert.Equal(LicenseState.Missing, license.Status.State);
        Assert.Null(license.WhyBlocked(TaxYears.CurrentSeason));
        // Only the current season is open without a key; the following year already gets a reason.
        Assert.Contains("needs a license", license.WhyBlocked(TaxYears.CurrentSeason + 1));
    }

    /// <summary>
    /// Each case breaks the "1099HELP-version.terms.signature" shape in one place: the prefix, an
    /// empty body, a version that is not a number, missing parts, terms that are not Base64Url, or
    /// terms that do not parse as terms.
    /// </summary>
    [Theory]
    [InlineData("HELLO-1.e30.AAAA")]
    [InlineData("1099HELP-")]
    [InlineData("1099HELP-one.e30.AAAA")]
    [InlineData("1099HELP-1")]
    [InlineData("1099HELP-1.%%%.AAAA")]
    [InlineData("1099HELP-1.bm90IGpzb24.AAAA")]
    public void Broken_text_is_malformed(string key)
    {
        var license = new DesktopLicenseService(_folder);

        Assert.Equal(LicenseState.Malformed, license.Install(key).State);
        // A key that fails to parse is never written to KeyPath.
        Assert.False(File.Exists(license.KeyPath));
    }

    [Fact]
    public void An_unknown_version_is_unsupported()
    {
        var license = new DesktopLicenseService(_folder);

        // Apart from the version, the key has the same shape as the Malformed cases, so the
        // version is judged before the terms and signature.
        Assert.Equal(LicenseState.UnsupportedVersion, license.Install("1099HELP-2.e30.AAAA").State);
    }

    [Fact]
    public void A_key_whose_signature_does_not_verify_is_not_signed_and_replaces_nothing()
    {
        var license = new DesktopLicenseService(_folder);
        File.WriteAllText(license.KeyPath, "the key already here");

        var terms = Base64Url.EncodeToString(Encoding.UTF8.GetBytes(
            """{"id":"L-1","licensee":"Someone","taxYears":[2025,2026],"maxPayers":null,"expiresUtc":null}"""));
        // 64 random bytes stand in for the signature, so verification cannot pass.
        var signature = Base64Url.EncodeToString(RandomNumberGenerator.GetBytes(64));
        // Line breaks and spaces are pasted into the terms. The expected NotSigned state shows
        // they are tolerated far enough to reach the signature check.
        var status = license.Install($"1099HELP-1.{terms[..20]}\r\n  {terms[20..]}.{signature}");

        Assert.Equal(LicenseState.NotSigned, status.State);
        Assert.False(status.IsLicensed);
        // A failed install leaves the existing key file byte for byte.
        Assert.Equal("the key already here", File.ReadAllText(license.KeyPath));
    }

    [Fact]
    public void Remove_leaves_no_license()
    {
        var license = new DesktopLicenseService(_folder);
        // Any text in the key file is enough for Remove to delete it.
        File.WriteAllText(license.KeyPath, "1099HELP-1.e30.AAAA");

        license.Remove();

        Assert.Equal(LicenseState.Missing, license.Status.State);
        Assert.False(File.Exists(license.KeyPath));
    }
}
