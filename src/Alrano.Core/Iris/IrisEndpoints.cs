using Alrano.Core.Domain;

namespace Alrano.Core.Iris;

/// <summary>
/// Where IRIS is reached. The hosts are the IRS API Platform URLs for the A2A product:
/// A2A ATS goes to api.alt.www4.irs.gov and production to api.www4.irs.gov. The paths beneath
/// each are fixed. Any other environment falls back to a local mock.
/// </summary>
public static class IrisEndpoints
{
    private const string ProductionHost = "https://api.www4.irs.gov";
    private const string AtsHost = "https://api.alt.www4.irs.gov";
    /// <summary>
    /// Every environment other than Ats and Production, the default value included, lands here,
    /// over plain HTTP.
    /// </summary>
    private const string MockHost = "http://localhost:5215";

    private const string TokenPath = "/auth/oauth/v2/token";
    private const string IntakePath = "/IRIntakeAcceptanceA2A/1.0/irisa2a/v1/intake-acceptance";
    private const string StatusPath = "/IRIntakeAcceptanceA2A/1.0/iris/transstatusorack";

    /// <summary>The host for an environment. A configured endpoint in the "Iris" section, when it is set, wins.</summary>
    public static string Host(IrisEnvironment environment) => environment switch
    {
        IrisEnvironment.Ats => AtsHost,
        IrisEnvironment.Production => ProductionHost,
        _ => MockHost,
    };

    public static string Token(IrisEnvironment environment) => Host(environment) + TokenPath;
    public static string Intake(IrisEnvironment environment) => Host(environment) + IntakePath;
    public static string Status(IrisEnvironment environment) => Host(environment) + StatusPath;
}
