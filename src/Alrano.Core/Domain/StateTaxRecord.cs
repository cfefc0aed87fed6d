using System.ComponentModel.DataAnnotations;

namespace Alrano.Core.Domain;

/// <summary>
/// One state block of a return: the state, the payer's state number, and the state amounts.
/// A return carries at most two.
/// </summary>
public class StateTaxRecord
{
    public Guid Id { get; set; } = Guid.NewGuid();

    /// <summary>
    /// Owned by one form record, which holds at most two blocks: Sequence 1 and 2.
    /// </summary>
    public Guid FormRecordId { get; set; }
    public FormRecord? FormRecord { get; set; }

    /// <summary>1 or 2: the block's place on the form.</summary>
    public int Sequence { get; set; }

    /// <summary>
    /// Two-letter code. The layout trims and upper-cases it on print.
    /// </summary>
    [Required, MaxLength(2)]
    public string State { get; set; } = string.Empty;

    [MaxLength(20)]
    public string? PayerStateNumber { get; set; }

    /// <summary>
    /// Null, zero and negative all print blank, because the layout's money formatter shows only
    /// positive amounts.
    /// </summary>
    public decimal? StateTaxWithheld { get; set; }

    public decimal? StateIncome { get; set; }
}
