using Alrano.Core.Domain;
using Alrano.Core.Validation;
using Alrano.Data;
using Alrano.Data.Services;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging.Abstractions;

namespace Alrano.Tests.Data;

/// <summary>
/// A real SQLite database in memory, created from the real <see cref="AppDbContext"/> model: one organization with a
/// payer and two payees, and a second organization the first must never see. <see cref="Db"/> is scoped to the first.
/// </summary>
public sealed class TestDb : IDisposable
{
    /// <summary>
    /// An in-memory SQLite database lives only while a connection is open. Every context shares
    /// this one, so all see the same data until Dispose.
    /// </summary>
    private readonly SqliteConnection _connection = new("Data Source=:memory:");

    public TestDb()
    {
        _connection.Open();
        // The tenant is set only after seeding, so the saves below run without an organization
        // scope.
        Db = Context(Tenant);
        // The schema is built from the model, not from migrations.
        Db.Database.EnsureCreated();

        Db.Organizations.AddRange(Org, OtherOrg);
        Db.Issuers.Add(Issuer);
        Db.Vendors.AddRange(Alice, Bob);
        Db.SaveChanges();
        Tenant.Set(Org.Id);
    }

    public TenantContext Tenant { get; } = new();
    public AppDbContext Db { get; }

    public Organization Org { get; } = new() { Name = "Acme Bookkeeping" };
    public Organization OtherOrg { get; } = new() { Name = "Someone Else" };
    /// <summary>
    /// Built on first use, which in the constructor comes after the organizations are added, so
    /// Org.Id is read at that point.
    /// </summary>
    public Issuer Issuer => _issuer ??= new Issuer
    {
        OrganizationId = Org.Id, Name = "Acme Payer Inc", Tin = "474567890", TinType = TinType.Ein,
        AddressLine1 = "1 Main St", City = "Springfield", State = "IL", PostalCode = "62701", CountryCode = "US"
    };
    public Vendor Alice => _alice ??= NewVendor("Alice Able", "512345678", "alice@example.com");
    public Vendor Bob => _bob ??= NewVendor("Bob Baker", "523456789", "bob@example.com");

    private Issuer? _issuer;
    private Vendor? _alice, _bob;

    /// <summary>
    /// Not saved here: the caller adds the vendor. It belongs to the first organization unless told
    /// otherwise.
    /// </summary>
    public Vendor NewVendor(string name, string tin, string? email, Guid? organizationId = null) => new()
    {
        OrganizationId = organizationId ?? Org.Id, Name = name, Tin = tin, TinType = TinType.Ssn, Email = email,
        AddressLine1 = "2 Oak Ave", City = "Springfield", State = "IL", PostalCode = "62702", CountryCode = "US"
    };

    /// <summary>Another context on the same database, as another request would have.</summary>
    public AppDbContext Context(ITenantAccessor tenant) =>
        new(new DbContextOptionsBuilder<AppDbContext>().UseSqlite(_connection).Options, tenant);

    public static TenantContext TenantOf(Guid organizationId)
    {
        var tenant = new TenantContext();
        tenant.Set(organizationId);
        return tenant;
    }

    /// <summary>A fresh context of the same organization: what the next request sees.</summary>
    public AppDbContext Later() => Context(Tenant);

    /// <summary>A batch with the given records, saved directly, for the services that start from one.</summary>
    public FilingBatch Batch(FormType formType, BatchStatus status, params (Vendor Vendor, FormRecord Record)[] records)
    {
        // TaxYear is the current UTC year.
        var batch = new FilingBatch
        {
            OrganizationId = Org.Id, IssuerId = Issuer.Id, TaxYear = DateTime.UtcNow.Year, FormType = formType, Status = status, Name = "Test batch"
        };
        foreach (var (vendor, record) in records)
        {
            record.OrganizationId = Org.Id;
            record.VendorId = vendor.Id;
            // The record keeps a snapshot of the vendor as it is now.
            record.Recipient = RecipientSnapshot.From(vendor);
            batch.Records.Add(record);
        }
        Db.FilingBatches.Add(batch);
        Db.SaveChanges();
        return batch;
    }

    public FilingBatchService Batches(AppDbContext? db = null) =>
        new(db ?? Db, new BatchValidator(), NullLogger<FilingBatchService>.Instance);

    public BillingService Billing(AppDbContext? db = null) =>
        new(db ?? Db, Tenant, NullLogger<BillingService>.Instance);

    public void Dispose()
    {
        // The context goes first, then the connection that holds the database.
        Db.Dispose();
        _connection.Dispose();
    }
}
