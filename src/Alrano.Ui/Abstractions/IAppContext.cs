namespace Alrano.Ui.Abstractions;

/// <summary>
/// What the host application knows about the person at the screen. The desktop supplies it for
/// its one local user; the pages only read it.
/// </summary>
public interface IAppContext
{
    /// <summary>Whether this user may send a batch to the IRS, not only prepare it.</summary>
    bool CanFile { get; }

    /// <summary>The name the user is shown as.</summary>
    string UserDisplayName { get; }
}
