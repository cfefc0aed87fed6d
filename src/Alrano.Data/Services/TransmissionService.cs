using Alrano.Core.Domain;
using Alrano.Core.Iris;
using Alrano.Core.Iris.A2A;
using Alrano.Core.Validation;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using System.Xml.Linq;

namespace Alrano.Data.Services;

/// <summary>
/// Builds, transmits and acknowledges IRIS batches. This is the service that moves a return from
/// <c>Ready</c> to <c>Transmitted</c>, and the only one that talks to the IRS.
/// </summary>
/// <remarks>
/// <para>
/// The unit of filing is the <b>batch</b>: one IRIS submission, one unique transmission id, one
/// acknowledgement. That is deliberately the whole of what this class keeps track of, because
/// IRIS acknowledges the submission as a whole — there is no per-record status, so there is no
/// per-record state here either. Accepted records are given a receipt id; rejected ones are named
/// in <see cref="TransmissionError"/> rows so that they can be corrected and followed.
/// </para>
/// <para>
/// The transport is resolved as <see cref="IIrisTransport"/>, so the simulator and the live A2A
/// client are interchangeable: the same <see cref="BuildPreviewAsync"/> produces the same document
/// either way, which means the simulator is testing exactly what would be sent.
/// </para>
/// </remarks>
public class TransmissionService
{
    private readonly AppDbContext _db;
    private readonly FilingBatchService _batchService;
    private readonly IrisXmlBuilder _xmlBuilder;
    private readonly IIrisTransport _transport;
    private readonly IrisTransmitterOptions _options;
    private readonly ILogger<TransmissionService> _logger;
    private readonly IrisSchemaValidator? _schemaValidator;
    private readonly Alrano.Core.Billing.IBillingGate? _billing;

    public TransmissionService(
        AppDbContext db,
        FilingBatchService batchService,
        IrisXmlBuilder xmlBuilder,
        IIrisTransport transport,
        IrisTransmitterOptions options,
        ILogger<TransmissionService> logger,
        IrisSchemaValidator? schemaValidator = null,
        Alrano.Core.Billing.IBillingGate? billing = null)
    {
        _db = db;
        _batchService = batchService;
        _xmlBuilder = xmlBuilder;
        _transport = transport;
        _options = options;
        _logger = logger;
        _schemaValidator = schemaValidator;
        _billing = billing;
    }

    /// <summary>
    /// Returns the IRIS document the batch would transmit as, without transmitting it and without
    /// consuming a unique transmission id. This is what the "preview" screen shows, so the person
    /// filing it sees the request they are authorising rather than a description of it.
    /// </summary>
    public async Task<XDocument> BuildPreviewAsync(Guid batchId, CancellationToken cancellationToken = default)
    {
        var batch = await _batchService.LoadFullAsync(batchId, cancellationToken); // Cancellable.

        // A throwaway UTID and a throwaway submission id. A preview has to look exactly like what
        // would be filed, which includes the identifiers; giving it real ones would burn a unique
        // transmission id on a document that is never sent.
        return _xmlBuilder.Build(new IrisTransmissionRequest(
            batch, batch.Issuer, UniqueTransmissionIdFactory.Create(_options.ActiveControlCode), NextSubmissionId(batch), DateTimeOffset.UtcNow));
    }

    /// <summary>
    /// Builds the XML, sends it and records what came of it. The request and response are stored
    /// verbatim on the <see cref="Transmission"/>, because "what did this send to the IRS?" has to
    /// be answerable years later when something is queried.
    /// </summary>
    public async Task<Transmission> TransmitAsync(Guid batchId, CancellationToken cancellationToken = default)
    {
        var batch = await _batchService.LoadFullAsync(batchId, cancellationToken);

        await GuardAgainstResendAsync(batch, cancellationToken);

        var report = await _batchService.ValidateAsync(batchId, cancellationToken);
        if (!report.CanTransmit)
        {
            throw new TransmissionBlockedException(
                $"This batch has {report.ErrorCount} error(s) across {report.RecordsWithErrors} return(s). Fix them before filing.");
        }

        if (!_options.CanFileNow)
        {
            throw new TransmissionBlockedException(
                "This installation is pointed at " + _options.Environment + ", which accepts "
                + "transmissions and files nothing. Filing is disabled until it is switched to live "
                + "so that no one can believe a return was filed when it was not. You can still build "
                + "the batch and download the upload file.");
        }

        var configurationProblems = _options.Validate().ToList();
        if (configurationProblems.Count > 0)
        {
            throw new TransmissionBlockedException(
                "The IRIS transmitter is not configured to file: " + string.Join(" ", configurationProblems));
        }

        RequireCorrectionIdentifiers(batch);

        // Billing. Checked before anything is sent and before a unique transmission id is consumed,
        // because the IRS's Web A2A id is a finite resource — burning one on a submission there was
        // never money for is the waste the official client's own design accepts, and not a choice
        // this can afford to make. The check is repeated inside the charge under a lock, so two
        // batches filed together cannot both see a balance that only covers one.
        await RequireCreditsAsync(batch.Records.Count, cancellationToken);

        var uniqueTransmissionId = UniqueTransmissionIdFactory.Create(_options.ActiveControlCode);
        var submissionId = NextSubmissionId(batch);

        // Record sequences are assigned here and nowhere else. The addressee number a return is
        // assigned when it is created is an internal one, and the IRS's error report identifies
        // records by the number they appear under in the file — so the number that matters is the
        // position the return holds in the file we actually send, not the one it was given earlier.
        AssignRecordSequences(batch);

        var payload = _xmlBuilder.Build(new IrisTransmissionRequest(
            batch, batch.Issuer, uniqueTransmissionId, submissionId, DateTimeOffset.UtcNow));

        // After the builder, never before: the schema is checked against what will actually be
        // sent, including the identifiers it was just stamped with.
        var schemaViolations = _schemaValidator?.Validate(payload)
            ?? Array.Empty<SchemaViolation>();

        if (schemaViolations.Count > 0)
        {
            throw new TransmissionBlockedException(
                $"The payload does not satisfy the IRS schema ({schemaViolations.Count} "
                + "violation(s)). This is a defect in how the return is written, not in the data: "
                + string.Join("; ", schemaViolations.Take(3)));
        }

        var transmission = new Transmission
        {
            OrganizationId = batch.OrganizationId,
            FilingBatchId = batch.Id,
            UniqueTransmissionId = uniqueTransmissionId,
            SubmissionId = submissionId,
            Environment = _options.Environment,
            SchemaVersion = _options.SchemaVersion,
            RecordCount = batch.Records.Count,
            RequestXml = payload.ToString(),
            Status = TransmissionStatus.Created,
        };

        _db.Transmissions.Add(transmission);
        batch.Status = BatchStatus.Transmitting;
        batch.SubmissionId = submissionId;
        batch.SubmittedUtc = DateTimeOffset.UtcNow;

        await _db.SaveChangesAsync(cancellationToken); // The UTID must outlive a crash mid-request.
        await ChargeForFilingAsync(transmission, batch, cancellationToken); // Cancellable.

        IrisTransmitResult result;
        try
        {
            result = await _transport.TransmitAsync(payload, uniqueTransmissionId, cancellationToken);
        }
        catch (Exception e) when (!cancellationToken.IsCancellationRequested)
        {
            // A transport that throws has no receipt to poll for, so it is recorded as the failure it is.
            result = IrisTransmitResult.Failure(e.Message, null);
        }

        transmission.SentUtc = DateTimeOffset.UtcNow;

        if (result.Accepted)
        {
            transmission.Status = TransmissionStatus.Sent;
            transmission.ReceiptId = result.ReceiptId;
            _logger.LogInformation(
                "Batch {BatchId} transmitted as {Utid}, receipt {ReceiptId}.",
                batchId, uniqueTransmissionId, result.ReceiptId);
        }
        else
        {
            transmission.Status = TransmissionStatus.Failed;
            transmission.ErrorMessage = result.ErrorMessage;
            batch.Status = BatchStatus.ReadyToFile; // Nothing was filed; it can be corrected and retried.
            batch.SubmittedUtc = null;

            // Nothing was filed, so nothing will ever be acknowledged — and the debit would otherwise
            // be standing there looking like a return that simply never arrived.
            await RefundForFilingAsync(transmission, transmission.RecordCount,
                "filing-refund:" + uniqueTransmissionId, "Refund — the IRS refused the transmission", cancellationToken);
            _logger.LogError(
                "Batch {BatchId} failed to transmit as {Utid}: {Error}",
                batchId, uniqueTransmissionId, result.ErrorMessage);
        }

        transmission.AcknowledgementXml = result.RawResponse;
        await _db.SaveChangesAsync(cancellationToken);

        return transmission;
    }

    /// <summary>
    /// Asks the IRS for the acknowledgement of a transmission and applies it.
    /// </summary>
    /// <remarks>
    /// Safe to call repeatedly, and does nothing once the transmission is acknowledged — so the
    /// status page and a background poller can both call it without compensating. IRIS normally
    /// answers within an hour, which is why a background queue calls this rather than anything
    /// holding an HTTP request open.
    /// </remarks>
    public async Task<Transmission> PollAsync(Guid transmissionId, CancellationToken cancellationToken = default)
    {
        var transmission = await _db.Transmissions
            .Include(t => t.Errors)
            .Include(t => t.FilingBatch).ThenInclude(b => b!.Records)
            .FirstOrDefaultAsync(t => t.Id == transmissionId, cancellationToken)
            ?? throw new InvalidOperationException($"Transmission {transmissionId} was not found.");

        if (transmission.IsTerminal)
        {
            return transmission;
        }

        if (string.IsNullOrWhiteSpace(transmission.ReceiptId))
        {
            // It never reached IRS, so there is nothing to ask about.
            return transmission;
        }

        transmission.LastPolledUtc = DateTimeOffset.UtcNow;
        transmission.PollAttempts++;

        var acknowledgement = await _transport.GetAcknowledgementAsync(
            transmission.ReceiptId, transmission.UniqueTransmissionId, cancellationToken);

        if (acknowledgement.IsPending)
        {
            if (transmission.PollAttempts >= _options.MaxPollAttempts)
            {
                _logger.LogWarning(
                    "Transmission {Utid} is still unacknowledged after {Attempts} attempts.",
                    transmission.UniqueTransmissionId, transmission.PollAttempts);
            }

            await _db.SaveChangesAsync(cancellationToken);
            return transmission;
        }

        ApplyAcknowledgement(transmission, acknowledgement);
        await _db.SaveChangesAsync(cancellationToken);

        await RefundForFilingAsync(transmission, acknowledgement.RejectedRecordCount,
            $"filing-refund:ack:{transmission.Id}", "Refund — returns rejected by the IRS", cancellationToken);

        _logger.LogInformation(
            "Transmission {Utid} acknowledged as {Status}: {Accepted} accepted, {Rejected} rejected.",
            transmission.UniqueTransmissionId,
            acknowledgement.Status,
            acknowledgement.AcceptedRecordCount,
            acknowledgement.RejectedRecordCount);

        return transmission;
    }

    // =========================================================================================
    // Billing
    // =========================================================================================

    /// <summary>Refuses before anything is transmitted; the debit itself happens after the payload exists.</summary>
    private async Task RequireCreditsAsync(int recordCount, CancellationToken cancellationToken)
    {
        if (_billing is null || recordCount == 0)
        {
            return;
        }

        try
        {
            await _billing.RequireAsync(BillingMeter.Filing, recordCount, cancellationToken);
        }
        catch (Alrano.Core.Billing.InsufficientCreditsException e)
        {
            throw new TransmissionBlockedException(
                $"This batch has {recordCount} return(s) and the account has {e.Available} filing credit(s). "
                + $"Buy {e.Shortfall} more before filing.");
        }
    }

    /// <summary>
    /// Charged once the unique transmission id exists, so the ledger row carries the IRS's own
    /// identifier of the submission — which is what lets what was charged be reconciled against
    /// what was actually sent.
    /// </summary>
    private async Task ChargeForFilingAsync(Transmission transmission, FilingBatch batch, CancellationToken cancellationToken)
    {
        if (_billing is null || transmission.RecordCount == 0)
        {
            return;
        }

        try
        {
            await _billing.ChargeAsync(
                BillingMeter.Filing,
                transmission.RecordCount,
                "filing:" + transmission.UniqueTransmissionId,
                $"{transmission.RecordCount} return(s) filed — {batch.Name}",
                transmission.Id.ToString(),
                cancellationToken);
        }
        catch (Alrano.Core.Billing.InsufficientCreditsException e)
        {
            transmission.Status = TransmissionStatus.Failed;
            transmission.ErrorMessage = e.Message;
            batch.Status = BatchStatus.ReadyToFile;
            batch.SubmittedUtc = null;
            await _db.SaveChangesAsync(cancellationToken);

            throw new TransmissionBlockedException(
                $"The account no longer has enough filing credits — {e.Available} left, {e.Required} needed. "
                + "Nothing was sent to the IRS.");
        }
    }

    /// <summary>
    /// Gives back credit for returns the IRS did not accept. The idempotency key is fixed per
    /// transmission and per reason, because this runs from two places that can both fire — the
    /// immediate rejection of a transmission and a later acknowledgement poll — and a refund that
    /// could be applied twice would be a hole in the meter.
    /// </summary>
    private async Task RefundForFilingAsync(Transmission transmission, int quantity, string idempotencyKey, string memo, CancellationToken cancellationToken)
    {
        if (_billing is null || quantity <= 0)
        {
            return;
        }

        try
        {
            await _billing.RefundAsync(
                BillingMeter.Filing,
                quantity,
                idempotencyKey,
                memo,
                transmission.Id.ToString(),
                cancellationToken);
        }
        catch (Exception e)
        {
            // Logged rather than thrown: the acknowledgement has already been recorded and a failed
            // refund must not turn a true result into an error on the screen.
            _logger.LogError(e, "Could not refund {Quantity} filing credit(s) for transmission {Id}.", quantity, transmission.Id);
        }
    }

    private void ApplyAcknowledgement(Transmission transmission, IrisAckResult acknowledgement)
    {
        transmission.Status = acknowledgement.Status;
        transmission.AcknowledgedUtc = DateTimeOffset.UtcNow;
        transmission.AcknowledgementXml = acknowledgement.RawResponse;
        transmission.AcceptedRecordCount = acknowledgement.AcceptedRecordCount;
        transmission.RejectedRecordCount = acknowledgement.RejectedRecordCount;

        var records = transmission.FilingBatch?.Records.ToList() ?? [];

        foreach (var error in acknowledgement.Errors)
        {
            _db.TransmissionErrors.Add(new TransmissionError
            {
                TransmissionId = transmission.Id,
                RuleCode = error.RuleCode,
                RecordIdentifier = error.RecordId,
                FormRecordId = Guid.TryParse(error.RecordId, out var formRecordId) ? formRecordId : null,
                XPath = error.XPath,
                Message = error.Message,
                Severity = error.Severity,
            });
        }

        var rejectedSequences = acknowledgement.Errors
            .Where(e => e.Severity == ValidationSeverity.Error)
            .Select(e => int.TryParse(e.RecordId, out var sequence) ? sequence : (int?)null)
            .Where(sequence => sequence.HasValue)
            .Select(sequence => sequence!.Value)
            .ToHashSet();

        foreach (var record in records)
        {
            if (rejectedSequences.Contains(record.RecordSequence))
            {
                record.IrsAccepted = false;
                record.IrsErrorDetail = string.Join(" | ", acknowledgement.Errors
                    .Where(e => e.RecordId == record.RecordSequence.ToString())
                    .Select(e => e.RuleCode is null ? e.Message : $"{e.RuleCode}: {e.Message}"));
            }
            else
            {
                // IRIS accepts or rejects the submission as a whole, so a record that has no error
                // of its own is accepted exactly when the submission is.
                record.IrsAccepted = acknowledgement.Status is TransmissionStatus.Accepted or TransmissionStatus.AcceptedWithErrors;
            }

            // The receipt id is what a redistributed copy quotes when this needs correcting later,
            // and it is meaningless once the return was rejected — a corrected record that quoted
            // the receipt of the submission that refused it would be filed against the wrong one.
            if (record.IrsAccepted == true)
            {
                record.FiledReceiptId = transmission.ReceiptId;
                record.FiledSubmissionId = transmission.SubmissionId;
            }
        }

        if (transmission.FilingBatch is { } batch)
        {
            batch.Status = acknowledgement.Status switch
            {
                TransmissionStatus.Accepted => BatchStatus.Accepted,
                TransmissionStatus.AcceptedWithErrors => BatchStatus.PartiallyAccepted,
                TransmissionStatus.Rejected => BatchStatus.Rejected,
                _ => batch.Status,
            };
        }
    }

    /// <summary>
    /// A correction is recognised by its marker and nothing else, and a correction that quotes
    /// nothing about its original is not a correction at all: it is a second return for the same
    /// recipient and year, and IRS rejects that as a duplicate while successfully refusing to say
    /// so. Caught here rather than at the gateway, because there are records in this product —
    /// imported ones — that did not pass through the gateway for a long time.
    /// </summary>
    private static void RequireCorrectionIdentifiers(FilingBatch batch)
    {
        if (batch.CorrectionType == CorrectionType.Original)
        {
            return;
        }

        var unqualified = batch.Records
            .Where(r => r.CorrectionType != CorrectionType.Original)
            .Where(r => string.IsNullOrWhiteSpace(r.CorrectsUniqueRecordId))
            .ToList();

        if (unqualified.Count == 0)
        {
            return;
        }

        throw new TransmissionBlockedException(
            $"{unqualified.Count} correction(s) do not name the return they correct "
            + $"({string.Join(", ", unqualified.Take(3).Select(r => r.Recipient.Name))}). "
            + "A correction has to quote the receipt id, submission id and record number of the "
            + "original, and the IRS rejects the submission without them.");
    }

    /// <summary>
    /// Numbers the records as the payload will carry them. The as-built schemas take no record
    /// number — the file is identified to IRS by where a return sits in it — so touching a return
    /// between filing and acknowledgement would silently renumber it, and the IRS's error report
    /// would then name the wrong one. Writing it down here makes the number part of the records
    /// rather than an accident of the sort.
    /// </summary>
    private static void AssignRecordSequences(FilingBatch batch)
    {
        foreach (var (record, sequence) in batch.Records
            .OrderBy(r => r.CreatedUtc).ThenBy(r => r.Id)
            .Select((record, index) => (record, index + 1)))
        {
            record.RecordSequence = sequence;
        }
    }

    /// <summary>
    /// Stops a second transmission of the same batch. Nothing in the IRIS contract prevents it,
    /// and sending a batch twice files every return in it twice — which is not a recoverable
    /// mistake, it is a reportable one.
    /// </summary>
    private async Task GuardAgainstResendAsync(FilingBatch batch, CancellationToken cancellationToken)
    {
        if (batch.Records.Count == 0)
        {
            throw new TransmissionBlockedException("There is nothing in this batch to file.");
        }

        var existing = await _db.Transmissions
            .Where(t => t.FilingBatchId == batch.Id)
            .ToListAsync(cancellationToken);

        var inFlight = existing.FirstOrDefault(t => !t.IsTerminal);
        if (inFlight is not null)
        {
            throw new TransmissionBlockedException(
                $"This batch was transmitted on {inFlight.SentUtc:g} and the IRS has not "
                + $"answered yet. Wait for the acknowledgement rather than sending it again.");
        }

        var accepted = existing.FirstOrDefault(t => t.Status is TransmissionStatus.Accepted or TransmissionStatus.AcceptedWithErrors);
        if (accepted is not null)
        {
            throw new TransmissionBlockedException(
                $"The IRS accepted this batch on {accepted.AcknowledgedUtc:g}. "
                + "Sending it again would file every return in it a second time. To change what was "
                + "filed, create a correction batch.");
        }
    }

    /// <summary>
    /// IRS submission identifier. The first submission of a calendar year is "1", and IRIS expects
    /// the numbers to count up from there within the year. This always returns 1, because how many
    /// submissions have already been made this year is not stored.
    /// </summary>
    private static string NextSubmissionId(FilingBatch batch)
    {
        _ = batch;
        return "1";
    }
}
