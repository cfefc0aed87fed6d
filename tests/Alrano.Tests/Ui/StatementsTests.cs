/*
 * Tests the Statements page. For a filed batch of two returns it renders one statement section per
 * payee, and its two buttons download a combined PDF and a ZIP of one PDF per payee, both named
 * from the year and form. A second test checks that the payee deadline text names the batch's form
 * and the date FormDueDates gives for it.
 */
using Alrano.Core.Domain;
using Alrano.Core.Forms;
using Alrano.Ui.Pages;
using Bunit;

namespace Alrano.Tests.Ui;

public class StatementsTests : PageTest
{
    [Fact]
    public void Statements_shows_each_payee_copy_and_downloads_the_PDF_and_the_ZIP()
    {
        var batch = SeedBatch(Seed(NewIssuer()), BatchStatus.Filed,
            Seed(NewVendor("Maria Delgado", "212456781")), Seed(NewVendor("Jordan Smith", "212456782")));

        var cut = Render<Statements>(p => p.Add(x => x.Id, batch.Id));
        cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll("section.statement").Count));

        Button(cut, "Download PDF").Click();
        cut.WaitForAssertion(() => JSInterop.VerifyInvoke("downloadStream"));
        Button(cut, "One PDF per payee").Click();

        // Passing 2 waits until the second downloadStream call has been made.
        cut.WaitForAssertion(() => JSInterop.VerifyInvoke("downloadStream", 2));
        var names = JSInterop.Invocations["downloadStream"].Select(i => (string)i.Arguments[0]!).ToList();
        // The first argument of each call is the file name, built from the tax year and form.
        Assert.Equal(["2025-1099-NEC-statements.pdf", "2025-1099-NEC-statements.zip"], names);
    }

    [Theory]
    [InlineData(FormType.Form1099INT)]
    [InlineData(FormType.Form1099B)]
    [InlineData(FormType.Form5498SA)]
    public void The_payee_deadline_names_the_batch_form_and_its_own_date(FormType form)
    {
        // The batch holds no returns because the deadline text does not depend on them.
        var batch = SeedBatch(Seed(NewIssuer()), BatchStatus.Draft, form, 2025);

        var cut = Render<Statements>(p => p.Add(x => x.Id, batch.Id));

        var due = FormDueDates.For(form, 2025).FurnishToRecipient!.Value;
        cut.WaitForAssertion(() => Assert.Contains(
            $"Payee copies of a 2025 {FormCatalog.Label(form)} are due to recipients by {due:MMMM d, yyyy}.", cut.Markup));
        // No 1099-MISC text may appear, so the deadline must come from the batch's own form.
        Assert.DoesNotContain("1099-MISC", cut.Markup);
    }
}
