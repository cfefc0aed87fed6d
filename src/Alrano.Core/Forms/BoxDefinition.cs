/*
 * Values are implicit from declaration order, so reordering members renumbers them.
 */
namespace Alrano.Core.Forms;

public enum BoxKind
{
    Money,
    Checkbox,
    Code,
}

public enum FormCopy
{
    Recipient,
    Payer,
}
