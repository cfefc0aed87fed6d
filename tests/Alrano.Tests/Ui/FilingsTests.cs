/*
 * Checks that the Filings page lists seeded batches with their totals and that New batch followed
 * by Create, with defaults, makes an original 1099-NEC batch for the test organization and opens
 * it. It also checks how a 2020 batch's status pill and late note depend on whether it was filed.
 */
using Alrano.Core.Domain;
using Alrano.Ui.Pages;
using Bunit;

namespace Alrano.Tests.Ui;

public class FilingsTests : PageTest
{
    [Fact]
    public void Filings_lists_the_batches_and_creates_a_new_one_for_the_first_form()
    {
        var issuer = Seed(NewIssuer());
        var existing = SeedBatch(issuer, BatchStatus.Draft, Seed(NewVendor("Maria Delgado", "212456781")));

        var cut = Render<Filings>();
        cut.WaitForAssertion(() => Assert.Contains(existing.Name, cut.Find("tbody").TextContent));
        // The one seeded return of 1500 shows as "1,500".
        Assert.Contains("1,500", cut.Find("tbody").TextContent);

        Button(cut, "New batch").Click();
        // Create is clicked without changing anything, so the defaults give the first form.
        Button(cut, "Create").Click();

        cut.WaitForAssertion(() => Assert.Contains("/filings/", Uri));
        using var db = Fresh();
        var created = db.FilingBatches.Single(b => b.Id != existing.Id);
        Assert.Equal((FormType.Form1099NEC, CorrectionType.Original, OrgId), (created.FormType, created.CorrectionType, created.OrganizationId));
        Assert.EndsWith($"/filings/{created.Id}", Uri);
    }

    [Theory]
    [InlineData(BatchStatus.Draft, "Draft", "text-bg-secondary", true)]
    [InlineData(BatchStatus.Filed, "Filed", "text-bg-success", false)]
    public void A_batch_marked_filed_shows_as_filed_not_as_late(BatchStatus status, string pill, string css, bool late)
    {
        // Tax year 2020 is long past its due dates, so only an unfiled batch should read as late.
        SeedBatch(Seed(NewIssuer()), status, FormType.Form1099NEC, 2020);

        var cut = Render<Filings>();

        cut.WaitForAssertion(() => Assert.Equal(pill, cut.Find("tbody .badge.rounded-pill").TextContent));
        Assert.Contains(css, cut.Find("tbody .badge.rounded-pill").ClassList);
        Assert.Equal(late, cut.Find("tbody").TextContent.Contains("late"));
    }
}
