using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using Microsoft.Extensions.Logging;

namespace Alrano.Core.Iris.A2A;

/// <summary>
/// Acquires OAuth 2.0 access tokens for the IRS API Platform by the JSON Web Token flow.
/// </summary>
/// <remarks>
/// <para>
/// One request carries two assertions. The outer one—<c>client_assertion</c>—is signed with the API
/// Client ID's private key and identifies the application. The inner one—<c>assertion</c>—is signed
/// the same way and identifies the IRIS user account the application is acting for. Both are minted
/// here because the key pair belongs to this filer: the IRS holds only the public half, in a JWKS.
/// <see cref="BuildJwt"/> is where the claims of both are set.
/// </para>
/// <para>
/// There is no refresh flow. Tokens are short-lived—about fifteen minutes—and are kept until shortly
/// before they expire, then simply fetched again. Dispose the provider when the app shuts down to
/// release its lock.
/// </para>
/// </remarks>
public sealed class JwtIrisAccessTokenProvider(
    HttpClient httpClient,
    IrisTransmitterOptions options,
    ILogger<JwtIrisAccessTokenProvider> logger,
    TimeProvider? timeProvider = null) : IIrisAccessTokenProvider, IDisposable
{
    private const string JwtBearerGrant = "urn:ietf:params:oauth:grant-type:jwt-bearer";
    private const string JwtBearerAssertion = "urn:ietf:params:oauth:client-assertion-type:jwt-bearer";

    // The two lifetimes are independent: the assertion's fifteen minutes bounds how long IRS may accept
    // the signed request, while the margin decides when this filer stops trusting the token IRS issued
    // in response to it.
    private static readonly TimeSpan AssertionLifetime = TimeSpan.FromMinutes(15);
    private static readonly TimeSpan RenewalMargin = TimeSpan.FromMinutes(2);

    // A transmission can begin while another is still acquiring a token. SemaphoreSlim is
    // asynchronous-aware, so the second caller simply waits.
    private readonly SemaphoreSlim _gate = new(1, 1);

    // Injected rather than owned as DateTimeOffset.UtcNow so a test can decide exactly where a request
    // falls on the expiry boundary instead of racing the wall clock.
    private readonly TimeProvider _time = timeProvider ?? TimeProvider.System;

    private string? _token;
    private DateTimeOffset _expiresAt = DateTimeOffset.MinValue;

    /// <inheritdoc />
    public async Task<string> GetTokenAsync(CancellationToken cancellationToken = default)
    {
        // Evaluated twice: once before taking the lock so that concurrent readers are not serialised
        // behind a request that another of them has already finished, and once inside so that a token
        // acquired by that request is picked up rather than requested again.
        var now = _time.GetUtcNow();
        // The null check must stay first: while no token is held, _expiresAt is MinValue, and
        // subtracting the margin from it would throw. With expires_in of 900, a token fetched at
        // 12:00:00 is reused until 12:13:00.
        if (_token is not null && now < _expiresAt - RenewalMargin)
        {
            return _token;
        }

        // The wait sits outside the try, so a wait that is cancelled never releases a slot it did
        // not take.
        await _gate.WaitAsync(cancellationToken);
        try
        {
            // Sampled again once the lock is held: waiting for it can strand a caller behind another's
            // round trip, so the earlier reading may be stale.
            now = _time.GetUtcNow();
            if (_token is not null && now < _expiresAt - RenewalMargin)
            {
                return _token;
            }

            var (token, lifetime) = await RequestTokenAsync(now, cancellationToken);
            _token = token;
            // The expiry is counted from the moment before the request was sent, so the round trip
            // is charged against the lifetime and the token is never considered valid past its
            // real expiry.
            _expiresAt = now + lifetime;
            // Only the lifetime is logged, never the token itself.
            logger.LogInformation("Obtained an IRIS access token, valid for {Seconds}s.", (int)lifetime.TotalSeconds);
            return token;
        }
        finally
        {
            // This runs on every exit path, including failed requests, so one failed request never
            // blocks later callers.
            _gate.Release();
        }
    }

    private async Task<(string Token, TimeSpan Lifetime)> RequestTokenAsync(DateTimeOffset now, CancellationToken cancellationToken)
    {
        // This runs before any key loading or network call, so incomplete configuration fails
        // without I/O.
        if (!options.HasApiCredentials)
        {
            throw new IrisAuthenticationException("The API Client ID, IRIS user id, key id and signing key are all required to authenticate to the A2A channel.");
        }

        // One key signs both assertions and is disposed once the method returns.
        using var key = LoadSigningKey();
        // Both assertions carry the API Client ID as iss. Only sub differs: the client ID for
        // client_assertion, the IRIS user id for assertion.
        var clientAssertion = BuildJwt(key, options.ApiClientId, now);
        var userAssertion = BuildJwt(key, options.IrisUserId, now);

        // FormUrlEncodedContent percent-encodes each value, which the JWTs' dots, dashes and underscores
        // survive untouched.
        using var content = new FormUrlEncodedContent(new Dictionary<string, string>
        {
            ["grant_type"] = JwtBearerGrant,
            ["assertion"] = userAssertion,
            ["client_assertion_type"] = JwtBearerAssertion,
            ["client_assertion"] = clientAssertion,
        });

        HttpResponseMessage response;
        string body;
        // HttpClient reports its own timeout as TaskCanceledException, so a timeout surfaces here
        // as an authentication failure, just as caller cancellation does.
        try
        {
            response = await httpClient.PostAsync(options.TokenUrl, content, cancellationToken);
            body = await response.Content.ReadAsStringAsync(cancellationToken);
        }
        catch (Exception ex) when (ex is HttpRequestException or TaskCanceledException)
        {
            throw new IrisAuthenticationException($"Could not reach the IRS token endpoint at {options.TokenUrl}: {ex.Message}", ex);
        }

        if (!response.IsSuccessStatusCode)
        {
            // The body is the IRS's own error document; quote a bounded slice of it rather than
            // placing the whole payload in the exception message.
            throw new IrisAuthenticationException(
                $"The IRS token endpoint returned HTTP {(int)response.StatusCode} ({response.ReasonPhrase}). {Summarize(body)}");
        }

        return ReadToken(body);
    }

    private static (string Token, TimeSpan Lifetime) ReadToken(string body)
    {
        try
        {
            using var document = JsonDocument.Parse(body);
            var root = document.RootElement;
            var token = root.TryGetProperty("access_token", out var t) ? t.GetString() : null;
            if (string.IsNullOrWhiteSpace(token))
            {
                throw new IrisAuthenticationException("The token response carried no access token.");
            }

            // When expires_in is absent, fifteen minutes (900 seconds) is assumed.
            var expiresIn = root.TryGetProperty("expires_in", out var e) && e.TryGetInt32(out var seconds) ? seconds : 900;
            return (token, TimeSpan.FromSeconds(expiresIn));
        }
        catch (JsonException ex)
        {
            throw new IrisAuthenticationException($"The token response was not valid JSON: {ex.Message}", ex);
        }
    }

    // RFC 7523 assertions: iss and sub, an audience equal to the token endpoint URL, issue and expiry
    // times, a unique jti, and a kid header naming the key in the JWKS. "nbf" is deliberately omitted,
    // which RFC 7523 permits: a small clock skew between this host and the IRS would otherwise reject
    // an assertion that is otherwise perfectly valid.
    private string BuildJwt(RSA key, string subject, DateTimeOffset now)
    {
        var issued = now.ToUnixTimeSeconds();
        var expires = now.Add(AssertionLifetime).ToUnixTimeSeconds();

        // A fresh id for every assertion, because jti exists precisely so that the IRS can reject one it
        // has already seen. Two requests minted in the same second with identical claims would otherwise
        // be indistinguishable to it.
        var header = new Dictionary<string, object?>
        {
            ["alg"] = "RS256",
            ["kid"] = options.SigningKeyId,
            ["typ"] = "JWT",
        };

        var claims = new Dictionary<string, object?>
        {
            ["iss"] = options.ApiClientId,
            ["sub"] = subject,
            ["aud"] = options.TokenUrl,
            ["iat"] = issued,
            ["exp"] = expires,
            ["jti"] = Guid.NewGuid().ToString("N"),
        };

        var signingInput = $"{Base64Url(JsonSerializer.SerializeToUtf8Bytes(header))}.{Base64Url(JsonSerializer.SerializeToUtf8Bytes(claims))}";
        // RS256 means PKCS#1 v1.5 padding over SHA-256. The signing input is ASCII because
        // base64url uses only ASCII characters.
        var signature = key.SignData(Encoding.ASCII.GetBytes(signingInput), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        return $"{signingInput}.{Base64Url(signature)}";
    }

    // The PEM may be supplied directly; the path is read only when it is not. A PEM that cannot be
    // read here—wrong file, pasted certificate rather than key—is a common way this fails, and "the key
    // is bad" is useless without saying which one.
    private RSA LoadSigningKey()
    {
        var pem = options.SigningKeyPem;
        // An inline PEM always wins, and the path is ignored whenever one is present.
        if (string.IsNullOrWhiteSpace(pem) && !string.IsNullOrWhiteSpace(options.SigningKeyPath))
        {
            try
            {
                pem = File.ReadAllText(options.SigningKeyPath);
            }
            catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
            {
                throw new IrisAuthenticationException($"The signing key at {options.SigningKeyPath} could not be read: {ex.Message}", ex);
            }
        }

        // This also catches a key file that was read but holds only whitespace.
        if (string.IsNullOrWhiteSpace(pem))
        {
            throw new IrisAuthenticationException("No signing key is configured.");
        }

        var key = RSA.Create();
        try
        {
            key.ImportFromPem(pem);
            return key;
        }
        catch (ArgumentException ex)
        {
            // The key is disposed here only because ownership passes to the caller solely on
            // success.
            key.Dispose();
            // The key, not a property of it: IRS verifies against the public half in the JWKS, so what
            // must be loaded here is the private half of that same pair.
            throw new IrisAuthenticationException(
                "The signing key is not a PEM-encoded RSA private key. The IRS verifies against the public half in the JWKS, so this has to be the private half of that same pair.", ex);
        }
    }

    private static string Summarize(string body)
    {
        var trimmed = body.Trim();
        if (trimmed.Length == 0)
        {
            return "The response body was empty.";
        }
        // Responses longer than 400 characters are cut to their first 400, and an ellipsis marks
        // the cut.
        return trimmed.Length <= 400 ? trimmed : trimmed[..400] + "…";
    }

    /// <summary>
    /// Base64url drops the padding and swaps '+' and '/' for '-' and '_'. For example, two zero
    /// bytes give "AAA=" in Base64 and "AAA" here.
    /// </summary>
    private static string Base64Url(byte[] bytes) =>
        Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');

    /// <inheritdoc />
    public void Dispose() => _gate.Dispose();
}

/// <summary>
/// A token provider that involves no network and always succeeds, for dry runs and tests.
/// </summary>
public sealed class MockIrisAccessTokenProvider : IIrisAccessTokenProvider
{
    /// <inheritdoc />
    public Task<string> GetTokenAsync(CancellationToken cancellationToken = default) =>
        Task.FromResult("mock-access-token");
}
