using System.ComponentModel.DataAnnotations;

namespace Alrano.Core.Domain;

/// <summary>
/// A payment-provider event id this app has already acted on. Providers deliver at-least-once and
/// redeliver under load; the event's id is recorded here once its handler has done its
/// work, and a redelivery of that id is a 200 and nothing more. Kept as a table and not a
/// piggyback on the checkout row, because a subscription lifecycle event carries a subscription
/// id and no checkout row will ever match it.
/// </summary>
public class ProcessedWebhookEvent
{
    /// <summary>
    /// As the primary key, a second insert of the same event id fails at the database, even when
    /// two redeliveries race.
    /// </summary>
    [Key]
    [MaxLength(200)]
    public string Id { get; set; } = string.Empty;

    [MaxLength(100)]
    public string EventType { get; set; } = string.Empty;

    /// <summary>
    /// Stamped when the object is constructed, not when it is saved.
    /// </summary>
    public DateTimeOffset ReceivedUtc { get; set; } = DateTimeOffset.UtcNow;
}
