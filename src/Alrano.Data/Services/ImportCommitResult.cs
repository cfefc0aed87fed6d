using Alrano.Core.Domain;
using Microsoft.EntityFrameworkCore;

namespace Alrano.Data.Services;

/// <summary>
/// Result of applying a batch of person records to the database.
/// </summary>
public record ImportCommitResult(int Created, int Updated, int Skipped, IReadOnlyList<Guid> VendorIds);
