/*
 * Turns payee statement records into PDF bytes with PDFsharp. Render builds one document with a
 * letter-size page for each statement request. RenderPerPayee calls Render once per record, with
 * one request per requested copy, and RenderPerPayeeZip packs those per-payee files into one
 * archive. Each page is drawn top to bottom by a chain of Draw methods that each take the current
 * y and return the y just below what they drew, so their call order fixes the layout. The fonts
 * live in instance fields that Render rebuilds after registering the font resolver, so every Draw
 * helper relies on Render having run first in the same instance.
 */
using Alrano.Core.Domain;
using Alrano.Core.Validation;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;

namespace Alrano.Core.Forms.Pdf;

/// <summary>
/// Draws payee statement facsimiles with PDFsharp, one letter-size page per statement.
/// Every face the renderer asks for resolves through <see cref="StatementFontResolver"/>.
/// </summary>
public class StatementPdfRenderer
{
    /// <summary>
    /// Page geometry is in points, 72 to the inch. The 36-point margin on both sides of the
    /// 612-point letter width leaves the 540-point content width, and PageBottom leaves the same 36
    /// points below the content on a 792-point-tall letter page.
    /// </summary>
    private const double PageWidth = 612;
    private const double Margin = 36;
    private const double ContentWidth = 540;
    private const double PageBottom = 756;

    // CaptionSize is the starting point; Caption shrinks it when a label will not fit its cell,
    // because a truncated label is a printed-form error.
    private const double CaptionSize = 5.6;
    /// <summary>
    /// ValueSize is used for filled-in data. SmallSize is used for the copy label, the notices and
    /// the instructions.
    /// </summary>
    private const double ValueSize = 9;
    private const double SmallSize = 6.4;

    /// <summary>
    /// These fonts hold null until CreateFonts runs. Render calls CreateFonts before any drawing,
    /// and every later call to Render replaces them.
    /// </summary>
    private XFont _caption = null!;
    private XFont _value = null!;
    private XFont _valueBold = null!;
    private XFont _small = null!;
    private XFont _smallBold = null!;

    /// <summary>One document, one statement per page.</summary>
    public byte[] Render(
        IReadOnlyList<StatementRequest> statements,
        Issuer issuer,
        FormType formType,
        int taxYear)
    {
        // An empty list is rejected before any fonts or pages are created, so a document with no
        // pages is never saved. RenderPerPayee with an empty copies list also ends up here.
        if (statements.Count == 0)
        {
            throw new ArgumentException("There are no statements to draw.", nameof(statements));
        }

        // Registration has to come before the fonts are created, because the "statement-regular"
        // and "statement-bold" families are resolved through StatementFontResolver.
        StatementFontResolver.EnsureRegistered();
        CreateFonts();

        using var document = new PdfDocument();
        document.Info.Title = $"{taxYear} Form {FormBoxLayout.FormNumber(formType)} payee statements";
        document.Info.Author = issuer.Name;
        document.Info.Subject = $"Tax year {taxYear}";

        // Each request adds at least one page. Recipient copies can add more pages after their own
        // when the instructions overflow.
        foreach (var statement in statements)
        {
            DrawStatement(document, statement, issuer, formType, taxYear);
        }

        // Saving with false keeps the stream open, so ToArray can still read the bytes before both
        // usings dispose it and the document.
        using var stream = new MemoryStream();
        document.Save(stream, false);
        return stream.ToArray();
    }

    /// <summary>
    /// One PDF per record, holding every requested copy, in payee-name order and with a
    /// file name unique within the set.
    /// </summary>
    public IReadOnlyList<StatementPdf> RenderPerPayee(
        IReadOnlyList<FormRecord> records,
        Issuer issuer,
        FormType formType,
        int taxYear,
        IReadOnlyList<FormCopy> copies)
    {
        // The set of names compares case-insensitively, so two payees whose names differ only in
        // letter case still get distinct file names.
        var result = new List<StatementPdf>(records.Count);
        var used = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        // The output follows this case-insensitive order by recipient name. Duplicate names get
        // their -2 and -3 suffixes in this same order.
        foreach (var record in records.OrderBy(r => r.Recipient.Name, StringComparer.OrdinalIgnoreCase))
        {
            // There is one request per copy, in the order the copies are given. Each payee's PDF
            // therefore has one statement page per copy, plus any pages the instructions spill
            // onto.
            var statements = copies.Select(copy => new StatementRequest(record, copy)).ToList();
            result.Add(new StatementPdf(
                UniqueFileName(record, formType, taxYear, used),
                Render(statements, issuer, formType, taxYear)));
        }

        return result;
    }

    public byte[] RenderPerPayeeZip(
        IReadOnlyList<FormRecord> records,
        Issuer issuer,
        FormType formType,
        int taxYear,
        IReadOnlyList<FormCopy> copies)
    {
        // Every per-payee PDF is rendered in memory before the archive is opened. The archive's
        // leaveOpen flag keeps the stream usable once the archive is disposed.
        var pdfs = RenderPerPayee(records, issuer, formType, taxYear, copies);
        using var stream = new MemoryStream();
        using (var archive = new System.IO.Compression.ZipArchive(stream, System.IO.Compression.ZipArchiveMode.Create, true))
        {
            foreach (var pdf in pdfs)
            {
                // Each entry stream is disposed inside its own iteration, because a ZipArchive in
                // Create mode allows only one open entry at a time.
                using var entry = archive.CreateEntry(pdf.FileName, System.IO.Compression.CompressionLevel.Optimal).Open();
                entry.Write(pdf.Bytes);
            }
        }

        // ToArray is called after the archive's using block ends, because the archive writes its
        // central directory when it is disposed.
        return stream.ToArray();
    }

    private void CreateFonts()
    {
        // The family names are the ones the resolver serves. The bold faces also ask for the Bold
        // style explicitly.
        _caption = new XFont("statement-regular", CaptionSize);
        _value = new XFont("statement-regular", ValueSize);
        _valueBold = new XFont("statement-bold", ValueSize, XFontStyleEx.Bold);
        _small = new XFont("statement-regular", SmallSize);
        _smallBold = new XFont("statement-bold", SmallSize, XFontStyleEx.Bold);
    }

    private void DrawStatement(
        PdfDocument document,
        StatementRequest statement,
        Issuer issuer,
        FormType formType,
        int taxYear)
    {
        var page = document.AddPage();
        page.Size = PdfSharp.PageSize.Letter;
        using var gfx = XGraphics.FromPdfPage(page);

        var record = statement.Record;
        // The same y is handed from each section to the next. Every section returns the top edge
        // for the one after it.
        double y = Margin;
        y = DrawHeader(gfx, y, issuer, statement.Copy, formType, taxYear);
        y = DrawTins(gfx, y, issuer, record, statement.Copy);
        y = DrawRecipient(gfx, y, record);
        y = DrawMeta(gfx, y, record, formType, taxYear);
        y = DrawBoxes(gfx, y, record, formType, taxYear);
        // Forms without a state block skip this step, so the notice follows the boxes directly.
        if (FormBoxLayout.HasStateBlock(formType))
        {
            y = DrawStates(gfx, y, record, formType);
        }

        y += 8;
        // Instructions for the tax form always ride on the furnished copy.
        if (statement.Copy == FormCopy.Recipient)
        {
            // The notice returns the baseline one line below its last line. The instructions then
            // start 8 points below that and may continue onto new pages.
            y = DrawWrapped(
                gfx,
                "This is important tax information and is being furnished to the IRS. If you are required to file a return, a negligence penalty or other sanction may be imposed on you if this income is taxable and the IRS determines that it has not been reported.",
                _smallBold,
                Margin,
                y,
                ContentWidth);
            DrawInstructions(document, gfx, y + 8, formType, taxYear);
        }
        else
        {
            // The return value is ignored here because nothing is drawn below this notice on
            // non-recipient copies.
            DrawWrapped(
                gfx,
                "Retain this copy for your records. Keep it for at least four years from the due date of the return.",
                _smallBold,
                Margin,
                y,
                ContentWidth);
        }
    }

    private double DrawHeader(
        XGraphics gfx, double y, Issuer issuer, FormCopy copy, FormType formType, int taxYear)
    {
        // The payer box is 354 points wide and the title box takes the remaining 186 points, which
        // together make the 540-point content width.
        const double payerWidth = 354;
        Box(gfx, Margin, y, payerWidth, 78);
        Box(gfx, Margin + payerWidth, y, 186, 78);

        Caption(gfx, "PAYER'S NAME, STREET ADDRESS, CITY OR TOWN, STATE, ZIP CODE, AND TELEPHONE NO.", Margin + 4, y + 7, payerWidth - 8);
        var payerLines = new List<(string Text, XFont Font)> { (issuer.Name, _valueBold) };
        if (!string.IsNullOrWhiteSpace(issuer.NameLine2))
        {
            payerLines.Add((issuer.NameLine2!, _value));
        }

        payerLines.Add((issuer.AddressLine1, _value));
        if (!string.IsNullOrWhiteSpace(issuer.AddressLine2))
        {
            payerLines.Add((issuer.AddressLine2!, _value));
        }

        payerLines.Add(($"{issuer.City}, {issuer.State} {issuer.PostalCode}", _value));
        if (!string.IsNullOrWhiteSpace(issuer.Phone))
        {
            payerLines.Add((issuer.Phone!, _value));
        }

        // Payer lines start 20 points below the box top, 10.5 points apart. With all six optional
        // lines present, the last baseline is y + 20 + 5 × 10.5 = y + 72.5, inside the 78-point
        // box.
        double lineY = y + 20;
        foreach (var (text, font) in payerLines)
        {
            gfx.DrawString(text, font, XBrushes.Black, new XPoint(Margin + 4, lineY));
            lineY += 10.5;
        }

        // Adding 93 points, half of the 186-point title box, puts this at that box's horizontal
        // center.
        double rightCenter = Margin + payerWidth + 93;
        Centered(gfx, "OMB No. " + FormBoxLayout.OmbNumber(formType), _caption, rightCenter, y + 9);
        // The tax year uses a one-off 19-point bold font that is not kept in a field.
        Centered(gfx, taxYear.ToString(), new XFont("statement-bold", 19, XFontStyleEx.Bold), rightCenter, y + 30);
        Centered(gfx, "Form " + FormBoxLayout.FormNumber(formType), _valueBold, rightCenter, y + 44);
        var titleBottom = CenteredWrapped(gfx, FormBoxLayout.FormTitle(formType), _caption, rightCenter, y + 54, 178);
        // The copy label sits at y + 70 or 8 points below the title's last baseline, whichever is
        // lower. A title that wraps onto extra lines therefore pushes the label down instead of
        // overlapping it.
        Centered(gfx, RecipientStatementText.CopyLabel(copy), _smallBold, rightCenter, Math.Max(y + 70, titleBottom + 8));
        return y + 78;
    }

    private double DrawTins(
        XGraphics gfx, double y, Issuer issuer, FormRecord record, FormCopy copy)
    {
        // Two 270-point halves make up the full 540-point content width.
        const double half = 270;
        Box(gfx, Margin, y, half, 26);
        Box(gfx, Margin + half, y, half, 26);

        Caption(gfx, "PAYER'S TIN", Margin + 4, y + 7, half - 8);
        // The payer's TIN is formatted in full on every copy.
        gfx.DrawString(TinValidator.Format(issuer.Tin, issuer.TinType), _value, XBrushes.Black, new XPoint(Margin + 4, y + 19));

        Caption(gfx, "RECIPIENT'S TIN", Margin + half + 4, y + 7, half - 8);
        // Recipient-copy statements carry the masked TIN; the issuer's copies show it whole.
        string recipientTin = copy == FormCopy.Recipient
            ? TinValidator.Truncate(record.Recipient.Tin, record.Recipient.TinType)
            : TinValidator.Format(record.Recipient.Tin, record.Recipient.TinType);
        gfx.DrawString(recipientTin, _value, XBrushes.Black, new XPoint(Margin + half + 4, y + 19));
        return y + 26;
    }

    private double DrawRecipient(XGraphics gfx, double y, FormRecord record)
    {
        Box(gfx, Margin, y, ContentWidth, 74);
        Caption(gfx, "RECIPIENT'S NAME, STREET ADDRESS, CITY OR TOWN, STATE, ZIP CODE", Margin + 4, y + 7, ContentWidth - 8);

        var r = record.Recipient;
        var lines = new List<(string Text, XFont Font)> { (r.Name, _valueBold) };
        if (!string.IsNullOrWhiteSpace(r.NameLine2))
        {
            lines.Add((r.NameLine2!, _value));
        }

        lines.Add((r.AddressLine1, _value));
        if (!string.IsNullOrWhiteSpace(r.AddressLine2))
        {
            lines.Add((r.AddressLine2!, _value));
        }

        // A recipient counts as domestic when the country code is blank or "US". Only foreign
        // recipients get the province line and a country line. The country line falls back to the
        // raw code when the lookup has no name for it.
        bool domestic = string.IsNullOrWhiteSpace(r.CountryCode) || r.CountryCode.Equals("US", StringComparison.OrdinalIgnoreCase);
        // Blank parts leave stray spaces that Trim removes. For example, City "Springfield", an
        // empty State and PostalCode "12345" produce "Springfield 12345".
        string cityLine = r.City + (string.IsNullOrWhiteSpace(r.State) ? string.Empty : ", " + r.State) + " " + r.PostalCode;
        lines.Add((cityLine.Trim(), _value));
        if (!domestic)
        {
            if (!string.IsNullOrWhiteSpace(r.ForeignProvince))
            {
                lines.Add((r.ForeignProvince!, _value));
            }

            lines.Add((ReferenceData.CommonCountries.TryGetValue(r.CountryCode, out var name) ? name : r.CountryCode, _value));
        }

        double lineY = y + 26;
        double leading = 10.5;
        // Up to five lines fit at the normal spacing, with the last baseline at y + 26 + 4 × 10.5
        // = y + 68. With more lines the spacing becomes 53 / (n − 1). For seven lines that is
        // about 8.83, which puts the last baseline at y + 70, 4 points above the box bottom.
        if (lines.Count > 5)
        {
            // Start higher and tighten the spacing so every line stays inside the box.
            lineY = y + 17;
            leading = Math.Min(10.5, (74 - 4 - 17) / (double)(lines.Count - 1));
        }

        foreach (var (text, font) in lines)
        {
            gfx.DrawString(text, font, XBrushes.Black, new XPoint(Margin + 4, lineY));
            lineY += leading;
        }

        return y + 74;
    }

    private double DrawMeta(
        XGraphics gfx, double y, FormRecord record, FormType formType, int taxYear)
    {
        // Every correction type other than Original counts as corrected. From one to four cells
        // share the width evenly, so all four options together give four cells of 135 points each.
        bool corrected = record.CorrectionType != CorrectionType.Original;
        bool hasFatca = FormBoxLayout.HasFatcaCheckbox(formType, taxYear);
        bool hasSecondTin = FormBoxLayout.HasSecondTinNoticeBox(formType);
        int cells = 1 + (hasSecondTin ? 1 : 0) + (corrected ? 1 : 0) + (hasFatca ? 1 : 0);
        double cell = ContentWidth / cells;
        for (int i = 0; i < cells; i++)
        {
            Box(gfx, Margin + i * cell, y, cell, 26);
        }

        Caption(gfx, "ACCOUNT NUMBER", Margin + 4, y + 7, cell - 8);
        gfx.DrawString(record.Recipient.AccountNumber ?? string.Empty, _value, XBrushes.Black, new XPoint(Margin + 4, y + 19));

        // Cells fill from left to right in a fixed order: account number, second TIN notice,
        // FATCA, then correction. nextCell tracks which slot comes next.
        int nextCell = 1;
        if (hasSecondTin)
        {
            Caption(gfx, "2ND TIN NOT.", Margin + nextCell * cell + 4, y + 7, cell - 8);
            gfx.DrawString(record.Recipient.SecondTinNotice ? "X" : string.Empty, _value, XBrushes.Black, new XPoint(Margin + nextCell * cell + 4, y + 19));
            nextCell++;
        }

        if (hasFatca)
        {
            Caption(gfx, "FATCA FILING REQUIREMENT", Margin + nextCell * cell + 4, y + 7, cell - 8);
            gfx.DrawString(record.FatcaFilingRequirement ? "X" : string.Empty, _value, XBrushes.Black, new XPoint(Margin + nextCell * cell + 4, y + 19));
            nextCell++;
        }

        if (corrected)
        {
            // Void shows "VOID"; every other non-original type shows "CORRECTED".
            string label = record.CorrectionType == CorrectionType.Void ? "VOID" : "CORRECTED";
            Caption(gfx, label, Margin + nextCell * cell + 4, y + 7, cell - 8);
            gfx.DrawString("X", _valueBold, XBrushes.Black, new XPoint(Margin + nextCell * cell + 4, y + 19));
        }

        return y + 26;
    }

    private double DrawBoxes(
        XGraphics gfx, double y, FormRecord record, FormType formType, int taxYear)
    {
        // Boxes fill a two-column grid of 270 × 30 cells. Box i goes in column i % 2 and row i /
        // 2. For example, five boxes take three rows, 90 points in total.
        var boxes = FormBoxLayout.For(record, formType, taxYear);
        const double cellWidth = 270;
        const double cellHeight = 30;

        for (int i = 0; i < boxes.Count; i++)
        {
            var box = boxes[i];
            double x = Margin + (i % 2 == 0 ? 0 : cellWidth);
            double top = y + (i / 2) * cellHeight;
            Box(gfx, x, top, cellWidth, cellHeight);

            // A box without a number shows its label alone.
            string caption = string.IsNullOrEmpty(box.Number)
                ? box.Label.ToUpperInvariant()
                : box.Number + "  " + box.Label.ToUpperInvariant();
            Caption(gfx, caption, x + 4, top + 7, cellWidth - 8);

            // A box with no value still gets its outline and caption, so the grid stays complete.
            if (!box.HasValue)
            {
                continue;
            }

            if (box.IsCheckbox)
            {
                Centered(gfx, box.Value, _valueBold, x + cellWidth / 2, top + 24);
            }
            else if (!box.IsMoney)
            {
                gfx.DrawString(box.Value, _value, XBrushes.Black, new XPoint(x + 4, top + 24));
            }
            else
            {
                const string dollar = "$ ";
                var amount = dollar + box.Value;
                // Right-align the amount inside its cell.
                double amountWidth = gfx.MeasureString(amount, _value).Width;
                gfx.DrawString(amount, _value, XBrushes.Black, new XPoint(x + cellWidth - 6 - amountWidth, top + 24));
            }
        }

        int rows = (int)Math.Ceiling(boxes.Count / 2d);
        return y + rows * cellHeight;
    }

    private double DrawStates(
        XGraphics gfx, double y, FormRecord record, FormType formType)
    {
        var columns = FormBoxLayout.StateColumns(formType);
        // The columns split the content width evenly. They sit under a 14-point header row whose
        // captions have their baseline at 9.5.
        double cell = ContentWidth / columns.Count;
        for (int c = 0; c < columns.Count; c++)
        {
            Box(gfx, Margin + c * cell, y, cell, 14);
            Caption(gfx, columns[c].Number + "  " + columns[c].Label.ToUpperInvariant(), Margin + c * cell + 4, y + 9.5, cell - 8);
        }

        // Exactly two data rows are drawn, for sequences 1 and 2, each 16 points tall. state is
        // null when no state record has that sequence, and that null is passed to each column's
        // Value.
        for (int sequence = 1; sequence <= 2; sequence++)
        {
            double rowTop = y + 14 + (sequence - 1) * 16;
            var state = record.StateRecords.FirstOrDefault(s => s.Sequence == sequence);
            for (int c = 0; c < columns.Count; c++)
            {
                Box(gfx, Margin + c * cell, rowTop, cell, 16);
                string value = columns[c].Value(state);
                if (!string.IsNullOrEmpty(value))
                {
                    gfx.DrawString(value, _value, XBrushes.Black, new XPoint(Margin + c * cell + 4, rowTop + 11.5));
                }
            }
        }

        // The block is the 14-point header plus the two 16-point rows.
        return y + 14 + 32;
    }

    private void DrawInstructions(PdfDocument document, XGraphics gfx, double y, FormType formType, int taxYear)
    {
        // The two columns share the content width with a 14-point gutter: (540 − 14) / 2 = 263
        // points each.
        const double columnWidth = (ContentWidth - 14) / 2;
        gfx.DrawString("Instructions for Recipient", _smallBold, XBrushes.Black, new XPoint(Margin, y));
        y += 10;
        double firstColumnY = y;
        int column = 0;
        double cursor = y;
        // target starts as the statement page's graphics. It is replaced whenever the instructions
        // move onto a new page.
        var target = gfx;
        foreach (var paragraph in RecipientStatementText.InstructionsFor(formType, taxYear))
        {
            double x = Margin + column * (columnWidth + 14);
            var lines = WrapHeaded(target, paragraph, _small, _smallBold, columnWidth);
            double needed = lines.Count * 7.6;
            // A paragraph is never split across columns. If its full height at 7.6 points per line
            // would pass PageBottom, it moves to the top of the right column. If it is already in
            // the right column, it moves to a new page, starting in the left column at the top
            // margin.
            if (cursor + needed > PageBottom)
            {
                if (column == 0)
                {
                    column = 1;
                    cursor = firstColumnY;
                    x = Margin + columnWidth + 14;
                }
                else
                {
                    // The overflow page is letter size like the statement pages, and everything
                    // after it is drawn in its new graphics.
                    var next = document.AddPage();
                    next.Size = PdfSharp.PageSize.Letter;
                    target.Dispose();
                    target = XGraphics.FromPdfPage(next);
                    column = 0;
                    firstColumnY = Margin;
                    cursor = Margin;
                    x = Margin;
                }
            }

            foreach (var (text, bold) in lines)
            {
                target.DrawString(text, bold ? _smallBold : _small, XBrushes.Black, new XPoint(x, cursor));
                cursor += 7.6;
            }

            // Each paragraph is followed by 3 extra points, in addition to the line spacing.
            cursor += 3;
        }

        // The graphics disposed here is only one that this method opened for an overflow page. The
        // statement page's gfx belongs to DrawStatement's using.
        if (!ReferenceEquals(target, gfx))
        {
            target.Dispose();
        }
    }

    private static void Box(XGraphics gfx, double x, double y, double width, double height)
    {
        // Each box is an unfilled black outline, 0.6 points wide.
        gfx.DrawRectangle(new XPen(XColors.Black, 0.6), x, y, width, height);
    }

    /// <summary>
    /// A box label drawn in the caption font, shrunk (down to a floor) when it is wider
    /// than its box.
    /// </summary>
    private void Caption(XGraphics gfx, string text, double x, double y, double maxWidth)
    {
        var font = _caption;
        double width = gfx.MeasureString(text, font).Width;
        // The caption shrinks in proportion to the overflow. A label measuring 300 points in a
        // 262-point space gets 5.6 × 262 / 300 ≈ 4.89. The size never drops below 4.2, so a very
        // long label can stay wider than maxWidth.
        if (width > maxWidth)
        {
            double size = Math.Max(4.2, CaptionSize * maxWidth / width);
            font = new XFont("statement-regular", size);
        }

        gfx.DrawString(text, font, XBrushes.Black, new XPoint(x, y));
    }

    private static void Centered(XGraphics gfx, string text, XFont font, double center, double y)
    {
        // The text starts half its measured width to the left of center.
        double width = gfx.MeasureString(text, font).Width;
        gfx.DrawString(text, font, XBrushes.Black, new XPoint(center - width / 2, y));
    }

    /// <summary>Center a line that may wrap, returning the baseline of its last line.</summary>
    private static double CenteredWrapped(XGraphics gfx, string text, XFont font, double center, double y, double width)
    {
        // Empty text returns y unchanged, so the caller treats y itself as the last baseline.
        if (string.IsNullOrEmpty(text))
        {
            return y;
        }

        var lines = new List<string>();
        string line = string.Empty;
        foreach (var word in text.Split(' ', StringSplitOptions.RemoveEmptyEntries))
        {
            string candidate = line.Length == 0 ? word : line + " " + word;
            // The first word on a line is always accepted, even when it is wider than the space.
            // Later words start a new line once the measured width would exceed the limit.
            if (line.Length == 0 || gfx.MeasureString(candidate, font).Width <= width)
            {
                line = candidate;
            }
            else
            {
                lines.Add(line);
                line = word;
            }
        }

        if (line.Length > 0)
        {
            lines.Add(line);
        }

        const double leading = 6.6;
        for (int i = 0; i < lines.Count; i++)
        {
            Centered(gfx, lines[i], font, center, y + i * leading);
        }

        // The return value is the last line's baseline. Three lines starting at y = 54 return 54 +
        // 2 × 6.6 = 67.2.
        return y + (lines.Count - 1) * leading;
    }

    /// <summary>
    /// Draw wrapped paragraph text and return the position one line below its last line.
    /// </summary>
    private static double DrawWrappedInternal(
        XGraphics gfx, string text, XFont font, double x, double y, double width, bool draw)
    {
        // Each wrapped line moves the cursor down 8.4 points. When draw is false, only the ending
        // position is computed. Empty text returns y unchanged.
        double cursor = y;
        foreach (var chunk in Wrap(gfx, text, font, width))
        {
            if (draw)
            {
                gfx.DrawString(chunk, font, XBrushes.Black, new XPoint(x, cursor));
            }

            cursor += 8.4;
        }

        return cursor;
    }

    private static double DrawWrapped(
        XGraphics gfx, string text, XFont font, double x, double y, double width)
    {
        return DrawWrappedInternal(gfx, text, font, x, y, width, draw: true);
    }

    private static List<(string Text, bool Bold)> WrapHeaded(
        XGraphics gfx, StatementParagraph paragraph, XFont body, XFont bold, double width)
    {
        // Heading lines, flagged bold, come before the body lines. DrawInstructions uses that flag
        // to pick the font for each line.
        var lines = new List<(string, bool)>();
        if (paragraph.HasHeading)
        {
            foreach (var line in Wrap(gfx, paragraph.Heading, bold, width))
            {
                lines.Add((line, true));
            }
        }

        foreach (var line in Wrap(gfx, paragraph.Body, body, width))
        {
            lines.Add((line, false));
        }

        return lines;
    }

    /// <summary>
    /// Greedy word wrap by measured width. A single word wider than the line stays on a
    /// line of its own.
    /// </summary>
    private static List<string> Wrap(XGraphics gfx, string text, XFont font, double width)
    {
        var lines = new List<string>();
        var line = new System.Text.StringBuilder();
        // Splitting on single spaces with empty entries removed collapses runs of spaces. Empty or
        // all-space text returns an empty list.
        foreach (var word in text.Split(' ', StringSplitOptions.RemoveEmptyEntries))
        {
            // The line as it would be drawn with the next word added.
            var candidate = line.Length == 0 ? word : line + " " + word;
            if (gfx.MeasureString(candidate, font).Width <= width)
            {
                line.Clear();
                line.Append(candidate);
            }
            else
            {
                // When the next word does not fit, the finished line is flushed. An oversized word
                // is then flushed on its own when the word after it arrives.
                if (line.Length > 0)
                {
                    lines.Add(line.ToString());
                }

                line.Clear();
                line.Append(word);
            }
        }

        if (line.Length > 0)
        {
            lines.Add(line.ToString());
        }

        return lines;
    }

    private static string UniqueFileName(FormRecord record, FormType formType, int taxYear, HashSet<string> used)
    {
        // Every character that is not a letter or digit becomes a hyphen. Runs of hyphens
        // collapse, the ends are trimmed, and the result is capped at 40 characters. For example,
        // "Acme & Co., Ltd." becomes "Acme---Co---Ltd-" and then "Acme-Co-Ltd".
        var stem = new string(record.Recipient.Name.Select(c => char.IsLetterOrDigit(c) ? c : '-').ToArray());
        while (stem.Contains("--", StringComparison.Ordinal))
        {
            stem = stem.Replace("--", "-", StringComparison.Ordinal);
        }

        stem = stem.Trim('-');
        if (stem.Length > 40)
        {
            stem = stem[..40].TrimEnd('-');
        }

        // A name with no letters or digits would leave an empty stem, so "payee" stands in for it.
        if (stem.Length == 0)
        {
            stem = "payee";
        }

        string baseName = $"{taxYear}-{FormBoxLayout.FormNumber(formType)}-{stem}";
        string name = baseName + ".pdf";
        int suffix = 2;
        // Add returns false when a name is already taken, compared case-insensitively. Repeated
        // stems then get -2, -3 and so on, such as "{taxYear}-{form}-Acme-Co-Ltd-2.pdf".
        while (!used.Add(name))
        {
            name = $"{baseName}-{suffix++}.pdf";
        }

        return name;
    }
}
