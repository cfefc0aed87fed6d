using Alrano.Core.Domain;

namespace Alrano.Core.Iris.Portal;

/// <summary>
/// One column of the IRS IRIS web-portal bulk-entry CSV: the header text plus a function
/// that pulls that column's value out of one row.
/// </summary>
public record PortalCsvColumn(string Header, bool Required, Func<PortalCsvRow, string> Value);

/// <summary>
/// One information return destined for the portal CSV: the issuer, the record itself, and
/// the tax year the submission is reporting.
/// </summary>
public record PortalCsvRow(Issuer Issuer, FormRecord Record, int TaxYear)
{
    /// <summary>The state tax record for the given state sequence, or null when absent.</summary>
    public StateTaxRecord? State(int sequence) => Record.StateRecords.FirstOrDefault(s => s.Sequence == sequence);
}
