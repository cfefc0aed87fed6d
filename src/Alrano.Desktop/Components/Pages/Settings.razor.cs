/*
 * Shows where the application's data lives, how much it holds and version details, and offers a
 * one-click database backup. LoadAsync fills the counts, version and file size once; rendering
 * only reads those fields. DownloadBackupAsync copies the database with SQLite's VACUUM INTO to a
 * temporary file, sends its bytes to a browser-side download function, and reports success or
 * failure through the same message and style fields the render shows as an alert. The working flag
 * set during the backup disables the button and changes its label.
 */
using Alrano.Desktop.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.EntityFrameworkCore;
using Microsoft.JSInterop;
using Alrano.Ui.Abstractions;
using System;
using System.IO;
using System.Threading.Tasks;

namespace Alrano.Desktop.Components.Pages
{
    [Authorize]
    [Route("/settings")]
    public class Settings : TenantPageBase
    {
        /// <summary>
        /// Used only to hand the finished backup to a JavaScript download function.
        /// </summary>
        [Inject] private IJSRuntime Js { get; set; } = default!;

        private int _vendorCount;
        private int _batchCount;
        private int _recordCount;
        private string _databaseSize = string.Empty;
        /// <summary>
        /// Fallback shown when the assembly carries no version.
        /// </summary>
        private string _version = "1.0";
        /// <summary>
        /// True while a backup runs; the render uses it to disable the backup button and change its
        /// label.
        /// </summary>
        private bool _isWorking;
        private string? _message;
        private string _messageCss = "alert-info";

        /// <summary>
        /// The three count queries run one after another; awaiting each before the next matters
        /// because an EF Core context does not allow concurrent operations.
        /// </summary>
        protected override async Task LoadAsync()
        {
            _vendorCount = await Db.Vendors.CountAsync();
            _batchCount = await Db.FilingBatches.CountAsync();
            _recordCount = await Db.FormRecords.CountAsync();

            _version = typeof(Program).Assembly.GetName().Version?.ToString(3) ?? "1.0";

            var database = new FileInfo(DesktopEnvironment.DatabasePath);
            // Bytes are divided by 1024 and shown with no decimals and the culture's group
            // separator, so 1,572,864 bytes give "1,536 KB" and 500 bytes give "0 KB"; a missing
            // file reads "not created yet".
            _databaseSize = database.Exists
                ? $"{database.Length / 1_024.0:N0} KB"
                : "not created yet";
        }

        /// <summary>
        /// Hands the data folder to the environment helper to open outside the app.
        /// </summary>
        private void OpenFolder() => DesktopEnvironment.OpenInShell(DesktopEnvironment.DataDirectory);

        // A consistent snapshot of the whole database, in a form any SQLite tool
        // can restore.
        private async Task DownloadBackupAsync()
        {
            // Clearing the old message hides the previous alert; the working state becomes visible
            // once the first await yields and Blazor renders partway through the handler.
            _isWorking = true;
            _message = null;

            // A fresh name for each call, with the GUID written as 32 hex digits, because VACUUM
            // INTO fails when its target file already holds data.
            var temp = Path.Combine(Path.GetTempPath(), $"iris-backup-{Guid.NewGuid():N}.db");

            try
            {
                // The path goes in as a parameter. VACUUM accepts one, so nothing
                // about it ever has to be safe to splice into the SQL text.
                await Db.Database.ExecuteSqlRawAsync(
                    "VACUUM INTO {0}",
                    temp);

                // The whole file is read into memory and then Base64-encoded, which grows it by
                // about a third: 3 MB of data becomes a 4 MB string passed over interop.
                var bytes = await File.ReadAllBytesAsync(temp);

                // Passes a suggested file name stamped with the local date as year-month-day, a
                // generic binary MIME type and the encoded bytes.
                await Js.InvokeVoidAsync(
                    "downloadFile",
                    $"1099-Help-backup-{DateTime.Now:yyyy-MM-dd}.db",
                    "application/octet-stream",
                    Convert.ToBase64String(bytes));

                _message = "Backup downloaded. Keep a copy somewhere other than this computer.";
                _messageCss = "alert-success";
            }
            catch (Exception ex)
            {
                // Any failure, whether in the vacuum, the file read or the interop call, is shown
                // in the alert instead of propagating.
                _message = "The backup could not be created: " + ex.Message;
                _messageCss = "alert-danger";
            }
            finally
            {
                // The existence check is needed because a failed vacuum may never have created the
                // file; the delete runs after success and failure alike.
                if (File.Exists(temp))
                {
                    File.Delete(temp);
                }

                // Reset in finally so the button is enabled again whatever happened.
                _isWorking = false;
            }
        }

        /// <summary>
        /// Sequence numbers passed to the builder identify each place in this method for Blazor's
        /// diff and must stay unique and unchanged.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageTitle>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(2, "Settings")));
            builder.CloseComponent();

            builder.AddMarkupContent(3, "<h1>Settings</h1>");

            if (_message != null)
            {
                builder.OpenElement(4, "div");
                builder.AddAttribute(5, "class", "alert " + _messageCss);
                builder.AddContent(6, _message);
                builder.CloseElement();
            }

            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "row g-4");

            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "col-lg-7");

            builder.AddMarkupContent(11, "<h2 class=\"h5\">Your data</h2>\n        ");
            builder.AddMarkupContent(12, "<p class=\"text-secondary small\">\n            Everything stays on this computer. Nothing is uploaded, and the application does\n            not need an internet connection to prepare a filing.\n        </p>\n\n        ");

            builder.OpenElement(13, "table");
            builder.AddAttribute(14, "class", "table table-sm");
            builder.OpenElement(15, "tbody");

            builder.OpenElement(16, "tr");
            builder.AddMarkupContent(17, "<th style=\"width:12rem;\">Folder</th>\n                    ");
            builder.OpenElement(18, "td");
            builder.OpenElement(19, "code");
            builder.AddAttribute(20, "class", "small");
            builder.AddContent(21, DesktopEnvironment.DataDirectory);
            builder.CloseElement();
            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "class", "mt-1");
            builder.OpenElement(24, "button");
            builder.AddAttribute(25, "class", "btn btn-sm btn-outline-secondary");
            builder.AddAttribute(26, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenFolder));
            builder.AddMarkupContent(27, "\n                                Open the folder\n                            ");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(28, "tr");
            builder.AddMarkupContent(29, "<th>Database</th>\n                    ");
            builder.OpenElement(30, "td");
            builder.AddMarkupContent(31, "<code class=\"small\">filings.db</code>\n                        ");
            builder.OpenElement(32, "span");
            builder.AddAttribute(33, "class", "text-secondary small ms-2");
            builder.AddContent(34, _databaseSize);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(35, "tr");
            builder.AddMarkupContent(36, "<th>Holds</th>\n                    ");
            builder.OpenElement(37, "td");
            builder.AddAttribute(38, "class", "small");
            // Counts and labels go in as separate content pieces and read as one line, such as "3
            // vendor(s), 2 batch(es), 10 return(s)".
            builder.AddContent(39, _vendorCount);
            builder.AddContent(40, " vendor(s), ");
            builder.AddContent(41, _batchCount);
            builder.AddContent(42, " batch(es), ");
            builder.AddContent(43, _recordCount);
            builder.AddContent(44, " return(s)");
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(45, "<h2 class=\"h5 mt-4\">Back it up</h2>\n        ");
            builder.AddMarkupContent(46, "<p class=\"text-secondary small\">\n            You are required to keep records of what you filed. Copy the backup somewhere\n            other than this computer — a filing history is not something you want to lose\n            with the machine.\n        </p>\n        ");

            builder.OpenElement(47, "button");
            builder.AddAttribute(48, "class", "btn btn-outline-primary btn-sm");
            // Passing this as receiver makes the page re-render when the handler's task finishes,
            // showing the result message.
            builder.AddAttribute(49, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, DownloadBackupAsync));
            // Disabled while a backup runs, so a second click cannot start another one before the
            // first finishes.
            builder.AddAttribute(50, "disabled", _isWorking);
            builder.AddContent(51, _isWorking ? "Preparing…" : "Download a backup");
            builder.CloseElement();

            builder.CloseElement();

            builder.OpenElement(52, "div");
            builder.AddAttribute(53, "class", "col-lg-5");

            builder.AddMarkupContent(54, "<div class=\"card\"><div class=\"card-body\"><h2 class=\"h6\">Filing with your own TCC</h2>\n                <p class=\"small\">\n                    This application prepares the file; you upload it. That means the\n                    Transmitter Control Code stays with your IRIS portal sign-in and is never\n                    entered here.\n                </p>\n                <ol class=\"small ps-3 mb-0\"><li class=\"mb-2\">\n                        You need an <strong>IRIS TCC</strong> with the <strong>Portal</strong>\n                        transmission method. Apply through IRS e-Services well before January;\n                        approval is not quick.\n                    </li>\n                    <li class=\"mb-2\">\n                        Sign in to the IRIS Taxpayer Portal, choose\n                        <strong>Upload CSV with Form Data</strong>, and pick the form type.\n                    </li>\n                    <li>\n                        Upload, review the staged returns, and submit. The portal is where the\n                        filing happens.\n                    </li></ol></div></div>\n\n        ");

            builder.AddMarkupContent(55, "<div class=\"card mt-3\"><div class=\"card-body\"><h2 class=\"h6\">What this does not do</h2>\n                <ul class=\"small ps-3 mb-0\"><li class=\"mb-1\">\n                        Send anything to the IRS. The upload is yours to make.\n                    </li>\n                    <li class=\"mb-1\">\n                        Deliver payee copies. Recipients need their copy by January 31 — that is\n                        separate from filing.\n                    </li>\n                    <li class=\"mb-1\">\n                        Check a TIN against a name. Only the IRS TIN Matching service does that.\n                    </li>\n                    <li>\n                        File with your state. The state boxes travel with the federal return,\n                        which is not the same as filing a state return.\n                    </li></ul></div></div>\n\n        ");

            builder.OpenElement(56, "div");
            builder.AddAttribute(57, "class", "card mt-3");
            builder.OpenElement(58, "div");
            builder.AddAttribute(59, "class", "card-body");
            builder.AddMarkupContent(60, "<h2 class=\"h6\">About</h2>\n                ");
            builder.OpenElement(61, "dl");
            builder.AddAttribute(62, "class", "row small mb-0");

            builder.AddMarkupContent(63, "<dt class=\"col-5\">Product</dt>\n                    ");
            builder.OpenElement(64, "dd");
            builder.AddAttribute(65, "class", "col-7");
            builder.AddContent(66, "1099-Help");
            builder.CloseElement();

            builder.AddMarkupContent(67, "<dt class=\"col-5\">Version</dt>\n                    ");
            builder.OpenElement(68, "dd");
            builder.AddAttribute(69, "class", "col-7");
            builder.AddContent(70, _version);
            builder.CloseElement();

            builder.AddMarkupContent(71, "<dt class=\"col-5\">Windows user</dt>\n                    ");
            builder.OpenElement(72, "dd");
            builder.AddAttribute(73, "class", "col-7");
            // Display name read from the application object; nothing on this page sets it.
            builder.AddContent(74, App.UserDisplayName);
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();

            builder.CloseElement();
        }
    }
}
