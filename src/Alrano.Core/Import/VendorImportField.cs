namespace Alrano.Core.Import;

/// <summary>
/// One known field: its key, the label shown on the mapping screen, its group, whether an import
/// cannot run without it, and the headers a vendor export commonly uses for it.
/// </summary>
public record VendorImportField(
    string Key,
    string Label,
    FieldGroup Group,
    bool Required,
    string[] Aliases,
    string? Help = null);
