using System.Globalization;
using Alrano.Core.Domain;
using Alrano.Core.Forms.Pdf;
using Alrano.Core.Import;
using Alrano.Core.Iris.Portal;
using Alrano.Core.Licensing;
using Alrano.Core.Validation;
using Alrano.Data;
using Alrano.Data.Services;
using Alrano.Desktop.Components;
using Alrano.Desktop.Services;
using Alrano.Ui.Abstractions;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.EntityFrameworkCore;

// US returns, in dollars: the pages show and read amounts in US English, whatever the machine's locale.
CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = CultureInfo.GetCultureInfo("en-US");

Directory.CreateDirectory(DesktopEnvironment.DataDirectory);
Directory.CreateDirectory(DesktopEnvironment.LogDirectory);

var builder = WebApplication.CreateBuilder(new WebApplicationOptions
{
    Args = args,
    // Started from a shortcut or the tray, the working folder could be anything: the settings sit beside the program.
    ContentRootPath = AppContext.BaseDirectory,
});

// The pages, scripts and styles come from the build output as well as from a published folder.
builder.WebHost.UseStaticWebAssets();

// Loopback only: the local user is always signed in, so nothing off this computer may reach the port.
builder.WebHost.UseUrls($"http://127.0.0.1:{builder.Configuration.GetValue<int>("Port")}");

// The log file takes its levels from the Logging section, like the console; its folder is the user's.
builder.Configuration["Logging:PathFormat"] = Path.Combine(DesktopEnvironment.LogDirectory, "1099-Help-{Date}.log");
builder.Logging.AddFile(builder.Configuration.GetSection("Logging"));

builder.Services.AddRazorComponents().AddInteractiveServerComponents();

builder.Services.AddDbContext<AppDbContext>(options => options.UseSqlite(
    $"Data Source={DesktopEnvironment.DatabasePath}",
    sqlite => sqlite.MigrationsAssembly(typeof(Program).Assembly.GetName().Name)));

// The one organization on this computer is the tenant of every scope. It is found, or made, once the database is
// ready (below).
var localOrganizationId = Guid.Empty;
builder.Services.AddScoped<ITenantAccessor>(_ =>
{
    var tenant = new TenantContext();
    tenant.Set(localOrganizationId);
    return tenant;
});

builder.Services.AddScoped<ICurrentUser, LocalCurrentUser>();
builder.Services.AddSingleton<IAppContext, LocalAppContext>();
builder.Services.AddCascadingAuthenticationState();
builder.Services.AddScoped<AuthenticationStateProvider, LocalAuthenticationStateProvider>();
builder.Services.AddAuthorization();

builder.Services.AddScoped<IAuditLog, AuditLog>();
builder.Services.AddSingleton<BatchValidator>();
builder.Services.AddScoped<FilingBatchService>();
builder.Services.AddScoped<CorrectionService>();
builder.Services.AddScoped<VendorImportService>();
builder.Services.AddSingleton<VendorFileReader>();
builder.Services.AddSingleton<VendorRowMapper>();
builder.Services.AddSingleton<CsvTemplateService>();
builder.Services.AddSingleton<IrisPortalCsvWriter>();
builder.Services.AddSingleton<StatementPdfRenderer>();

// One instance for both: a key installed on the License page holds for the export gate at once.
builder.Services.AddSingleton<DesktopLicenseService>();
builder.Services.AddSingleton<ILicenseGate>(sp => sp.GetRequiredService<DesktopLicenseService>());

// Nothing is sent from this computer: transmission, TIN matching, mailing and e-delivery stay unregistered, and the
// pages that could use them offer the upload file instead.

var app = builder.Build();

using (var scope = app.Services.CreateScope())
{
    var db = scope.ServiceProvider.GetRequiredService<AppDbContext>();
    db.Database.Migrate();

    var organization = db.Organizations.SingleOrDefault();
    if (organization is null)
    {
        organization = new Organization { Name = LocalUser.DisplayName };
        db.Organizations.Add(organization);
        db.SaveChanges();
    }

    localOrganizationId = organization.Id;
}

// The local user is the user of every request, so [Authorize] pages open (LocalUser).
app.Use((context, next) =>
{
    context.User = LocalUser.Principal;
    return next(context);
});
app.UseAuthorization();

app.UseStatusCodePagesWithReExecute("/not-found", createScopeForStatusCodePages: true);
app.UseAntiforgery();

app.MapStaticAssets();
app.MapRazorComponents<App>()
    .AddInteractiveServerRenderMode()
    .AddAdditionalAssemblies(typeof(Alrano.Ui.Pages.Payers).Assembly);

app.Lifetime.ApplicationStarted.Register(() => DesktopEnvironment.OpenInShell(app.Urls.First()));

#if WINDOWS
TrayIcon? tray = null;
app.Lifetime.ApplicationStarted.Register(() => tray = TrayIcon.Start(
    app.Urls.First(), app.Lifetime, typeof(Program).Assembly.GetName().Version?.ToString(3) ?? "1.0"));
app.Lifetime.ApplicationStopped.Register(() => tray?.Dispose());
#endif

app.Run();
