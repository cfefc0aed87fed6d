namespace Alrano.Core.TinMatching;

/// <summary>
/// The response code returned for each recipient by TIN matching.
/// Any code outside the known set maps to <see cref="Unrecognized"/>, which is
/// surfaced rather than guessed at.
/// </summary>
public enum TinMatchOutcome
{
    Match = 0,

    MissingOrMalformed = 1,

    NotIssued = 2,

    Mismatch = 3,

    InvalidRequest = 4,

    Duplicate = 5,

    MatchedAsSsn = 6,

    MatchedAsEin = 7,

    MatchedAsEither = 8,

    /// <summary>
    /// Kept at 99, well clear of the known codes 0 to 8.
    /// </summary>
    Unrecognized = 99,
}
