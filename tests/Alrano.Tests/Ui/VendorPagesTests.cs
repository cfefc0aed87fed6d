/*
 * Tests the vendor list and the vendor edit form through rendered pages. Each test seeds rows,
 * drives inputs by selector or label, then checks the database through a separate context from
 * Fresh. Navigation back to /vendors is used as the sign that a save finished.
 */
using Alrano.Core.Domain;
using Alrano.Ui.Pages;
using Bunit;

namespace Alrano.Tests.Ui;

public class VendorPagesTests : PageTest
{
    [Fact]
    public void Vendors_searches_and_filters_the_list_and_audits_the_listing()
    {
        Seed(NewVendor("Blue Ridge Consulting", "412345678", TinType.Ein));
        Seed(NewVendor("Maria Delgado", "12345"));
        var exempt = NewVendor("Harbor Church", "212456781");
        exempt.IsExemptFromReporting = true;
        Seed(exempt);

        var cut = Render<Vendors>();
        // All three seeded vendors, including the exempt one, show before any filter.
        cut.WaitForAssertion(() => Assert.Equal(3, cut.FindAll("tbody tr").Count));
        // The rows are queried on every call, so each use sees the markup as it stands after the
        // latest input.
        string[] Names() => cut.FindAll("tbody tr td:first-child a").Select(a => a.TextContent).ToArray();

        // The lowercase "blue" still finds "Blue Ridge Consulting".
        cut.Find("input.form-control").Input("blue");
        Assert.Equal(["Blue Ridge Consulting"], Names());

        // The search is cleared first so the dropdown is checked against the whole list.
        cut.Find("input.form-control").Input("");
        // The "now9" option leaves only the vendor seeded with the TIN "12345".
        cut.Find("select").Change("now9");
        Assert.Equal(["Maria Delgado"], Names());

        cut.Find("select").Change("exempt");
        Assert.Equal(["Harbor Church"], Names());

        using var db = Fresh();
        // There is exactly one audit event, a Listed event for all 3 vendors. Searching and
        // filtering afterwards add no further events.
        var audit = Assert.Single(db.AuditEvents);
        Assert.Equal((AuditAction.Listed, "Vendor", 3), (audit.Action, audit.EntityType, audit.Count));
    }

    [Fact]
    public void VendorEdit_adds_a_vendor_that_the_list_then_shows()
    {
        var cut = Render<VendorEdit>();
        cut.WaitForAssertion(() => cut.Find("form"));

        Field(cut, "Recipient name").Change("Maria Delgado");
        Field(cut, "TIN type").Change(TinType.Ssn.ToString());
        // The TIN is entered with dashes. It is expected to be saved as the nine digits 212456781.
        Field(cut, "TIN").Change("212-45-6781");
        Field(cut, "Street address").Change("88 Harbor Lane");
        Field(cut, "City").Change("Portland");
        cut.Find("form").Submit();

        cut.WaitForAssertion(() => Assert.EndsWith("/vendors", Uri));
        using var db = Fresh();
        var saved = Assert.Single(db.Vendors);
        // No country was entered, yet the saved vendor has "US". It must also belong to OrgId and
        // be active.
        Assert.Equal(("212456781", OrgId, true, "US"), (saved.Tin, saved.OrganizationId, saved.IsActive, saved.CountryCode));
    }

    [Fact]
    public void VendorEdit_saves_an_edit_and_audits_the_read()
    {
        var vendor = Seed(NewVendor("Maria Delgado", "212456781"));
        var cut = Render<VendorEdit>(p => p.Add(x => x.Id, vendor.Id));
        // The form shows the stored digits in dashed form, so this waits until the vendor has
        // loaded.
        cut.WaitForAssertion(() => Assert.Equal("212-45-6781", Field(cut, "TIN").GetAttribute("value")));

        Field(cut, "City").Change("Bangor");
        cut.Find("form").Submit();

        cut.WaitForAssertion(() => Assert.EndsWith("/vendors", Uri));
        using var db = Fresh();
        var saved = db.Vendors.Single();
        Assert.Equal("Bangor", saved.City);
        Assert.NotNull(saved.UpdatedUtc);
        // Only the Viewed event from loading the vendor exists, so saving the edit writes no audit
        // event of its own.
        var audit = Assert.Single(db.AuditEvents);
        Assert.Equal((AuditAction.Viewed, vendor.Id), (audit.Action, audit.EntityId));
    }
}
