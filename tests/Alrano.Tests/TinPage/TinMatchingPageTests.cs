/*
 * Renders the desktop TinMatching page with bUnit over an in-memory SQLite database. It checks, in
 * order, the bulk TIN matching file that the download button produces and the message for a vendor
 * with no TIN. It then checks that an upload that is not a results file is refused and that a
 * matching results line sets the vendor's outcome. Last, after the vendor is renamed, a results
 * line for the old name changes nothing. The page and the checks use separate contexts on one
 * shared connection, so the assertions see only what was saved.
 */
using System.Text;
using Alrano.Core.Domain;
using Alrano.Core.TinMatching;
using Alrano.Data;
using Alrano.Data.Services;
using Alrano.Desktop.Components.Pages;
using Alrano.Desktop.Services;
using Alrano.Ui.Abstractions;
using Bunit;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;

namespace Alrano.Tests.TinPage;

public class TinMatchingPageTests : BunitContext
{
    /// <summary>
    /// The database lives as long as this connection. The test opens it and Dispose closes it.
    /// </summary>
    private readonly SqliteConnection _connection = new("DataSource=:memory:");
    private readonly TenantContext _tenant = new();

    [Fact]
    public void The_page_downloads_the_file_and_records_the_irs_results_on_the_vendors()
    {
        _connection.Open();
        var organization = new Organization { Name = "Local" };
        _tenant.Set(organization.Id);
        Services.AddLogging();
        Services.AddSingleton<ITenantAccessor>(_tenant);
        Services.AddDbContext<AppDbContext>(o => o.UseSqlite(_connection));
        Services.AddScoped<ICurrentUser, LocalCurrentUser>();
        Services.AddScoped<IAuditLog, AuditLog>();
        Services.AddSingleton<IAppContext, LocalAppContext>();
        // Answering the downloadFile call lets the click finish and records its arguments for
        // VerifyInvoke.
        JSInterop.SetupVoid("downloadFile", _ => true);

        var ann = new Vendor { OrganizationId = organization.Id, Name = "Ann Lee, Jr.", Tin = "123-45-6789", TinType = TinType.Ssn };
        // An empty TIN keeps Bob out of the file; the page lists him with a message instead.
        var bob = new Vendor { OrganizationId = organization.Id, Name = "Bob Oak", Tin = "" };
        using (var db = Fresh())
        {
            db.Database.EnsureCreated();
            db.AddRange(organization, ann, bob);
            db.SaveChanges();
        }

        var cut = Render<TinMatching>();
        // The retry lets the page finish its asynchronous load before the button exists.
        cut.WaitForAssertion(() => cut.Find("button").Click());

        var download = JSInterop.VerifyInvoke("downloadFile").Arguments;
        // The expected file line is built from Ann's data. The TIN loses its dashes, "Ann Lee,
        // Jr." loses its comma and period, and the reference comes from her vendor Id.
        var line = $"2;123456789;Ann Lee Jr;{BulkTinMatchFile.Reference(ann.Id)}";
        // The third argument is the file content in Base64. It holds Ann's line alone, ending in
        // CRLF.
        Assert.Equal(line + "\r\n", Encoding.UTF8.GetString(Convert.FromBase64String((string)download[2]!)));
        Assert.Contains("No taxpayer identification number.", cut.Markup);

        cut.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromText("not the results", "results.txt"));
        cut.WaitForAssertion(() => Assert.Contains("not a TIN Matching results file", cut.Markup));

        // A results line is the sent line plus one more field. The test expects a final field of 3
        // to be recorded as Mismatch.
        cut.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromText(line + ";3\r\n", "results.txt"));
        cut.WaitForAssertion(() => Assert.Contains("1 vendor(s) updated", cut.Markup));

        using var check = Fresh();
        var saved = check.Vendors.Single(v => v.Id == ann.Id);
        Assert.Equal(TinMatchOutcome.Mismatch, saved.TinMatchOutcome);
        Assert.NotNull(saved.TinMatchedUtc);
        Assert.True(saved.TinMatchIsCurrent);
        // Bob was not in the file, so no outcome is set on him.
        Assert.Null(check.Vendors.Single(v => v.Id == bob.Id).TinMatchOutcome);

        // Renamed since the file was sent: the answer was not given for this name, and the old one no longer holds.
        check.Vendors.Single(v => v.Id == ann.Id).Name = "Ann Lee Holdings LLC";
        check.SaveChanges();
        var renamed = Render<TinMatching>();
        // After the rename the stored result no longer counts as current, and the page shows the
        // vendor as not checked.
        renamed.WaitForAssertion(() => Assert.Contains("Not checked", renamed.Find("tbody").TextContent));
        // The reference still matches, but the line carries the old name, so the upload updates
        // nothing.
        renamed.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromText(line + ";0\r\n", "results.txt"));
        renamed.WaitForAssertion(() => Assert.Contains("0 vendor(s) updated", renamed.Markup));
        // AsNoTracking reads the row from the database instead of the instance that check already
        // tracks.
        Assert.Equal(TinMatchOutcome.Mismatch, check.Vendors.AsNoTracking().Single(v => v.Id == ann.Id).TinMatchOutcome);
    }

    private AppDbContext Fresh() =>
        new(new DbContextOptionsBuilder<AppDbContext>().UseSqlite(_connection).Options, _tenant);

    /// <summary>
    /// The base disposal runs first so the rendered page and its contexts are gone before the
    /// connection closes.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
        _connection.Dispose();
    }
}
