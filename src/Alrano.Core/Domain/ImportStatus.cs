namespace Alrano.Core.Domain;

/// <summary>
/// Uploaded is zero, so an unset status reads as Uploaded.
/// </summary>
public enum ImportStatus
{
    /// <summary>Stored, not yet read.</summary>
    Uploaded = 0,

    /// <summary>The columns have been matched to fields.</summary>
    Mapped = 1,

    /// <summary>The rows were written to the account.</summary>
    Committed = 2,

    /// <summary>Abandoned without importing.</summary>
    Discarded = 3,
}
