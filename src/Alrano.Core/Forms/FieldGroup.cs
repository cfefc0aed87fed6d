/*
 * Members take implicit values 0 to 7 in declaration order.
 */
namespace Alrano.Core.Import;

public enum FieldGroup
{
    Identity,
    Address,
    Contact,
    NecAmounts,
    MiscAmounts,
    IntAmounts,
    TipsAndOvertime,
    StateTax,
}
