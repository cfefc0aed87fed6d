using System;

namespace Alrano.Data.Services;

/// <summary>
/// Raised when the notice cannot be delivered AT ALL, not when one payee fails.
/// A failure on one payee is recorded against that payee and the
/// rest go - it does not stop the run. This is for the case where the run cannot
/// start, which is one of two things: the model is not serving (an infrastructure
/// problem, not a bad email address), or the form pack is not installed (nothing
/// to send - the payee would have no way to read the number). Either way nothing
/// is sent or counted as sent.
/// </summary>
public class DeliveryBlockedException : Exception
{
    /// <summary>
    /// Only for the whole run; a failure for one payee is recorded against that payee instead.
    /// </summary>
    public DeliveryBlockedException(string message) : base(message) { }
}
