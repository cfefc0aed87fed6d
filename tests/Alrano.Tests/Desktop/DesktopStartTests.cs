/*
 * RunningDesktop starts the built desktop program as a child process on a free loopback port, with
 * its own data folder and a German locale. It waits until the program answers HTTP, collects its
 * stdout and stderr, and kills it and deletes the folder on disposal. DesktopStartTests shares one
 * running program across all its tests through IClassFixture. It checks served pages and assets,
 * the signed-in local user, the migrated database, tenant scoping, currency formatting and log
 * files. The tests share one database, so what one adds, another can see.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Alrano.Core.Domain;
using Alrano.Data;
using Alrano.Desktop.Services;
using Microsoft.EntityFrameworkCore;

namespace Alrano.Tests.Desktop;

/// <summary>
/// The real program, started as the README starts it, on a free loopback port with a data folder of its own
/// (LocalApplicationData follows XDG_DATA_HOME on Linux), on a machine whose locale is German.
/// </summary>
public sealed class RunningDesktop : IAsyncLifetime
{
    /// <summary>
    /// One child process per fixture, killed with its whole tree in DisposeAsync.
    /// </summary>
    private readonly Process _process = new();
    /// <summary>
    /// The output and error callbacks run on other threads, so every access to this buffer takes a
    /// lock on it.
    /// </summary>
    private readonly StringBuilder _output = new();

    /// <summary>
    /// On Linux, XDG_DATA_HOME points here, and the program makes its "1099-Help" folder inside it.
    /// </summary>
    public string DataHome { get; } = Directory.CreateTempSubdirectory("alrano-desktop-").FullName;
    public string DataDirectory => Path.Combine(DataHome, "1099-Help");
    public HttpClient Http { get; } = new();

    public async Task InitializeAsync()
    {
        // Binding to port 0 makes the OS pick a free port. The listener is stopped at once so the
        // program can bind that port.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();

        // LANG and LC_ALL set the German locale for the currency test. Both output streams are
        // redirected so a failed start can show why.
        _process.StartInfo = new ProcessStartInfo("dotnet")
        {
            ArgumentList = { Path.Combine(AppContext.BaseDirectory, "Alrano.Desktop.dll"), $"--Port={port}" },
            Environment = { ["XDG_DATA_HOME"] = DataHome, ["LANG"] = "de_DE.UTF-8", ["LC_ALL"] = "de_DE.UTF-8" },
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };
        _process.OutputDataReceived += (_, e) => { lock (_output) _output.AppendLine(e.Data); };
        _process.ErrorDataReceived += (_, e) => { lock (_output) _output.AppendLine(e.Data); };
        _process.Start();
        // Asynchronous reading must begin after Start, or the callbacks never fire.
        _process.BeginOutputReadLine();
        _process.BeginErrorReadLine();

        Http.BaseAddress = new Uri($"http://127.0.0.1:{port}/");
        // Any HTTP response, even a 404 for "not-found", proves the program is listening. Only a
        // connection failure counts as not ready.
        for (var tries = 0; ; tries++)
        {
            try
            {
                using var response = await Http.GetAsync("not-found");
                return;
            }
            catch (HttpRequestException) when (tries < 240 && !_process.HasExited)
            {
                await Task.Delay(250);
            }
            catch (HttpRequestException)
            {
                // Reached once retries run out or the process has exited, and it carries
                // everything the program printed.
                throw new InvalidOperationException("The desktop did not start:\n" + Output);
            }
        }
    }

    public string Output
    {
        get { lock (_output) return _output.ToString(); }
    }

    /// <summary>The program's database, read as the program reads it, without a tenant.</summary>
    public AppDbContext OpenDatabase() => new(new DbContextOptionsBuilder<AppDbContext>()
        .UseSqlite($"Data Source={Path.Combine(DataDirectory, "filings.db")}", b => b.MigrationsAssembly("Alrano.Desktop"))
        .Options, new TenantContext());

    public Task DisposeAsync()
    {
        // Kills the whole process tree, since the program may have started children. WaitForExit
        // makes sure the files are released before the folder is deleted.
        _process.Kill(entireProcessTree: true);
        _process.WaitForExit();
        _process.Dispose();
        Http.Dispose();
        Directory.Delete(DataHome, recursive: true);
        return Task.CompletedTask;
    }
}

public class DesktopStartTests(RunningDesktop desktop) : IClassFixture<RunningDesktop>
{
    [Theory]
    [InlineData("", HttpStatusCode.OK, "<h1>1099-Help</h1>")]
    [InlineData("settings", HttpStatusCode.OK, "<h1>Settings</h1>")]
    [InlineData("payers", HttpStatusCode.OK, ">Payers</h1>")]
    [InlineData("no-such-page", HttpStatusCode.NotFound, "<h3>Not Found</h3>")]
    public async Task ServesThePagesOnLoopback(string path, HttpStatusCode status, string heading)
    {
        using var response = await desktop.Http.GetAsync(path);
        var html = await response.Content.ReadAsStringAsync();

        // On failure, the message shows the status code, the page and the program's output.
        Assert.True(response.StatusCode == status, $"{(int)response.StatusCode} for /{path}\n{html}\n{desktop.Output}");
        Assert.Contains(heading, html);
    }

    [Fact]
    public async Task ServesEveryStyleAndScriptThePagesName()
    {
        var html = await desktop.Http.GetStringAsync("");
        // Collects every href or src ending in .css or .js from the home page.
        var assets = Regex.Matches(html, "(?:href|src)=\"([^\"]+\\.(?:css|js))\"").Select(m => m.Groups[1].Value).ToList();

        // The page must reference the ReconnectModal component's collocated .razor.js file, and
        // each asset must come back non-empty.
        Assert.Contains(assets, a => a.Contains("ReconnectModal") && a.EndsWith(".razor.js"));
        foreach (var asset in assets)
        {
            var body = await desktop.Http.GetByteArrayAsync(asset);
            Assert.True(body.Length > 0, asset);
        }
    }

    [Fact]
    public async Task TheLocalUserIsSignedIn()
    {
        var html = await desktop.Http.GetStringAsync("settings");

        // The settings page shows LocalUser.DisplayName in its definition list, so a user is
        // signed in without any login step.
        Assert.Contains($"<dd class=\"col-7\">{LocalUser.DisplayName}</dd>", html);
    }

    [Fact]
    public void TheDatabaseIsMigratedInTheDataFolder()
    {
        using var db = desktop.OpenDatabase();

        // At least one migration was applied, and none is left pending.
        Assert.NotEmpty(db.Database.GetAppliedMigrations());
        Assert.Empty(db.Database.GetPendingMigrations());
    }

    [Fact]
    public async Task EveryScopeWorksOnTheOneLocalOrganization()
    {
        // The vendor list records that it was read: the row carries the scope's tenant and user.
        (await desktop.Http.GetAsync("vendors")).EnsureSuccessStatusCode();

        using var db = desktop.OpenDatabase();
        // The program runs on exactly one organization. The audit rows are read with
        // IgnoreQueryFilters, because this context has no tenant set.
        var organization = Assert.Single(db.Organizations);
        Assert.Contains(db.AuditEvents.IgnoreQueryFilters(),
            a => a.OrganizationId == organization.Id && a.UserId == LocalUser.DisplayName);
    }

    [Fact]
    public async Task AmountsAreInDollarsWhateverTheMachinesLocale()
    {
        using (var db = desktop.OpenDatabase())
        {
            // The vendor, issuer, batch and record are saved straight into the program's database
            // before the page is asked for.
            var organizationId = db.Organizations.Single().Id;
            var vendor = new Vendor { OrganizationId = organizationId, Name = "Kim Lee", Tin = "521648037", TinType = TinType.Ssn };
            var batch = new FilingBatch
            {
                OrganizationId = organizationId, Name = "2025 1099-NEC", TaxYear = 2025, FormType = FormType.Form1099NEC,
                Issuer = new Issuer { OrganizationId = organizationId, Name = "Acme Widgets Inc", Tin = "412345678", TinType = TinType.Ein },
            };
            batch.Records.Add(new FormRecord
            {
                OrganizationId = organizationId, Vendor = vendor, Recipient = RecipientSnapshot.From(vendor), NonemployeeCompensation = 1234.56m,
            });
            db.Add(batch);
            db.SaveChanges();
        }

        var html = await desktop.Http.GetStringAsync("filings");

        // 1234.56 shows as "$1,235": whole dollars, with a comma grouping separator, not the
        // German locale's separators.
        Assert.Contains("$1,235", html);
    }

    [Fact]
    public async Task LogsGoToTheLogFolder()
    {
        // The logger writes from the other process: read without getting in its way.
        static bool Listening(string file)
        {
            // FileShare.ReadWrite lets the file open while the program still holds it for writing.
            using var reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
            return reader.ReadToEnd().Contains("Now listening on");
        }

        var logs = Path.Combine(desktop.DataDirectory, "logs");
        // Waits up to 40 times 250 ms, about ten seconds, for a log file containing the startup
        // line.
        for (var tries = 0; tries < 40 && !Directory.EnumerateFiles(logs).Any(Listening); tries++)
        {
            await Task.Delay(250);
        }

        Assert.Contains(Directory.EnumerateFiles(logs), Listening);
    }
}
