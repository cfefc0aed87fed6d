/*
 * Renders the Corrections page for a filed batch of two returns, picks correction type 2 and one
 * return, and checks that a new batch of that type holds one copy linked to a record of the
 * original batch and that the page navigates to it.
 */
using Alrano.Core.Domain;
using Alrano.Ui.Pages;
using Bunit;
using Microsoft.EntityFrameworkCore;

namespace Alrano.Tests.Ui;

public class CorrectionsTests : PageTest
{
    [Fact]
    public void Corrections_creates_a_correction_batch_of_the_picked_returns()
    {
        var original = SeedBatch(Seed(NewIssuer()), BatchStatus.Filed,
            Seed(NewVendor("Maria Delgado", "212456781")), Seed(NewVendor("Jordan Smith", "212456782")));

        var cut = Render<Corrections>(p => p.Add(x => x.Id, original.Id));
        cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll("tbody tr").Count));

        // The #type2 input selects CorrectionType.CorrectedType2.
        cut.Find("#type2").Change(true);
        // Only the first row's checkbox is ticked, which is why the button counts one return.
        cut.Find("tbody input[type=checkbox]").Change(true);
        Button(cut, "Create a correction batch for 1 return(s)").Click();

        cut.WaitForAssertion(() => Assert.Matches("/filings/[0-9a-f-]{36}$", Uri));
        using var db = Fresh();
        var correction = db.FilingBatches.Include(b => b.Records).Single(b => b.Id != original.Id);
        Assert.EndsWith($"/filings/{correction.Id}", Uri);
        Assert.Equal(CorrectionType.CorrectedType2, correction.CorrectionType);
        var copy = Assert.Single(correction.Records);
        // The cast to Guid? lets the nullable CorrectsRecordId be compared against the original
        // record Ids.
        Assert.Contains(copy.CorrectsRecordId, db.FormRecords.Where(r => r.FilingBatchId == original.Id).Select(r => (Guid?)r.Id));
    }
}
