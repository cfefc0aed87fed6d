namespace Alrano.Core.Forms;

/// <summary>One cell of a form layout: a printed box number, its label, and the recipient's value.</summary>
public record FormBox(string Number, string Label, string Value, BoxKind Kind = BoxKind.Money)
{
    /// <summary>
    /// Null and empty both count as blank. The formatters return null for an unchecked box or a
    /// non-positive amount, so such a box never counts as a value.
    /// </summary>
    public bool HasValue => !string.IsNullOrEmpty(Value);
    public bool IsCheckbox => Kind == BoxKind.Checkbox;
    public bool IsMoney => Kind == BoxKind.Money;
}
