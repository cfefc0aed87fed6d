using System;
using Alrano.Core.Domain;

namespace Alrano.Ui.Forms;

/// <summary>The typed cell kind of a grid column.</summary>
public enum FormGridCell { Money, SignedMoney, Text, Check, Date, Year, Count }

/// <summary>
/// One form-specific grid column: its heading, cell kind and width, together with the
/// typed accessors that read and write the cell value on a <see cref="FormRecord"/>.
/// </summary>
public sealed record FormGridColumn(
    string Heading,
    FormGridCell Kind,
    string Width = "7rem",
    Func<FormRecord, decimal?>? GetMoney = null, Action<FormRecord, decimal?>? SetMoney = null,
    Func<FormRecord, string>? GetText = null, Action<FormRecord, string>? SetText = null,
    int TextLength = 60,
    Func<FormRecord, bool>? GetCheck = null, Action<FormRecord, bool>? SetCheck = null,
    Func<FormRecord, DateOnly?>? GetDate = null, Action<FormRecord, DateOnly?>? SetDate = null,
    Func<FormRecord, int?>? GetYear = null, Action<FormRecord, int?>? SetYear = null)
{
    /// <summary>
    /// Each factory sets only the accessor pair its kind reads; every other pair stays null. Money
    /// and Signed fill the same GetMoney/SetMoney pair and differ only in Kind.
    /// </summary>
    public static FormGridColumn Money(string heading,
        Func<FormRecord, decimal?> get, Action<FormRecord, decimal?> set, string width = "7rem")
        => new(heading, FormGridCell.Money, width, GetMoney: get, SetMoney: set);

    public static FormGridColumn Signed(string heading,
        Func<FormRecord, decimal?> get, Action<FormRecord, decimal?> set, string width = "7rem")
        => new(heading, FormGridCell.SignedMoney, width, GetMoney: get, SetMoney: set);

    /// <summary>
    /// The length goes into TextLength; the width is a CSS length used as it stands.
    /// </summary>
    public static FormGridColumn Text(string heading,
        Func<FormRecord, string> get, Action<FormRecord, string> set, int length = 60, string width = "10rem")
        => new(heading, FormGridCell.Text, width, GetText: get, SetText: set, TextLength: length);

    public static FormGridColumn Check(string heading,
        Func<FormRecord, bool> get, Action<FormRecord, bool> set, string width = "5rem")
        => new(heading, FormGridCell.Check, width, GetCheck: get, SetCheck: set);

    public static FormGridColumn Date(string heading,
        Func<FormRecord, DateOnly?> get, Action<FormRecord, DateOnly?> set, string width = "9rem")
        => new(heading, FormGridCell.Date, width, GetDate: get, SetDate: set);

    /// <summary>
    /// Year and Count both store through GetYear/SetYear. Kind alone tells the grid which one it
    /// is.
    /// </summary>
    public static FormGridColumn Year(string heading,
        Func<FormRecord, int?> get, Action<FormRecord, int?> set, string width = "6rem")
        => new(heading, FormGridCell.Year, width, GetYear: get, SetYear: set);

    /// <summary>A whole number that is not a year, such as a count of transactions.</summary>
    public static FormGridColumn Count(string heading,
        Func<FormRecord, int?> get, Action<FormRecord, int?> set, string width = "6rem")
        => new(heading, FormGridCell.Count, width, GetYear: get, SetYear: set);
}
