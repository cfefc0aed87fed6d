using Alrano.Core.Domain;
using Alrano.Core.Import;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace Alrano.Data.Services;

/// <summary>
/// Turns an uploaded vendor list into persisted vendors. Two phases, because a person reviews
/// the rows between them: StageAsync then PreviewAsync, and CommitAsync once the review is done.
/// GetAmountsByVendorAsync reads the amounts back after the commit.
/// </summary>
public class VendorImportService
{
    private readonly AppDbContext _db;
    private readonly VendorFileReader _reader;
    private readonly VendorRowMapper _mapper;
    private readonly ILogger<VendorImportService> _logger;

    public VendorImportService(
        AppDbContext db,
        VendorFileReader reader,
        VendorRowMapper mapper,
        ILogger<VendorImportService> logger)
    {
        _db = db;
        _reader = reader;
        _mapper = mapper;
        _logger = logger;
    }

    /// <summary>
    /// Parses the upload and saves it as a staged import with the raw rows intact.
    /// </summary>
    public async Task<VendorImport> StageAsync(
        Stream stream, string fileName, long fileSizeBytes,
        Guid organizationId, FormType? formType = null, CancellationToken cancellationToken = default)
    {
        // The file itself is not kept, so the size has to be judged here.
        if (fileSizeBytes > VendorFileReader.MaxFileSizeBytes)
            throw new FileReadException(
                $"The file is {fileSizeBytes / 1024 / 1024} MB. The limit is {VendorFileReader.MaxFileSizeBytes / 1024 / 1024} MB.");

        // Parsed only after the size check, so an oversized file is refused unread. Sizes in that
        // message are whole megabytes rounded down: 15,900,000 bytes reads as 15 MB.
        var parsed = _reader.Read(stream, fileName);

        var import = new VendorImport
        {
            OrganizationId = organizationId,
            FileName = fileName,
            FileSizeBytes = fileSizeBytes,
            Status = ImportStatus.Uploaded,
            SourceColumns = parsed.Columns.ToList(),

            // Nobody has edited anything yet, so the suggestion is the working map.
            ColumnMap = VendorImportFields.AutoMap(parsed.Columns, formType),

            RowCount = parsed.Rows.Count,
        };

        foreach (var row in parsed.Rows)
        {
            import.Rows.Add(new VendorImportRow
            {
                VendorImportId = import.Id,
                RowNumber = row.RowNumber,
                Values = row.Values.ToDictionary(kv => kv.Key, kv => kv.Value),
            });
        }

        // The import and all its rows are written in one save.
        _db.VendorImports.Add(import);
        await _db.SaveChangesAsync(cancellationToken);

        _logger.LogInformation(
            "Staged import {ImportId} for organization {OrganizationId}: {RowCount} rows from {FileName}.",
            import.Id, organizationId, import.RowCount, fileName);

        return import;
    }

    /// <summary>
    /// Maps every staged row with <paramref name="columnMap"/>, flags problems, and saves the rows
    /// back so the review screen can show them. This is the repeatable step a person re-runs after
    /// each correction.
    ///
    /// The amounts are rebuilt on demand rather than kept, because keeping two sets of numbers
    /// on a row that can be re-reviewed is two sets of numbers that end up disagreeing.
    /// </summary>
    public async Task<IReadOnlyList<MappedVendorRow>> PreviewAsync(
        Guid importId,
        IReadOnlyDictionary<string, string> columnMap,
        FormType formType,
        CancellationToken cancellationToken = default)
    {
        var import = await _db.VendorImports
            .Include(i => i.Rows)
            .FirstOrDefaultAsync(i => i.Id == importId, cancellationToken)
            ?? throw new InvalidOperationException($"Import {importId} was not found.");

        // Re-running the preview is allowed at any point until commit, but never after.
        if (import.Status == ImportStatus.Committed)
            throw new InvalidOperationException("This import has already been committed.");

        import.ColumnMap = columnMap.ToDictionary(kv => kv.Key, kv => kv.Value);
        import.Status = ImportStatus.Mapped;

        // Loaded once per call; the candidates are limited to the organization by their own
        // filter, since query filters are bypassed.
        var existing = await LoadMatchCandidatesAsync(import.OrganizationId, cancellationToken);

        var mapped = new List<MappedVendorRow>(import.Rows.Count);
        var errorCount = 0;

        foreach (var row in import.Rows.OrderBy(r => r.RowNumber))
        {
            var parsed = new ParsedRow(row.RowNumber, row.Values);
            var mappedRow = _mapper.Map(parsed, import.ColumnMap, import.OrganizationId, formType);

            // Resolved here, at review time, so the screen can show "will update" instead of "will create".
            var match = FindMatch(mappedRow.Vendor, existing);
            // A stored match is used by commit and by the amounts lookup in preference to matching
            // again. Null means those steps match afresh.
            row.MatchedVendorId = match?.Id;
            // Commit skips rows flagged here, even if mapping them again would succeed.
            row.HasErrors = mappedRow.HasErrors;
            row.Messages = mappedRow.Issues.Select(i => $"{i.Severity}: {i.Message}").ToList();

            if (mappedRow.HasErrors)
                errorCount++;

            mapped.Add(mappedRow);
        }

        import.ErrorCount = errorCount;
        await _db.SaveChangesAsync(cancellationToken);

        return mapped;
    }

    /// <summary>
    /// The amounts from a committed import, keyed by the vendor each row creates or updates.
    ///
    /// The screen uses this to put the numbers straight onto the matching vendor. The rows are
    /// rebuilt from the same stored values and the same map that commit used, so they come out
    /// the same - including the match, which is decided against whatever the vendor list holds by
    /// then. Rows that did not commit, that carry no amounts, or that match no vendor are left out.
    /// </summary>
    public async Task<Dictionary<Guid, MappedVendorRow>> GetAmountsByVendorAsync(
        Guid importId,
        FormType formType,
        CancellationToken cancellationToken = default)
    {
        var import = await _db.VendorImports
            .Include(i => i.Rows)
            .FirstOrDefaultAsync(i => i.Id == importId, cancellationToken)
            ?? throw new InvalidOperationException($"Import {importId} was not found.");

        var existing = await LoadMatchCandidatesAsync(import.OrganizationId, cancellationToken);
        var byVendor = new Dictionary<Guid, MappedVendorRow>();

        // Only rows that commit would have written: included and without stored errors.
        foreach (var row in import.Rows.Where(r => r.Include && !r.HasErrors).OrderBy(r => r.RowNumber))
        {
            var parsed = new ParsedRow(row.RowNumber, row.Values);
            var mapped = _mapper.Map(parsed, import.ColumnMap, import.OrganizationId, formType);

            if (mapped.Amounts is null)
                continue;

            // A stored match whose vendor has since disappeared yields null, and the row is left
            // out; it does not fall back to matching again.
            var match = row.MatchedVendorId is Guid id
                ? existing.FirstOrDefault(v => v.Id == id)
                : FindMatch(mapped.Vendor, existing);

            // When two rows resolve to one vendor, the later row by RowNumber wins.
            if (match is not null)
                byVendor[match.Id] = mapped;
        }

        return byVendor;
    }

    /// <summary>
    /// Writes the resolved rows through to <see cref="Vendor"/>. Rows the reviewer switched off,
    /// and rows that still carry errors, are left out of it.
    /// </summary>
    public async Task<ImportCommitResult> CommitAsync(
        Guid importId,
        FormType formType,
        CancellationToken cancellationToken = default)
    {
        var import = await _db.VendorImports
            .Include(i => i.Rows)
            .FirstOrDefaultAsync(i => i.Id == importId, cancellationToken)
            ?? throw new InvalidOperationException($"Import {importId} was not found.");

        if (import.Status == ImportStatus.Committed)
            throw new InvalidOperationException("This import has already been committed.");

        var existing = await LoadMatchCandidatesAsync(import.OrganizationId, cancellationToken);

        var created = 0;
        var updated = 0;
        var skipped = 0;
        var vendorIds = new List<Guid>();

        // Rows are processed in file order, and each new vendor joins the candidates. A later row
        // with the same external id or TIN therefore updates it instead of creating a second one.
        foreach (var row in import.Rows.OrderBy(r => r.RowNumber))
        {
            if (!row.Include || row.HasErrors)
            {
                skipped++;
                continue;
            }

            var parsed = new ParsedRow(row.RowNumber, row.Values);
            var mapped = _mapper.Map(parsed, import.ColumnMap, import.OrganizationId, formType);

            // Mapped again with the commit's form type, so errors are checked afresh, and any
            // found are counted as skipped.
            if (mapped.HasErrors)
            {
                skipped++;
                continue;
            }

            var match = row.MatchedVendorId is Guid id
                ? existing.FirstOrDefault(v => v.Id == id)
                : FindMatch(mapped.Vendor, existing);

            // Also reached when a stored match no longer exists among the candidates, which
            // creates a new vendor.
            if (match is null)
            {
                _db.Vendors.Add(mapped.Vendor);
                existing.Add(mapped.Vendor);
                vendorIds.Add(mapped.Vendor.Id);
                created++;
            }
            else
            {
                Merge(mapped.Vendor, match);
                vendorIds.Add(match.Id);
                updated++;
            }
        }

        import.Status = ImportStatus.Committed;
        import.CommittedUtc = DateTimeOffset.UtcNow;
        import.CreatedVendorCount = created;
        import.UpdatedVendorCount = updated;

        // Vendors, counts and the Committed status are written in one save.
        await _db.SaveChangesAsync(cancellationToken);

        _logger.LogInformation(
            "Committed import {ImportId}: {Created} created, {Updated} updated, {Skipped} skipped.",
            importId, created, updated, skipped);

        return new ImportCommitResult(created, updated, skipped, vendorIds);
    }

    /// <summary>
    /// Every vendor the match rules can look at, across the whole organization.
    /// </summary>
    private async Task<List<Vendor>> LoadMatchCandidatesAsync(Guid organizationId, CancellationToken cancellationToken)
        => await _db.Vendors
            .IgnoreQueryFilters()
            .Where(v => v.OrganizationId == organizationId)
            .ToListAsync(cancellationToken);

    /// <summary>
    /// External id first, then the TIN. Name is never used - two vendors can share one.
    /// </summary>
    private static Vendor? FindMatch(Vendor incoming, List<Vendor> existing)
    {
        // External ids are compared ignoring case. If no vendor has this one, matching falls
        // through to the TIN.
        if (!string.IsNullOrWhiteSpace(incoming.ExternalId))
        {
            var byExternalId = existing.FirstOrDefault(v =>
                string.Equals(v.ExternalId, incoming.ExternalId, StringComparison.OrdinalIgnoreCase));

            if (byExternalId is not null)
                return byExternalId;
        }

        // Only a nine-character TIN is matched, and only exactly. A short or empty TIN never
        // matches.
        if (incoming.Tin.Length == 9)
            return existing.FirstOrDefault(v => v.Tin == incoming.Tin);

        return null;
    }

    /// <summary>
    /// Overwrites what the file holds and leaves the rest alone - the reviewer has already seen
    /// every cell that is about to change, on the preview screen.
    /// </summary>
    private static void Merge(Vendor incoming, Vendor target)
    {
        // A blank cell never clears a value; the file can only set fields.
        if (!string.IsNullOrWhiteSpace(incoming.Name)) target.Name = incoming.Name;
        if (!string.IsNullOrWhiteSpace(incoming.NameLine2)) target.NameLine2 = incoming.NameLine2;

        // A TIN that is not nine characters never replaces the stored one.
        if (incoming.Tin.Length == 9) target.Tin = incoming.Tin;
        if (incoming.TinType != TinType.Unknown) target.TinType = incoming.TinType;
        if (!string.IsNullOrWhiteSpace(incoming.ExternalId)) target.ExternalId = incoming.ExternalId;

        if (!string.IsNullOrWhiteSpace(incoming.AddressLine1)) target.AddressLine1 = incoming.AddressLine1;
        if (!string.IsNullOrWhiteSpace(incoming.AddressLine2)) target.AddressLine2 = incoming.AddressLine2;
        if (!string.IsNullOrWhiteSpace(incoming.City)) target.City = incoming.City;
        if (!string.IsNullOrWhiteSpace(incoming.State)) target.State = incoming.State;
        if (!string.IsNullOrWhiteSpace(incoming.PostalCode)) target.PostalCode = incoming.PostalCode;
        if (!string.IsNullOrWhiteSpace(incoming.ForeignProvince)) target.ForeignProvince = incoming.ForeignProvince;
        if (!string.IsNullOrWhiteSpace(incoming.CountryCode)) target.CountryCode = incoming.CountryCode;

        if (!string.IsNullOrWhiteSpace(incoming.Phone)) target.Phone = incoming.Phone;
        if (!string.IsNullOrWhiteSpace(incoming.Email)) target.Email = incoming.Email;
        if (!string.IsNullOrWhiteSpace(incoming.AccountNumber)) target.AccountNumber = incoming.AccountNumber;

        // Stamped on every merge, even when no field changed.
        target.UpdatedUtc = DateTimeOffset.UtcNow;
    }
}
