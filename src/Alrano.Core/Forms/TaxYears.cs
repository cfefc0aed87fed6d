namespace Alrano.Core.Forms;

/// <summary>
/// Which tax year a batch is filed for.
/// </summary>
public static class TaxYears
{
    /// <summary>The oldest season <see cref="Selectable"/> offers.</summary>
    public const int CurrentSeason = 2025;

    /// <summary>
    /// Filing years the operator can start a new batch for: every year from
    /// <see cref="CurrentSeason"/> up to the calendar year, newest first.
    /// </summary>
    public static IReadOnlyList<int> Selectable(DateTime? now = null)
    {
        // Only the UTC year is used, so around New Year it can differ from the local year.
        var calendar = (now ?? DateTime.UtcNow).Year;
        // Max keeps the list non-empty when the clock reads earlier than CurrentSeason. A 2027
        // clock gives 2027, 2026, 2025.
        var ceiling = Math.Max(CurrentSeason, calendar);
        var years = new List<int>();
        years.AddRange(Enumerable.Range(CurrentSeason, ceiling - CurrentSeason + 1).Reverse());
        return years.AsReadOnly();
    }

    /// <summary>
    /// The pick when the caller doesn't have a year to hand: the most recently
    /// completed season, since "start a 1099 batch" in January is for last year's
    /// payments, but never earlier than <see cref="CurrentSeason"/>.
    /// </summary>
    public static int Default(DateTime? now = null)
        => Math.Max(CurrentSeason, (now ?? DateTime.UtcNow).Year - 1);

    /// <summary>True when this year is earlier than <see cref="CurrentSeason"/>.</summary>
    public static bool IsPriorYear(int taxYear) => taxYear < CurrentSeason;
}
