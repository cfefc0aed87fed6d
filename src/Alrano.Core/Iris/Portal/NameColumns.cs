/*
 * Internal to its assembly; Both is 0, the default value.
 */
namespace Alrano.Core.Iris.Portal;

internal enum NameColumns
{
    Both,
    BusinessOnly,
    PersonOnly,
}
