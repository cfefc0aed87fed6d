using System.ComponentModel.DataAnnotations;

namespace Alrano.Core.Domain;

/// <summary>
/// One hosted-checkout purchase: a metered balance top-up or a one-time e-file license.
/// The row is <b>created pending before</b> the provider session is opened,
/// so the return page has something to look up and a failure leaves no orphan. A metered
/// top-up is billed on the way out — the session's own totals (tax/discount included) become
/// the amount — and a license is fixed-price, so its row carries both, frozen. The provider
/// session id is the reconcile key; <see cref="CompletedUtc"/> is what makes the webhook
/// idempotent on top of the session id (one session ⇒ one credit).
/// </summary>
public class CheckoutOrder
{
    /// <summary>Bound a provider's error text before it lands in an indexed, renderable column.</summary>
    private const int FailureMessageLength = 400;

    public Guid Id { get; set; } = Guid.NewGuid();

    public Guid OrganizationId { get; set; }
    public Organization? Organization { get; set; }

    public BillingMeter Meter { get; set; }

    /// <summary>Units granted once paid — one unit of a metered matter, or 1 license.</summary>
    public int Quantity { get; set; }
    /// <summary>What the unit(s) cost: the provider session's total, or the license price.</summary>
    public long AmountCents { get; set; }
    [Required, MaxLength(3)]
    public string Currency { get; set; } = "usd";

    /// <summary>Optimistically stored so a return URL can find its own order; never authority.</summary>
    [MaxLength(200)]
    public string? ProviderSessionId { get; set; }
    [MaxLength(200)]
    public string? ProviderPaymentId { get; set; }

    public CheckoutStatus Status { get; set; }

    /// <summary>Why this reached <see cref="CheckoutStatus.Failed"/> — the provider's own wording,
    /// so the returning customer is shown their bank's sentence and not a generic one, which
    /// would send an affordability decline to support instead of to their issuer.</summary>
    [MaxLength(FailureMessageLength)]
    public string? FailureMessage { get; private set; }

    /// <summary>Record why, bounded, and say it was terminal. The reason is what the card
    /// declined or provider said, which goes straight back on the return page.</summary>
    public void Fail(string? reason, CheckoutStatus status = CheckoutStatus.Failed)
    {
        Status = status;
        // Failing also stamps CompletedUtc, so a failed order counts as terminal for the return
        // page's wording and for the webhook's idempotency check.
        CompletedUtc = DateTimeOffset.UtcNow;
        FailureMessage = Trim(reason);
    }

    private static string? Trim(string? reason)
    {
        // A blank or whitespace-only reason is stored as null, never as an empty message.
        if (string.IsNullOrWhiteSpace(reason))
        {
            return null;
        }

        var text = reason.Trim();
        // Longer text keeps 399 characters plus the ellipsis, so the result is exactly 400 and
        // fits the column. E.g. 450 trimmed characters become 399 + "…".
        return text.Length <= FailureMessageLength ? text : text[..(FailureMessageLength - 1)] + "…";
    }

    /// <summary>
    /// The money already paid back, so a second refund event for the same payment
    /// claws back only what moved since the last event, not what was already taken.
    /// </summary>
    public long RefundedAmountCents { get; private set; }

    /// <summary>Units already clawed back across every accumulating reversal — the ceiling a new
    /// one subtracts against, so a refund and then a chargeback of the same payment together
    /// cannot take the quantity back twice.</summary>
    public int ClawedBackQuantity { get; private set; }

    [MaxLength(200)]
    public string? DisputeId { get; private set; }

    /// <summary>
    /// The share of <i>this order's</i> units the refunded money covers — the arithmetic lives
    /// here, beside the aggregate it reads, so a caller cannot apply it to a different base. A
    /// metered top-up bills units at a per-unit price, so the money maps back the same way.
    /// Non-zero whenever some money moved; bounded by what the order granted.
    /// </summary>
    public int QuantityCoveredBy(long refundedCents) =>
        refundedCents <= 0 || AmountCents <= 0
            ? 0
            : refundedCents >= AmountCents
                ? Quantity
                : (int)Math.Min(Quantity, Math.Ceiling(Quantity * (decimal)refundedCents / AmountCents));

    /// <summary>
    /// Record a refund or chargeback against this order — accumulating and never loosening the
    /// refunded total. The status is set as given, and the clawback is already decided by the
    /// aggregate that owns the grant.
    /// </summary>
    public void RecordReversal(
        long refundedTotalCents, int clawedBack, CheckoutStatus status, string? disputeId = null)
    {
        // Max rather than assignment: an event carrying a smaller cumulative total, such as an
        // older one arriving late, cannot lower what is already recorded.
        RefundedAmountCents = Math.Max(RefundedAmountCents, refundedTotalCents);
        // Clamped to 0..Quantity, so stacked reversals never claw back more units than the order
        // granted. E.g. Quantity 10, already 8, clawedBack 5 → 10.
        ClawedBackQuantity = Math.Clamp(ClawedBackQuantity + clawedBack, 0, Quantity);
        // The status is taken as given, even when it moves the order back from a later state.
        Status = status;

        // A null dispute id keeps the one already stored, so a later refund event does not drop
        // the dispute link.
        if (disputeId is not null)
        {
            DisputeId = disputeId;
        }
    }

    /// <summary>
    /// A dispute that was reversed or withdrawn — the clawed-back quantity is given back, and the
    /// order returns to completed once nothing remains clawed back; the balance never over-grants.
    /// </summary>
    public void RecordReinstatement(int quantity)
    {
        // A reinstatement larger than what is clawed back stops at zero. E.g. 3 clawed back,
        // reinstating 5 → 0, status Paid.
        ClawedBackQuantity = Math.Clamp(ClawedBackQuantity - quantity, 0, Quantity);
        // Any units still clawed back keep the order Disputed, even when the last reversal was a
        // refund.
        Status = ClawedBackQuantity == 0 ? CheckoutStatus.Paid : CheckoutStatus.Disputed;
    }

    /// <summary>
    /// When the order reached a terminal state. Non-null gates both the return page's wording
    /// and, together with the status, the webhook's idempotency.
    /// </summary>
    public DateTimeOffset? CompletedUtc { get; set; }

    public DateTimeOffset CreatedUtc { get; set; } = DateTimeOffset.UtcNow;
}
