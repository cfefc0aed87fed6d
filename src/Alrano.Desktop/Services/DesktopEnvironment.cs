using System.Diagnostics;

namespace Alrano.Desktop.Services;

/// <summary>
/// Where the desktop keeps its files: a folder of the user's own, outside the install folder, so the database, the
/// license key and the logs survive updates and uninstalling.
/// </summary>
public static class DesktopEnvironment
{
    /// <summary>
    /// Create asks for the per-user folder to be made if it does not exist yet.
    /// </summary>
    public static string DataDirectory { get; } = Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create),
        "1099-Help");

    public static string LogDirectory { get; } = Path.Combine(DataDirectory, "logs");

    public static string DatabasePath { get; } = Path.Combine(DataDirectory, "filings.db");

    /// <summary>Opens a web address in the browser, or a folder in the file manager.</summary>
    public static void OpenInShell(string target)
    {
        try
        {
            // UseShellExecute hands the address to the default browser or file manager. Start can
            // return null when no new process is made, so the handle is disposed only if there is
            // one.
            Process.Start(new ProcessStartInfo(target) { UseShellExecute = true })?.Dispose();
        }
        catch
        {
            // No desktop shell here (a server, a container): nothing to open it with.
        }
    }
}
