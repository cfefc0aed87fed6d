using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;

namespace Alrano.Core.Iris;

/// <summary>The validation schemas failed to come together; the package is the problem, not any one payload.</summary>
public class IrisSchemaException(string message) : Exception(message);

/// <summary>
/// One complaint the schema set has about a payload, for the filer to look at. Schema validation
/// is not advisory: a payload that fails it is one the IRS will reject at intake, and sending it
/// anyway burns the transmitter's attempt on something knowable offline.
/// </summary>
public record SchemaViolation(string Message, int LineNumber, string ElementName, bool IsWarning)
{
    public override string ToString() =>
        LineNumber > 0 ? $"Line {LineNumber}: {Message}" : Message;
}

/// <summary>
/// Every xsd in the supplied package, loaded into one schema set, so a payload is checked against
/// the whole family of schemas rather than only its own file.
/// </summary>
public class IrisSchemaValidator
{
    private readonly XmlSchemaSet _schemas;

    /// <summary>How many schema files the set compiled.</summary>
    public int SchemaCount { get; }

    /// <summary>The directory the set was loaded from.</summary>
    public string Directory { get; }

    public IrisSchemaValidator(string schemaDirectory)
    {
        Directory = schemaDirectory;

        if (!System.IO.Directory.Exists(schemaDirectory))
        {
            throw new IrisSchemaException(
                $"No schema directory at {schemaDirectory}.");
        }

        // The package's own files first, in a stable order, so a compile failure points at a file
        // rather than at whichever one the file system happened to enumerate first.
        var files = System.IO.Directory.EnumerateFiles(schemaDirectory, "*.xsd", SearchOption.AllDirectories)
            .OrderBy(f => f, StringComparer.OrdinalIgnoreCase)
            .ToList();
        if (files.Count == 0)
        {
            throw new IrisSchemaException($"No .xsd files under {schemaDirectory}.");
        }

        _schemas = new XmlSchemaSet
        {
            // The package's files refer to one another by schemaLocation, which this resolver follows.
            XmlResolver = new XmlUrlResolver(),
        };

        var problems = new List<string>();
        // With a handler attached, the set reports compile errors here rather than throwing, so
        // every problem across the package is gathered before the single exception below.
        _schemas.ValidationEventHandler += (_, e) => problems.Add(e.Message);

        // Namespace deliberately null for the whole set: each file keeps the targetNamespace it
        // declares, rather than one guessed from its filename.
        foreach (var path in files)
        {
            try
            {
                // A file that will not load is recorded and the loop moves on, so one bad file
                // does not hide problems in the others.
                _schemas.Add(null, path);
            }
            catch (Exception ex) when (ex is XmlSchemaException or XmlException)
            {
                problems.Add($"{Path.GetFileName(path)}: {ex.Message}");
            }
        }

        try
        {
            // Cross-file references are resolved here, once every file has been added.
            _schemas.Compile();
        }
        catch (XmlSchemaException ex)
        {
            problems.Add(ex.Message);
        }

        if (problems.Count > 0)
        {
            // Only the first five problems are named; the rest are dropped from the message.
            throw new IrisSchemaException(
                $"The schema package in {schemaDirectory} did not compile: {string.Join("; ", problems.Take(5))}");
        }

        // Counts the files enumerated, and is set only once the package compiled without a
        // problem.
        SchemaCount = files.Count;
    }

    /// <summary>
    /// Validate against the whole set. Every error and warning the set reports is returned, with
    /// the name of the element or attribute it concerns.
    /// </summary>
    public IReadOnlyList<SchemaViolation> Validate(XDocument payload)
    {
        var violations = new List<SchemaViolation>();

        // Because a handler is passed, an invalid payload does not throw; an empty list is the
        // pass result. LineNumber is 0 without line info, and ElementName is null when the sender
        // is neither element nor attribute.
        payload.Validate(
            _schemas,
            (sender, e) => violations.Add(new SchemaViolation(
                e.Message,
                e.Exception?.LineNumber ?? 0,
                (sender as XElement)?.Name.LocalName ?? (sender as XAttribute)?.Name.LocalName,
                e.Severity == XmlSeverityType.Warning)),
            addSchemaInfo: false);

        return violations;
    }
}
