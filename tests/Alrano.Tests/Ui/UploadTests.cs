/*
 * Tests the upload page end to end against the database. Import drives a shared CSV through file
 * pick, row check and import, retrying each step until the page has rendered it. Each test then
 * opens a separate context with Fresh to read what was saved.
 */
using Alrano.Core.Domain;
using Alrano.Ui.Pages;
using Bunit;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.EntityFrameworkCore;

namespace Alrano.Tests.Ui;

public class UploadTests : PageTest
{
    /// <summary>
    /// Two rows with dashed TINs, one EIN and one SSN. Their amounts add up to 24500.00 + 7200.00 =
    /// 31700.00, which the first test expects as the batch total.
    /// </summary>
    const string File =
        "Name,TIN,TIN type,Address,City,State,Zip,Amount\n" +
        "Blue Ridge Consulting,41-2345678,EIN,412 Commerce St,Asheville,NC,28801,24500.00\n" +
        "Maria Delgado,212-45-6781,SSN,88 Harbor Lane,Portland,ME,04101,7200.00\n";

    /// <summary>Uploads <see cref="File"/>, keeps the guessed columns, and imports it into a new batch.</summary>
    IRenderedComponent<Upload> Import()
    {
        var cut = Render<Upload>();
        // WaitForAssertion retries the lambda until it stops throwing, so later steps start only
        // once the page has rendered the input.
        cut.WaitForAssertion(() => cut.FindComponent<InputFile>());
        cut.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromText(File, "vendors.csv"));
        // Clicking inside the retry waits for each button to appear before the next step runs.
        cut.WaitForAssertion(() => Button(cut, "Check the rows").Click());
        cut.WaitForAssertion(() => Button(cut, "Import").Click());
        cut.WaitForAssertion(() => Assert.Contains("Imported", cut.Markup));
        return cut;
    }

    [Fact]
    public void Upload_offers_the_template_then_imports_the_file_into_a_batch()
    {
        var issuer = Seed(NewIssuer());
        var cut = Render<Upload>();
        cut.WaitForAssertion(() => Button(cut, "template").Click());
        // VerifyInvoke fails unless the page made a downloadFile JS call. Its first argument is
        // the file name the user receives.
        Assert.Equal("vendor-template-1099-nec.csv", JSInterop.VerifyInvoke("downloadFile").Arguments[0]);

        cut = Import();

        using var db = Fresh();
        Assert.Equal(2, db.Vendors.Count());
        var batch = db.FilingBatches.Include(b => b.Records).Single();
        Assert.Equal((issuer.Id, FormType.Form1099NEC), (batch.IssuerId, batch.FormType));
        Assert.Equal(31700m, batch.Records.Sum(r => r.NonemployeeCompensation));
        // The result markup must link to the new batch by its id.
        Assert.Contains($"filings/{batch.Id}", cut.Markup);
    }

    [Fact]
    public void A_vendor_marked_exempt_is_imported_but_left_out_of_the_batch()
    {
        Seed(NewIssuer());
        var exempt = NewVendor("Maria Delgado", "212456781");
        exempt.IsExemptFromReporting = true;
        Seed(exempt);

        Import();

        using var db = Fresh();
        // The count stays at two after the upload, so the Maria Delgado row reuses the seeded
        // vendor. The dashed TIN in the file matches the stored digits 212456781.
        Assert.Equal(2, db.Vendors.Count());
        var record = Assert.Single(db.FormRecords);
        // Only one record is written, and it belongs to the non-exempt vendor.
        Assert.NotEqual(exempt.Id, record.VendorId);
    }
}
