using System.Text;
using Alrano.Core.Domain;

namespace Alrano.Core.Import;

/// <summary>
/// "CSV imports must include a downloadable template and sample row."
///
/// The template is generated from <see cref="VendorImportFields"/>, which is the same list
/// the importer maps columns against — so the two cannot disagree.
/// </summary>
public class CsvTemplateService
{
    /// <summary>
    /// The headers are <see cref="VendorImportFields"/>'s labels, so this template imports
    /// cleanly with no mapping. Two example vendors, so both TIN types and a second name line
    /// are shown. Empty cells are left empty rather than filled with an example that would
    /// then import a real value.
    /// </summary>
    public string BuildTemplate(FormType formType, bool includeExample = true)
    {
        // The state-tax block is repeated in the list so the importer recognises those
        // columns, but a template that arrived with every repetition would suggest that is
        // what everyone fills in. Show the first.
        var fields = VendorImportFields.ForForm(formType)
            .Where(f => f.Group != FieldGroup.StateTax || f.Key.EndsWith('1'))
            .ToList();

        var sb = new StringBuilder();
        // Labels go through Escape because some contain commas. "Direct sales $5,000+ (NEC box 2 /
        // MISC box 7)" is written quoted, or it would split into two header cells.
        sb.AppendLine(string.Join(",", fields.Select(f => Escape(f.Label))));

        if (includeExample)
        {
            // Both example rows walk the same field list as the header, so each value lands under
            // its own label. A key the switch does not list falls to the discard arm and leaves
            // its cell empty.
            sb.AppendLine(string.Join(",", fields.Select(f => Escape(ExampleValue(f.Key, formType)))));
            sb.AppendLine(string.Join(",", fields.Select(f => Escape(SecondExampleValue(f.Key, formType)))));
        }

        return sb.ToString();
    }

    /// <summary>
    /// Any form other than the three named gets the generic file name.
    /// </summary>
    public string FileName(FormType formType) => formType switch
    {
        FormType.Form1099NEC => "vendor-template-1099-nec.csv",
        FormType.Form1099MISC => "vendor-template-1099-misc.csv",
        FormType.Form1099INT => "vendor-template-1099-int.csv",
        _ => "vendor-template.csv"
    };

    /// <summary>
    /// Cases must match the field key strings exactly, since the switch compares case-sensitively.
    /// A renamed key would silently fall to the empty discard arm.
    /// </summary>
    private static string ExampleValue(string key, FormType formType) => key switch
    {
        "ExternalId" => "V-1001",
        "Name" => "Blue Ridge Consulting LLC",
        "NameLine2" => "",
        "Tin" => "12-3456780",
        "TinType" => "EIN",
        "AddressLine1" => "412 Commerce Street",
        "AddressLine2" => "Suite 300",
        "City" => "Asheville",
        "State" => "NC",
        "PostalCode" => "28801",
        "CountryCode" => "US",
        "Phone" => "828-555-0142",
        "Email" => "billing@blueridgeconsulting.example",
        "AccountNumber" => "",
        "SecondTinNotice" => "No",
        "NonemployeeCompensation" => "24500.00",
        "FederalIncomeTaxWithheld" => "0.00",
        "DirectSalesIndicator" => "No",
        "Rents" => formType == FormType.Form1099MISC ? "18000.00" : "",
        "InterestIncome" => formType == FormType.Form1099INT ? "1450.00" : "",
        "TaxExemptInterest" => "",
        "PayersRtn" => formType == FormType.Form1099INT ? "121000248" : "",
        "Royalties" => "",
        "OtherIncome" => "",
        "MedicalHealthPayments" => "",
        "GrossProceedsToAttorney" => "",
        "State1" => "NC",
        "PayerStateNumber1" => "",
        "StateTaxWithheld1" => "",
        "StateIncome1" => "",
        _ => ""
    };

    /// <summary>
    /// A second, different vendor.
    /// </summary>
    private static string SecondExampleValue(string key, FormType formType) => key switch
    {
        "ExternalId" => "V-1002",
        "Name" => "Maria Delgado",
        "NameLine2" => "Delgado Electrical Services",
        "Tin" => "123-45-6780",
        "TinType" => "SSN",
        "AddressLine1" => "88 Harbor Lane",
        "AddressLine2" => "",
        "City" => "Portland",
        "State" => "ME",
        "PostalCode" => "04101",
        "CountryCode" => "US",
        "Phone" => "207-555-0119",
        "Email" => "maria@delgadoelectric.example",
        "AccountNumber" => "",
        "SecondTinNotice" => "No",
        "NonemployeeCompensation" => "7200.00",
        "FederalIncomeTaxWithheld" => "1728.00",
        "DirectSalesIndicator" => "No",
        "Rents" => "",
        "MedicalHealthPayments" => formType == FormType.Form1099MISC ? "3400.00" : "",
        "InterestIncome" => formType == FormType.Form1099INT ? "210.55" : "",
        "EarlyWithdrawalPenalty" => formType == FormType.Form1099INT ? "25.00" : "",
        "TaxExemptInterest" => formType == FormType.Form1099INT ? "900.00" : "",
        "TaxExemptBondCusip" => formType == FormType.Form1099INT ? "912810TW8" : "",
        "State1" => "ME",
        "PayerStateNumber1" => "ME-1234567",
        "StateTaxWithheld1" => "360.00",
        "StateIncome1" => "7200.00",
        _ => ""
    };

    /// <summary>
    /// Quotes a value that holds a comma, a double quote or a newline, and doubles the quotes
    /// inside it: He said "hi" becomes "He said ""hi""". Every other value is returned unchanged.
    /// </summary>
    private static string Escape(string value) =>
        value.Contains(',') || value.Contains('"') || value.Contains('\n')
            ? "\"" + value.Replace("\"", "\"\"") + "\""
            : value;
}
