/*
 * Levels ascend with severity, so Error compares greater than Warning and Info.
 */
namespace Alrano.Core.Domain;

public enum ValidationSeverity
{
    Info = 0,
    Warning = 1,
    Error = 2,
}
