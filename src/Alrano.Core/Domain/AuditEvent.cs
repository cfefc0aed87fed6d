using System.ComponentModel.DataAnnotations;

namespace Alrano.Core.Domain;

/// <summary>
/// Who did what, when.
/// </summary>
public class AuditEvent
{
    /// <summary>
    /// Assigned at construction, so the id exists before the row is saved.
    /// </summary>
    public Guid Id { get; set; } = Guid.NewGuid();

    public Guid OrganizationId { get; set; }

    [MaxLength(450)]
    public string UserId { get; set; } = string.Empty;

    /// <summary>Snapshot of the login name.</summary>
    [MaxLength(256)]
    public string? UserEmail { get; set; }

    public AuditAction Action { get; set; }

    [MaxLength(64)]
    public string EntityType { get; set; } = string.Empty;

    public Guid? EntityId { get; set; }

    /// <summary>How many records the action covered; 1 by default.</summary>
    public int Count { get; set; } = 1;

    /// <summary>Human-readable detail.</summary>
    [MaxLength(256)]
    public string? Detail { get; set; }

    /// <summary>
    /// Set when the object is built, not when the row is saved, so an event built early records
    /// that earlier moment.
    /// </summary>
    public DateTimeOffset OccurredUtc { get; set; } = DateTimeOffset.UtcNow;
}
