using Alrano.Core.Domain;

namespace Alrano.Core.Validation;

/// <summary>
/// Everything that has to hold before a batch is filed: the issuer it is filed under, checked
/// once for the batch as a whole, and every record run through <see cref="FormRecordValidator"/>
/// for the batch's form and tax year.
/// </summary>
public class BatchValidator
{
    private readonly FormRecordValidator _recordValidator = new();

    /// <summary>
    /// The issuer is checked once per batch, and each record is checked against the batch's form
    /// type and tax year. ATS test TINs are not accepted on either path.
    /// </summary>
    public BatchValidationReport Validate(FilingBatch batch, Issuer issuer)
    {
        var result = new ValidationResult();

        ValidateIssuer(issuer, result);

        // Results are keyed by record id, so a repeated id keeps only the last record's result.
        var records = new Dictionary<Guid, ValidationResult>();
        foreach (var record in batch.Records)
            records[record.Id] = _recordValidator.Validate(record, batch.FormType, batch.TaxYear);

        return new BatchValidationReport(result, records);
    }

    // ---------------------------------------------------------------------
    // The issuer: its name, TIN and address go on every return in the batch.
    // ---------------------------------------------------------------------
    private static void ValidateIssuer(Issuer issuer, ValidationResult result)
    {
        if (string.IsNullOrWhiteSpace(issuer.Name))
            result.Error("ISSUER_NAME_MISSING", "IssuerName", "The payer's name is required.");

        result.AddRange(TinValidator.Validate(issuer.Tin, issuer.TinType, "IssuerTin"));

        if (string.IsNullOrWhiteSpace(issuer.AddressLine1))
            result.Error("ISSUER_ADDRESS_MISSING", "IssuerAddressLine1", "The payer's street address is required.");

        if (string.IsNullOrWhiteSpace(issuer.City))
            result.Error("ISSUER_CITY_MISSING", "IssuerCity", "The payer's city is required.");

        // A blank country code counts as US.
        if (string.IsNullOrWhiteSpace(issuer.CountryCode) ||
            issuer.CountryCode.Equals("US", StringComparison.OrdinalIgnoreCase))
        {
            // A blank state fails this check too, under the same invalid-state error.
            if (!ReferenceData.IsValidState(issuer.State))
                result.Error("ISSUER_STATE_INVALID", "IssuerState",
                    $"'{issuer.State}' is not a USPS state or territory code.");

            // Only the digits are counted, so "12345-6789" passes as 9 and "1234" fails.
            var zip = new string((issuer.PostalCode ?? string.Empty).Where(char.IsAsciiDigit).ToArray());
            if (zip.Length is not (5 or 9))
                result.Error("ISSUER_ZIP_INVALID", "IssuerPostalCode", "The payer's ZIP code must be 5 or 9 digits.");
        }
        else if (!ReferenceData.IsValidCountry(issuer.CountryCode))
        {
            result.Error("ISSUER_COUNTRY_INVALID", "IssuerCountryCode",
                $"'{issuer.CountryCode}' is not a two-letter ISO country code.");
        }
    }
}

/// <summary>
/// What <see cref="BatchValidator"/> found: the issues of the batch as a whole, and each
/// record's own issues by record id.
/// </summary>
public record BatchValidationReport(ValidationResult Batch, IReadOnlyDictionary<Guid, ValidationResult> Records)
{
    /// <summary>
    /// The total covers issuer-level errors plus every record's errors.
    /// </summary>
    public int ErrorCount => Batch.Errors.Count() + Records.Values.Sum(r => r.Errors.Count());

    public int WarningCount => Batch.Warnings.Count() + Records.Values.Sum(r => r.Warnings.Count());

    /// <summary>
    /// This counts records, not errors; a record with three errors counts once.
    /// </summary>
    public int RecordsWithErrors => Records.Values.Count(r => r.HasErrors);

    /// <summary>True when nothing in the batch is an error.</summary>
    public bool CanTransmit => ErrorCount == 0;
}
