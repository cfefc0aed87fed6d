/*
 * Base class for page tests that renders real pages over real services, registered as the desktop
 * registers them, against an in-memory SQLite database for one organization. The constructor opens
 * a single connection, sets the tenant to OrgId, registers the services, creates the schema from
 * the model and inserts the organization row. The Seed helpers save through contexts of their own,
 * so pages load seeded data from the database. Field and Button find elements by visible text.
 * Dispose tears down bUnit before closing the connection.
 */
using Alrano.Core.Domain;
using Alrano.Core.Forms.Pdf;
using Alrano.Core.Import;
using Alrano.Core.Iris.Portal;
using Alrano.Core.Validation;
using Alrano.Data;
using Alrano.Data.Services;
using Alrano.Ui.Abstractions;
using AngleSharp.Dom;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;

namespace Alrano.Tests.Ui;

/// <summary>
/// Renders a real page over the real services and an in-memory SQLite database, registered as the
/// desktop registers them, for one organization.
/// </summary>
public abstract class PageTest : BunitContext
{
    /// <summary>
    /// The in-memory database exists only while this connection is open, so it stays open for the
    /// test's lifetime and every context is given the same one.
    /// </summary>
    readonly SqliteConnection _connection = new("DataSource=:memory:");
    readonly TenantContext _tenant = new();
    /// <summary>
    /// A new Guid per instance gives each test its own organization Id.
    /// </summary>
    protected readonly Guid OrgId = Guid.NewGuid();

    protected PageTest()
    {
        _connection.Open();
        _tenant.Set(OrgId);
        Services.AddLogging();
        Services.AddSingleton<ITenantAccessor>(_tenant);
        Services.AddDbContext<AppDbContext>(o => o.UseSqlite(_connection));
        // The current user belongs to OrgId, matching the tenant set above.
        Services.AddScoped<ICurrentUser>(_ => new LocalUser(OrgId));
        Services.AddScoped<IAuditLog, AuditLog>();
        Services.AddSingleton<IAppContext>(new LocalApp());
        Services.AddScoped<BatchValidator>();
        Services.AddScoped<FilingBatchService>();
        Services.AddScoped<CorrectionService>();
        Services.AddScoped<VendorFileReader>();
        Services.AddScoped<VendorRowMapper>();
        Services.AddScoped<VendorImportService>();
        Services.AddScoped<CsvTemplateService>();
        Services.AddScoped<IrisPortalCsvWriter>();
        Services.AddScoped<StatementPdfRenderer>();
        // Loose mode returns defaults for JavaScript calls with no setup, so downloads run, and
        // the calls are still recorded for VerifyInvoke.
        JSInterop.Mode = JSRuntimeMode.Loose;

        using var db = Fresh();
        // EnsureCreated builds the schema straight from the model, not through either migration
        // chain.
        db.Database.EnsureCreated();
        db.Organizations.Add(new Organization { Id = OrgId, Name = "Test organization" });
        db.SaveChanges();
    }

    /// <summary>A context of its own on the same database: it reads what was saved, not what is tracked.</summary>
    protected AppDbContext Fresh() =>
        new(new DbContextOptionsBuilder<AppDbContext>().UseSqlite(_connection).Options, _tenant);

    /// <summary>
    /// Reads the address held by bUnit's navigation manager, which changes when a page navigates.
    /// </summary>
    protected string Uri => Services.GetRequiredService<NavigationManager>().Uri;

    /// <summary>
    /// The context is disposed after saving, so nothing stays tracked. The same instance is
    /// returned, so calls can nest, as in SeedBatch(Seed(NewIssuer()), ...).
    /// </summary>
    protected T Seed<T>(T entity) where T : class
    {
        using var db = Fresh();
        db.Add(entity);
        db.SaveChanges();
        return entity;
    }

    protected Issuer NewIssuer() => new()
    {
        OrganizationId = OrgId, Name = "Acme Widgets Inc", Tin = "412345678", TinType = TinType.Ein,
        AddressLine1 = "100 Market St", City = "Salem", State = "OR", PostalCode = "97301", Phone = "503-555-0100",
    };

    protected Vendor NewVendor(string name, string tin, TinType tinType = TinType.Ssn) => new()
    {
        OrganizationId = OrgId, Name = name, Tin = tin, TinType = tinType, HasW9OnFile = true,
        AddressLine1 = "22 Oak Ave", City = "Eugene", State = "OR", PostalCode = "97401", CountryCode = "US",
    };

    /// <summary>A 2025 1099-NEC batch for <paramref name="issuer"/> holding one return per vendor.</summary>
    protected FilingBatch SeedBatch(Issuer issuer, BatchStatus status, params Vendor[] vendors) =>
        SeedBatch(issuer, status, FormType.Form1099NEC, 2025, vendors);

    /// <summary>
    /// Each vendor becomes one record with a recipient snapshot and 1500 nonemployee compensation.
    /// IrsAccepted is true when the batch is Filed and null otherwise.
    /// </summary>
    protected FilingBatch SeedBatch(Issuer issuer, BatchStatus status, FormType form, int taxYear, params Vendor[] vendors)
    {
        var batch = new FilingBatch
        {
            OrganizationId = OrgId, IssuerId = issuer.Id, Name = $"{taxYear} {form}", TaxYear = taxYear,
            FormType = form, Status = status,
        };
        foreach (var vendor in vendors)
            batch.Records.Add(new FormRecord
            {
                OrganizationId = OrgId, VendorId = vendor.Id, Recipient = RecipientSnapshot.From(vendor),
                NonemployeeCompensation = 1500m, IrsAccepted = status == BatchStatus.Filed ? true : null,
            });
        // The batch and its records are inserted in one save.
        return Seed(batch);
    }

    /// <summary>The input, select or textarea that follows the label reading <paramref name="label"/>.</summary>
    protected static IElement Field<T>(IRenderedComponent<T> cut, string label) where T : IComponent =>
        cut.FindAll("label").First(l => l.TextContent.Trim() == label).NextElementSibling!;

    /// <summary>
    /// Picks the first button whose text contains text, so a shorter string can match an earlier
    /// button.
    /// </summary>
    protected static IElement Button<T>(IRenderedComponent<T> cut, string text) where T : IComponent =>
        cut.FindAll("button").First(b => b.TextContent.Contains(text));

    /// <summary>
    /// A fixed local user tied to the given organization.
    /// </summary>
    sealed record LocalUser(Guid? OrganizationId) : ICurrentUser
    {
        public string UserId => "local";
        public string Email => "local@example.com";
    }

    /// <summary>
    /// Filing is always allowed in these tests.
    /// </summary>
    sealed class LocalApp : IAppContext
    {
        public bool CanFile => true;
        public string UserDisplayName => "Local user";
    }

    /// <summary>
    /// The base disposal goes first so pages and their contexts are gone before the connection
    /// closes.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
        _connection.Dispose();
    }
}
