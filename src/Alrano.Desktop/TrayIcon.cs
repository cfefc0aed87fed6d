/*
 * Shows a notification-area icon whose menu opens the local app address, the IRS portal, or the
 * data and log folders, or stops the host. Start creates a background STA thread that builds the
 * menu and icon, then blocks in a WinForms message loop. When the host stops, or Dispose is
 * called, the icon is hidden and that loop is ended, letting the thread finish.
 */
using System.Drawing;
using Microsoft.Extensions.Hosting;
using WinForms = System.Windows.Forms;

namespace Alrano.Desktop.Services;

/// <summary>
/// The tray icon, with its own small Win32 message loop on a thread of its own.
/// </summary>
public sealed class TrayIcon : IDisposable
{
    private readonly Thread _thread;
    private WinForms.NotifyIcon? _icon;
    private WinForms.ApplicationContext? _context;

    private TrayIcon(string address, IHostApplicationLifetime lifetime, string version)
    {
        // A background thread does not keep the process alive once the host has ended.
        _thread = new Thread(() => Run(address, lifetime, version)) { IsBackground = true, Name = "tray" };
        // WinForms controls need a single-threaded apartment, and that must be set before the
        // thread starts.
        _thread.SetApartmentState(ApartmentState.STA);
        _thread.Start();
    }

    public static TrayIcon Start(string address, IHostApplicationLifetime lifetime, string version)
        => new(address, lifetime, version);

    private void Run(string address, IHostApplicationLifetime lifetime, string version)
    {
        var menu = new WinForms.ContextMenuStrip();
        // Disabled, so the item only labels the menu with the version.
        menu.Items.Add($"1099-Help {version}").Enabled = false;
        menu.Items.Add(new WinForms.ToolStripSeparator());
        menu.Items.Add("&Open 1099-Help", null, (_, _) => DesktopEnvironment.OpenInShell(address));
        menu.Items.Add("Open the IRIS &portal", null, (_, _) => DesktopEnvironment.OpenInShell("https://la.www4.irs.gov/air/portal/"));
        menu.Items.Add(new WinForms.ToolStripSeparator());
        menu.Items.Add("Show my &data folder", null, (_, _) => DesktopEnvironment.OpenInShell(DesktopEnvironment.DataDirectory));
        menu.Items.Add("Show the &log folder", null, (_, _) => DesktopEnvironment.OpenInShell(DesktopEnvironment.LogDirectory));
        menu.Items.Add(new WinForms.ToolStripSeparator());
        menu.Items.Add("&Quit", null, (_, _) => lifetime.StopApplication());

        _icon = new WinForms.NotifyIcon
        {
            Icon = LoadIcon(),
            Text = "1099-Help is running",
            Visible = true,
            ContextMenuStrip = menu,
        };
        _icon.DoubleClick += (_, _) => DesktopEnvironment.OpenInShell(address);

        // The callback runs on the host's thread, not this one: it hides the icon and ends the
        // message loop so that Run returns.
        lifetime.ApplicationStopping.Register(() =>
        {
            try
            {
                _icon.Visible = false;
                _context?.ExitThread();
            }
            catch
            {
                // Already gone.
            }
        });

        _context = new WinForms.ApplicationContext();
        // Blocks this thread until ExitThread is called on the context.
        WinForms.Application.Run(_context);
    }

    private static Icon LoadIcon()
    {
        // The icon embedded in this executable, so the tray shows the app rather than a generic window.
        try
        {
            var path = Environment.ProcessPath;
            // Falls back to the generic application icon when there is no process path or no icon
            // could be read.
            var icon = path is null ? null : Icon.ExtractAssociatedIcon(path);
            return icon ?? SystemIcons.Application;
        }
        catch
        {
            return SystemIcons.Application;
        }
    }

    public void Dispose()
    {
        try
        {
            // Fields are written by the tray thread, so either may still be null here.
            if (_icon is not null)
            {
                _icon.Visible = false;
                _icon.Dispose();
            }
            _context?.ExitThread();
        }
        catch
        {
            // Idempotent on purpose.
        }
    }
}
