/*
 * Integration tests that run the mock IRS host in process and drive real transmission, schema
 * validation, TIN matching and billing code against it. IrsStandIn starts the host on a loopback
 * port, trusting the public half of a fresh RSA key, and hands out options whose endpoints point
 * at that port. IrsJobsTests seeds an in-memory SQLite database for each test, grants credits, and
 * asserts on batch and transmission state and on the credit balance. A ledger balance shows what
 * each path charged or refunded.
 */
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Xml.Linq;
using Alrano.Core.Domain;
using Alrano.Core.Forms;
using Alrano.Core.Iris;
using Alrano.Core.Iris.A2A;
using Alrano.Core.TinMatching;
using Alrano.Core.Validation;
using Alrano.Data;
using Alrano.Data.Services;
using Alrano.Stubs.IrsMock;
using Microsoft.AspNetCore.Builder;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging.Abstractions;

namespace Alrano.Tests.Irs;

/// <summary>The IRS stand-in (stubs/IrsMock) on a free loopback port, trusting the public half of a key made here.</summary>
public sealed class IrsStandIn : IAsyncLifetime
{
    /// <summary>
    /// GetTempFileName creates an empty file up front; the same path is overwritten with the public
    /// key and deleted in DisposeAsync.
    /// </summary>
    private readonly string _publicKeyPath = Path.GetTempFileName();
    private WebApplication? _app;

    public string PrivateKeyPem { get; private set; } = string.Empty;
    public Uri Url { get; private set; } = null!;

    public async Task InitializeAsync()
    {
        // The private PEM signs tokens through Options(), and the public PEM goes into the file
        // before the host is built, so the path passed to the host already holds the matching key.
        using var key = RSA.Create(2048);
        PrivateKeyPem = key.ExportPkcs8PrivateKeyPem();
        await File.WriteAllTextAsync(_publicKeyPath, key.ExportSubjectPublicKeyInfoPem());
        // Port 0 lets the operating system pick a free port, so parallel runs do not collide.
        _app = IrsMockApp.Build(["--urls", "http://127.0.0.1:0", "--PublicKeyPath", _publicKeyPath, "--Logging:LogLevel:Default=Warning"]);
        await _app.StartAsync();
        // The bound port is known only after StartAsync; Single throws unless exactly one URL was
        // bound.
        Url = new Uri(_app.Urls.Single());
    }

    public async Task DisposeAsync()
    {
        // Requires InitializeAsync to have run, since _app is null until then.
        await _app!.DisposeAsync();
        File.Delete(_publicKeyPath);
    }

    /// <summary>The Mock environment with its three IRIS endpoints pointed at the stand-in's port.</summary>
    public IrisTransmitterOptions Options(string? signingKeyPem = null) => new()
    {
        Environment = IrisEnvironment.Mock,
        FilingEnabled = true,
        TransmitterControlCode = "A1B2C",
        TransmitterTin = "463815027",
        TransmitterName = "Alrano Test Transmitter",
        TransmitterAddressLine1 = "1 Main St",
        TransmitterCity = "Springfield",
        TransmitterState = "IL",
        TransmitterPostalCode = "62701",
        ContactName = "Pat Filer",
        ContactPhone = "2175550100",
        SoftwareId = "25A0000001",
        ApiClientId = "client-1",
        IrisUserId = "iris-user-1",
        SigningKeyId = "key-1",
        SigningKeyPem = signingKeyPem ?? PrivateKeyPem,
        TokenEndpoint = OnStandIn(IrisEndpoints.Token(IrisEnvironment.Mock)),
        TransmitEndpoint = OnStandIn(IrisEndpoints.Intake(IrisEnvironment.Mock)),
        StatusEndpoint = OnStandIn(IrisEndpoints.Status(IrisEnvironment.Mock)),
        SchemaDirectory = Path.Combine(AppContext.BaseDirectory, "iris-schema"),
    };

    private string OnStandIn(string standardUrl) => new Uri(Url, new Uri(standardUrl).AbsolutePath).ToString();

    /// <summary>TinMatchEndpoints has no override, so the Mock host's connections are sent to a port here.</summary>
    public static HttpClient ConnectingTo(int port) => new(new SocketsHttpHandler
    {
        ConnectCallback = async (_, cancellationToken) =>
        {
            // The connect context is discarded, so every connection this client opens reaches
            // loopback on the given port, whatever host and port the request URL names.
            var socket = new Socket(SocketType.Stream, ProtocolType.Tcp);
            await socket.ConnectAsync(IPAddress.Loopback, port, cancellationToken);
            // ownsSocket makes disposing the stream close the socket.
            return new NetworkStream(socket, ownsSocket: true);
        },
    });
}

/// <summary>
/// xUnit builds a new instance for each test, so each test gets its own database and ledger while
/// sharing one running host.
/// </summary>
public sealed class IrsJobsTests : IClassFixture<IrsStandIn>, IDisposable
{
    // Holders per stubs/IrsMock/tin-registry.csv; Quarry Road's EIN is well formed but the registry has no holder for it.
    private static readonly (string Name, string Tin, TinType Type) Harbor = ("Harbor Light Carpentry LLC", "274813605", TinType.Ein);
    private static readonly (string Name, string Tin, TinType Type) Delgado = ("Maria Delgado", "521648037", TinType.Ssn);
    private static readonly (string Name, string Tin, TinType Type) Quarry = ("Quarry Road Supply Co", "384920716", TinType.Ein);

    private readonly IrsStandIn _irs;
    /// <summary>
    /// An in-memory SQLite database lives only while a connection is open; keeping this one open
    /// until Dispose keeps the schema and rows for the whole test.
    /// </summary>
    private readonly SqliteConnection _connection = new("DataSource=:memory:");
    private readonly AppDbContext _db;
    private readonly BillingService _billing;
    private readonly Issuer _issuer;

    public IrsJobsTests(IrsStandIn irs)
    {
        _irs = irs;
        _connection.Open();
        var organization = new Organization { Name = "Test Org" };
        var tenant = new TenantContext();
        // The same TenantContext goes to the context and to BillingService, so both work under
        // this organization.
        tenant.Set(organization.Id);
        _db = new AppDbContext(new DbContextOptionsBuilder<AppDbContext>().UseSqlite(_connection).Options, tenant);
        // EnsureCreated builds the schema from the model on the already-open connection.
        _db.Database.EnsureCreated();
        _issuer = new Issuer
        {
            OrganizationId = organization.Id, Name = "Acme Widgets Inc", Tin = "463815027", TinType = TinType.Ein,
            AddressLine1 = "200 Market St", City = "Springfield", State = "IL", PostalCode = "62701", CountryCode = "US",
        };
        _db.AddRange(organization, _issuer);
        _db.SaveChanges();
        // Billing shares _db, so ledger entries written by the services built in the helpers are
        // read back by BalanceAsync.
        _billing = new BillingService(_db, tenant, NullLogger<BillingService>.Instance);
    }

    public void Dispose()
    {
        _db.Dispose();
        _connection.Dispose();
    }

    [Fact]
    public async Task An_accepted_batch_is_transmitted_and_acknowledged()
    {
        var service = Transmissions(_irs.Options());
        var batch = await SeedBatchAsync(Harbor, Delgado);

        var sent = await service.TransmitAsync(batch.Id);
        Assert.Equal(TransmissionStatus.Sent, sent.Status);
        Assert.False(string.IsNullOrEmpty(sent.ReceiptId));

        var acknowledged = await service.PollAsync(sent.Id);

        Assert.Equal(TransmissionStatus.Accepted, acknowledged.Status);
        Assert.Equal((2, 0), (acknowledged.AcceptedRecordCount, acknowledged.RejectedRecordCount));
        Assert.Equal(BatchStatus.Accepted, batch.Status);
        Assert.All(batch.Records, r => Assert.Equal((true, sent.ReceiptId), (r.IrsAccepted, r.FiledReceiptId)));
        // SeedBatchAsync grants 10 filing credits; two accepted records leave 8.
        Assert.Equal(8, await _billing.BalanceAsync(BillingMeter.Filing));
    }

    [Fact]
    public async Task A_rejected_record_carries_its_error_and_its_credit_comes_back()
    {
        var service = Transmissions(_irs.Options());
        var batch = await SeedBatchAsync(Harbor, Quarry);

        // Transmit and poll run back to back; the host has answered by the first poll.
        var acknowledged = await service.PollAsync((await service.TransmitAsync(batch.Id)).Id);

        Assert.Equal(TransmissionStatus.AcceptedWithErrors, acknowledged.Status);
        Assert.Equal(BatchStatus.PartiallyAccepted, batch.Status);
        var rejected = batch.Records.Single(r => r.Recipient.Tin == Quarry.Tin);
        Assert.False(rejected.IrsAccepted);
        Assert.Contains("RecipientTinNotIssued", rejected.IrsErrorDetail);
        // The acknowledgement identifies a record by its RecordSequence written as a string.
        Assert.Equal(rejected.RecordSequence.ToString(), Assert.Single(acknowledged.Errors).RecordIdentifier);
        Assert.True(batch.Records.Single(r => r != rejected).IrsAccepted);
        Assert.Equal(9, await _billing.BalanceAsync(BillingMeter.Filing)); // two charged, one refunded
    }

    [Fact]
    public async Task A_token_signed_with_another_key_is_refused_and_nothing_is_filed()
    {
        using var otherKey = RSA.Create(2048);
        // This key does not match the public key the host was given, so the host refuses the
        // token.
        var service = Transmissions(_irs.Options(otherKey.ExportPkcs8PrivateKeyPem()));
        var batch = await SeedBatchAsync(Harbor);

        var transmission = await service.TransmitAsync(batch.Id);

        Assert.Equal(TransmissionStatus.Failed, transmission.Status);
        Assert.Contains("signature does not verify", transmission.ErrorMessage);
        Assert.Null(transmission.ReceiptId);
        Assert.Equal(BatchStatus.ReadyToFile, batch.Status);
        // The balance is back at the 10 granted, so the failed send leaves no net charge.
        Assert.Equal(10, await _billing.BalanceAsync(BillingMeter.Filing));
    }

    [Fact]
    public async Task A_transport_that_throws_leaves_the_batch_ready_to_send_again_and_refunds()
    {
        using var key = RSA.Create();
        key.ImportFromPem(_irs.PrivateKeyPem);
        // The test name expects the transport to throw; the assertions check only status, batch
        // state and the net balance.
        var service = Transmissions(_irs.Options(key.ExportSubjectPublicKeyInfoPem())); // the public half, which cannot sign
        var batch = await SeedBatchAsync(Harbor);

        var transmission = await service.TransmitAsync(batch.Id);

        Assert.Equal(TransmissionStatus.Failed, transmission.Status);
        Assert.Equal(BatchStatus.ReadyToFile, batch.Status);
        Assert.Equal(10, await _billing.BalanceAsync(BillingMeter.Filing));
    }

    [Fact]
    public async Task The_schema_check_passes_a_built_document_and_names_what_breaks_one()
    {
        var options = _irs.Options();
        // The schema files are read from the iris-schema folder beside the test binaries.
        var validator = new IrisSchemaValidator(options.SchemaDirectory!);
        var document = await Transmissions(options).BuildPreviewAsync((await SeedBatchAsync(Harbor, Delgado)).Id);

        Assert.Empty(validator.Validate(document));

        // One break per record: after a content-model error the rest of that record is not checked.
        var records = document.Descendants(IrisElements.N("Form1099NECDetail")).ToList();
        records[0].Element(IrisElements.N("RecordId"))!.Remove();
        // Records stay in insertion order, so index 0 is Harbor and index 1 is Delgado; a dashed
        // TIN is the second break.
        records[1].Descendants(IrisElements.N("TIN")).First().Value = "521-64-8037";
        var violations = validator.Validate(document);

        Assert.Contains(violations, v => v.ElementName == "TIN");
        Assert.Contains(violations, v => v.Message.Contains("RecordId"));
    }

    [Theory]
    [InlineData("Thomas Whitfield", "612473958", TinType.Ssn, TinMatchOutcome.Match, TinType.Ssn)]
    [InlineData("Thomas Whitfield", "365209184", TinType.Ein, TinMatchOutcome.Mismatch, TinType.Ein)]
    [InlineData("Maria Delgado", "521648037", TinType.Unknown, TinMatchOutcome.MatchedAsSsn, TinType.Ssn)]
    public async Task A_vendor_is_tin_matched_and_charged_one_check(
        string name, string tin, TinType type, TinMatchOutcome expected, TinType typeAfter)
    {
        var vendor = await SeedVendorAsync(name, tin, type);

        // The host's own port is used, so the redirected client reaches the running host.
        var check = await TinMatching(_irs.Url.Port).CheckAsync(vendor.Id);

        Assert.Null(check.Error);
        Assert.Equal((expected, typeAfter), (vendor.TinMatchOutcome!.Value, vendor.TinType));
        Assert.True(vendor.TinMatchIsCurrent);
        // SeedVendorAsync grants 5 check credits; one check leaves 4.
        Assert.Equal(4, await _billing.BalanceAsync(BillingMeter.TinMatch));
    }

    [Fact]
    public async Task A_check_the_service_cannot_answer_is_refunded_and_stays_pending()
    {
        // Binding to port 0 and then stopping the listener yields a port with nothing listening,
        // so the connection is refused.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var closedPort = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        var vendor = await SeedVendorAsync(Delgado.Name, Delgado.Tin, Delgado.Type);

        var check = await TinMatching(closedPort).CheckAsync(vendor.Id);

        Assert.NotNull(check.Error);
        Assert.Null(vendor.TinMatchOutcome);
        // The balance returns to 5 through a charge and a matching refund rather than by never
        // charging, which the ledger count below confirms.
        Assert.Equal(5, await _billing.BalanceAsync(BillingMeter.TinMatch));
        var kinds = await _db.LedgerEntries.Where(e => e.Meter == BillingMeter.TinMatch).Select(e => e.Kind).ToListAsync();
        Assert.Equal(1, kinds.Count(k => k == LedgerEntryKind.Charge));
        Assert.Equal(1, kinds.Count(k => k == LedgerEntryKind.Refund));
    }

    /// <summary>
    /// Wires the services on the shared _db and _billing; the token provider signs with whatever
    /// key the given options carry.
    /// </summary>
    private TransmissionService Transmissions(IrisTransmitterOptions options)
    {
        var tokens = new JwtIrisAccessTokenProvider(new HttpClient(), options, NullLogger<JwtIrisAccessTokenProvider>.Instance);
        return new TransmissionService(
            _db,
            new FilingBatchService(_db, new BatchValidator(), NullLogger<FilingBatchService>.Instance),
            new IrisXmlBuilder(options),
            new RestIrisTransport(new HttpClient(), options, tokens, NullLogger<RestIrisTransport>.Instance),
            options,
            NullLogger<TransmissionService>.Instance,
            new IrisSchemaValidator(options.SchemaDirectory!),
            _billing);
    }

    /// <summary>
    /// Only TinMatchClient's HttpClient is redirected; the token provider uses the default options,
    /// whose token endpoint already points at the host.
    /// </summary>
    private TinMatchingService TinMatching(int port)
    {
        var options = _irs.Options();
        var tokens = new JwtIrisAccessTokenProvider(new HttpClient(), options, NullLogger<JwtIrisAccessTokenProvider>.Instance);
        var client = new TinMatchClient(IrsStandIn.ConnectingTo(port), options, tokens, NullLogger<TinMatchClient>.Instance);
        return new TinMatchingService(_db, client, NullLogger<TinMatchingService>.Instance, _billing);
    }

    /// <summary>
    /// Builds an unsaved vendor under the issuer's organization with a fixed address.
    /// </summary>
    private Vendor NewVendor(string name, string tin, TinType type) => new()
    {
        OrganizationId = _issuer.OrganizationId, Name = name, Tin = tin, TinType = type,
        AddressLine1 = "12 Oak Ave", City = "Peoria", State = "IL", PostalCode = "61602", CountryCode = "US",
    };

    private async Task<Vendor> SeedVendorAsync(string name, string tin, TinType type)
    {
        var vendor = NewVendor(name, tin, type);
        _db.Vendors.Add(vendor);
        await _db.SaveChangesAsync();
        // Each call grants another 5 credits, so a test that seeds one vendor starts at 5.
        await _billing.GrantAsync(BillingMeter.TinMatch, 5, "grant:tinmatch", "Test credits");
        return vendor;
    }

    private async Task<FilingBatch> SeedBatchAsync(params (string Name, string Tin, TinType Type)[] payees)
    {
        var batch = new FilingBatch
        {
            OrganizationId = _issuer.OrganizationId, IssuerId = _issuer.Id, Name = "NEC test batch",
            TaxYear = TaxYears.CurrentSeason, FormType = FormType.Form1099NEC,
        };
        // Each record's CreatedUtc is one second later than the one before, so the insertion order
        // below carries into the file.
        var created = DateTimeOffset.UtcNow;
        foreach (var (name, tin, type) in payees)
        {
            var vendor = NewVendor(name, tin, type);
            _db.Vendors.Add(vendor);
            created = created.AddSeconds(1); // the file's record order is the order they were added
            batch.Records.Add(new FormRecord
            {
                OrganizationId = _issuer.OrganizationId, VendorId = vendor.Id, Recipient = RecipientSnapshot.From(vendor),
                NonemployeeCompensation = 1500m, CreatedUtc = created,
            });
        }
        _db.FilingBatches.Add(batch);
        await _db.SaveChangesAsync();
        // The grant follows the save; each call adds 10 filing credits, so one batch per test
        // starts the balance at 10.
        await _billing.GrantAsync(BillingMeter.Filing, 10, "grant:filing", "Test credits");
        return batch;
    }
}
