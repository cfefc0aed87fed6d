// Stands in for the IRS servers the product cannot reach here, on the Mock host IrisEndpoints names
// (http://localhost:5215), written from the product's own callers:
//   POST /auth/oauth/v2/token          IRS API Platform OAuth, the RFC 7523 JWT-bearer grant JwtIrisAccessTokenProvider sends
//   POST /IRIntakeAcceptanceA2A/1.0/irisa2a/v1/intake-acceptance
//                                      IRIS A2A intake, the multipart transmission RestIrisTransport sends
//   POST /IRIntakeAcceptanceA2A/1.0/iris/transstatusorack
//                                      IRIS status and acknowledgement, in the shape IrisAckParser reads
//   POST /esrv/api/tinm/request        real-time TIN Matching, the JSON TinMatchClient sends
// Start: dotnet run --project stubs/IrsMock -- --PublicKeyPath <PEM> [--urls http://127.0.0.1:5300] [--Registry <csv>]
// The PEM is the public half of the key the client signs its JWTs with (Iris:SigningKeyPath holds the private half).
// Nothing is canned: a token needs assertions that verify against that key, and every acknowledgement and match
// code is computed from the stored transmission and tin-registry.csv. Transmissions live in memory only.

using System.Buffers.Text;
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Xml;
using System.Xml.Linq;

namespace Alrano.Stubs.IrsMock;

public static class IrsMockApp
{
    private const string JwtBearerGrant = "urn:ietf:params:oauth:grant-type:jwt-bearer";
    private const string JwtBearerAssertion = "urn:ietf:params:oauth:client-assertion-type:jwt-bearer";
    private const int TokenLifetimeSeconds = 900;

    public static void Main(string[] args) => Build(args).Run();

    /// <summary>The stand-in, not yet started. Settings come from the command line or configuration:
    /// urls (default http://localhost:5215), PublicKeyPath (required), Registry (default: tin-registry.csv beside the app).</summary>
    public static WebApplication Build(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        if (string.IsNullOrWhiteSpace(builder.Configuration["urls"]))
        {
            builder.WebHost.UseUrls("http://localhost:5215");
        }
        var app = builder.Build();

        var keyPath = app.Configuration["PublicKeyPath"] ?? throw new InvalidOperationException(
            "Start the stand-in with --PublicKeyPath <PEM of the public key the IRIS client signs its JWTs with>.");
        var publicKey = RSA.Create();
        publicKey.ImportFromPem(File.ReadAllText(keyPath));
        var registry = Registry.Load(app.Configuration["Registry"] ?? Path.Combine(AppContext.BaseDirectory, "tin-registry.csv"));

        var tokens = new ConcurrentDictionary<string, DateTimeOffset>();
        var transmissions = new ConcurrentDictionary<string, XDocument>(); // by receipt id
        var receipts = 0L;

        bool Authorized(HttpRequest request) =>
            request.Headers.Authorization.ToString() is var header
            && header.StartsWith("Bearer ", StringComparison.Ordinal)
            && tokens.TryGetValue(header[7..], out var expires) && expires > DateTimeOffset.UtcNow;

        app.MapPost("/auth/oauth/v2/token", async (HttpRequest request) =>
        {
            var form = request.HasFormContentType ? await request.ReadFormAsync() : null;
            if ((string?)form?["grant_type"] != JwtBearerGrant || (string?)form?["client_assertion_type"] != JwtBearerAssertion)
            {
                return OAuthError("unsupported_grant_type", "Expected the JWT-bearer grant with a JWT client assertion.");
            }

            // The audience is this endpoint's own URL, which is what the client was configured to post to.
            var audience = $"{request.Scheme}://{request.Host}{request.PathBase}{request.Path}";
            var problem = CheckAssertion(form["client_assertion"], "client assertion", publicKey, audience, isClient: true)
                ?? CheckAssertion(form["assertion"], "user assertion", publicKey, audience, isClient: false);
            if (problem is not null)
            {
                return OAuthError("invalid_grant", problem);
            }

            var token = Base64Url.EncodeToString(RandomNumberGenerator.GetBytes(32));
            tokens[token] = DateTimeOffset.UtcNow.AddSeconds(TokenLifetimeSeconds);
            return Results.Json(new { access_token = token, token_type = "Bearer", expires_in = TokenLifetimeSeconds });
        });

        app.MapPost("/IRIntakeAcceptanceA2A/1.0/irisa2a/v1/intake-acceptance", async (HttpRequest request) =>
        {
            if (!Authorized(request))
            {
                return IrisError(401, "The bearer token is missing, unknown or expired.");
            }
            var file = request.HasFormContentType ? (await request.ReadFormAsync()).Files["file"] : null;
            if (file is null)
            {
                return IrisError(400, "Expected multipart/form-data with the transmission in a part named file.");
            }

            XDocument transmission;
            try
            {
                await using var stream = file.OpenReadStream();
                transmission = XDocument.Load(stream);
            }
            catch (XmlException ex)
            {
                return IrisError(400, "The transmission is not well-formed XML: " + ex.Message);
            }

            var utid = Value(transmission.Root, "UniqueTransmissionId");
            if (transmission.Root?.Name.LocalName != "IRTransmission" || utid is null)
            {
                return IrisError(400, "The file is not an IRTransmission with a UniqueTransmissionId.");
            }
            if (transmissions.Values.Any(t => Value(t.Root, "UniqueTransmissionId") == utid))
            {
                return IrisError(400, $"The UniqueTransmissionId {utid} has already been received.");
            }

            var receiptId = $"{DateTime.UtcNow:yyyy}-{Interlocked.Increment(ref receipts):D11}";
            transmissions[receiptId] = transmission;
            return Xml(200, new XElement("IntakeAcceptanceResponse",
                new XElement("UniqueTransmissionId", utid),
                new XElement("ReceiptId", receiptId),
                new XElement("TransmissionStatusCd", "Processing")));
        });

        app.MapPost("/IRIntakeAcceptanceA2A/1.0/iris/transstatusorack", async (HttpRequest request) =>
        {
            if (!Authorized(request))
            {
                return IrisError(401, "The bearer token is missing, unknown or expired.");
            }
            XElement query;
            try
            {
                query = XElement.Parse(await new StreamReader(request.Body).ReadToEndAsync());
            }
            catch (XmlException ex)
            {
                return IrisError(400, "The status request is not well-formed XML: " + ex.Message);
            }

            var searchId = Value(query, "searchId");
            var byUtid = Value(query, "searchParameterTypeCd") == "UTID";
            var found = transmissions.FirstOrDefault(t =>
                byUtid ? Value(t.Value.Root, "UniqueTransmissionId") == searchId : t.Key == searchId);
            return Xml(200, found.Value is null
                ? new XElement("TransStatusOrAckResponse", new XElement("TransmissionStatusCd", "NotFound"))
                : Acknowledge(found.Key, found.Value, registry));
        });

        app.MapPost("/esrv/api/tinm/request", async (HttpRequest request) =>
        {
            if (!Authorized(request))
            {
                return Results.Json(new { error = "invalid_token" }, statusCode: 401);
            }
            TinCheck? check;
            try
            {
                check = await request.ReadFromJsonAsync<TinCheck>();
            }
            catch (JsonException)
            {
                check = null;
            }
            return Results.Json(new { matchIndicator = check is null ? 4 : registry.Match(check) });
        });

        return app;
    }

    /// <summary>
    /// The acknowledgement of one stored transmission. A record is rejected when its recipient TIN is
    /// missing, is not nine digits, or is one the registry has no holder for (the stand-in's own rule);
    /// its error sits in a RecordResultGrp beside the record's RecordId, and the counts are explicit.
    /// </summary>
    private static XElement Acknowledge(string receiptId, XDocument transmission, Registry registry)
    {
        var ns = transmission.Root!.Name.Namespace;
        var submissions = new List<XElement>();
        int accepted = 0, rejected = 0;
        foreach (var (group, g) in transmission.Root.Elements(ns + "IRSubmission1Grp").Select((e, i) => (e, i + 1)))
        {
            var results = new List<XElement>();
            foreach (var (detail, d) in group.Elements(ns + "IRSubmission1Detail").Elements().Select((e, i) => (e, i + 1)))
            {
                var tin = detail.Element(ns + "RecipientDetail")?.Element(ns + "TIN")?.Value.Trim();
                (string Code, string Message)? error = tin is not { Length: 9 } || !tin.All(char.IsAsciiDigit)
                    ? ("RecipientTinInvalid", "The recipient TIN is missing or is not nine digits.")
                    : !registry.Holds(tin) ? ("RecipientTinNotIssued", "The recipient TIN has not been issued.") : null;
                if (error is null) accepted++; else rejected++;
                results.Add(new XElement("RecordResultGrp",
                    new XElement("RecordId", detail.Element(ns + "RecordId")?.Value ?? d.ToString()),
                    error is not { } e ? null : new XElement("ErrorInformationGrp",
                        new XElement("ErrorMessageCd", e.Code),
                        new XElement("ErrorMessageTxt", e.Message),
                        new XElement("ElementPathTxt",
                            $"IRTransmission/IRSubmission1Grp[{g}]/IRSubmission1Detail/{detail.Name.LocalName}[{d}]/RecipientDetail/TIN"),
                        tin is null ? null : new XElement("ErrorValueTxt", tin))));
            }
            var groupRejected = results.Count(r => r.Element("ErrorInformationGrp") is not null);
            submissions.Add(new XElement("SubmissionResultGrp",
                new XElement("SubmissionId", Value(group, "SubmissionId")),
                new XElement("SubmissionStatusCd", Status(results.Count - groupRejected, groupRejected)),
                results));
        }

        return new XElement("TransStatusOrAckResponse",
            new XElement("UniqueTransmissionId", Value(transmission.Root, "UniqueTransmissionId")),
            new XElement("ReceiptId", receiptId),
            new XElement("TransmissionStatusCd", Status(accepted, rejected)),
            new XElement("AcceptedRecordCnt", accepted),
            new XElement("RejectedRecordCnt", rejected),
            submissions);
    }

    private static string Status(int accepted, int rejected) =>
        rejected == 0 ? "Accepted" : accepted == 0 ? "Rejected" : "AcceptedWithErrors";

    /// <summary>Why an assertion is refused, or null: RS256 signed by the registered key, this endpoint as
    /// audience, not expired, and for the client assertion iss = sub (the API Client ID).</summary>
    private static string? CheckAssertion(string? jwt, string name, RSA key, string audience, bool isClient)
    {
        var parts = jwt?.Split('.');
        if (parts is not { Length: 3 })
        {
            return $"The {name} is not a JWT.";
        }
        try
        {
            using var header = JsonDocument.Parse(Base64Url.DecodeFromChars(parts[0]));
            if (header.RootElement.GetProperty("alg").GetString() != "RS256")
            {
                return $"The {name} is not signed with RS256.";
            }
            if (!key.VerifyData(Encoding.ASCII.GetBytes(parts[0] + "." + parts[1]), Base64Url.DecodeFromChars(parts[2]),
                    HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1))
            {
                return $"The {name}'s signature does not verify against the registered public key.";
            }
            using var payload = JsonDocument.Parse(Base64Url.DecodeFromChars(parts[1]));
            var claims = payload.RootElement;
            if (claims.GetProperty("aud").GetString() != audience)
            {
                return $"The {name}'s audience is not {audience}.";
            }
            if (claims.GetProperty("exp").GetInt64() <= DateTimeOffset.UtcNow.ToUnixTimeSeconds())
            {
                return $"The {name} has expired.";
            }
            var subject = claims.GetProperty("sub").GetString();
            if (string.IsNullOrEmpty(subject) || (isClient && claims.GetProperty("iss").GetString() != subject))
            {
                return $"The {name} names no subject, or a client assertion whose issuer is not its subject.";
            }
            return null;
        }
        catch (Exception ex) when (ex is JsonException or KeyNotFoundException or FormatException or InvalidOperationException)
        {
            return $"The {name} is malformed: {ex.Message}";
        }
    }

    private static IResult OAuthError(string error, string description) =>
        Results.Json(new { error, error_description = description }, statusCode: 400);

    private static IResult IrisError(int status, string message) =>
        Xml(status, new XElement("ErrorResponse", new XElement("ErrorMessageTxt", message)));

    private static IResult Xml(int status, XElement body) =>
        Results.Content(new XDeclaration("1.0", "UTF-8", null) + Environment.NewLine + body, "application/xml", Encoding.UTF8, status);

    private static string? Value(XElement? root, string localName) =>
        root?.Descendants().FirstOrDefault(e => e.Name.LocalName == localName)?.Value.Trim() is { Length: > 0 } value ? value : null;

    private sealed record TinCheck(string? TinType, string? Tin, string? Name);

    /// <summary>tin-registry.csv: who holds which TIN, as the IRS records would say.</summary>
    private sealed class Registry(List<(string Tin, string Type, string Name)> entries)
    {
        public static Registry Load(string path) => new(File.ReadLines(path)
            .Where(line => line.Length > 0 && !line.StartsWith('#') && !line.StartsWith("tin,", StringComparison.Ordinal))
            .Select(line => line.Split(',', 3))
            .Select(f => (f[0].Trim(), f[1].Trim().ToUpperInvariant(), f[2].Trim()))
            .ToList());

        public bool Holds(string tin) => entries.Any(e => e.Tin == tin);

        /// <summary>The IRS match code (Pub 2108A): 0 match, 1 missing or not nine digits, 2 not issued,
        /// 3 name does not go with the TIN, 4 invalid request, 6/7/8 matched as SSN/EIN/both for an unknown type.</summary>
        public int Match(TinCheck check)
        {
            if (string.IsNullOrWhiteSpace(check.Name) || check.Tin is not { Length: 9 } tin || !tin.All(char.IsAsciiDigit))
            {
                return 1;
            }
            var type = check.TinType?.Trim().ToUpperInvariant();
            if (type is not ("SSN" or "EIN" or "UNKNOWN"))
            {
                return 4;
            }
            var held = entries.Where(e => e.Tin == tin && (type == "UNKNOWN" || e.Type == type)).ToList();
            if (held.Count == 0)
            {
                return 2;
            }
            var matched = held.Where(e => NameKey(e.Name) == NameKey(check.Name)).Select(e => e.Type).Distinct().ToList();
            return matched.Count == 0 ? 3 : type != "UNKNOWN" ? 0 : matched.Count > 1 ? 8 : matched[0] == "SSN" ? 6 : 7;
        }

        private static string NameKey(string name) =>
            string.Join(' ', new string(name.ToUpperInvariant().Select(c => char.IsLetterOrDigit(c) ? c : ' ').ToArray())
                .Split(' ', StringSplitOptions.RemoveEmptyEntries));
    }
}
