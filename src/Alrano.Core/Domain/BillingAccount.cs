using System.ComponentModel.DataAnnotations;

namespace Alrano.Core.Domain;

/// <summary>
/// One organization's credit balances.
/// </summary>
public class BillingAccount
{
    /// <summary>
    /// Set on construction, so a new account has its key before it is stored.
    /// </summary>
    public Guid Id { get; set; } = Guid.NewGuid();

    public Guid OrganizationId { get; set; }

    public Organization? Organization { get; set; }

    /// <summary>Credits the organization may still spend on filings; see <see cref="BillingMeter.Filing"/>.</summary>
    public int FilingCredits { get; set; }

    /// <summary>
    /// Read by Balance for BillingMeter.TinMatch. A new meter needs both a column here and an arm
    /// in Balance, or Balance throws for it.
    /// </summary>
    public int TinMatchCredits { get; set; }

    public int PrintAndMailCredits { get; set; }

    /// <summary>
    /// The organization's customer record at the card processor, if one exists.
    /// </summary>
    [MaxLength(80)]
    public string? PaymentCustomerId { get; set; }

    /// <summary>
    /// Stamped when the object is built, not when it is saved.
    /// </summary>
    public DateTimeOffset CreatedUtc { get; set; } = DateTimeOffset.UtcNow;

    /// <summary>
    /// A meter's balance by name, so callers that work in meter terms read the right column
    /// without a switch each. Unknown meter throws; there is no sensible default.
    /// </summary>
    public int Balance(BillingMeter meter) => meter switch
    {
        BillingMeter.Filing => FilingCredits,
        BillingMeter.TinMatch => TinMatchCredits,
        BillingMeter.PrintAndMail => PrintAndMailCredits,
        _ => throw new NotSupportedException($"No balance is held for {meter}.")
    };
}
