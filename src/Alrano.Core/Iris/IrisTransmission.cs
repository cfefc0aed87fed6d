/*
 * Groups a list of submissions with a transmission identifier and a timestamp.
 */
using System;
using System.Collections.Generic;

namespace Alrano.Core.Iris;


/// <summary>
/// Record equality compares the Submissions list by reference, not by its contents.
/// </summary>
public record IrisTransmission(IReadOnlyList<IrisSubmission> Submissions,
                               string UniqueTransmissionId,
                               DateTimeOffset TimestampUtc);
