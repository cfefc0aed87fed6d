using System.ComponentModel.DataAnnotations;

namespace Alrano.Core.Domain;

/// <summary>
/// One error an acknowledgement reported against a transmission.
/// </summary>
public class TransmissionError
{
    public Guid Id { get; set; } = Guid.NewGuid();

    /// <summary>
    /// Belongs to one transmission.
    /// </summary>
    public Guid TransmissionId { get; set; }
    public Transmission? Transmission { get; set; }

    /// <summary>The record the error is against, where it could be matched.</summary>
    public Guid? FormRecordId { get; set; }

    /// <summary>The record id as the acknowledgement gave it.</summary>
    [MaxLength(60)]
    public string? RecordIdentifier { get; set; }

    /// <summary>
    /// Rule code and XPath are both optional. The acknowledgement may give either, both or neither.
    /// </summary>
    [MaxLength(60)]
    public string? RuleCode { get; set; }

    [MaxLength(500)]
    public string? XPath { get; set; }

    /// <summary>
    /// Required: every error row carries a message of up to 2000 characters.
    /// </summary>
    [Required, MaxLength(2000)]
    public string Message { get; set; } = string.Empty;

    public ValidationSeverity Severity { get; set; }
}
