using Alrano.Core.Domain;

namespace Alrano.Core.Billing;

/// <summary>
/// One step in a quote: a range of units at one price.
/// The last tier of the book should be open ended (<c>int.MaxValue</c>).
/// </summary>
/// <param name="UpTo">The largest quantity this tier covers, counting from the first unit.</param>
/// <param name="UnitCents">The price of one unit in this tier, in whole cents.</param>
public record PriceTier(int UpTo, long UnitCents)
{
    /// <summary>
    /// Integer cents divided by a decimal gives an exact value, so 249 becomes 2.49 with no
    /// rounding.
    /// </summary>
    public decimal UnitPrice => UnitCents / 100m;
}

/// <summary>
/// One line on a quote, showing a band of units and what they cost.
/// </summary>
public record QuoteLine(int From, int To, int Quantity, long UnitCents, long AmountCents)
{
    public decimal UnitPrice => UnitCents / 100m;

    public decimal Amount => AmountCents / 100m;
}

/// <summary>
/// The result of pricing a quantity of one meter.
/// </summary>
public record PriceQuote(
    BillingMeter Meter,
    int Quantity,
    long TotalCents,
    IReadOnlyList<QuoteLine> Lines)
{
    /// <summary>
    /// With the default filing tiers, 30 units total 6970 cents, so this is 69.70.
    /// </summary>
    public decimal Total => TotalCents / 100m;

    /// <summary>The average price per unit across the whole quote.</summary>
    public decimal EffectiveUnitPrice => Quantity == 0 ? 0 : Total / Quantity;
}

/// <summary>
/// The published prices, one list of tiers per meter.
///
/// A tier means: from here up to <c>UpTo</c>, each unit costs <c>UnitCents</c>.
/// So each band of a quantity is priced at its own tier's rate, and no
/// band is ever skipped. The final tier should be open ended (int.MaxValue).
/// </summary>
public class PriceBook
{
    public string Currency { get; set; } = "usd";

    public List<PriceTier> FilingTiers { get; set; } = [];

    public List<PriceTier> TinMatchTiers { get; set; } = [];

    public List<PriceTier> PrintAndMailTiers { get; set; } = [];

    /// <summary>
    /// Fills in the default prices for any meter left empty.
    /// </summary>
    public PriceBook WithDefaults()
    {
        // Copying the defaults into a new list means later edits to this book never change the
        // shared default tiers.
        if (FilingTiers.Count == 0) FilingTiers = [.. DefaultFilingTiers];
        if (TinMatchTiers.Count == 0) TinMatchTiers = [.. DefaultTinMatchTiers];
        if (PrintAndMailTiers.Count == 0) PrintAndMailTiers = [.. DefaultPrintAndMailTiers];
        return this;
    }

    /// <summary>
    /// An undefined meter value, including an unset zero, throws here rather than returning empty
    /// tiers.
    /// </summary>
    public IReadOnlyList<PriceTier> TiersFor(BillingMeter meter)
    {
        return meter switch
        {
            BillingMeter.Filing => FilingTiers,
            BillingMeter.TinMatch => TinMatchTiers,
            BillingMeter.PrintAndMail => PrintAndMailTiers,
            _ => throw new NotSupportedException($"No prices are set for {meter}.")
        };
    }

    /// <summary>
    /// Prices a quantity by walking the tiers in order and taking only what
    /// each tier can supply.
    /// </summary>
    public PriceQuote Quote(BillingMeter meter, int quantity)
    {
        // Zero or a negative quantity throws, so a quote always has at least one line.
        ArgumentOutOfRangeException.ThrowIfNegativeOrZero(quantity);

        var tiers = TiersFor(meter);
        // WithDefaults only fills lists that are empty, so a meter can still have no tiers unless
        // it is called.
        if (tiers.Count == 0)
        {
            throw new InvalidOperationException($"No price bands are configured for {meter}.");
        }

        var lines = new List<QuoteLine>();
        long total = 0;
        var covered = 0;

        // Sorting by UpTo lets tiers be stored in any order. A second tier with the same UpTo is
        // skipped, because its band is empty.
        foreach (var tier in tiers.OrderBy(t => t.UpTo))
        {
            if (covered >= quantity)
            {
                break;
            }

            // With the default filing tiers, 30 units gives 1 to 20 at 249 (4980) and 21 to 30 at
            // 199 (1990), for 6970 cents in total.
            var upTo = Math.Min(tier.UpTo, quantity);
            var inTier = upTo - covered;
            if (inTier <= 0)
            {
                continue;
            }

            // UnitCents is a long, so the product is computed in long and a large quantity cannot
            // overflow int.
            var amount = inTier * tier.UnitCents;
            lines.Add(new QuoteLine(covered + 1, upTo, inTier, tier.UnitCents, amount));
            total += amount;
            covered = upTo;
        }

        // When the highest tier is below the quantity, this throws instead of returning a quote
        // for only part of it.
        if (covered < quantity)
        {
            throw new InvalidOperationException(
                $"The price bands for {meter} stop at {covered} and cannot quote {quantity}. " +
                "The last band must be open ended.");
        }

        return new PriceQuote(meter, quantity, total, lines);
    }

    /// <summary>Cheapest per-unit price in a meter's bands.</summary>
    public decimal CheapestUnitPrice(BillingMeter meter) =>
        TiersFor(meter).Min(t => t.UnitPrice);

    /// <summary>The price of the first unit.</summary>
    public decimal StartingUnitPrice(BillingMeter meter) =>
        TiersFor(meter).OrderBy(t => t.UpTo).First().UnitPrice;

    /// <summary>Every band threshold except the open-ended one, in order.</summary>
    public IReadOnlyList<int> SuggestedQuantities(BillingMeter meter)
    {
        var quantities = new List<int>();
        // For the default filing tiers this gives 20, 150, 500 and 1000.
        quantities.AddRange(
            TiersFor(meter).Where(t => t.UpTo != int.MaxValue).Select(t => t.UpTo).OrderBy(q => q));
        return quantities.AsReadOnly();
    }

    /// <summary>
    /// The defaults are in ascending order and end in an open-ended tier, as Quote requires.
    /// </summary>
    public static IReadOnlyList<PriceTier> DefaultFilingTiers { get; } =
    [
        new PriceTier(20, 249),
        new PriceTier(150, 199),
        new PriceTier(500, 119),
        new PriceTier(1000, 79),
        new PriceTier(int.MaxValue, 59),
    ];

    public static IReadOnlyList<PriceTier> DefaultTinMatchTiers { get; } =
    [
        new PriceTier(25, 100),
        new PriceTier(250, 79),
        new PriceTier(int.MaxValue, 49),
    ];

    public static IReadOnlyList<PriceTier> DefaultPrintAndMailTiers { get; } =
    [
        new PriceTier(100, 189),
        new PriceTier(500, 169),
        new PriceTier(int.MaxValue, 149),
    ];
}

/// <summary>
/// The one step every paid feature takes before it does its work.
/// </summary>
public interface IBillingGate
{
    Task<int> BalanceAsync(BillingMeter meter, CancellationToken cancellationToken = default);

    /// <summary>
    /// Throws if the account does not have enough units. Call this before
    /// doing the work, not after.
    /// </summary>
    Task RequireAsync(BillingMeter meter, int quantity, CancellationToken cancellationToken = default);

    /// <summary>
    /// Records that units were used. Calling it twice with the same key is
    /// harmless, so a caller that retries or is interrupted never charges twice.
    /// </summary>
    Task<LedgerEntry> ChargeAsync(
        BillingMeter meter,
        int quantity,
        string idempotencyKey,
        string memo,
        string? reference = null,
        CancellationToken cancellationToken = default);

    Task<LedgerEntry> RefundAsync(
        BillingMeter meter,
        int quantity,
        string idempotencyKey,
        string memo,
        string? reference = null,
        CancellationToken cancellationToken = default);
}
