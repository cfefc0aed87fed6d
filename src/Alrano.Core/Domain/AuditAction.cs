namespace Alrano.Core.Domain;

/// <summary>What happened to the data.</summary>
public enum AuditAction
{
    /// <summary>
    /// Listed is zero, so an unset action reads as Listed.
    /// </summary>
    Listed = 0,
    Viewed = 1,
    Edited = 2,
    Exported = 3,
    Transmitted = 4,
}
