using System.Text.RegularExpressions;
using Alrano.Core.Domain;
using Alrano.Core.Validation;
using Alrano.Data;
using Alrano.Data.Services;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.Extensions.Logging.Abstractions;

namespace Alrano.Tests.Migrations;

/// <summary>Both migration chains have to end at the model <see cref="AppDbContext"/> builds.</summary>
public class MigrationChainTests
{
    [Fact]
    public async Task The_desktop_chain_builds_the_model_on_an_empty_database_and_the_services_run_on_it()
    {
        // An in-memory SQLite database lives only while its connection is open, so the context
        // gets this open connection and Read queries the same database.
        using var connection = new SqliteConnection("Data Source=:memory:");
        connection.Open();
        var tenant = new TenantContext();
        using var db = new AppDbContext(new DbContextOptionsBuilder<AppDbContext>()
            .UseSqlite(connection, o => o.MigrationsAssembly("Alrano.Desktop")).Options, tenant);

        db.Database.Migrate();

        var model = db.Model.GetRelationalModel().Tables.ToList();
        // Both sides become sorted "Table.Column" and "Table:Index" strings, so a missing or extra
        // name shows up as the first differing element.
        Assert.Equal(
            model.SelectMany(t => t.Columns.Select(c => $"{t.Name}.{c.Name}").Concat(t.Indexes.Select(i => $"{t.Name}:{i.Name}"))).Order(),
            Read(connection, "SELECT name FROM sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite%' AND name NOT LIKE '\\_\\_EF%' ESCAPE '\\'")
                .SelectMany(t => Read(connection, $"SELECT '{t}.' || name FROM pragma_table_info('{t}')")
                    .Concat(Read(connection, $"SELECT '{t}:' || name FROM pragma_index_list('{t}') WHERE origin = 'c'")))
                .Order());

        var org = new Organization { Name = "Acme Bookkeeping" };
        var issuer = new Issuer
        {
            OrganizationId = org.Id, Name = "Acme Payer Inc", Tin = "474567890", TinType = TinType.Ein,
            AddressLine1 = "1 Main St", City = "Springfield", State = "IL", PostalCode = "62701", CountryCode = "US"
        };
        var vendor = new Vendor
        {
            OrganizationId = org.Id, Name = "Alice Able", Tin = "512345678", TinType = TinType.Ssn,
            AddressLine1 = "2 Oak Ave", City = "Springfield", State = "IL", PostalCode = "62702", CountryCode = "US"
        };
        db.AddRange(org, issuer, vendor);
        db.SaveChanges();
        tenant.Set(org.Id);

        var service = new FilingBatchService(db, new BatchValidator(), NullLogger<FilingBatchService>.Instance);
        var batch = await service.CreateAsync(org.Id, issuer.Id, 2025, FormType.Form1099NEC);
        Assert.Equal(1, await service.AddVendorsAsync(batch.Id, [vendor.Id]));
        // Clearing the tracker makes LoadFullAsync read the record and its recipient from the
        // migrated tables rather than returning tracked objects.
        db.ChangeTracker.Clear();
        Assert.Equal("Alice Able", Assert.Single((await service.LoadFullAsync(batch.Id)).Records).Recipient.Name);
    }

    [Fact]
    public void The_server_chain_script_creates_every_table_and_column_of_the_model()
    {
        // No connection string is given because GenerateScript builds the SQL from the migrations
        // without touching a server.
        using var db = new AppDbContext(new DbContextOptionsBuilder<AppDbContext>().UseSqlServer().Options, new TenantContext());

        var script = db.GetService<IMigrator>().GenerateScript();

        // Each CREATE TABLE body is matched lazily up to the first line that ends in ");". Only
        // lines indented four spaces and starting with a bracketed name count as columns, which
        // skips CONSTRAINT lines. Columns added later by ALTER TABLE ADD are appended.
        var created = Regex.Matches(script, @"CREATE TABLE \[(\w+)\] \((.*?)\n\s*\);", RegexOptions.Singleline)
            .Where(m => !m.Groups[1].Value.StartsWith("__EF"))
            .SelectMany(m => Regex.Matches(m.Groups[2].Value, @"^    \[(\w+)\] ", RegexOptions.Multiline).Select(c => $"{m.Groups[1].Value}.{c.Groups[1].Value}"))
            .Concat(Regex.Matches(script, @"ALTER TABLE \[(\w+)\] ADD \[(\w+)\] ").Select(m => $"{m.Groups[1].Value}.{m.Groups[2].Value}"));
        // Unlike the SQLite test, indexes are not compared here, only table and column names.
        Assert.Equal(
            db.Model.GetRelationalModel().Tables.SelectMany(t => t.Columns.Select(c => $"{t.Name}.{c.Name}")).Order(),
            created.Order());
    }

    /// <summary>
    /// Returns the first column of every row as a string; each query here selects a single name
    /// column.
    /// </summary>
    private static List<string> Read(SqliteConnection connection, string sql)
    {
        using var command = connection.CreateCommand();
        command.CommandText = sql;
        using var reader = command.ExecuteReader();
        var names = new List<string>();
        while (reader.Read()) names.Add(reader.GetString(0));
        return names;
    }
}
