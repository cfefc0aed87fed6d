/*
 * Tests the Payers list and the PayerEdit form: listing, adding, editing, refusing bad input,
 * keeping one page's unsaved edits from reaching another, and showing a load error. Payers are
 * seeded or saved through the form, and each result is read back through a fresh context.
 */
using Alrano.Core.Domain;
using Alrano.Ui.Pages;
using Bunit;

namespace Alrano.Tests.Ui;

public class PayerPagesTests : PageTest
{
    [Fact]
    public void Payers_lists_each_payer_with_its_EIN_and_batch_count()
    {
        var issuer = Seed(NewIssuer());
        SeedBatch(issuer, BatchStatus.Draft);

        var cut = Render<Payers>();

        cut.WaitForAssertion(() => Assert.Contains("Acme Widgets Inc", cut.Find("tbody").TextContent));
        var cells = cut.FindAll("tbody td").Select(td => td.TextContent.Trim()).ToList();
        // The stored EIN "412345678" is shown with a dash after two digits.
        Assert.Contains("41-2345678", cells);
        // The seeded batch has no records but still counts as one batch for the payer.
        Assert.Contains("1", cells);
    }

    [Fact]
    public void PayerEdit_adds_a_payer_to_the_organization()
    {
        var cut = Render<PayerEdit>();
        cut.WaitForAssertion(() => cut.Find("form"));

        Field(cut, "Legal name").Change("Acme Widgets Inc");
        Field(cut, "EIN").Change("41-2345678");
        Field(cut, "Street address").Change("100 Market St");
        Field(cut, "City").Change("Salem");
        cut.Find("form").Submit();

        cut.WaitForAssertion(() => Assert.EndsWith("/payers", Uri));
        using var db = Fresh();
        var saved = Assert.Single(db.Issuers);
        // The EIN is saved without its dash, with the organization from the current user and
        // marked active.
        Assert.Equal(("412345678", OrgId, true), (saved.Tin, saved.OrganizationId, saved.IsActive));
    }

    [Fact]
    public void PayerEdit_saves_an_edit_to_an_existing_payer()
    {
        var issuer = Seed(NewIssuer());
        var cut = Render<PayerEdit>(p => p.Add(x => x.Id, issuer.Id));
        // Waiting for the EIN value shows that the existing payer has loaded before anything is
        // changed.
        cut.WaitForAssertion(() => Assert.Equal("41-2345678", Field(cut, "EIN").GetAttribute("value")));

        Field(cut, "Legal name").Change("Acme Widgets LLC");
        cut.Find("form").Submit();

        cut.WaitForAssertion(() => Assert.EndsWith("/payers", Uri));
        using var db = Fresh();
        Assert.Equal("Acme Widgets LLC", db.Issuers.Single().Name);
    }

    [Theory]
    [InlineData("", "41-2345678", "The Name field is required.")]
    [InlineData("Acme Widgets Inc", "41-234", "A TIN must be exactly 9 digits; this one has 5.")]
    public void PayerEdit_refuses_an_empty_name_or_a_bad_EIN_with_a_message(string name, string ein, string message)
    {
        var cut = Render<PayerEdit>();
        cut.WaitForAssertion(() => cut.Find("form"));

        Field(cut, "Legal name").Change(name);
        Field(cut, "EIN").Change(ein);
        Field(cut, "Street address").Change("100 Market St");
        Field(cut, "City").Change("Salem");
        cut.Find("form").Submit();

        cut.WaitForAssertion(() => Assert.Contains(message, cut.Markup));
        // A refused form stays on the page instead of navigating to /payers.
        Assert.DoesNotContain("/payers", Uri);
        using var db = Fresh();
        Assert.Empty(db.Issuers);
    }

    [Fact]
    public void An_edit_left_unsaved_on_one_page_is_not_shown_or_saved_by_the_next()
    {
        var issuer = Seed(NewIssuer());
        // The second payer differs in name and TIN from the first.
        var other = NewIssuer();
        (other.Name, other.Tin) = ("Beta Holdings LLC", "077654321");
        Seed(other);
        var cancelled = Render<PayerEdit>(p => p.Add(x => x.Id, issuer.Id));
        cancelled.WaitForAssertion(() => cancelled.Find("form"));
        // This change is never submitted.
        Field(cancelled, "Legal name").Change("Acme NOT SAVED");

        var list = Render<Payers>();
        list.WaitForAssertion(() => Assert.Contains("Acme Widgets Inc", list.Find("tbody").TextContent));
        var edit = Render<PayerEdit>(p => p.Add(x => x.Id, other.Id));
        edit.WaitForAssertion(() => edit.Find("form"));
        // Only the phone of the second payer is changed before its form is submitted.
        Field(edit, "Phone").Change("503-555-0199");
        edit.Find("form").Submit();

        edit.WaitForAssertion(() => Assert.EndsWith("/payers", Uri));
        using var db = Fresh();
        // The first payer keeps its saved name even though the later submit ran after the unsaved
        // edit.
        Assert.Equal("Acme Widgets Inc", db.Issuers.Single(i => i.Id == issuer.Id).Name);
        Assert.Equal("503-555-0199", db.Issuers.Single(i => i.Id == other.Id).Phone);
    }

    [Fact]
    public void A_page_whose_load_throws_shows_the_message_instead()
    {
        // A random Id matches no payer, so loading fails.
        var cut = Render<PayerEdit>(p => p.Add(x => x.Id, Guid.NewGuid()));

        cut.WaitForAssertion(() => Assert.Equal("That payer was not found.", cut.Find(".alert-danger").TextContent));
        // When loading fails the message replaces the form.
        Assert.Empty(cut.FindAll("form"));
    }
}
