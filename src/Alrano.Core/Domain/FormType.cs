/*
 * Gives each form type a fixed number; members are grouped by kind, not by value, so declaration
 * order says nothing about numbering.
 */
namespace Alrano.Core.Domain;

/// <summary>
/// Every form type this system can model.
/// </summary>
public enum FormType
{
    /// <summary>
    /// Values run 1 to 38 with none repeated or skipped, so the next free value is 39; none is 0.
    /// </summary>
    Form1099NEC = 1,
    Form1099MISC = 2,
    Form1099INT = 3,
    Form1099DIV = 4,
    Form1099OID = 11,
    Form1099K = 12,

    Form1099R = 5,
    Form1099QA = 28,

    FormW2G = 21,

    Form1099B = 7,
    Form1099S = 6,

    Form1099A = 8,
    Form1099C = 9,

    Form1099G = 10,

    Form1098 = 13,
    Form1098T = 14,
    Form1098E = 15,
    Form1098C = 35,
    Form1098F = 36,
    Form1098Q = 38,

    Form1099SA = 16,
    Form5498SA = 17,

    Form1099LTC = 34,

    Form1099Q = 18,
    Form5498 = 19,

    Form1099PATR = 20,
    Form1098VLI = 22,
    Form5498ESA = 23,
    Form1099CAP = 24,
    Form1099LPS = 25,
    Form1099SB = 26,
    Form1099LS = 27,
    Form5498QA = 29,
    Form5498TA = 30,

    Form3921 = 31,
    Form3922 = 32,
    Form1099DA = 33,
    Form1097BTC = 37,
}
