/*
 * Follows vendor import from file to result: VendorFileReader turns a CSV or Excel stream into
 * columns and rows, VendorImportFields.AutoMap matches headers to fields for a form type, and
 * VendorRowMapper turns each row into a vendor, amounts, state records and issues. The helpers
 * build each input in memory, either as UTF-8 CSV text or as an xlsx workbook whose cells are all
 * written as text. The file name's extension decides how the reader handles the stream, and input
 * it cannot read comes back as FileReadException.
 */
using System.Text;
using Alrano.Core.Domain;
using Alrano.Core.Import;
using ClosedXML.Excel;

namespace Alrano.Tests.Core;

/// <summary>A vendor file read, its columns mapped, and its rows turned into vendors and amounts.</summary>
public class VendorImportTests
{
    /// <summary>
    /// Values are written the way people type them: a full state name, a ZIP+4 with a hyphen, a ZIP
    /// missing its leading zero, amounts with commas and a dollar sign, and an empty withholding
    /// cell.
    /// </summary>
    static readonly string[][] Sheet =
    [
        ["Vendor Name", "Tax ID", "TIN Type", "Address", "City", "State", "Zip", "Amount", "Withheld"],
        ["Blue Ridge Consulting LLC", "41-2345678", "EIN", "412 Commerce St", "Asheville", "North Carolina", "28801-1234", "24,500.00", ""],
        ["Maria Delgado", "212-45-6782", "SSN", "88 Harbor Ln", "Portland", "ME", "4101", "$7,200.00", "1728"],
    ];

    static Stream Csv(string text) => new MemoryStream(Encoding.UTF8.GetBytes(text));

    /// <summary>
    /// firstColumn moves every cell to the right, so a value of 2 leaves column A empty and shows
    /// the reader finds a table that does not start at A.
    /// </summary>
    static Stream Workbook(string[][] sheetRows, int firstColumn = 1)
    {
        using var workbook = new XLWorkbook();
        var sheet = workbook.AddWorksheet("Vendors");
        for (var r = 0; r < sheetRows.Length; r++)
            for (var c = 0; c < sheetRows[r].Length; c++)
                sheet.Cell(r + 1, c + firstColumn).Value = sheetRows[r][c];
        var stream = new MemoryStream();
        workbook.SaveAs(stream);
        // The stream is rewound so the reader starts at the beginning; it stays usable after the
        // workbook is disposed.
        stream.Position = 0;
        return stream;
    }

    [Theory]
    [InlineData("vendors.csv", 1)]
    [InlineData("vendors.xlsx", 1)]
    [InlineData("vendors.xlsx", 2)]
    public void Vendor_file_is_read_mapped_and_turned_into_vendors_and_amounts(string fileName, int firstColumn)
    {
        // For CSV, any cell holding a comma is quoted, and rows are joined with \n.
        using var stream = fileName.EndsWith(".csv")
            ? Csv(string.Join("\n", Sheet.Select(row => string.Join(",", row.Select(v => v.Contains(',') ? $"\"{v}\"" : v)))))
            : Workbook(Sheet, firstColumn);

        var file = new VendorFileReader().Read(stream, fileName);
        var map = VendorImportFields.AutoMap(file.Columns, FormType.Form1099NEC);
        var rows = file.Rows.Select(row => new VendorRowMapper().Map(row, map, Guid.Empty, FormType.Form1099NEC)).ToList();

        // All nine headers map to a field, and Amount goes to NEC compensation for this form.
        Assert.Equal(9, map.Count);
        Assert.Equal("Amount", map[VendorImportFields.NonemployeeCompensation]);
        Assert.All(rows, row => Assert.False(row.HasErrors, string.Join("; ", row.Issues.Select(i => i.Code))));
        var (business, person) = (rows[0], rows[1]);
        // The EIN loses its hyphen, North Carolina becomes NC, and the ZIP+4 becomes nine digits.
        Assert.Equal(("412345678", TinType.Ein, "NC", "288011234"), (business.Vendor.Tin, business.Vendor.TinType, business.Vendor.State, business.Vendor.PostalCode));
        Assert.Equal(24_500m, business.Amounts.NonemployeeCompensation);
        // The ZIP 4101 is padded to 04101, $7,200.00 is read as 7200, and 1728 goes to
        // withholding.
        Assert.Equal(("04101", 7_200m, 1_728m), (person.Vendor.PostalCode, person.Amounts.TotalAmount, person.Amounts.FederalIncomeTaxWithheld));
    }

    [Theory]
    [InlineData(FormType.Form1099NEC)]
    [InlineData(FormType.Form1099MISC)]
    [InlineData(FormType.Form1099INT)]
    public void Downloaded_template_imports_cleanly_with_every_column_on_its_own_field(FormType form)
    {
        var templates = new CsvTemplateService();
        // The template's own file name is passed, so the reader reads the same format the template
        // was written in.
        var file = new VendorFileReader().Read(Csv(templates.BuildTemplate(form)), templates.FileName(form));

        var map = VendorImportFields.AutoMap(file.Columns, form);
        var rows = file.Rows.Select(row => new VendorRowMapper().Map(row, map, Guid.Empty, form)).ToList();

        // Every template column maps to a field, each to the field whose Label matches the header
        // exactly.
        Assert.Equal(file.Columns.Count, map.Count);
        Assert.All(map, pair => Assert.Equal(VendorImportFields.ByKey(pair.Key)!.Label, pair.Value));
        Assert.Equal(2, rows.Count);
        Assert.All(rows, row => Assert.Empty(row.Issues));
        Assert.All(rows, row => Assert.True(row.Amounts.TotalAmount > 0));
        Assert.Contains(VendorImportFields.FederalIncomeTaxWithheld, map.Keys);
        // Only the second sample row has a state record, with sequence 1 and state ME.
        var state = Assert.Single(rows[1].StateRecords);
        Assert.Equal((1, "ME"), (state.Sequence, state.State));
    }

    [Fact]
    public void A_row_without_a_TIN_type_is_kept_and_flagged_for_review()
    {
        var file = new VendorFileReader().Read(Csv("Name,TIN,TIN type,Amount\nKim Lee,521-64-8037,,900"), "vendors.csv");
        var map = VendorImportFields.AutoMap(file.Columns, FormType.Form1099NEC);

        var row = new VendorRowMapper().Map(file.Rows[0], map, Guid.Empty, FormType.Form1099NEC);

        // A missing TIN type is a warning, not an error: the row keeps the TIN as digits only,
        // with type Unknown.
        Assert.False(row.HasErrors, string.Join("; ", row.Issues.Select(i => i.Code)));
        Assert.Equal(("521648037", TinType.Unknown), (row.Vendor.Tin, row.Vendor.TinType));
        Assert.Contains(row.Issues, i => i.Code == "ROW_TIN_TYPE_MISSING");
    }

    [Theory]
    [InlineData("EIN (Employer Identification Number)", TinType.Ein, null)]
    [InlineData("S Corp", TinType.Unknown, "ROW_TIN_TYPE_UNRECOGNIZED")]
    public void A_TIN_type_is_read_from_its_leading_word_but_not_from_a_lone_letter(string written, TinType expected, string? warning)
    {
        var file = new VendorFileReader().Read(Csv($"Name,TIN,TIN type,Amount\nShore Supply LLC,41-2345678,{written},900"), "vendors.csv");
        var map = VendorImportFields.AutoMap(file.Columns, FormType.Form1099NEC);

        var row = new VendorRowMapper().Map(file.Rows[0], map, Guid.Empty, FormType.Form1099NEC);

        Assert.Equal(expected, row.Vendor.TinType);
        // SingleOrDefault allows at most one issue: the EIN case has none, and in the S Corp case
        // the lone S is not read as a type, so only the unrecognized warning appears.
        Assert.Equal(warning, row.Issues.SingleOrDefault()?.Code);
    }

    [Fact]
    public void Misc_columns_are_not_taken_by_another_forms_fields()
    {
        // The cash tips header also names an NEC box, yet on a MISC import it goes to CashTips,
        // and no column is taken for NEC compensation.
        var map = VendorImportFields.AutoMap(["Name", "Royalties (MISC box 2)", "Other income (MISC box 3)", "Cash tips (NEC box 1b / MISC box 13a)"], FormType.Form1099MISC);

        Assert.Equal("Royalties (MISC box 2)", map[VendorImportFields.Royalties]);
        Assert.Equal("Other income (MISC box 3)", map[VendorImportFields.OtherIncome]);
        Assert.Equal("Cash tips (NEC box 1b / MISC box 13a)", map[VendorImportFields.CashTips]);
        Assert.False(map.ContainsKey(VendorImportFields.NonemployeeCompensation));
    }

    [Theory]
    [InlineData("vendors.pdf", "Name,Tin\nA,1")]
    [InlineData("vendors.csv", "")]
    [InlineData("vendors.csv", "Name,Tin\n,\n")]
    [InlineData("vendors.xlsx", "Name,Tin")]
    public void Unreadable_files_are_refused_with_a_reason(string fileName, string content)
    {
        // The xlsx case builds a real workbook from the text, split on newlines and commas, so the
        // reader sees a header and no data rows.
        using var stream = fileName.EndsWith(".xlsx")
            ? Workbook([.. content.Split('\n').Select(line => line.Split(','))])
            : Csv(content);

        // A PDF name, an empty CSV, a CSV whose only row has blank cells, and a header-only
        // workbook must each be refused with a message that is not blank.
        var refused = Assert.Throws<FileReadException>(() => new VendorFileReader().Read(stream, fileName));
        Assert.False(string.IsNullOrWhiteSpace(refused.Message));
    }
}
