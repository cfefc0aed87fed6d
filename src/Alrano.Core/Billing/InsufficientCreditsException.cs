using Alrano.Core.Domain;

namespace Alrano.Core.Billing;

/// <summary>
/// The account does not hold enough units of a meter for the work asked of it. Thrown before
/// the work is done, so nothing is left half-finished.
/// </summary>
public class InsufficientCreditsException(BillingMeter meter, int required, int available)
    : Exception($"This needs {required} {Units(meter)} and the account has {available}.")
{
    /// <summary>
    /// Neither count is checked here, so Shortfall turns negative when Available exceeds Required.
    /// </summary>
    public int Required { get; } = required;

    public int Available { get; } = available;

    /// <summary>How many more units the account needs.</summary>
    public int Shortfall => Required - Available;

    /// <summary>
    /// Any meter without its own wording falls back to the enum member's name, so a new meter still
    /// gets a readable message.
    /// </summary>
    private static string Units(BillingMeter meter) => meter switch
    {
        BillingMeter.Filing => "filing credit(s)",
        BillingMeter.TinMatch => "TIN matching credit(s)",
        BillingMeter.PrintAndMail => "print and mail credit(s)",
        _ => meter + " credit(s)",
    };
}
