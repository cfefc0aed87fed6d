/*
 * Stages a two-row payee CSV through VendorImportService, previews it with a column map, commits
 * it, and reads the per-vendor amounts back. Also covers the size limit, a row switched off, and
 * another tenant's view. The calls must run in order: StageAsync stores the raw rows as Uploaded,
 * PreviewAsync maps and matches them (Mapped), and CommitAsync writes the vendors. After a commit,
 * both preview and commit throw.
 */
using System.Text;
using Alrano.Core.Domain;
using Alrano.Core.Import;
using Alrano.Data.Services;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging.Abstractions;

namespace Alrano.Tests.Data;

public class VendorImportServiceTests
{
    /// <summary>
    /// Eight columns and two data rows. The test expects Alice Able to match TestDb's existing
    /// Alice, whose TIN is the same digits without dashes, while Carol Cole is new.
    /// </summary>
    private const string Csv =
        "Payee,SSN,Kind,Street,Town,St,Zip,Paid\n" +
        "Alice Able,512-34-5678,SSN,9 New Rd,Springfield,IL,62703,1500.00\n" +
        "Carol Cole,534-56-7890,SSN,3 Elm St,Peoria,IL,61602,800\n";

    /// <summary>
    /// Keys are the target field names, values are this file's header names, so "Paid" feeds
    /// NonemployeeCompensation.
    /// </summary>
    private static readonly Dictionary<string, string> Map = new()
    {
        ["Name"] = "Payee", ["Tin"] = "SSN", ["TinType"] = "Kind", ["AddressLine1"] = "Street", ["City"] = "Town", ["State"] = "St",
        ["PostalCode"] = "Zip", ["NonemployeeCompensation"] = "Paid"
    };

    /// <summary>
    /// Each call builds a new service over the same t.Db context, so the import entity it loads is
    /// the one already tracked.
    /// </summary>
    private static VendorImportService Service(TestDb t) =>
        new(t.Db, new VendorFileReader(), new VendorRowMapper(), NullLogger<VendorImportService>.Instance);

    /// <summary>
    /// The size is passed separately from the stream. The default 200 is under the limit whatever
    /// the content is, and the limit test passes a larger number with the same bytes.
    /// </summary>
    private static Task<VendorImport> StageAsync(TestDb t, long size = 200) =>
        Service(t).StageAsync(new MemoryStream(Encoding.UTF8.GetBytes(Csv)), "payees.csv", size, t.Org.Id);

    /// <summary>Also the slip: a preview after the commit re-opened the import, so it could be committed twice.</summary>
    [Fact]
    public async Task Stages_previews_commits_and_reads_back_the_amounts()
    {
        using var t = new TestDb();
        var service = Service(t);

        var import = await StageAsync(t);
        using (var later = t.Later())
        {
            var staged = await later.VendorImports.Include(i => i.Rows).SingleAsync();
            // Two rows, and all eight source columns are kept, mapped or not. Row values are keyed
            // by the file's own headers.
            Assert.Equal((ImportStatus.Uploaded, 2, 8), (staged.Status, staged.RowCount, staged.SourceColumns.Count));
            Assert.Equal(["Alice Able", "Carol Cole"], staged.Rows.OrderBy(r => r.RowNumber).Select(r => r.Values["Payee"]));
        }

        var preview = await service.PreviewAsync(import.Id, Map, FormType.Form1099NEC);
        Assert.Equal(2, preview.Count);
        Assert.All(preview, row => Assert.False(row.HasErrors, string.Join("; ", row.Issues.Select(i => i.Message))));
        // The returned import is the tracked entity, so the preview's status change and vendor
        // matches show on it directly.
        Assert.Equal(ImportStatus.Mapped, import.Status);
        Assert.Equal(t.Alice.Id, import.Rows.Single(r => r.Values["Payee"] == "Alice Able").MatchedVendorId);

        var result = await service.CommitAsync(import.Id, FormType.Form1099NEC);
        // Carol is created and Alice updated, with nothing skipped.
        Assert.Equal((1, 1, 0), (result.Created, result.Updated, result.Skipped));
        Assert.Contains(t.Alice.Id, result.VendorIds);

        using var after = t.Later();
        Assert.Equal("9 New Rd", (await after.Vendors.SingleAsync(v => v.Id == t.Alice.Id)).AddressLine1);
        var carol = await after.Vendors.SingleAsync(v => v.Name == "Carol Cole");
        // The new vendor belongs to the importing organization, and its TIN is stored without the
        // dashes from the file.
        Assert.Equal((t.Org.Id, "534567890"), (carol.OrganizationId, carol.Tin));

        var amounts = await Service(t).GetAmountsByVendorAsync(import.Id, FormType.Form1099NEC);
        Assert.Equal(1500m, amounts[t.Alice.Id].Amounts.NonemployeeCompensation);
        Assert.Equal(800m, amounts[carol.Id].Amounts.NonemployeeCompensation);

        // Preview and commit both throw after a commit, so the import cannot be re-opened and
        // written twice.
        await Assert.ThrowsAsync<InvalidOperationException>(() => service.PreviewAsync(import.Id, Map, FormType.Form1099NEC));
        await Assert.ThrowsAsync<InvalidOperationException>(() => service.CommitAsync(import.Id, FormType.Form1099NEC));
        // Alice, Bob and Carol: the refused second commit created nothing.
        Assert.Equal(3, await after.Vendors.CountAsync());
    }

    [Fact]
    public async Task Refuses_a_file_over_the_limit_and_rows_switched_off()
    {
        using var t = new TestDb();
        // 26 × 1024 × 1024 bytes is reported, which is over the limit, so staging throws
        // FileReadException.
        await Assert.ThrowsAsync<FileReadException>(() => StageAsync(t, 26L * 1024 * 1024));

        var import = await StageAsync(t);
        await Service(t).PreviewAsync(import.Id, Map, FormType.Form1099NEC);
        import.Rows.Single(r => r.Values["Payee"] == "Carol Cole").Include = false;
        await t.Db.SaveChangesAsync();

        // With Carol's row switched off and saved, only Alice is written (updated), and Carol
        // counts as skipped.
        var result = await Service(t).CommitAsync(import.Id, FormType.Form1099NEC);
        Assert.Equal((0, 1, 1), (result.Created, result.Updated, result.Skipped));
    }

    [Fact]
    public async Task Another_organizations_import_is_not_found()
    {
        using var t = new TestDb();
        var import = await StageAsync(t);
        using var other = t.Context(TestDb.TenantOf(t.OtherOrg.Id));
        var service = new VendorImportService(other, new VendorFileReader(), new VendorRowMapper(), NullLogger<VendorImportService>.Instance);

        // The other organization's context cannot find the import, and throws
        // InvalidOperationException as for an unknown id.
        await Assert.ThrowsAsync<InvalidOperationException>(() => service.CommitAsync(import.Id, FormType.Form1099NEC));
    }
}
