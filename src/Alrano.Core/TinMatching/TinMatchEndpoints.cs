using Alrano.Core.Domain;

namespace Alrano.Core.TinMatching;

/// <summary>
/// The TIN Matching endpoints on IRS.gov. Unlike transmission, the host depends on nothing
/// but the environment.
/// </summary>
public static class TinMatchEndpoints
{
    private const string ProductionHost = "https://api.www4.irs.gov";
    private const string TestHost = "https://api.alt.irs.gov";
    private const string Path = "/esrv/api/tinm/request";

    /// <summary>
    /// Path is appended to whichever host the switch yields, including the fallback. Any
    /// environment other than Production and Ats uses the transmission host.
    /// </summary>
    public static string For(IrisEnvironment environment) => environment switch
    {
        IrisEnvironment.Production => ProductionHost,
        IrisEnvironment.Ats => TestHost,
        _ => Iris.IrisEndpoints.Host(environment),
    } + Path;
}
