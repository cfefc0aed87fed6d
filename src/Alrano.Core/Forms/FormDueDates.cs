using Alrano.Core.Domain;

namespace Alrano.Core.Forms;

// Deadlines for the IRS's copies of the information returns and for the
// recipient's copies, each moved off weekends and federal holidays.

/// <summary>
/// When the IRS's copies of a form are due, and when the recipient's copy is due,
/// for one tax year.
/// </summary>
// A date that can be absent stays absent.
public sealed record FormDeadlines(
    DateOnly? FileElectronically,
    DateOnly? FurnishToRecipient,
    bool Provisional = false,
    string? Note = null)
{
    /// <summary>True when the IRS's copies have a due date to show.</summary>
    public bool HasFilingDate => FileElectronically.HasValue;
}

/// <summary>
/// Every date goes through NextBusinessDay, so a caller never gets a deadline that falls on a
/// Saturday, Sunday or listed holiday.
/// </summary>
public static class FormDueDates
{
    /// <summary>
    /// All dates fall in the year after taxYear. For example, a 31 January that lands on a Saturday
    /// comes back as Monday 2 February.
    /// </summary>
    public static FormDeadlines For(FormType form, int taxYear)
    {
        // The payment year is `taxYear`; its returns are filed with the IRS, and
        // furnished to the recipient, the year after.
        int year = taxYear + 1;

        // Each date is shifted on its own, so two deadlines on the same calendar day stay equal
        // after the move.
        DateOnly On(int month, int day) => NextBusinessDay(new DateOnly(year, month, day));

        // These are built before the switch, even for forms that use none of them. The latest is
        // 31 May, so no shift can cross into another year.
        var march31 = On(3, 31);
        var january31 = On(1, 31);
        var february15 = On(2, 15);
        var may31 = On(5, 31);

        return form switch
        {
            // Contractor payments: 31 January both ways.
            FormType.Form1099NEC =>
                new FormDeadlines(january31, january31),

            // Proceeds from brokers, barter and real estate: 31 March with the IRS.
            FormType.Form1099S or FormType.Form1099B or FormType.Form1099DA =>
                new FormDeadlines(march31, february15),

            FormType.Form1099SB =>
                new FormDeadlines(march31, february15,
                    Note: "Reg. §1.6050Y-3 sets earlier dates in some reportable policy sales."),

            // Reportable policy sales, and changes in corporate control or capital
            // structure, whose clearing organization copy is due 5 January.
            FormType.Form1099LS =>
                new FormDeadlines(march31, february15,
                    Note: "The issuer's statement is due 15 January, or earlier under Reg. §1.6050Y-2(d)(2)(i)(A)."),
            FormType.Form1099CAP =>
                new FormDeadlines(march31, january31, Note: "A clearing organization's copy is due 5 January."),

            FormType.Form1099QA or FormType.Form1098Q =>
                new FormDeadlines(march31, january31),

            // Contribution forms are filed with the IRS by 31 May.
            FormType.Form5498 =>
                new FormDeadlines(may31, january31,
                    Note: "31 January covers fair market value, required minimum distributions and SIMPLE contributions. Everything else is due 31 May."),
            FormType.Form5498ESA =>
                new FormDeadlines(may31, On(4, 30)),
            FormType.Form5498QA =>
                new FormDeadlines(may31, On(3, 15)),
            FormType.Form5498SA =>
                new FormDeadlines(may31, may31),

            FormType.Form1098VLI =>
                new FormDeadlines(march31, january31,
                    Provisional: true,
                    Note: "First filed in January 2027. Confirm against that year's instructions."),

            // Dates mirror 1099-LTC until LPS appears in the Guide.
            FormType.Form1099LPS =>
                new FormDeadlines(march31, february15, Provisional: true,
                    Note: "Not yet in the Guide to Information Returns. Dates follow 1099-LTC and the life insurance forms; confirm before relying on them."),
            FormType.Form5498TA =>
                new FormDeadlines(may31, january31, Provisional: true,
                    Note: "Not yet in the Guide to Information Returns. Dates follow the 5498 series; confirm before relying on them."),

            // The donor's copy depends on a date of sale or contribution unknown here.
            FormType.Form1098C =>
                new FormDeadlines(march31, null,
                    Note: "The donor's copy is due 30 days from the date of sale or of the contribution, so it is not a date this application can calculate."),

            // The recipient's copy is furnished quarterly.
            FormType.Form1097BTC =>
                new FormDeadlines(march31, null,
                    Note: "The recipient's copy is quarterly: on or before the 15th day of the second month after the quarter in which the credit is allowed."),

            // No date is given rather than one nobody published.
            FormType.Form1098F =>
                new FormDeadlines(null, null,
                    Note: "The Guide to Information Returns gives no due date for 1098-F. See the separate instructions for the form."),

            // Every other form: 31 March with the IRS, 31 January to the recipient.
            _ =>
                new FormDeadlines(march31, january31)
        };
    }

    /// <summary>
    /// Moves a deadline off a weekend or a holiday to the next business day.
    /// </summary>
    public static DateOnly NextBusinessDay(DateOnly date)
    {
        // This ends within a few days, because no run of weekend days and listed holidays is long.
        // The holiday list is rebuilt for the year of each date checked.
        while (!IsBusinessDay(date))
        {
            date = date.AddDays(1);
        }

        return date;
    }

    /// <summary>
    /// Weekends are tested first, so the holiday set is only built for weekdays.
    /// </summary>
    public static bool IsBusinessDay(DateOnly date) =>
        date.DayOfWeek is not (DayOfWeek.Saturday or DayOfWeek.Sunday) && !IsHoliday(date);

    /// <summary>
    /// The federal holidays and District of Columbia Emancipation Day, with weekend
    /// dates observed on the Friday before a Saturday and the Monday after a Sunday.
    /// </summary>
    public static bool IsHoliday(DateOnly date) => Holidays(date.Year).Contains(date);

    /// <summary>
    /// Observed dates are stored, not the nominal ones, so a Sunday 4 July counts as Monday 5 July
    /// here.
    /// </summary>
    private static HashSet<DateOnly> Holidays(int year) =>
    [
        Observed(new DateOnly(year, 1, 1)),                      // New Year's Day
        NthWeekday(year, 1, DayOfWeek.Monday, 3),                // Martin Luther King Jr. Day
        NthWeekday(year, 2, DayOfWeek.Monday, 3),                // Presidents' Day
        Observed(new DateOnly(year, 4, 16)),                     // District of Columbia Emancipation Day
        LastWeekday(year, 5, DayOfWeek.Monday),                  // Memorial Day
        Observed(new DateOnly(year, 6, 19)),                     // Juneteenth National Independence Day
        Observed(new DateOnly(year, 7, 4)),                      // Independence Day
        NthWeekday(year, 9, DayOfWeek.Monday, 1),                // Labor Day
        NthWeekday(year, 10, DayOfWeek.Monday, 2),               // Columbus Day
        Observed(new DateOnly(year, 11, 11)),                    // Veterans Day
        NthWeekday(year, 11, DayOfWeek.Thursday, 4),             // Thanksgiving Day
        Observed(new DateOnly(year, 12, 25))                     // Christmas Day
    ];

    /// <summary>
    /// A holiday on Saturday moves back to Friday, and one on Sunday moves forward to Monday. For
    /// example, Saturday 25 December is observed on Friday 24 December.
    /// </summary>
    private static DateOnly Observed(DateOnly date) => date.DayOfWeek switch
    {
        DayOfWeek.Sunday => date.AddDays(1),
        DayOfWeek.Saturday => date.AddDays(-1),
        _ => date
    };

    /// <summary>
    /// n counts from 1. The callers here pass 1 to 4, which always stays inside the month, because
    /// a fourth weekday falls on day 28 at the latest. For example, if 1 January is a Thursday, the
    /// first Monday is the 5th and the third is 5 + 14 = the 19th.
    /// </summary>
    private static DateOnly NthWeekday(int year, int month, DayOfWeek day, int n)
    {
        var date = new DateOnly(year, month, 1);
        while (date.DayOfWeek != day)
        {
            date = date.AddDays(1);
        }

        return date.AddDays(7 * (n - 1));
    }

    /// <summary>
    /// This walks back from the month's last day, so it works for any month length. For example, if
    /// 31 May is a Wednesday, the last Monday is 29 May.
    /// </summary>
    private static DateOnly LastWeekday(int year, int month, DayOfWeek day)
    {
        var date = new DateOnly(year, month, DateTime.DaysInMonth(year, month));
        while (date.DayOfWeek != day)
        {
            date = date.AddDays(-1);
        }

        return date;
    }
}
