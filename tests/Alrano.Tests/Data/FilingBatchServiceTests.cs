/*
 * Checks FilingBatchService through the lifecycle of a batch. CreateAsync names a new draft.
 * AddVendorsAsync turns vendors into records and takes amounts from mapped import rows.
 * ValidateAsync moves a batch that passes to ReadyToFile and stamps ValidatedUtc.
 * RemoveRecordAsync takes a record off. Batches that are transmitting or filed refuse edits,
 * another organization's context cannot load a batch, and only the boxes of the batch's form are
 * copied from the import amounts.
 */
using Alrano.Core.Domain;
using Alrano.Core.Import;
using Alrano.Data.Services;

namespace Alrano.Tests.Data;

public class FilingBatchServiceTests
{
    /// <summary>
    /// Wraps a vendor's amounts and state records in a MappedVendorRow with row number 1 and an
    /// empty final list.
    /// </summary>
    private static MappedVendorRow Amounts(Vendor vendor, FormRecord amounts, params StateTaxRecord[] states) =>
        new(1, vendor, amounts, states, []);

    [Fact]
    public async Task Creates_fills_validates_and_trims_a_batch()
    {
        using var t = new TestDb();
        var service = t.Batches();

        var batch = await service.CreateAsync(t.Org.Id, t.Issuer.Id, 2025, FormType.Form1099NEC);
        // The name is built from the tax year, the form label and the issuer's name.
        Assert.Equal($"2025 {FilingBatchService.FormLabel(FormType.Form1099NEC)} — Acme Payer Inc", batch.Name);

        var amounts = new Dictionary<Guid, MappedVendorRow>
        {
            [t.Alice.Id] = Amounts(t.Alice, new FormRecord { NonemployeeCompensation = 1200m, FederalIncomeTaxWithheld = 10m },
                new StateTaxRecord { Sequence = 1, State = "IL", StateIncome = 1200m })
        };
        // Both vendors are added, and the count returned is 2. t.Bob has no entry in the amounts,
        // so his record carries no amounts.
        Assert.Equal(2, await service.AddVendorsAsync(batch.Id, [t.Alice.Id, t.Bob.Id], amounts));
        Assert.Equal(0, await service.AddVendorsAsync(batch.Id, [t.Alice.Id])); // already on the batch

        // Bob has nothing reported, so the batch cannot be filed until he is taken off it.
        var report = await service.ValidateAsync(batch.Id);
        Assert.False(report.CanTransmit);
        // The failed validation leaves the batch in Draft.
        Assert.Equal(BatchStatus.Draft, batch.Status);

        var bobRecord = batch.Records.Single(r => r.VendorId == t.Bob.Id);
        await service.RemoveRecordAsync(batch.Id, bobRecord.Id);
        // Once the empty record is removed, validation passes. That sets ReadyToFile and
        // ValidatedUtc, which the fresh context below confirms.
        Assert.True((await service.ValidateAsync(batch.Id)).CanTransmit);

        using var later = t.Later();
        var loaded = await t.Batches(later).LoadFullAsync(batch.Id);
        Assert.Equal(BatchStatus.ReadyToFile, loaded.Status);
        Assert.NotNull(loaded.ValidatedUtc);
        Assert.Equal("Acme Payer Inc", loaded.Issuer!.Name);
        var record = Assert.Single(loaded.Records);
        Assert.Equal(("Alice Able", 1200m, 10m), (record.Recipient.Name, record.NonemployeeCompensation, record.FederalIncomeTaxWithheld));
        Assert.Equal("IL", Assert.Single(record.StateRecords).State);
    }

    [Theory]
    [InlineData(BatchStatus.Transmitting)]
    [InlineData(BatchStatus.Filed)]
    public async Task A_filed_batch_cannot_be_edited(BatchStatus status)
    {
        using var t = new TestDb();
        var batch = t.Batch(FormType.Form1099NEC, status, (t.Alice, new FormRecord { NonemployeeCompensation = 5m }));
        var service = t.Batches();

        // The theory runs for both Transmitting and Filed. Adding vendors and removing records
        // both throw InvalidOperationException.
        await Assert.ThrowsAsync<InvalidOperationException>(() => service.AddVendorsAsync(batch.Id, [t.Bob.Id]));
        await Assert.ThrowsAsync<InvalidOperationException>(() => service.RemoveRecordAsync(batch.Id, batch.Records.Single().Id));
    }

    [Fact]
    public async Task Another_organizations_batch_is_not_found()
    {
        using var t = new TestDb();
        var batch = t.Batch(FormType.Form1099NEC, BatchStatus.Draft);
        using var other = t.Context(TestDb.TenantOf(t.OtherOrg.Id));

        // Under the other organization's filter the batch is not seen, and LoadFullAsync throws
        // rather than returning null.
        await Assert.ThrowsAsync<InvalidOperationException>(() => t.Batches(other).LoadFullAsync(batch.Id));
    }

    /// <summary>Slip: the MISC boxes and the tips were copied onto every form but the NEC.</summary>
    [Theory]
    [InlineData(FormType.Form1099MISC, true, true)]
    [InlineData(FormType.Form1099NEC, false, true)]
    [InlineData(FormType.Form1099INT, false, false)]
    [InlineData(FormType.Form1099DIV, false, false)]
    public async Task Only_the_boxes_of_the_batch_form_are_copied(FormType formType, bool rents, bool tips)
    {
        using var t = new TestDb();
        var batch = t.Batch(formType, BatchStatus.Draft);
        // Rents is a MISC box. CashTips and DirectSalesIndicator are kept on MISC and NEC. Federal
        // withholding is kept on all four forms in the theory.
        var amounts = new Dictionary<Guid, MappedVendorRow>
        {
            [t.Alice.Id] = Amounts(t.Alice, new FormRecord
            {
                Rents = 100m, CashTips = 20m, DirectSalesIndicator = true, FederalIncomeTaxWithheld = 3m
            })
        };

        await t.Batches().AddVendorsAsync(batch.Id, [t.Alice.Id], amounts);

        var record = batch.Records.Single();
        Assert.Equal(rents ? 100m : null, record.Rents);
        Assert.Equal(tips ? 20m : null, record.CashTips);
        // DirectSalesIndicator follows the tips flag: true on MISC and NEC, false on INT and DIV.
        Assert.Equal(tips, record.DirectSalesIndicator);
        Assert.Equal(3m, record.FederalIncomeTaxWithheld);
    }
}
