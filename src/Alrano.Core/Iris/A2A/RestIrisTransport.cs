/*
 * Posts an XML transmission to the IRS at the configured transmit URL as a multipart file part
 * under a bearer token, and later asks the status URL for its acknowledgement. TransmitAsync
 * fetches a token, sends, and turns the reply into a result: an empty payload, a failed
 * authentication, a timeout, an unreachable endpoint, a non-success status, unparseable XML, error
 * elements or a missing receipt id each become a Failure, and only a found receipt id gives
 * Success. GetAcknowledgementAsync searches by that receipt id, or by the transmission id when the
 * receipt is blank, and hands the reply to IrisAckParser. Non-success replies and the caught HTTP,
 * cancellation and authentication errors there yield Pending instead of an exception.
 */
using System.Net.Http.Headers;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Alrano.Core.Domain;
using Microsoft.Extensions.Logging;

namespace Alrano.Core.Iris.A2A;

/// <summary>
/// Bearer-token transport to the IRS over HTTPS.
///
/// The request is `multipart/form-data` with the return as a file part, rather than a bare
/// envelope. The payload you built is transmitted as it stands.
///
/// One request per transmission.
/// </summary>
public sealed class RestIrisTransport : IIrisTransport
{
    /// <summary>
    /// Sent as the Accept type on both requests and as the content type of the status request body.
    /// </summary>
    private const string XmlMediaType = "application/xml";
    /// <summary>
    /// Form field name under which the payload travels in the multipart body.
    /// </summary>
    private const string AttachmentPartName = "file";

    private readonly HttpClient _http;
    private readonly IrisTransmitterOptions _options;
    private readonly IIrisAccessTokenProvider _tokens;
    private readonly ILogger<RestIrisTransport> _logger;

    public RestIrisTransport(
        HttpClient httpClient,
        IrisTransmitterOptions options,
        IIrisAccessTokenProvider tokens,
        ILogger<RestIrisTransport> logger)
    {
        _http = httpClient;
        _options = options;
        _tokens = tokens;
        _logger = logger;
    }

    public IrisEnvironment Environment => _options.Environment;

    public async Task<IrisTransmitResult> TransmitAsync(
        XDocument payload, string uniqueTransmissionId, CancellationToken cancellationToken = default)
    {
        // Checked before a token is requested, so an empty document costs no network call.
        if (payload.Root == null)
            return IrisTransmitResult.Failure("The transmission payload is empty.", null);

        string token;
        // A token is requested on each transmission; an authentication failure returns before
        // anything is sent, which is why there is no response text to attach.
        try { token = await _tokens.GetTokenAsync(cancellationToken); }
        catch (IrisAuthenticationException ex)
        {
            _logger.LogError(ex, "Could not authenticate before transmitting {Utid}.", uniqueTransmissionId);
            return IrisTransmitResult.Failure($"Could not authenticate to the IRS: {ex.Message}", null);
        }

        _logger.LogInformation("Transmitting {Utid} to {Environment} at {Endpoint}.",
            uniqueTransmissionId, _options.Environment, _options.TransmitUrl);

        HttpResponseMessage response;
        string responseText;
        try
        {
            // Building and sending sit inside one try so that timeouts and connection errors from
            // either await become Failure results.
            using var request = new HttpRequestMessage(HttpMethod.Post, _options.TransmitUrl);
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
            request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue(XmlMediaType));
            request.Content = BuildAttachment(payload, uniqueTransmissionId);

            response = await _http.SendAsync(request, cancellationToken);
            // The body is read even for error statuses so that DescribeError can quote the IRS's
            // own message.
            responseText = await response.Content.ReadAsStringAsync(cancellationToken);
        }
        catch (TaskCanceledException ex) when (!cancellationToken.IsCancellationRequested)
        {
            _logger.LogError(ex, "Transmission {Utid} timed out.", uniqueTransmissionId);
            return IrisTransmitResult.Failure(
                "The request to the IRS timed out. It is not known whether the transmission was received. " +
                "Check for an acknowledgement under this transmission id before sending it again — " +
                "resending creates a duplicate filing.",
                null);
        }
        catch (HttpRequestException ex)
        {
            _logger.LogError(ex, "Transmission {Utid} could not reach the IRS.", uniqueTransmissionId);
            return IrisTransmitResult.Failure($"Could not reach the IRS endpoint: {ex.Message}", null);
        }

        // A non-success status is reported before any attempt to read a receipt, and the raw body
        // is kept on the result.
        if (!response.IsSuccessStatusCode)
        {
            var detail = DescribeError(response.StatusCode, responseText);
            _logger.LogError("Transmission {Utid} rejected with HTTP {Status}: {Detail}",
                uniqueTransmissionId, (int)response.StatusCode, detail);
            return IrisTransmitResult.Failure(detail, responseText);
        }

        // A 2xx reply can still be a failure: ReadTransmitResponse looks for error elements and a
        // receipt id.
        return ReadTransmitResponse(responseText, uniqueTransmissionId);
    }

    /// <summary>
    /// The XML declaration, when the document has one, is repeated on the part itself; it is
    /// easy to lose when the document is re-serialised.
    /// </summary>
    private static MultipartFormDataContent BuildAttachment(XDocument payload, string utid)
    {
        // The declaration already says UTF-8, which is enough for the receiver. No byte order
        // mark is written ahead of the XML prolog, so the part stays well-formed.
        var content = new StringContent(
            payload.Declaration == null
                ? payload.ToString(SaveOptions.DisableFormatting)
                : payload.Declaration + payload.ToString(SaveOptions.DisableFormatting),
            Encoding.UTF8);
        content.Headers.ContentType = new MediaTypeHeaderValue("text/xml") { CharSet = "utf-8" };

        // The file name is the transmission id up to its first colon; an id "A:B" gives "A.xml",
        // and an id with no colon is used whole.
        var filename = utid.Split(':')[0] + ".xml";

        return new MultipartFormDataContent
        {
            { content, AttachmentPartName, filename }
        };
    }

    private IrisTransmitResult ReadTransmitResponse(string responseText, string uniqueTransmissionId)
    {
        XDocument doc;
        try { doc = XDocument.Parse(responseText); }
        catch (XmlException ex)
        {
            return IrisTransmitResult.Failure($"The IRS response was not valid XML: {ex.Message}", responseText);
        }

        // Error elements win over a receipt id, so a reply carrying both is reported as a failure.
        var error = ReadErrorResponse(doc);
        if (error != null)
            return IrisTransmitResult.Failure(error, responseText);

        // The first ReceiptId element in document order, at any depth and matched on local name
        // ignoring case and namespace, is taken.
        var receiptId = doc.Descendants()
            .FirstOrDefault(e => string.Equals(e.Name.LocalName, "ReceiptId", StringComparison.OrdinalIgnoreCase))
            ?.Value.Trim();

        if (string.IsNullOrWhiteSpace(receiptId))
            return IrisTransmitResult.Failure(
                "The IRS accepted the request but returned no receipt id, so there is nothing to retrieve the " +
                "acknowledgement with.", responseText);

        _logger.LogInformation("Transmission {Utid} accepted with receipt {ReceiptId}.",
            uniqueTransmissionId, receiptId);
        return IrisTransmitResult.Success(receiptId!, responseText);
    }

    public async Task<IrisAckResult> GetAcknowledgementAsync(
        string receiptId, string uniqueTransmissionId, CancellationToken cancellationToken = default)
    {
        try
        {
            var token = await _tokens.GetTokenAsync(cancellationToken);
            // The status check is a POST carrying an XML search request, not a GET.
            using var request = new HttpRequestMessage(HttpMethod.Post, _options.StatusUrl);
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
            request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue(XmlMediaType));
            request.Content = new StringContent(BuildStatusRequest(receiptId, uniqueTransmissionId));
            request.Content.Headers.ContentType = new MediaTypeHeaderValue(XmlMediaType);

            var response = await _http.SendAsync(request, cancellationToken);
            var responseText = await response.Content.ReadAsStringAsync(cancellationToken);

            // The status code is checked only after the body is read, so the pending result keeps
            // whatever text came back.
            if (!response.IsSuccessStatusCode)
            {
                // A failed status check is not a failed transmission — leave it pending and ask again.
                _logger.LogWarning("Status check for receipt {ReceiptId} returned HTTP {Status}.",
                    receiptId, (int)response.StatusCode);
                return IrisAckResult.Pending(responseText);
            }

            return IrisAckParser.Parse(responseText);
        }
        catch (Exception ex) when (ex is HttpRequestException or TaskCanceledException or IrisAuthenticationException)
        {
            _logger.LogWarning(ex, "Status check for receipt {ReceiptId} failed; leaving it pending.", receiptId);
            return IrisAckResult.Pending(null);
        }
    }

    private string BuildStatusRequest(string receiptId, string uniqueTransmissionId)
    {
        var hasReceipt = !string.IsNullOrWhiteSpace(receiptId);
        // The receipt id is preferred; the transmission id is the fallback, and the parameter type
        // code below says which one searchId holds.
        var searchId = hasReceipt ? receiptId : uniqueTransmissionId;

        var doc = new XElement("transStatusOrAckRequest",
            new XElement("searchId", searchId),
            new XElement("searchParameterTypeCd", hasReceipt ? "RID" : "UTID"),
            new XElement("searchTypeCd", "A"),
            new XElement("transmitterControlCd", _options.ActiveControlCode.ToUpperInvariant()));

        // The declaration is written by hand because XElement.ToString omits it.
        return new XDeclaration("1.0", "UTF-8", null) + System.Environment.NewLine + doc;
    }

    private static string DescribeError(System.Net.HttpStatusCode status, string body)
    {
        // Prefer the IRS's own words over the status line.
        var fromBody = ReadErrorResponse(TryParse(body)) ?? Trim(body);

        var statusHint = status switch
        {
            System.Net.HttpStatusCode.Unauthorized or System.Net.HttpStatusCode.Forbidden
                => "The IRS rejected our credentials rather than the returns. The access token, the API Client ID's consent, or the TCC's status is the place to look.",
            System.Net.HttpStatusCode.BadRequest
                => "The IRS would not accept the transmission as formed. This is a manifest or schema problem, not a problem with an individual return.",
            System.Net.HttpStatusCode.NotFound
                => "The endpoint was not found. Check that the environment and the URL agree.",
            System.Net.HttpStatusCode.RequestEntityTooLarge
                => "The payload is over the 100 MB limit for a single transmission.",
            System.Net.HttpStatusCode.ServiceUnavailable
                => "The IRS service is unavailable. Nothing was filed; try again later.",
            _ => null
        };

        // The headline, hint and body text are joined with spaces and blanks dropped; a 503 with
        // an empty body gives just the headline and the unavailability hint.
        var headline = $"The IRS returned HTTP {(int)status} ({status}).";
        return string.Join(" ", new[] { headline, statusHint, fromBody }.Where(s => !string.IsNullOrWhiteSpace(s)));
    }

    /// <summary>
    /// Collects every error the document reports, in order, rather than taking the first:
    /// the message that names the problem need not be at the root.
    /// </summary>
    private static string? ReadErrorResponse(XDocument? doc)
    {
        if (doc?.Root == null) return null;

        // Only leaf elements are read, so a wrapper element's concatenated text is not repeated
        // alongside its children.
        var messages = doc.Descendants()
            .Where(e => !e.HasElements)
            .Where(e => e.Name.LocalName switch
            {
                "ErrorMessageTxt" or "ErrorMessage" or "ErrorCd" or "message" or "Message"
                or "ErrorCode" or "errorDescription" => true,
                _ => false
            })
            .Select(e => e.Value.Trim())
            .Where(v => v.Length > 0)
            .Distinct()
            .ToList();

        return messages.Count > 0 ? string.Join(" — ", messages) : null;
    }

    private static XDocument? TryParse(string text)
    {
        // Blank text and malformed XML both give null, which ReadErrorResponse treats as having no
        // errors.
        try { return string.IsNullOrWhiteSpace(text) ? null : XDocument.Parse(text); }
        catch (XmlException) { return null; }
    }

    private static string Trim(string body)
    {
        var text = body.Trim();
        if (text.Length == 0) return string.Empty;
        // Bodies longer than 400 characters are cut to the first 400 plus an ellipsis, keeping log
        // lines and messages bounded.
        return text.Length <= 400 ? text : text[..400] + "…";
    }
}
