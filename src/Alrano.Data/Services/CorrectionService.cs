using Alrano.Core.Domain;
using Alrano.Core.Forms;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace Alrano.Data.Services;

/// <summary>One record from a transmitted batch, ready to be selected into a correction.</summary>
public record CorrectableRecord(FormRecord Record, string UniqueRecordId, bool AlreadyCorrected);

/// <summary>
/// A correction cannot start: there is nothing corrected yet, or the returns chosen
/// would not legally need one. The message is worded for the person at the screen.
/// </summary>
public class CorrectionBlockedException(string message) : Exception(message);

/// <summary>
/// Builds a <b>correction batch</b> — an ordinary draft batch whose returns are copies of
/// returns that were already sent, typed as corrections and pointing back at their
/// originals. It simply never holds an original of its own.
/// </summary>
public class CorrectionService(AppDbContext db, FilingBatchService batchService, ILogger<CorrectionService> logger)
{
    private readonly AppDbContext _db = db;
    private readonly FilingBatchService _batchService = batchService;
    private readonly ILogger<CorrectionService> _logger = logger;

    /// <summary>
    /// Every return in a batch that can still be corrected, in the same order it was
    /// filed. <see cref="CorrectableRecord.AlreadyCorrected"/> marks the ones a
    /// correction already exists for, so the screen can show them without blocking.
    /// </summary>
    public async Task<IReadOnlyList<CorrectableRecord>> CorrectableAsync(Guid batchId, CancellationToken cancellationToken = default)
    {
        // LoadFullAsync throws InvalidOperationException when the batch id is unknown, and nothing
        // here catches it.
        var batch = await _batchService.LoadFullAsync(batchId, cancellationToken);

        // A return named in any record's CorrectsRecordId counts as already corrected, whichever
        // batch that correction sits in.
        var alreadyCorrected = await _db.FormRecords
            .Where(r => r.CorrectsRecordId != null)
            .Select(r => r.CorrectsRecordId!.Value)
            .ToListAsync(cancellationToken);
        var corrected = alreadyCorrected.ToHashSet();

        // A null IrsAccepted, meaning no answer yet, stays listed; only an explicit rejection
        // drops a return. Already-corrected returns stay in with their flag, so a further
        // correction can still be made.
        return [.. batch.Records
            .Where(r => r.IrsAccepted != false)
            .OrderBy(r => r.RecordSequence)
            .ThenBy(r => r.Recipient.Name)
            .Select(r => new CorrectableRecord(r, r.UniqueRecordId, corrected.Contains(r.Id)))];
    }

    /// <summary>
    /// Starts a new draft <b>correction</b> batch holding corrected copies of the
    /// selected returns. The copies keep everything about the payee and every amount —
    /// the point of a correction is usually that one field was wrong, and the rest of
    /// the return must stand — and each is typed as a correction pointing back at the
    /// return it corrects.
    /// </summary>
    public async Task<FilingBatch> CreateAsync(Guid batchId, IReadOnlyCollection<Guid> recordIds,
        CorrectionType correctionType = CorrectionType.CorrectedType1, CancellationToken cancellationToken = default)
    {
        if (correctionType == CorrectionType.Original)
            throw new CorrectionBlockedException("A correction batch cannot hold originals.");

        if (recordIds.Count == 0)
            throw new CorrectionBlockedException("No returns were selected to correct.");

        var original = await _batchService.LoadFullAsync(batchId, cancellationToken);

        // Sorting keeps the copies in the order the originals were filed. An id from another batch
        // is not found here, and the count check below turns that into an error. A repeated id in
        // recordIds also makes the counts differ.
        var selected = original.Records.Where(r => recordIds.Contains(r.Id)).OrderBy(r => r.RecordSequence).ToList();
        if (selected.Count != recordIds.Count)
            throw new CorrectionBlockedException("Some of the selected returns are not in this batch.");

        // A return the IRS rejected was never filed, so there is no prior return on
        // file for a correction to replace. Correct the row and send it as an original.
        var rejected = selected.Where(r => r.IrsAccepted == false).ToList();
        // Only the first three names go into the message, so a large selection stays readable; the
        // count covers the rest.
        if (rejected.Count > 0)
            throw new CorrectionBlockedException(
                $"{rejected.Count} of the selected returns were rejected by the IRS " +
                $"({string.Join(", ", rejected.Take(3).Select(r => r.Recipient.Name))}). " +
                "A rejected return was never filed, so there is nothing to correct — fix it and send it as an original instead.");

        // Organization, issuer, year and form type are reused so the copies file under the same
        // payer and form. The batch starts as a draft so it can be edited and validated before
        // sending.
        var correction = new FilingBatch
        {
            OrganizationId = original.OrganizationId,
            IssuerId = original.IssuerId,
            Name = CorrectionName(original.Name),
            TaxYear = original.TaxYear,
            FormType = original.FormType,
            CorrectionType = correctionType,
            Status = BatchStatus.Draft
        };

        foreach (var source in selected)
            correction.Records.Add(Copy(source, correctionType));

        // The copies are attached through the batch's collection, so one save writes the batch,
        // every copy and their state lines together.
        _db.FilingBatches.Add(correction);
        await _db.SaveChangesAsync(cancellationToken);

        _logger.LogInformation("Created correction batch {CorrectionId} for {Count} return(s) from batch {BatchId}.",
            correction.Id, selected.Count, batchId);
        return correction;
    }

    /// <summary>A corrected copy of one return. The original identity fields are kept verbatim — the payee has not changed, the return about them has.</summary>
    private static FormRecord Copy(FormRecord source, CorrectionType correctionType)
    {
        // Every box of the return, whichever form it is, and its organization; then what makes the copy a correction.
        var corrected = CopyValues(source, new FormRecord
        {
            VendorId = source.VendorId,
            Recipient = CopyRecipient(source.Recipient),
            RelatedParty = source.RelatedParty is null ? null : CopyValues(source.RelatedParty, new RelatedParty()),
            CorrectionType = correctionType,
            CorrectsRecordId = source.Id,
            CorrectsUniqueRecordId = source.UniqueRecordId
        });

        // State lines are rebuilt as new rows that keep their sequence, so the correction owns its
        // own and the original's stay untouched.
        foreach (var state in source.StateRecords)
        {
            corrected.StateRecords.Add(new StateTaxRecord
            {
                Sequence = state.Sequence,
                State = state.State,
                PayerStateNumber = state.PayerStateNumber,
                StateTaxWithheld = state.StateTaxWithheld,
                StateIncome = state.StateIncome
            });
        }

        return corrected;
    }

    /// <summary>What identifies a return and its filing rather than what it reports: never copied onto a correction.</summary>
    private static readonly string[] NotCopied =
    [
        nameof(FormRecord.Id), nameof(FormRecord.FilingBatchId), nameof(FormRecord.CreatedUtc), nameof(FormRecord.RecordSequence),
        nameof(FormRecord.CorrectionType), nameof(FormRecord.CorrectsRecordId), nameof(FormRecord.CorrectsUniqueRecordId),
        nameof(FormRecord.IrsAccepted), nameof(FormRecord.IrsErrorDetail), nameof(FormRecord.FiledReceiptId), nameof(FormRecord.FiledSubmissionId)
    ];

    /// <summary>Copies every settable value and text property of <paramref name="source"/> but those in <see cref="NotCopied"/>.</summary>
    private static T CopyValues<T>(T source, T target) where T : class
    {
        // Only writable value-type and string properties are copied; collections, navigations and
        // the recipient are left to the caller. Copy depends on this running after its
        // initializer: the correction fields it sets survive only because they are in NotCopied.
        // The same names are skipped on RelatedParty.
        foreach (var property in typeof(T).GetProperties().Where(p => p.CanWrite && (p.PropertyType.IsValueType || p.PropertyType == typeof(string)) && !NotCopied.Contains(p.Name)))
            property.SetValue(target, property.GetValue(source));
        return target;
    }

    /// <summary>
    /// Copied field by field so the correction gets its own snapshot instead of sharing the
    /// original's.
    /// </summary>
    private static RecipientSnapshot CopyRecipient(RecipientSnapshot source) => new()
    {
        Name = source.Name,
        NameLine2 = source.NameLine2,
        Tin = source.Tin,
        TinType = source.TinType,
        AddressLine1 = source.AddressLine1,
        AddressLine2 = source.AddressLine2,
        City = source.City,
        State = source.State,
        PostalCode = source.PostalCode,
        ForeignProvince = source.ForeignProvince,
        CountryCode = source.CountryCode,
        AccountNumber = source.AccountNumber,
        SecondTinNotice = source.SecondTinNotice
    };

    private static string CorrectionName(string originalName)
    {
        var name = $"{originalName} — correction";
        // " — correction" adds 13 characters, so names of up to 107 keep the whole suffix. A
        // 115-character name gives 128 and is cut to 120, ending in " — co".
        return name.Length <= 120 ? name : name[..120];
    }
}
