namespace Alrano.Core.TinMatching;

/// <summary>The outcome of a TIN Matching request, by IRS match code.</summary>
public enum TinMatchOutcome
{
    /// <summary>The IRS recognized the name with the TIN supplied.</summary>
    Match = 0,
    /// <summary>A required field was missing or the TIN was not nine digits.</summary>
    MissingOrMalformed = 1,
    /// <summary>No record exists for this TIN. Backup withholding applies.</summary>
    NotIssued = 2,
    /// <summary>The TIN exists in IRS records but the name on it is different.</summary>
    Mismatch = 3,
    /// <summary>The IRS could not process the request.</summary>
    InvalidRequest = 4,
    /// <summary>The same name and TIN were submitted more than once.</summary>
    Duplicate = 5,
    /// <summary>The number is an SSN and the holder is recorded under it.</summary>
    MatchedAsSsn = 6,
    /// <summary>The number is an EIN and the holder is recorded under it.</summary>
    MatchedAsEin = 7,
    /// <summary>The holder is recorded under the number both as an SSN and as an EIN.</summary>
    MatchedAsEither = 8,
    /// <summary>The code returned is not one this application recognizes.</summary>
    Unrecognized = 99,
}

/// <summary>
/// The outcome of one TIN Matching request.
/// </summary>
/// <param name="Code">The code exactly as the IRS returned it.</param>
/// <param name="RawResponse">The response text as received, when there was one.</param>
public record TinMatchResult(
    TinMatchOutcome Outcome,
    int Code,
    string Message,
    DateTimeOffset CheckedUtc,
    string? RawResponse = null)
{
    /// <summary>True when the IRS matched the name and TIN.</summary>
    public bool IsMatch => Outcome is TinMatchOutcome.Match
        or TinMatchOutcome.MatchedAsSsn
        or TinMatchOutcome.MatchedAsEin
        or TinMatchOutcome.MatchedAsEither;

    /// <summary>True when someone must look at the record before anything else.</summary>
    public bool NeedsAttention => Outcome is TinMatchOutcome.Mismatch
        or TinMatchOutcome.NotIssued
        or TinMatchOutcome.MissingOrMalformed;

    /// <summary>Builds a result from a code. Numeric comparison only, never text.</summary>
    public static TinMatchResult From(int code, DateTimeOffset now, string? raw = null)
    {
        // Enum.IsDefined compares the numeric value with the declared members. Codes 0 to 8
        // therefore map directly, while 12 or -1 become Unrecognized and Code still keeps 12.
        // Renumbering a member changes which IRS code it stands for. A returned 99 also lands on
        // Unrecognized.
        var outcome = Enum.IsDefined(typeof(TinMatchOutcome), code)
            ? (TinMatchOutcome)code
            : TinMatchOutcome.Unrecognized;

        // The message is derived from the outcome alone, except in the fallback, which quotes the
        // code. The raw text is kept only when the caller passes it.
        return new TinMatchResult(outcome, code, Describe(outcome, code), now, raw);
    }

    /// <summary>
    /// Match and MatchedAsEither share one message. Duplicate and InvalidRequest count as neither a
    /// match nor needing attention, so their message is the only guidance they carry.
    /// </summary>
    private static string Describe(TinMatchOutcome outcome, int code) => outcome switch
    {
        TinMatchOutcome.Match or TinMatchOutcome.MatchedAsEither =>
            "The name and TIN match IRS records.",
        TinMatchOutcome.MatchedAsSsn =>
            "Matched as an SSN. Record the TIN type so the return reports it correctly.",
        TinMatchOutcome.MatchedAsEin =>
            "Matched as an EIN. Record the TIN type so the return reports it correctly.",
        TinMatchOutcome.Mismatch =>
            "The TIN exists but the name does not go with it. " +
            "Ask the payee for a Form W-9 and use exactly the name and number on it. " +
            "Filing this as it stands invites a CP2100 notice and backup withholding.",
        TinMatchOutcome.NotIssued =>
            "The IRS has never issued this TIN. Ask the payee for a Form W-9.",
        TinMatchOutcome.MissingOrMalformed =>
            "The TIN is missing or is not nine digits.",
        TinMatchOutcome.Duplicate =>
            "The same name and TIN were submitted twice. The earlier answer stands.",
        TinMatchOutcome.InvalidRequest =>
            "The IRS could not process the request.",
        _ =>
            $"The IRS returned code {code}, which this application does not recognize.",
    };
}
