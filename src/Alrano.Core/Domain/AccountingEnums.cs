namespace Alrano.Core.Domain;

/// <summary>What someone can buy units for. See BillingMeter.</summary>
public enum BillingMeter
{
    /// <summary>
    /// Numbering starts at 1, so an unset zero matches no meter.
    /// </summary>
    Filing = 1,
    TinMatch = 2,
    PrintAndMail = 3,
}

/// <summary>What happened to a balance. See LedgerEntry.</summary>
public enum LedgerEntryKind
{
    Purchase = 1,
    Charge = 2,
    Refund = 3,
    Grant = 4,
    Clawback = 5,
    Reinstatement = 6,
}

/// <summary>Where a checkout has got to. See CheckoutSession.</summary>
public enum CheckoutStatus
{
    /// <summary>
    /// Pending is zero, so an unset status reads as Pending.
    /// </summary>
    Pending = 0,
    Paid = 1,
    Abandoned = 2,
    Failed = 3,
    Refunded = 4,
    Disputed = 5,
}
