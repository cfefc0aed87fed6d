namespace Alrano.Data.Services;

/// <summary>
/// The notice record for one payee. The model holds exactly these things
/// about a recipient and nothing else - deliberately so, so the
/// whole record can be sent. No SSN, no address, no consent record.
/// </summary>
public record PayeeNotice(
    string Email,
    string RecipientName,
    string PayerName,
    string FormLabel,
    int TaxYear,
    string Token);
