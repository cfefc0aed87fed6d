/*
 * Two plain records: a form record paired with a copy, and a file name with its bytes.
 */
using Alrano.Core.Domain;
using PdfSharp.Drawing;
using PdfSharp.Pdf;

namespace Alrano.Core.Forms.Pdf;

public record StatementRequest(FormRecord Record, FormCopy Copy);

public record StatementPdf(string FileName, byte[] Bytes);
