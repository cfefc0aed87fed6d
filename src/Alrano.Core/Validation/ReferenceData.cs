/*
 * Holds the code lists the validators check forms against, and four lookups over them. Every list
 * except WagerTypes is built with an ordinal case-insensitive comparer, and each lookup trims its
 * argument before the check, so " ny " passes IsValidState as NY. The first three lookups answer
 * false for null. ParticipatesInCombinedFiling calls Trim on its argument directly, so it needs a
 * non-null state. BatchValidator calls IsValidState for an issuer with a blank or US country, and
 * IsValidCountry for any other.
 */
namespace Alrano.Core.Validation;

/// <summary>
/// The fixed lists the forms are checked against: USPS state codes, country codes, the W-2G
/// wager types, the states without an income tax and the states in the Combined Federal/State
/// Filing Program. Codes are matched without regard to case or surrounding spaces.
/// </summary>
public static class ReferenceData
{
    /// <summary>USPS codes for the states, the District of Columbia, the territories and the armed forces.</summary>
    public static readonly IReadOnlyDictionary<string, string> States = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
    {
        ["AL"] = "Alabama", ["AK"] = "Alaska", ["AZ"] = "Arizona", ["AR"] = "Arkansas", ["CA"] = "California",
        ["CO"] = "Colorado", ["CT"] = "Connecticut", ["DE"] = "Delaware", ["DC"] = "District of Columbia",
        ["FL"] = "Florida", ["GA"] = "Georgia", ["HI"] = "Hawaii", ["ID"] = "Idaho", ["IL"] = "Illinois",
        ["IN"] = "Indiana", ["IA"] = "Iowa", ["KS"] = "Kansas", ["KY"] = "Kentucky", ["LA"] = "Louisiana",
        ["ME"] = "Maine", ["MD"] = "Maryland", ["MA"] = "Massachusetts", ["MI"] = "Michigan", ["MN"] = "Minnesota",
        ["MS"] = "Mississippi", ["MO"] = "Missouri", ["MT"] = "Montana", ["NE"] = "Nebraska", ["NV"] = "Nevada",
        ["NH"] = "New Hampshire", ["NJ"] = "New Jersey", ["NM"] = "New Mexico", ["NY"] = "New York",
        ["NC"] = "North Carolina", ["ND"] = "North Dakota", ["OH"] = "Ohio", ["OK"] = "Oklahoma", ["OR"] = "Oregon",
        ["PA"] = "Pennsylvania", ["RI"] = "Rhode Island", ["SC"] = "South Carolina", ["SD"] = "South Dakota",
        ["TN"] = "Tennessee", ["TX"] = "Texas", ["UT"] = "Utah", ["VT"] = "Vermont", ["VA"] = "Virginia",
        ["WA"] = "Washington", ["WV"] = "West Virginia", ["WI"] = "Wisconsin", ["WY"] = "Wyoming",
        ["AS"] = "American Samoa", ["GU"] = "Guam", ["MP"] = "Northern Mariana Islands", ["PR"] = "Puerto Rico",
        ["VI"] = "U.S. Virgin Islands", ["FM"] = "Federated States of Micronesia", ["MH"] = "Marshall Islands",
        ["PW"] = "Palau", ["AA"] = "Armed Forces Americas", ["AE"] = "Armed Forces Europe",
        ["AP"] = "Armed Forces Pacific",
    };

    /// <summary>Countries payees commonly live in, by ISO 3166-1 two-letter code.</summary>
    public static readonly IReadOnlyDictionary<string, string> CommonCountries = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
    {
        ["US"] = "United States", ["AR"] = "Argentina", ["AU"] = "Australia", ["AT"] = "Austria",
        ["BE"] = "Belgium", ["BR"] = "Brazil", ["CA"] = "Canada", ["CL"] = "Chile", ["CN"] = "China",
        ["CO"] = "Colombia", ["CZ"] = "Czech Republic", ["DK"] = "Denmark", ["EG"] = "Egypt", ["FI"] = "Finland",
        ["FR"] = "France", ["DE"] = "Germany", ["GR"] = "Greece", ["HK"] = "Hong Kong", ["HU"] = "Hungary",
        ["IN"] = "India", ["ID"] = "Indonesia", ["IE"] = "Ireland", ["IL"] = "Israel", ["IT"] = "Italy",
        ["JP"] = "Japan", ["KE"] = "Kenya", ["MY"] = "Malaysia", ["MX"] = "Mexico", ["NL"] = "Netherlands",
        ["NZ"] = "New Zealand", ["NG"] = "Nigeria", ["NO"] = "Norway", ["PK"] = "Pakistan", ["PE"] = "Peru",
        ["PH"] = "Philippines", ["PL"] = "Poland", ["PT"] = "Portugal", ["RO"] = "Romania", ["SA"] = "Saudi Arabia",
        ["SG"] = "Singapore", ["ZA"] = "South Africa", ["KR"] = "South Korea", ["ES"] = "Spain", ["SE"] = "Sweden",
        ["CH"] = "Switzerland", ["TW"] = "Taiwan", ["TH"] = "Thailand", ["TR"] = "Turkey", ["UA"] = "Ukraine",
        ["AE"] = "United Arab Emirates", ["GB"] = "United Kingdom", ["VN"] = "Vietnam",
    };

    /// <summary>Every ISO 3166-1 two-letter country code.</summary>
    private static readonly HashSet<string> IsoCountryCodes = new(
        ("AD AE AF AG AI AL AM AO AQ AR AS AT AU AW AX AZ BA BB BD BE BF BG BH BI BJ BL BM BN BO BQ BR BS BT BV BW " +
         "BY BZ CA CC CD CF CG CH CI CK CL CM CN CO CR CU CV CW CX CY CZ DE DJ DK DM DO DZ EC EE EG EH ER ES ET FI " +
         "FJ FK FM FO FR GA GB GD GE GF GG GH GI GL GM GN GP GQ GR GS GT GU GW GY HK HM HN HR HT HU ID IE IL IM IN " +
         "IO IQ IR IS IT JE JM JO JP KE KG KH KI KM KN KP KR KW KY KZ LA LB LC LI LK LR LS LT LU LV LY MA MC MD ME " +
         "MF MG MH MK ML MM MN MO MP MQ MR MS MT MU MV MW MX MY MZ NA NC NE NF NG NI NL NO NP NR NU NZ OM PA PE PF " +
         "PG PH PK PL PM PN PR PS PT PW PY QA RE RO RS RU RW SA SB SC SD SE SG SH SI SJ SK SL SM SN SO SR SS ST SV " +
         "SX SY SZ TC TD TF TG TH TJ TK TL TM TN TO TR TT TV TW TZ UA UG UM US UY UZ VA VC VE VG VI VN VU WF WS YE " +
         "YT ZA ZM ZW").Split(' '),
        StringComparer.OrdinalIgnoreCase);

    /// <summary>W-2G box 3 type-of-wager codes (IRS Publication 1220).</summary>
    public static readonly IReadOnlyDictionary<string, string> WagerTypes = new Dictionary<string, string>
    {
        ["1"] = "Horse race track (or off-track betting of a horse track nature)",
        ["2"] = "Dog race track (or off-track betting of a dog track nature)",
        ["3"] = "Jai-alai",
        ["4"] = "State-conducted lottery",
        ["5"] = "Keno",
        ["6"] = "Bingo",
        ["7"] = "Slot machines",
        ["8"] = "Poker winnings",
        ["9"] = "Any other type of gambling winnings",
    };

    /// <summary>States that levy no personal income tax on wages, so withhold none.</summary>
    public static readonly IReadOnlySet<string> StatesWithoutIncomeTax = new HashSet<string>(
        ["AK", "FL", "NV", "NH", "SD", "TN", "TX", "WA", "WY"], StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// States the IRS forwards returns to under the Combined Federal/State Filing Program
    /// (IRS Publication 1220). The list changes from year to year.
    /// </summary>
    public static readonly IReadOnlySet<string> CombinedFederalStateFilingStates = new HashSet<string>(
        ["AL", "AZ", "AR", "CA", "CO", "CT", "DE", "DC", "GA", "HI", "ID", "IN", "KS", "LA", "ME", "MD",
         "MA", "MI", "MN", "MS", "MO", "MT", "NE", "NJ", "NM", "NC", "ND", "OH", "OK", "PA", "SC", "WI"],
        StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Null and blank both fail: an empty or all-space code trims to "", which is not a key, so a
    /// US issuer with no state gets ISSUER_STATE_INVALID from BatchValidator. Territory and
    /// armed-forces codes such as PR or AE pass, because States holds them alongside the fifty
    /// states and DC.
    /// </summary>
    public static bool IsValidState(string? code) => code is not null && States.ContainsKey(code.Trim());

    /// <summary>
    /// Checks the full private ISO set rather than CommonCountries, so a code outside the shorter
    /// list still passes. " gb " trims to GB and matches in any case. US is in the set, but
    /// BatchValidator never reaches this check for a US issuer, because that branch goes to the
    /// state and ZIP checks instead.
    /// </summary>
    public static bool IsValidCountry(string? code) => code is not null && IsoCountryCodes.Contains(code.Trim());

    /// <summary>
    /// WagerTypes uses the default comparer, which makes no difference because its keys are the
    /// single digits 1 to 9. " 7 " trims to 7 and passes, while "07" or "10" fail.
    /// </summary>
    public static bool IsValidWagerType(string? code) => code is not null && WagerTypes.ContainsKey(code.Trim());

    /// <summary>
    /// The parameter is a non-nullable string and Trim is called on it directly, so a null argument
    /// throws NullReferenceException instead of returning false. An empty string trims to "", which
    /// is not in the set, so it returns false.
    /// </summary>
    public static bool ParticipatesInCombinedFiling(string state) => CombinedFederalStateFilingStates.Contains(state.Trim());
}
