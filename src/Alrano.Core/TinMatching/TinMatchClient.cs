/*
 * Checks one name and TIN against the IRS matching service in real time and turns the reply into a
 * TinMatchResult. CheckAsync first normalizes the TIN and answers a wrong-length number locally.
 * Otherwise it fetches a bearer token, posts a JSON body to the endpoint for the configured
 * environment and hands the reply to Parse. Authentication, transport, HTTP status and parse
 * failures all become TinMatchUnavailableException, so callers can tell "could not ask" apart from
 * an answer such as a mismatch.
 */
using System.Net;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using Alrano.Core.Domain;
using Alrano.Core.Iris;
using Alrano.Core.Iris.A2A;
using Alrano.Core.Validation;
using Microsoft.Extensions.Logging;

namespace Alrano.Core.TinMatching;

/// <summary>
/// Real time TIN matching against the IRS by REST.
/// </summary>
public class TinMatchClient
{
    private readonly HttpClient _http;
    private readonly IrisTransmitterOptions _options;
    private readonly IIrisAccessTokenProvider _tokens;
    private readonly ILogger<TinMatchClient> _logger;
    private readonly TimeProvider _time;

    public TinMatchClient(HttpClient httpClient, IrisTransmitterOptions options,
        IIrisAccessTokenProvider tokens, ILogger<TinMatchClient> logger,
        TimeProvider? timeProvider = null)
    {
        _http = httpClient;
        _options = options;
        _tokens = tokens;
        _logger = logger;
        // With no time provider the system clock is used; tests can pass their own to fix
        // CheckedUtc.
        _time = timeProvider ?? TimeProvider.System;
    }

    public async Task<TinMatchResult> CheckAsync(string name, string tin, TinType tinType,
        CancellationToken cancellationToken = default)
    {
        // The clock is read once, before any network work, so every result from this call,
        // including the local malformed one, carries the same start time.
        var now = _time.GetUtcNow();

        var digits = TinValidator.Normalize(tin);
        // A normalized TIN of eight digits, for example, returns code 1 at once, with no token
        // fetched and no request sent.
        if (digits.Length != 9)
            return TinMatchResult.From((int)TinMatchOutcome.MissingOrMalformed, now);

        var endpoint = TinMatchEndpoints.For(_options.Environment);

        string accessToken;
        try
        {
            accessToken = await _tokens.GetTokenAsync(cancellationToken);
        }
        catch (IrisAuthenticationException ex)
        {
            // Token failures are rewrapped so callers catch a single exception type whenever the
            // service could not be consulted.
            throw new TinMatchUnavailableException(
                "Could not authenticate to the TIN Matching API: " + ex.Message, ex);
        }

        // The name is trimmed, and the type is sent as text from RequestTinType rather than the
        // bulk file's numeric code.
        var requestBody = JsonSerializer.Serialize(new
        {
            tinType = RequestTinType(tinType),
            tin = digits,
            name = name.Trim(),
        });

        using var request = new HttpRequestMessage(HttpMethod.Post, endpoint);

        HttpResponseMessage response;
        string text;
        try
        {
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            request.Content = new StringContent(requestBody, Encoding.UTF8, "application/json");

            response = await _http.SendAsync(request, cancellationToken);
            text = await response.Content.ReadAsStringAsync(cancellationToken);
        }
        catch (Exception ex) when (ex is HttpRequestException or TaskCanceledException)
        {
            // A timeout or a cancelled token surfaces from HttpClient as TaskCanceledException and
            // is reported here as unavailable, like a connection failure.
            throw new TinMatchUnavailableException(
                "Could not reach the TIN Matching API at " + endpoint + ": " + ex.Message, ex);
        }

        // Only the status decides failure; the body has already been read but is not included in
        // the exception message.
        if (!response.IsSuccessStatusCode)
        {
            _logger.LogWarning("TIN Matching returned HTTP {Status} for a check.", (int)response.StatusCode);
            throw new TinMatchUnavailableException(
                $"The TIN Matching API returned HTTP {(int)response.StatusCode} " +
                $"({response.ReasonPhrase}).");
        }

        return Parse(text, now);
    }

    /// <summary>
    /// The response property name is not confirmed against a live response, so the common
    /// candidates are tried and the raw text is kept on the result.
    /// </summary>
    private static TinMatchResult Parse(string responseText, DateTimeOffset now)
    {
        try
        {
            using var document = JsonDocument.Parse(responseText);
            var root = document.RootElement;

            // Candidates are tried in this order, and the first that holds an integer wins. A
            // reply of {"code":"3"} gives Mismatch, while a candidate holding a boolean is passed
            // over for the next.
            foreach (var candidate in new[]
            {
                "matchIndicator", "matchIndicatorCd", "tinMatchIndicator", "responseCode", "code", "result",
            })
            {
                if (!root.TryGetProperty(candidate, out var element)) continue;

                if (element.ValueKind == JsonValueKind.Number && element.TryGetInt32(out var number))
                    return TinMatchResult.From(number, now, responseText);

                if (element.ValueKind == JsonValueKind.String &&
                    int.TryParse(element.GetString(), out var parsed))
                    return TinMatchResult.From(parsed, now, responseText);
            }

            // This exception is not a JsonException, so the catch below lets it through unchanged.
            throw new TinMatchUnavailableException(
                "The TIN Matching response carried no recognizable match code. " +
                "The property name needs reconciling against the live service.");
        }
        catch (JsonException ex)
        {
            throw new TinMatchUnavailableException(
                "The TIN Matching response was not valid JSON: " + ex.Message, ex);
        }
    }

    /// <summary>
    /// ITIN and ATIN are sent as "SSN"; any other type that is not an EIN goes as "UNKNOWN".
    /// </summary>
    private static string RequestTinType(TinType tinType) => tinType switch
    {
        TinType.Ein => "EIN",
        TinType.Ssn => "SSN",
        TinType.Itin or TinType.Atin => "SSN",
        _ => "UNKNOWN",
    };
}

/// <summary>
/// Matching could not be consulted. Distinct from a TIN that does not match, which is an
/// answer rather than a failure.
/// </summary>
public class TinMatchUnavailableException : Exception
{
    public TinMatchUnavailableException(string message, Exception? inner = null) : base(message, inner) { }
}
