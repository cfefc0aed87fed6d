/*
 * Checks CorrectionService against a filed batch built by the fixture. CorrectableAsync lists the
 * returns that may be corrected and whether each already has a correction. CreateAsync copies the
 * chosen returns into a new draft correction batch through FilingBatchService. The copy must keep
 * the organization, the vendor, every box, the related party and the state records, and point back
 * to the original return. Requests that would not be real corrections throw
 * CorrectionBlockedException.
 */
using Alrano.Core.Domain;
using Alrano.Data.Services;
using Microsoft.Extensions.Logging.Abstractions;

namespace Alrano.Tests.Data;

public class CorrectionServiceTests
{
    /// <summary>
    /// The correction service shares TestDb's context and the fixture's FilingBatchService.
    /// </summary>
    private static CorrectionService Service(TestDb t) =>
        new(t.Db, t.Batches(), NullLogger<CorrectionService>.Instance);

    /// <summary>Also the slips: the copies lost their organization (so vanished under the tenant filter) and every box outside NEC/MISC/INT.</summary>
    [Fact]
    public async Task Lists_correctable_returns_and_copies_them_whole_into_a_correction_batch()
    {
        using var t = new TestDb();
        // Fills DIV boxes, the FATCA flag, a related party and a state record, so a copy that
        // dropped any of them would fail an assertion below.
        var alice = new FormRecord
        {
            TotalOrdinaryDividends = 500m, QualifiedDividends = 300m, FederalIncomeTaxWithheld = 12m, FatcaFilingRequirement = true,
            RelatedParty = new RelatedParty { Name = "Trust Co", Tin = "456789012" },
            StateRecords = [new StateTaxRecord { Sequence = 1, State = "IL", StateTaxWithheld = 4m }]
        };
        // A return marked as not accepted is left out of the correctable list.
        var rejected = new FormRecord { TotalOrdinaryDividends = 1m, IrsAccepted = false };
        var batch = t.Batch(FormType.Form1099DIV, BatchStatus.Filed, (t.Alice, alice), (t.Bob, rejected));
        var service = Service(t);

        var correctable = await service.CorrectableAsync(batch.Id);
        Assert.Equal(alice.Id, Assert.Single(correctable).Record.Id);
        Assert.False(correctable[0].AlreadyCorrected);

        // With no correction type given, CreatedType1 is used. The name is the source batch's name
        // with a correction suffix.
        var correction = await service.CreateAsync(batch.Id, [alice.Id]);
        Assert.Equal((BatchStatus.Draft, CorrectionType.CorrectedType1, "Test batch — correction"),
            (correction.Status, correction.CorrectionType, correction.Name));

        using var later = t.Later();
        var copy = Assert.Single((await t.Batches(later).LoadFullAsync(correction.Id)).Records);
        // The copy is a new record with its own id, and CorrectsRecordId links it to the original.
        Assert.NotEqual(alice.Id, copy.Id);
        Assert.Equal((t.Org.Id, t.Alice.Id, alice.Id, CorrectionType.CorrectedType1),
            (copy.OrganizationId, copy.VendorId, copy.CorrectsRecordId, copy.CorrectionType));
        Assert.Equal((500m, 300m, 12m, true), (copy.TotalOrdinaryDividends, copy.QualifiedDividends, copy.FederalIncomeTaxWithheld, copy.FatcaFilingRequirement));
        Assert.Equal(("Alice Able", "Trust Co"), (copy.Recipient.Name, copy.RelatedParty?.Name));
        Assert.Equal(4m, Assert.Single(copy.StateRecords).StateTaxWithheld);

        // A new service instance reads the stored correction, so the same return is now reported
        // as already corrected.
        Assert.True(Assert.Single(await Service(t).CorrectableAsync(batch.Id)).AlreadyCorrected);
    }

    [Fact]
    public async Task Refuses_corrections_that_would_not_be_corrections()
    {
        using var t = new TestDb();
        var accepted = new FormRecord { TotalOrdinaryDividends = 5m, IrsAccepted = true };
        var rejected = new FormRecord { TotalOrdinaryDividends = 5m, IrsAccepted = false };
        var batch = t.Batch(FormType.Form1099DIV, BatchStatus.PartiallyAccepted, (t.Alice, accepted), (t.Bob, rejected));
        var service = Service(t);

        // The requests refused, in order: an Original correction type, an empty selection, a
        // return that was not accepted, and an id that is not on the batch.
        await Assert.ThrowsAsync<CorrectionBlockedException>(() => service.CreateAsync(batch.Id, [accepted.Id], CorrectionType.Original));
        await Assert.ThrowsAsync<CorrectionBlockedException>(() => service.CreateAsync(batch.Id, []));
        await Assert.ThrowsAsync<CorrectionBlockedException>(() => service.CreateAsync(batch.Id, [rejected.Id]));
        await Assert.ThrowsAsync<CorrectionBlockedException>(() => service.CreateAsync(batch.Id, [Guid.NewGuid()]));
    }
}
