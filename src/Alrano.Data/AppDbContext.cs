/*
 * Maps the domain entities and the Identity accounts onto one database, sets their column types
 * and indexes, and confines tenant-owned entities to the current organization through global query
 * filters. Each filter reads OrganizationId from the injected ITenantAccessor through TenantId
 * when a query runs, so one model serves every organization. EF runs ConfigureConventions before
 * OnModelCreating, and the per-property column types set there override the defaults.
 * PrefixColumns flattens owned types into FormRecord's table, and Json stores collections as a
 * single text column.
 */
using System.Text.Json;
using Alrano.Core.Domain;
using Microsoft.AspNetCore.Identity.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

namespace Alrano.Data;

/// <summary>
/// The one database: the filing data of every organization, and the accounts that sign in to it.
/// Everything an organization owns is filtered to the organization of the current scope
/// (<see cref="ITenantAccessor"/>); with no organization set, none of it is visible. A query that
/// has to cross organizations says so with <c>IgnoreQueryFilters()</c>.
/// </summary>
public class AppDbContext : IdentityDbContext<ApplicationUser>
{
    private readonly ITenantAccessor _tenant;

    public AppDbContext(DbContextOptions<AppDbContext> options, ITenantAccessor tenant) : base(options)
    {
        _tenant = tenant;
    }

    /// <summary>The organization the query filters scope to; read per query, not per model.</summary>
    private Guid? TenantId => _tenant.OrganizationId;

    public DbSet<Organization> Organizations => Set<Organization>();
    public DbSet<Issuer> Issuers => Set<Issuer>();
    public DbSet<Vendor> Vendors => Set<Vendor>();
    public DbSet<FilingBatch> FilingBatches => Set<FilingBatch>();
    public DbSet<FormRecord> FormRecords => Set<FormRecord>();
    public DbSet<StateTaxRecord> StateTaxRecords => Set<StateTaxRecord>();
    public DbSet<Transmission> Transmissions => Set<Transmission>();
    public DbSet<TransmissionError> TransmissionErrors => Set<TransmissionError>();
    public DbSet<VendorImport> VendorImports => Set<VendorImport>();
    public DbSet<VendorImportRow> VendorImportRows => Set<VendorImportRow>();
    public DbSet<RecipientConsent> RecipientConsents => Set<RecipientConsent>();
    public DbSet<StatementDelivery> StatementDeliveries => Set<StatementDelivery>();
    public DbSet<StatementMailing> StatementMailings => Set<StatementMailing>();
    public DbSet<BillingAccount> BillingAccounts => Set<BillingAccount>();
    public DbSet<LedgerEntry> LedgerEntries => Set<LedgerEntry>();
    public DbSet<CheckoutOrder> CheckoutOrders => Set<CheckoutOrder>();
    public DbSet<ProcessedWebhookEvent> ProcessedWebhookEvents => Set<ProcessedWebhookEvent>();
    public DbSet<OrganizationInvitation> OrganizationInvitations => Set<OrganizationInvitation>();
    public DbSet<AuditEvent> AuditEvents => Set<AuditEvent>();

    protected override void ConfigureConventions(ModelConfigurationBuilder builder)
    {
        // Every decimal defaults to 18 digits with 2 after the point, which allows amounts up to
        // 9,999,999,999,999,999.99. FormRecord's share, unit and percent columns override this
        // default in OnModelCreating.
        builder.Properties<decimal>().HaveColumnType("decimal(18,2)");

        // SQLite has no date type: stored as a number, so dates still sort and compare in SQL.
        if (Database.IsSqlite())
        {
            // Database.IsSqlite() checks the configured provider, so other providers keep their
            // native date-and-time column type. The converter stores each value as a single long.
            builder.Properties<DateTimeOffset>().HaveConversion<DateTimeOffsetToBinaryConverter>();
            builder.Properties<DateTimeOffset?>().HaveConversion<DateTimeOffsetToBinaryConverter>();
        }
    }

    protected override void OnModelCreating(ModelBuilder builder)
    {
        // The Identity base call runs first, so the account and role tables are configured before
        // ApplicationUser gets its organization link below.
        base.OnModelCreating(builder);

        builder.Entity<ApplicationUser>(e =>
        {
            e.Property(u => u.DisplayName).HasMaxLength(100);
            // Restrict means an organization still referenced by any user cannot be deleted until
            // those users are moved or removed. WithMany() with no argument leaves Organization
            // with no collection of its users.
            e.HasOne(u => u.Organization).WithMany().HasForeignKey(u => u.OrganizationId).OnDelete(DeleteBehavior.Restrict);
        });

        builder.Entity<Organization>().HasIndex(o => o.Name);

        // Unique within an organization: one organization cannot hold two issuers with the same
        // TIN, but two organizations can.
        builder.Entity<Issuer>().HasIndex(i => new { i.OrganizationId, i.Tin }).IsUnique();

        builder.Entity<Vendor>(e =>
        {
            e.HasIndex(v => new { v.OrganizationId, v.ExternalId });
            e.HasIndex(v => new { v.OrganizationId, v.Name });
            e.HasIndex(v => new { v.OrganizationId, v.Tin });
        });

        builder.Entity<FilingBatch>(e =>
        {
            // An issuer cannot be deleted while any batch refers to it, and the same rule protects
            // a vendor that has form records.
            e.HasOne(b => b.Issuer).WithMany(i => i.Batches).HasForeignKey(b => b.IssuerId).OnDelete(DeleteBehavior.Restrict);
            e.HasIndex(b => new { b.OrganizationId, b.TaxYear, b.FormType });
        });

        builder.Entity<FormRecord>(e =>
        {
            e.HasOne(r => r.Vendor).WithMany(v => v.FormRecords).HasForeignKey(r => r.VendorId).OnDelete(DeleteBehavior.Restrict);
            // OwnsOne keeps the recipient's columns in FormRecord's own table. PrefixColumns
            // renames them, so RecipientSnapshot.Name is stored as RecipientName.
            e.OwnsOne(r => r.Recipient, o => PrefixColumns(o, "Recipient"));
            // Marking Recipient required makes EF create the snapshot on load even when its
            // columns are empty. RelatedParty has no such mark.
            e.Navigation(r => r.Recipient).IsRequired();
            e.OwnsOne(r => r.RelatedParty, o => PrefixColumns(o, "RelatedParty"));

            // Shares keep four decimals (18,4 allows 12345678901234.1234), digital-asset units
            // keep eighteen (38,18), and the two percentages use (5,2), whose largest value is
            // 999.99.
            e.Property(r => r.SharesExchanged).HasColumnType("decimal(18,4)");
            e.Property(r => r.SharesTransferred).HasColumnType("decimal(18,4)");
            e.Property(r => r.DigitalAssetTransferredInUnits).HasColumnType("decimal(38,18)");
            e.Property(r => r.DigitalAssetUnitQuantity).HasColumnType("decimal(38,18)");
            e.Property(r => r.OtherDistributionPercent).HasColumnType("decimal(5,2)");
            e.Property(r => r.PercentageOfTotalDistribution).HasColumnType("decimal(5,2)");

            e.HasIndex(r => new { r.FilingBatchId, r.VendorId });
        });

        // A record can have only one state block per Sequence, so saving a second block 1 for the
        // same record fails in the database.
        builder.Entity<StateTaxRecord>().HasIndex(s => new { s.FormRecordId, s.Sequence }).IsUnique();

        builder.Entity<Transmission>(e =>
        {
            // Unique across every organization, not just within one, so no tenant can reuse a UTID
            // that any tenant has already used.
            e.HasIndex(t => t.UniqueTransmissionId).IsUnique();
            e.HasIndex(t => new { t.Status, t.LastPolledUtc }).HasDatabaseName("IX_Transmissions_PollQueue");
        });

        builder.Entity<VendorImport>(e =>
        {
            Json(e.Property(i => i.ColumnMap));
            Json(e.Property(i => i.SourceColumns));
            e.HasIndex(i => new { i.OrganizationId, i.CreatedUtc });
        });

        builder.Entity<VendorImportRow>(e =>
        {
            Json(e.Property(r => r.Values));
            Json(e.Property(r => r.Messages));
            e.HasIndex(r => new { r.VendorImportId, r.RowNumber });
        });

        builder.Entity<RecipientConsent>(e =>
        {
            // NoAction means deleting the organization does not carry over to its consents; the
            // foreign key blocks the delete while any consent remains.
            e.HasOne(c => c.Organization).WithMany().HasForeignKey(c => c.OrganizationId).OnDelete(DeleteBehavior.NoAction);
            e.HasIndex(c => c.Token).IsUnique();
            // Unique on VendorId alone, so each vendor has at most one consent row, and a second
            // insert for the same vendor fails.
            e.HasIndex(c => c.VendorId).IsUnique();
        });

        builder.Entity<StatementDelivery>(e =>
        {
            e.HasOne(d => d.FormRecord).WithMany().HasForeignKey(d => d.FormRecordId).OnDelete(DeleteBehavior.NoAction);
            e.HasOne(d => d.Organization).WithMany().HasForeignKey(d => d.OrganizationId).OnDelete(DeleteBehavior.NoAction);
            e.HasIndex(d => d.Token).IsUnique();
            // Not unique: the same batch and record may have several deliveries, for example a
            // superseded one and its replacement.
            e.HasIndex(d => new { d.FilingBatchId, d.FormRecordId });
        });

        builder.Entity<StatementMailing>(e =>
        {
            e.HasOne(m => m.FormRecord).WithMany().HasForeignKey(m => m.FormRecordId).OnDelete(DeleteBehavior.NoAction);
            e.HasOne(m => m.Organization).WithMany().HasForeignKey(m => m.OrganizationId).OnDelete(DeleteBehavior.NoAction);
            // Unlike deliveries, unique: a record gets at most one mailing per batch.
            e.HasIndex(m => new { m.FilingBatchId, m.FormRecordId }).IsUnique();
            e.HasIndex(m => new { m.Status, m.RequestedUtc });
        });

        builder.Entity<BillingAccount>().HasIndex(a => a.OrganizationId).IsUnique();

        builder.Entity<LedgerEntry>(e =>
        {
            // A second entry with an idempotency key already used in the same organization fails
            // to save, so a repeated request is written only once.
            e.HasIndex(l => new { l.OrganizationId, l.IdempotencyKey }).IsUnique();
            e.HasIndex(l => new { l.OrganizationId, l.OccurredUtc });
        });

        builder.Entity<CheckoutOrder>(e =>
        {
            e.HasIndex(o => o.ProviderPaymentId);
            // Each provider session maps to exactly one order, while a payment id may repeat and
            // is indexed only for lookup.
            e.HasIndex(o => o.ProviderSessionId).IsUnique();
            e.HasIndex(o => new { o.OrganizationId, o.CreatedUtc });
        });

        builder.Entity<OrganizationInvitation>(e =>
        {
            e.HasIndex(i => i.Email);
            e.HasIndex(i => i.TokenHash).IsUnique();
            e.HasIndex(i => new { i.OrganizationId, i.CreatedUtc });
        });

        builder.Entity<AuditEvent>(e =>
        {
            e.HasIndex(a => a.UserId);
            e.HasIndex(a => new { a.OrganizationId, a.OccurredUtc });
        });

        // Strict tenancy: a row is visible only to its own organization.
        builder.Entity<Issuer>().HasQueryFilter(x => x.OrganizationId == TenantId);
        // TenantId is a member of this context, so EF reads it again for every query instead of
        // fixing one value in the model. StateTaxRecord, TransmissionError, VendorImportRow,
        // Organization and ProcessedWebhookEvent get no filter here.
        builder.Entity<Vendor>().HasQueryFilter(x => x.OrganizationId == TenantId);
        builder.Entity<FilingBatch>().HasQueryFilter(x => x.OrganizationId == TenantId);
        builder.Entity<FormRecord>().HasQueryFilter(x => x.OrganizationId == TenantId);
        builder.Entity<Transmission>().HasQueryFilter(x => x.OrganizationId == TenantId);
        builder.Entity<VendorImport>().HasQueryFilter(x => x.OrganizationId == TenantId);
        builder.Entity<RecipientConsent>().HasQueryFilter(x => x.OrganizationId == TenantId);
        builder.Entity<StatementDelivery>().HasQueryFilter(x => x.OrganizationId == TenantId);
        builder.Entity<StatementMailing>().HasQueryFilter(x => x.OrganizationId == TenantId);
        builder.Entity<BillingAccount>().HasQueryFilter(x => x.OrganizationId == TenantId);
        builder.Entity<LedgerEntry>().HasQueryFilter(x => x.OrganizationId == TenantId);
        builder.Entity<CheckoutOrder>().HasQueryFilter(x => x.OrganizationId == TenantId);
        builder.Entity<OrganizationInvitation>().HasQueryFilter(x => x.OrganizationId == TenantId);
        builder.Entity<AuditEvent>().HasQueryFilter(x => x.OrganizationId == TenantId);
    }

    /// <summary>Owned columns are named after the owner's navigation: <c>RecipientName</c>, not <c>Recipient_Name</c>.</summary>
    private static void PrefixColumns<TOwned>(OwnedNavigationBuilder<FormRecord, TOwned> owned, string prefix) where TOwned : class
    {
        // ToList takes a snapshot of the properties before the loop renames columns on the same
        // type. Key properties are skipped because an owned type's key is its link to the owner
        // and shares FormRecord's Id column.
        foreach (var property in owned.OwnedEntityType.GetDeclaredProperties().Where(p => !p.IsKey()).ToList())
            owned.Property(property.Name).HasColumnName(prefix + property.Name);
    }

    /// <summary>A collection kept as one JSON text column, compared by content so edits in place are saved.</summary>
    private static void Json<T>(PropertyBuilder<T> property) where T : class, new() =>
        property.HasConversion(
            v => JsonSerializer.Serialize(v, (JsonSerializerOptions?)null),
            v => JsonSerializer.Deserialize<T>(v, (JsonSerializerOptions?)null) ?? new T(),
            new ValueComparer<T>(
                (a, b) => JsonSerializer.Serialize(a, (JsonSerializerOptions?)null) == JsonSerializer.Serialize(b, (JsonSerializerOptions?)null),
                v => JsonSerializer.Serialize(v, (JsonSerializerOptions?)null).GetHashCode(),
                v => JsonSerializer.Deserialize<T>(JsonSerializer.Serialize(v, (JsonSerializerOptions?)null), (JsonSerializerOptions?)null)!));
}
