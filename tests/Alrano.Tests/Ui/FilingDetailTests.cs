/*
 * bUnit tests for the FilingDetail page. They cover editing an amount, adding and removing payees,
 * checking for errors, writing the IRS portal CSV and marking the batch filed, refusing the file
 * when the licence gate blocks the year, and the 1099-K count input. The constructor seeds one
 * issuer and one payee, and each test seeds the batch it needs. A Gate stub stands in for the
 * licence check with a fixed answer.
 */
using Alrano.Core.Domain;
using Alrano.Core.Licensing;
using Alrano.Ui.Pages;
using Bunit;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;

namespace Alrano.Tests.Ui;

public class FilingDetailTests : PageTest
{
    readonly Issuer _issuer;
    readonly Vendor _payee;

    public FilingDetailTests()
    {
        _issuer = Seed(NewIssuer());
        _payee = Seed(NewVendor("Maria Delgado", "212456781"));
    }

    /// <summary>
    /// The h1 appears only once the page has loaded the batch, so the tests act on a loaded page.
    /// </summary>
    IRenderedComponent<FilingDetail> Open(FilingBatch batch)
    {
        var cut = Render<FilingDetail>(p => p.Add(x => x.Id, batch.Id));
        cut.WaitForAssertion(() => cut.Find("h1"));
        return cut;
    }

    [Fact]
    public void FilingDetail_saves_an_amount_edited_in_the_grid()
    {
        var batch = SeedBatch(_issuer, BatchStatus.Draft, _payee);
        var cut = Open(batch);

        // The text "1234.5" should be stored as the decimal 1234.50.
        cut.Find("tbody input[type=number]").Change("1234.5");
        Button(cut, "Save amounts").Click();

        cut.WaitForAssertion(() => Assert.Contains("Amounts saved.", cut.Markup));
        using var db = Fresh();
        Assert.Equal(1234.50m, db.FormRecords.Single().NonemployeeCompensation);
    }

    [Fact]
    public void FilingDetail_adds_and_removes_payees()
    {
        var batch = SeedBatch(_issuer, BatchStatus.Draft);
        var cut = Open(batch);

        Button(cut, "Add payees").Click();
        // table.mb-0 is the payee picker table; its first checkbox is the one seeded vendor.
        cut.Find("table.mb-0 input[type=checkbox]").Change(true);
        // Matched by substring because the button text carries the number of payees picked.
        Button(cut, "payee(s)").Click();
        cut.WaitForAssertion(() => Assert.Contains("Maria Delgado", cut.Find("tbody").TextContent));
        using (var db = Fresh())
            Assert.Equal(_payee.Id, db.FormRecords.Single().VendorId);

        Button(cut, "Remove").Click();
        cut.WaitForAssertion(() => Assert.Contains("Nothing in this batch yet", cut.Markup));
        using (var db = Fresh())
            Assert.Empty(db.FormRecords);
    }

    [Fact]
    public void FilingDetail_checks_the_batch_for_errors()
    {
        var batch = SeedBatch(_issuer, BatchStatus.Draft, _payee);
        var cut = Open(batch);

        Button(cut, "Check for errors").Click();

        cut.WaitForAssertion(() => Assert.Contains("No errors.", cut.Markup));
        using var db = Fresh();
        // A batch with no errors moves from Draft to ReadyToFile.
        Assert.Equal(BatchStatus.ReadyToFile, db.FilingBatches.Single().Status);
    }

    [Fact]
    public void FilingDetail_writes_the_portal_file_and_marks_the_batch_filed_which_opens_corrections()
    {
        // The gate is registered before the page is rendered. A null reason means the year is not
        // blocked.
        Services.AddSingleton<ILicenseGate>(new Gate(null));
        var batch = SeedBatch(_issuer, BatchStatus.Draft, _payee);
        var cut = Open(batch);
        // Corrections are offered only once a batch is filed.
        Assert.DoesNotContain("Correct returns", cut.Markup);

        Button(cut, "Create the IRS upload file").Click();
        cut.WaitForAssertion(() => Button(cut, "Download").Click());
        // The first argument of downloadFile is the file name.
        Assert.EndsWith(".csv", (string)JSInterop.VerifyInvoke("downloadFile").Arguments[0]!);

        Button(cut, "I have uploaded and submitted this on the portal").Click();

        cut.WaitForAssertion(() => Assert.Contains("Marked as filed.", cut.Markup));
        Assert.Contains($"filings/{batch.Id}/correct", cut.Markup);
        using var db = Fresh();
        var filed = db.FilingBatches.Include(b => b.Records).Single();
        Assert.Equal(BatchStatus.Filed, filed.Status);
        // Marking the batch filed sets IrsAccepted on each of its records.
        Assert.All(filed.Records, r => Assert.True(r.IrsAccepted));
    }

    [Fact]
    public void The_portal_file_is_refused_when_the_licence_does_not_cover_the_year()
    {
        Services.AddSingleton<ILicenseGate>(new Gate("Your licence does not cover tax year 2025."));
        var cut = Open(SeedBatch(_issuer, BatchStatus.Draft, _payee));

        Button(cut, "Create the IRS upload file").Click();

        cut.WaitForAssertion(() => Assert.Contains("Your licence does not cover tax year 2025.", cut.Find(".alert-warning").TextContent));
        // A blocked year shows the reason and no Download button.
        Assert.Empty(cut.FindAll("button").Where(b => b.TextContent == "Download"));
    }

    [Fact]
    public void The_1099_K_transaction_count_is_a_plain_number_not_a_year()
    {
        var cut = Open(SeedBatch(_issuer, BatchStatus.Draft, FormType.Form1099K, 2025, _payee));

        // step='1' picks the integer count input. It has a lower bound of 0 and no upper bound.
        var count = cut.Find("tbody input[step='1']");
        Assert.Equal("0", count.GetAttribute("min"));
        Assert.False(count.HasAttribute("max"));
    }

    /// <summary>
    /// The stub reports a Valid licence yet gives the same reason, or null, for every tax year.
    /// </summary>
    sealed class Gate(string? whyBlocked) : ILicenseGate
    {
        public LicenseStatus Status => new(LicenseState.Valid, "");
        public string? WhyBlocked(int taxYear) => whyBlocked;
    }
}
