/*
 * Builds the whole database schema for SQL Server in one step through Entity Framework Core's
 * migration builder. Up creates every table with its columns, primary key and foreign keys,
 * ordering the calls so that each referenced table already exists. It then adds the secondary and
 * unique indexes once all tables are in place. Down drops the same 23 tables in reverse dependency
 * order, children before the tables they point at, which also removes their indexes. Organizations
 * is the principal of more foreign keys than any other table, and their delete rules decide which
 * rows go with an organization and which block its removal.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Alrano.Data.Migrations
{
    /// <inheritdoc />
    public partial class InitialCreate : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Roles table in the shape ASP.NET Core Identity uses by default. Id is nvarchar(450)
            // rather than max because it is a key: 450 characters at 2 bytes each is 900 bytes,
            // the SQL Server limit for a clustered index key. NormalizedName gets a filtered
            // unique index further down, and ConcurrencyStamp is the unbounded text Identity's
            // store uses as a concurrency token.
            migrationBuilder.CreateTable(
                name: "AspNetRoles",
                columns: table => new
                {
                    Id = table.Column<string>(type: "nvarchar(450)", nullable: false),
                    Name = table.Column<string>(type: "nvarchar(256)", maxLength: 256, nullable: true),
                    NormalizedName = table.Column<string>(type: "nvarchar(256)", maxLength: 256, nullable: true),
                    ConcurrencyStamp = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_AspNetRoles", x => x.Id);
                });

            // Root table for most of the schema: nine foreign keys below point at its Id, seven of
            // them cascading, so deleting one row here can reach many tables. Id is a
            // uniqueidentifier with no default in this schema, so every insert has to supply the
            // value. Name is required and indexed without uniqueness, so two organizations may
            // share a name.
            migrationBuilder.CreateTable(
                name: "Organizations",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    Name = table.Column<string>(type: "nvarchar(200)", maxLength: 200, nullable: false),
                    ContactName = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: true),
                    ContactEmail = table.Column<string>(type: "nvarchar(256)", maxLength: 256, nullable: true),
                    ContactPhone = table.Column<string>(type: "nvarchar(20)", maxLength: 20, nullable: true),
                    IsActive = table.Column<bool>(type: "bit", nullable: false),
                    CreatedUtc = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Organizations", x => x.Id);
                });

            // Keyed by a supplied string Id of up to 200 characters rather than a generated one,
            // so inserting the same Id twice fails on the primary key. That constraint is the only
            // duplicate check this table carries. It has no foreign keys and no OrganizationId,
            // and Down drops it independently of everything else.
            migrationBuilder.CreateTable(
                name: "ProcessedWebhookEvents",
                columns: table => new
                {
                    Id = table.Column<string>(type: "nvarchar(200)", maxLength: 200, nullable: false),
                    EventType = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: false),
                    ReceivedUtc = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_ProcessedWebhookEvents", x => x.Id);
                });

            // OrganizationId here carries no foreign key, so the database neither checks it
            // against Organizations nor removes these rows when an organization is deleted; its
            // only support is the (OrganizationId, CreatedUtc) index. FileSizeBytes is bigint
            // because an int tops out at 2,147,483,647 bytes, about 2 GiB. SourceColumns and
            // ColumnMap are required nvarchar(max), so they cannot be index keys and an empty
            // value must still be written as a non-null string. The four count columns are
            // non-null ints with no default.
            migrationBuilder.CreateTable(
                name: "VendorImports",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    OrganizationId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    FileName = table.Column<string>(type: "nvarchar(260)", maxLength: 260, nullable: false),
                    FileSizeBytes = table.Column<long>(type: "bigint", nullable: false),
                    Status = table.Column<int>(type: "int", nullable: false),
                    SourceColumns = table.Column<string>(type: "nvarchar(max)", nullable: false),
                    ColumnMap = table.Column<string>(type: "nvarchar(max)", nullable: false),
                    RowCount = table.Column<int>(type: "int", nullable: false),
                    ErrorCount = table.Column<int>(type: "int", nullable: false),
                    CreatedVendorCount = table.Column<int>(type: "int", nullable: false),
                    UpdatedVendorCount = table.Column<int>(type: "int", nullable: false),
                    FailureReason = table.Column<string>(type: "nvarchar(2000)", maxLength: 2000, nullable: true),
                    CreatedUtc = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false),
                    CommittedUtc = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_VendorImports", x => x.Id);
                });

            // Claim rows belonging to a role. Id is an int IDENTITY, and the annotation value "1,
            // 1" tells the SQL Server provider to seed it at 1 and step by 1, so inserts leave Id
            // to the database. RoleId has the same type and length as AspNetRoles.Id, so the
            // foreign key compares like with like.
            migrationBuilder.CreateTable(
                name: "AspNetRoleClaims",
                columns: table => new
                {
                    Id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    RoleId = table.Column<string>(type: "nvarchar(450)", nullable: false),
                    ClaimType = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    ClaimValue = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_AspNetRoleClaims", x => x.Id);
                    // Cascade: deleting a role removes its claims in the same statement, so this
                    // table needs no separate cleanup before a role is deleted.
                    table.ForeignKey(
                        name: "FK_AspNetRoleClaims_AspNetRoles_RoleId",
                        column: x => x.RoleId,
                        principalTable: "AspNetRoles",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Identity's default user columns plus OrganizationId, DisplayName, CanTransmit,
            // IsPlatformAdmin and CreatedUtc. OrganizationId is non-null, so every user belongs to
            // exactly one organization, and that organization's row must already exist at insert
            // time. The bit flags are non-null with no default, so inserts have to give them
            // explicitly. LockoutEnd is a nullable datetimeoffset, which keeps the offset together
            // with the instant.
            migrationBuilder.CreateTable(
                name: "AspNetUsers",
                columns: table => new
                {
                    Id = table.Column<string>(type: "nvarchar(450)", nullable: false),
                    OrganizationId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    DisplayName = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: true),
                    CanTransmit = table.Column<bool>(type: "bit", nullable: false),
                    IsPlatformAdmin = table.Column<bool>(type: "bit", nullable: false),
                    CreatedUtc = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false),
                    UserName = table.Column<string>(type: "nvarchar(256)", maxLength: 256, nullable: true),
                    NormalizedUserName = table.Column<string>(type: "nvarchar(256)", maxLength: 256, nullable: true),
                    Email = table.Column<string>(type: "nvarchar(256)", maxLength: 256, nullable: true),
                    NormalizedEmail = table.Column<string>(type: "nvarchar(256)", maxLength: 256, nullable: true),
                    EmailConfirmed = table.Column<bool>(type: "bit", nullable: false),
                    PasswordHash = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    SecurityStamp = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    ConcurrencyStamp = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    PhoneNumber = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    PhoneNumberConfirmed = table.Column<bool>(type: "bit", nullable: false),
                    TwoFactorEnabled = table.Column<bool>(type: "bit", nullable: false),
                    LockoutEnd = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    LockoutEnabled = table.Column<bool>(type: "bit", nullable: false),
                    AccessFailedCount = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_AspNetUsers", x => x.Id);
                    // Restrict rather than Cascade: deleting an organization that still has users
                    // is rejected with an error instead of removing the user rows, so users must
                    // be removed or moved first. On SQL Server the provider writes Restrict as NO
                    // ACTION.
                    table.ForeignKey(
                        name: "FK_AspNetUsers_Organizations_OrganizationId",
                        column: x => x.OrganizationId,
                        principalTable: "Organizations",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Restrict);
                });

            // Holds three credit balances per organization as non-null ints with no default and no
            // check constraint, so their range is int's own, up to 2,147,483,647. The unique index
            // on OrganizationId below limits each organization to at most one row here, and a
            // second insert for the same organization fails.
            migrationBuilder.CreateTable(
                name: "BillingAccounts",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    OrganizationId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    FilingCredits = table.Column<int>(type: "int", nullable: false),
                    TinMatchCredits = table.Column<int>(type: "int", nullable: false),
                    PrintAndMailCredits = table.Column<int>(type: "int", nullable: false),
                    PaymentCustomerId = table.Column<string>(type: "nvarchar(80)", maxLength: 80, nullable: true),
                    CreatedUtc = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_BillingAccounts", x => x.Id);
                    // Cascade: the billing account row is deleted with its organization.
                    table.ForeignKey(
                        name: "FK_BillingAccounts_Organizations_OrganizationId",
                        column: x => x.OrganizationId,
                        principalTable: "Organizations",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Money is held as bigint cents, so an amount of 19.99 is stored as 1999 and the
            // column itself never rounds; RefundedAmountCents uses the same unit. Currency is
            // required and holds at most three characters. ProviderSessionId has a unique filtered
            // index and ProviderPaymentId a non-unique one, so lookups by either are indexed but
            // only the session id is kept distinct. Meter, Status, Quantity and ClawedBackQuantity
            // are plain non-null ints.
            migrationBuilder.CreateTable(
                name: "CheckoutOrders",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    OrganizationId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    Meter = table.Column<int>(type: "int", nullable: false),
                    Quantity = table.Column<int>(type: "int", nullable: false),
                    AmountCents = table.Column<long>(type: "bigint", nullable: false),
                    Currency = table.Column<string>(type: "nvarchar(3)", maxLength: 3, nullable: false),
                    ProviderSessionId = table.Column<string>(type: "nvarchar(200)", maxLength: 200, nullable: true),
                    ProviderPaymentId = table.Column<string>(type: "nvarchar(200)", maxLength: 200, nullable: true),
                    Status = table.Column<int>(type: "int", nullable: false),
                    FailureMessage = table.Column<string>(type: "nvarchar(400)", maxLength: 400, nullable: true),
                    RefundedAmountCents = table.Column<long>(type: "bigint", nullable: false),
                    ClawedBackQuantity = table.Column<int>(type: "int", nullable: false),
                    DisputeId = table.Column<string>(type: "nvarchar(200)", maxLength: 200, nullable: true),
                    CompletedUtc = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    CreatedUtc = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_CheckoutOrders", x => x.Id);
                    // Cascade: an organization's checkout orders are deleted with it.
                    table.ForeignKey(
                        name: "FK_CheckoutOrders_Organizations_OrganizationId",
                        column: x => x.OrganizationId,
                        principalTable: "Organizations",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Tin is required and at most nine characters. The unique (OrganizationId, Tin) index
            // below lets each organization hold a given Tin once, while the same Tin may appear
            // under different organizations. State and PostalCode are nullable while CountryCode
            // is required, so a row can carry an address with no state. FilingBatches point here
            // with Restrict, so an issuer that still has batches cannot be deleted directly.
            migrationBuilder.CreateTable(
                name: "Issuers",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    OrganizationId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    Name = table.Column<string>(type: "nvarchar(200)", maxLength: 200, nullable: false),
                    NameLine2 = table.Column<string>(type: "nvarchar(200)", maxLength: 200, nullable: true),
                    Tin = table.Column<string>(type: "nvarchar(9)", maxLength: 9, nullable: false),
                    TinType = table.Column<int>(type: "int", nullable: false),
                    AddressLine1 = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: false),
                    AddressLine2 = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: true),
                    City = table.Column<string>(type: "nvarchar(50)", maxLength: 50, nullable: false),
                    State = table.Column<string>(type: "nvarchar(2)", maxLength: 2, nullable: true),
                    PostalCode = table.Column<string>(type: "nvarchar(10)", maxLength: 10, nullable: true),
                    CountryCode = table.Column<string>(type: "nvarchar(2)", maxLength: 2, nullable: false),
                    Phone = table.Column<string>(type: "nvarchar(20)", maxLength: 20, nullable: true),
                    ContactName = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: true),
                    ContactEmail = table.Column<string>(type: "nvarchar(256)", maxLength: 256, nullable: true),
                    IsTransferAgent = table.Column<bool>(type: "bit", nullable: false),
                    IsActive = table.Column<bool>(type: "bit", nullable: false),
                    CreatedUtc = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Issuers", x => x.Id);
                    // Cascade: issuers are deleted with their organization.
                    table.ForeignKey(
                        name: "FK_Issuers_Organizations_OrganizationId",
                        column: x => x.OrganizationId,
                        principalTable: "Organizations",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Quantity and BalanceAfter are plain int columns, so the database stores whatever the
            // writer computes, and nothing here ties one row's BalanceAfter to earlier rows. The
            // unique (OrganizationId, IdempotencyKey) index makes a second insert with the same
            // key for the same organization fail, so a retried write cannot add the entry twice,
            // while the same key under another organization is allowed. IdempotencyKey and Memo
            // are required, Currency and Reference are optional, and AmountCents is bigint cents.
            migrationBuilder.CreateTable(
                name: "LedgerEntries",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    OrganizationId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    Meter = table.Column<int>(type: "int", nullable: false),
                    Kind = table.Column<int>(type: "int", nullable: false),
                    Quantity = table.Column<int>(type: "int", nullable: false),
                    BalanceAfter = table.Column<int>(type: "int", nullable: false),
                    AmountCents = table.Column<long>(type: "bigint", nullable: false),
                    Currency = table.Column<string>(type: "nvarchar(3)", maxLength: 3, nullable: true),
                    IdempotencyKey = table.Column<string>(type: "nvarchar(120)", maxLength: 120, nullable: false),
                    Memo = table.Column<string>(type: "nvarchar(200)", maxLength: 200, nullable: false),
                    Reference = table.Column<string>(type: "nvarchar(120)", maxLength: 120, nullable: true),
                    OccurredUtc = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_LedgerEntries", x => x.Id);
                    // Cascade: ledger rows are deleted with their organization.
                    table.ForeignKey(
                        name: "FK_LedgerEntries_Organizations_OrganizationId",
                        column: x => x.OrganizationId,
                        principalTable: "Organizations",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // TokenHash is required and at most 64 characters, and the unique index on it below
            // means a lookup by hash finds at most one invitation while a repeated hash is
            // rejected. AcceptedByUserId matches AspNetUsers.Id in length but has no foreign key,
            // so the database does not check it and deleting that user leaves the value in place.
            // Email is indexed without uniqueness, so one address may hold several invitations.
            migrationBuilder.CreateTable(
                name: "OrganizationInvitations",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    OrganizationId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    Email = table.Column<string>(type: "nvarchar(256)", maxLength: 256, nullable: false),
                    TokenHash = table.Column<string>(type: "nvarchar(64)", maxLength: 64, nullable: false),
                    CanTransmit = table.Column<bool>(type: "bit", nullable: false),
                    InvitedBy = table.Column<string>(type: "nvarchar(200)", maxLength: 200, nullable: false),
                    CreatedUtc = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false),
                    ExpiresUtc = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false),
                    AcceptedUtc = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    AcceptedByUserId = table.Column<string>(type: "nvarchar(450)", maxLength: 450, nullable: true),
                    RevokedUtc = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_OrganizationInvitations", x => x.Id);
                    // Cascade: invitations are deleted with their organization.
                    table.ForeignKey(
                        name: "FK_OrganizationInvitations_Organizations_OrganizationId",
                        column: x => x.OrganizationId,
                        principalTable: "Organizations",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Vendor rows belong to an organization, and FormRecords point at them through
            // VendorId. Unlike Issuers, (OrganizationId, Tin) is indexed without uniqueness, so
            // two vendors of one organization may share a Tin; ExternalId and Name likewise get
            // their own non-unique composite indexes. TinMatchOutcome, TinMatchedUtc and
            // TinMatchedValue are all nullable, TinMatchedValue holding up to 220 characters.
            // UpdatedUtc is nullable while CreatedUtc is required.
            migrationBuilder.CreateTable(
                name: "Vendors",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    OrganizationId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    ExternalId = table.Column<string>(type: "nvarchar(50)", maxLength: 50, nullable: true),
                    Name = table.Column<string>(type: "nvarchar(200)", maxLength: 200, nullable: false),
                    NameLine2 = table.Column<string>(type: "nvarchar(200)", maxLength: 200, nullable: true),
                    Tin = table.Column<string>(type: "nvarchar(9)", maxLength: 9, nullable: false),
                    TinType = table.Column<int>(type: "int", nullable: false),
                    AddressLine1 = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: false),
                    AddressLine2 = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: true),
                    City = table.Column<string>(type: "nvarchar(50)", maxLength: 50, nullable: false),
                    State = table.Column<string>(type: "nvarchar(2)", maxLength: 2, nullable: true),
                    PostalCode = table.Column<string>(type: "nvarchar(10)", maxLength: 10, nullable: true),
                    ForeignProvince = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: true),
                    CountryCode = table.Column<string>(type: "nvarchar(2)", maxLength: 2, nullable: false),
                    Phone = table.Column<string>(type: "nvarchar(20)", maxLength: 20, nullable: true),
                    Email = table.Column<string>(type: "nvarchar(256)", maxLength: 256, nullable: true),
                    AccountNumber = table.Column<string>(type: "nvarchar(20)", maxLength: 20, nullable: true),
                    SecondTinNotice = table.Column<bool>(type: "bit", nullable: false),
                    HasW9OnFile = table.Column<bool>(type: "bit", nullable: false),
                    IsExemptFromReporting = table.Column<bool>(type: "bit", nullable: false),
                    Notes = table.Column<string>(type: "nvarchar(500)", maxLength: 500, nullable: true),
                    IsActive = table.Column<bool>(type: "bit", nullable: false),
                    TinMatchOutcome = table.Column<int>(type: "int", nullable: true),
                    TinMatchedUtc = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    TinMatchedValue = table.Column<string>(type: "nvarchar(220)", maxLength: 220, nullable: true),
                    CreatedUtc = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false),
                    UpdatedUtc = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Vendors", x => x.Id);
                    // Cascade from Organizations. FormRecords reference vendors with Restrict, so
                    // a vendor that appears on any form record cannot be deleted on its own.
                    table.ForeignKey(
                        name: "FK_Vendors_Organizations_OrganizationId",
                        column: x => x.OrganizationId,
                        principalTable: "Organizations",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Child rows of a VendorImports row. Values and Messages are required nvarchar(max),
            // so they cannot be index keys. MatchedVendorId is a nullable uniqueidentifier with no
            // foreign key, so it is not checked against Vendors and a deleted vendor leaves the
            // value behind. The (VendorImportId, RowNumber) index is not unique, so the database
            // accepts duplicate row numbers within one import.
            migrationBuilder.CreateTable(
                name: "VendorImportRows",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    VendorImportId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    RowNumber = table.Column<int>(type: "int", nullable: false),
                    Values = table.Column<string>(type: "nvarchar(max)", nullable: false),
                    Include = table.Column<bool>(type: "bit", nullable: false),
                    HasErrors = table.Column<bool>(type: "bit", nullable: false),
                    Messages = table.Column<string>(type: "nvarchar(max)", nullable: false),
                    MatchedVendorId = table.Column<Guid>(type: "uniqueidentifier", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_VendorImportRows", x => x.Id);
                    // Cascade: deleting a VendorImports row removes all of its rows here. This is
                    // the only foreign key the table has.
                    table.ForeignKey(
                        name: "FK_VendorImportRows_VendorImports_VendorImportId",
                        column: x => x.VendorImportId,
                        principalTable: "VendorImports",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Per-user claims, the same shape as AspNetRoleClaims with an IDENTITY int key, but
            // pointing at AspNetUsers.
            migrationBuilder.CreateTable(
                name: "AspNetUserClaims",
                columns: table => new
                {
                    Id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    UserId = table.Column<string>(type: "nvarchar(450)", nullable: false),
                    ClaimType = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    ClaimValue = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_AspNetUserClaims", x => x.Id);
                    // Cascade: a user's claims are deleted with the user.
                    table.ForeignKey(
                        name: "FK_AspNetUserClaims_AspNetUsers_UserId",
                        column: x => x.UserId,
                        principalTable: "AspNetUsers",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // External login links. The composite key (LoginProvider, ProviderKey) maps each
            // external identity to at most one user, while one user may have several logins. Both
            // key columns are nvarchar(450), the 900-byte size per key column.
            migrationBuilder.CreateTable(
                name: "AspNetUserLogins",
                columns: table => new
                {
                    LoginProvider = table.Column<string>(type: "nvarchar(450)", nullable: false),
                    ProviderKey = table.Column<string>(type: "nvarchar(450)", nullable: false),
                    ProviderDisplayName = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    UserId = table.Column<string>(type: "nvarchar(450)", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_AspNetUserLogins", x => new { x.LoginProvider, x.ProviderKey });
                    // Cascade: a user's external logins are deleted with the user.
                    table.ForeignKey(
                        name: "FK_AspNetUserLogins_AspNetUsers_UserId",
                        column: x => x.UserId,
                        principalTable: "AspNetUsers",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Join table between users and roles. The composite key (UserId, RoleId) stops the
            // same role from being granted to a user twice.
            migrationBuilder.CreateTable(
                name: "AspNetUserRoles",
                columns: table => new
                {
                    UserId = table.Column<string>(type: "nvarchar(450)", nullable: false),
                    RoleId = table.Column<string>(type: "nvarchar(450)", nullable: false)
                },
                constraints: table =>
                {
                    // UserId leads the key, so lookups by user use this index, and only RoleId
                    // gets a separate index further down.
                    table.PrimaryKey("PK_AspNetUserRoles", x => new { x.UserId, x.RoleId });
                    // Both sides cascade: deleting either a role or a user removes the matching
                    // join rows.
                    table.ForeignKey(
                        name: "FK_AspNetUserRoles_AspNetRoles_RoleId",
                        column: x => x.RoleId,
                        principalTable: "AspNetRoles",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_AspNetUserRoles_AspNetUsers_UserId",
                        column: x => x.UserId,
                        principalTable: "AspNetUsers",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // The key (UserId, LoginProvider, Name) gives a user one Value per provider and name,
            // so storing a token again under the same three values has to update the row rather
            // than insert a new one. UserId leads the key, so no separate UserId index is created.
            migrationBuilder.CreateTable(
                name: "AspNetUserTokens",
                columns: table => new
                {
                    UserId = table.Column<string>(type: "nvarchar(450)", nullable: false),
                    LoginProvider = table.Column<string>(type: "nvarchar(450)", nullable: false),
                    Name = table.Column<string>(type: "nvarchar(450)", nullable: false),
                    Value = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_AspNetUserTokens", x => new { x.UserId, x.LoginProvider, x.Name });
                    // Cascade: a user's tokens are deleted with the user.
                    table.ForeignKey(
                        name: "FK_AspNetUserTokens_AspNetUsers_UserId",
                        column: x => x.UserId,
                        principalTable: "AspNetUsers",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // A batch belongs to both an organization and an issuer, and FormRecords,
            // Transmissions and StatementMailings all cascade from it. TaxYear and FormType are
            // ints indexed together with OrganizationId without uniqueness, so several batches may
            // share the same organization, year and form type. SubmissionId is nullable and at
            // most 30 characters, and ValidatedUtc and SubmittedUtc are nullable timestamps.
            // CorrectionType is a required int and BrokerVariant an optional one.
            migrationBuilder.CreateTable(
                name: "FilingBatches",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    OrganizationId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    IssuerId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    Name = table.Column<string>(type: "nvarchar(120)", maxLength: 120, nullable: false),
                    TaxYear = table.Column<int>(type: "int", nullable: false),
                    FormType = table.Column<int>(type: "int", nullable: false),
                    Status = table.Column<int>(type: "int", nullable: false),
                    CorrectionType = table.Column<int>(type: "int", nullable: false),
                    CombinedFederalStateFiling = table.Column<bool>(type: "bit", nullable: false),
                    BrokerVariant = table.Column<int>(type: "int", nullable: true),
                    SubmissionId = table.Column<string>(type: "nvarchar(30)", maxLength: 30, nullable: true),
                    ValidatedUtc = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    SubmittedUtc = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    CreatedUtc = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_FilingBatches", x => x.Id);
                    // Restrict: an issuer that has batches cannot be deleted. Issuers and
                    // FilingBatches both cascade from Organizations, so a cascade here would give
                    // SQL Server two cascade paths into FilingBatches, which it rejects when the
                    // constraint is created.
                    table.ForeignKey(
                        name: "FK_FilingBatches_Issuers_IssuerId",
                        column: x => x.IssuerId,
                        principalTable: "Issuers",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Restrict);
                    // Cascade: batches are deleted with their organization.
                    table.ForeignKey(
                        name: "FK_FilingBatches_Organizations_OrganizationId",
                        column: x => x.OrganizationId,
                        principalTable: "Organizations",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Recipient name, Tin, address and flags sit in this row's own Recipient* columns next
            // to VendorId, so they are stored per record rather than read through the Vendors row.
            // Amount columns are nullable decimal(18,2): 16 digits before the point and 2 after,
            // so 9999999999999999.99 is the largest value and a third decimal place is not kept.
            // The two percent columns are decimal(5,2), so 100.00 fits but 1000 does not. Flag
            // columns are non-null bits with no default. OrganizationId and CorrectsRecordId have
            // no foreign key.
            migrationBuilder.CreateTable(
                name: "FormRecords",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    OrganizationId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    FilingBatchId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    VendorId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    RecordSequence = table.Column<int>(type: "int", nullable: false),
                    RecipientName = table.Column<string>(type: "nvarchar(200)", maxLength: 200, nullable: false),
                    RecipientNameLine2 = table.Column<string>(type: "nvarchar(200)", maxLength: 200, nullable: true),
                    RecipientTin = table.Column<string>(type: "nvarchar(9)", maxLength: 9, nullable: false),
                    RecipientTinType = table.Column<int>(type: "int", nullable: false),
                    RecipientAddressLine1 = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: false),
                    RecipientAddressLine2 = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: true),
                    RecipientCity = table.Column<string>(type: "nvarchar(50)", maxLength: 50, nullable: false),
                    RecipientState = table.Column<string>(type: "nvarchar(2)", maxLength: 2, nullable: true),
                    RecipientPostalCode = table.Column<string>(type: "nvarchar(10)", maxLength: 10, nullable: true),
                    RecipientForeignProvince = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: true),
                    RecipientCountryCode = table.Column<string>(type: "nvarchar(2)", maxLength: 2, nullable: false),
                    RecipientAccountNumber = table.Column<string>(type: "nvarchar(20)", maxLength: 20, nullable: true),
                    RecipientSecondTinNotice = table.Column<bool>(type: "bit", nullable: false),
                    CorrectionType = table.Column<int>(type: "int", nullable: false),
                    CorrectsRecordId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    CorrectsUniqueRecordId = table.Column<string>(type: "nvarchar(120)", maxLength: 120, nullable: true),
                    FiledReceiptId = table.Column<string>(type: "nvarchar(60)", maxLength: 60, nullable: true),
                    FiledSubmissionId = table.Column<string>(type: "nvarchar(30)", maxLength: 30, nullable: true),
                    IrsAccepted = table.Column<bool>(type: "bit", nullable: true),
                    IrsErrorDetail = table.Column<string>(type: "nvarchar(2000)", maxLength: 2000, nullable: true),
                    CreatedUtc = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false),
                    NonemployeeCompensation = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    CashTips = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    TtocCodes = table.Column<string>(type: "nvarchar(7)", maxLength: 7, nullable: true),
                    QualifiedOvertimeCompensation = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    DirectSalesIndicator = table.Column<bool>(type: "bit", nullable: false),
                    ExcessGoldenParachute = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    FederalIncomeTaxWithheld = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    Rents = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    Royalties = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    OtherIncome = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    FishingBoatProceeds = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    MedicalHealthPayments = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    SubstitutePayments = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    CropInsuranceProceeds = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    GrossProceedsToAttorney = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    FishPurchasedForResale = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    Section409ADeferrals = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    NonqualifiedDeferredComp = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    FatcaFilingRequirement = table.Column<bool>(type: "bit", nullable: false),
                    InterestIncome = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    EarlyWithdrawalPenalty = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    InterestOnUsSavingsBonds = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    InvestmentExpenses = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    ForeignTaxPaid = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    ForeignTaxCountry = table.Column<string>(type: "nvarchar(60)", maxLength: 60, nullable: true),
                    TaxExemptInterest = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    SpecifiedPrivateActivityBondInterest = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    MarketDiscount = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    BondPremium = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    BondPremiumOnTreasuryObligations = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    BondPremiumOnTaxExemptBond = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    TaxExemptBondCusip = table.Column<string>(type: "nvarchar(80)", maxLength: 80, nullable: true),
                    PayersRtn = table.Column<string>(type: "nvarchar(9)", maxLength: 9, nullable: true),
                    TotalOrdinaryDividends = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    QualifiedDividends = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    TotalCapitalGainDistributions = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    UnrecapturedSection1250Gain = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    Section1202Gain = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    Collectibles28PercentGain = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    Section897OrdinaryDividends = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    Section897CapitalGain = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    NondividendDistributions = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    Section199ADividends = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    CashLiquidationDistributions = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    NoncashLiquidationDistributions = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    ExemptInterestDividends = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    PrivateActivityBondDividends = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    GrossDistribution = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    TaxableAmount = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    TaxableAmountNotDetermined = table.Column<bool>(type: "bit", nullable: false),
                    TotalDistribution = table.Column<bool>(type: "bit", nullable: false),
                    CapitalGain = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    EmployeeContributions = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    NetUnrealizedAppreciation = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    DistributionCodes = table.Column<string>(type: "nvarchar(2)", maxLength: 2, nullable: true),
                    IraSepSimple = table.Column<bool>(type: "bit", nullable: false),
                    OtherDistribution = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    OtherDistributionPercent = table.Column<decimal>(type: "decimal(5,2)", nullable: true),
                    PercentageOfTotalDistribution = table.Column<decimal>(type: "decimal(5,2)", nullable: true),
                    TotalEmployeeContributions = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    AmountAllocableToIrr = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    DesignatedRothFirstYear = table.Column<int>(type: "int", nullable: true),
                    PaymentDate = table.Column<DateOnly>(type: "date", nullable: true),
                    TrumpAccount = table.Column<bool>(type: "bit", nullable: false),
                    ClosingDate = table.Column<DateOnly>(type: "date", nullable: true),
                    GrossProceeds = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    AddressOrLegalDescription = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: true),
                    TransferorReceivedConsideration = table.Column<bool>(type: "bit", nullable: false),
                    TransferorIsForeignPerson = table.Column<bool>(type: "bit", nullable: false),
                    BuyerPartOfRealEstateTax = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    CashGrossProceeds = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    DigitalAssetGrossProceeds = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    DigitalAssetTypeCode = table.Column<string>(type: "nvarchar(9)", maxLength: 9, nullable: true),
                    DigitalAssetUnits = table.Column<string>(type: "nvarchar(51)", maxLength: 51, nullable: true),
                    DigitalAssetAcquiredDate = table.Column<DateOnly>(type: "date", nullable: true),
                    Form8949Code = table.Column<string>(type: "nvarchar(1)", maxLength: 1, nullable: true),
                    CusipNumber = table.Column<string>(type: "nvarchar(9)", maxLength: 9, nullable: true),
                    PropertyDescription = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: true),
                    AcquiredDate = table.Column<DateOnly>(type: "date", nullable: true),
                    SoldOrDisposedDate = table.Column<DateOnly>(type: "date", nullable: true),
                    Proceeds = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    CostOrOtherBasis = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    AccruedMarketDiscount = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    WashSaleLossDisallowed = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    ShortTermGainLoss = table.Column<bool>(type: "bit", nullable: false),
                    LongTermGainLoss = table.Column<bool>(type: "bit", nullable: false),
                    OrdinaryGainLoss = table.Column<bool>(type: "bit", nullable: false),
                    Collectibles = table.Column<bool>(type: "bit", nullable: false),
                    QualifiedOpportunityFund = table.Column<bool>(type: "bit", nullable: false),
                    NoncoveredSecurity = table.Column<bool>(type: "bit", nullable: false),
                    ProceedsAreGross = table.Column<bool>(type: "bit", nullable: false),
                    ProceedsAreNet = table.Column<bool>(type: "bit", nullable: false),
                    LossNotAllowed = table.Column<bool>(type: "bit", nullable: false),
                    ClosedContractProfitLoss = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    PriorYearOpenContractProfitLoss = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    CurrentYearOpenContractProfitLoss = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    AggregateContractProfitLoss = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    BasisReportedToIrs = table.Column<bool>(type: "bit", nullable: false),
                    BarterAmount = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    AbandonmentOrAcquisitionDate = table.Column<DateOnly>(type: "date", nullable: true),
                    PrincipalBalanceDue = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    FairMarketValue = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    PersonallyLiableForDebt = table.Column<bool>(type: "bit", nullable: false),
                    IdentifiableEventDate = table.Column<DateOnly>(type: "date", nullable: true),
                    DebtDischarged = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    InterestIncludedInDebt = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    DebtDescription = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: true),
                    IdentifiableEventCode = table.Column<string>(type: "nvarchar(1)", maxLength: 1, nullable: true),
                    UnemploymentCompensation = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    StateLocalRefund = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    RefundForTaxYear = table.Column<int>(type: "int", nullable: true),
                    RtaaPayments = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    TaxableGrants = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    AgriculturePayments = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    TradeOrBusinessIncome = table.Column<bool>(type: "bit", nullable: false),
                    MarketGain = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    OriginalIssueDiscount = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    OtherPeriodicInterest = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    AcquisitionPremium = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    CusipOrObligationDescription = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: true),
                    TreasuryObligationOid = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    TaxExemptOid = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    ExcessContributionsEarnings = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    FamilyLeaveBenefits = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    DigitalAssetName = table.Column<string>(type: "nvarchar(35)", maxLength: 35, nullable: true)
                },
                constraints: table =>
                {
                    // Only Id is the key. The (FilingBatchId, VendorId) index below is not unique,
                    // so one vendor may have several records in one batch.
                    table.PrimaryKey("PK_FormRecords", x => x.Id);
                    // Cascade: deleting a batch deletes its form records, and through
                    // StateTaxRecords' own cascade their state lines as well.
                    table.ForeignKey(
                        name: "FK_FormRecords_FilingBatches_FilingBatchId",
                        column: x => x.FilingBatchId,
                        principalTable: "FilingBatches",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    // Restrict: a vendor referenced by any form record cannot be deleted. Vendors
                    // cascade from Organizations, and FormRecords already cascade from
                    // Organizations through FilingBatches, so a cascade here would open a second
                    // cascade path into FormRecords, which SQL Server refuses.
                    table.ForeignKey(
                        name: "FK_FormRecords_Vendors_VendorId",
                        column: x => x.VendorId,
                        principalTable: "Vendors",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Restrict);
                });

            // Each row belongs to a batch. OrganizationId is stored but has no foreign key, so
            // these rows go away only through the FilingBatchId cascade. UniqueTransmissionId is
            // required and unique across the whole table, not per organization. RequestXml and
            // AcknowledgementXml are nullable nvarchar(max). PollAttempts and the three record
            // counts are non-null ints. LastPolledUtc is nullable and is the second column of the
            // poll-queue index.
            migrationBuilder.CreateTable(
                name: "Transmissions",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    OrganizationId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    FilingBatchId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    UniqueTransmissionId = table.Column<string>(type: "nvarchar(120)", maxLength: 120, nullable: false),
                    SubmissionId = table.Column<string>(type: "nvarchar(30)", maxLength: 30, nullable: false),
                    ReceiptId = table.Column<string>(type: "nvarchar(60)", maxLength: 60, nullable: true),
                    Environment = table.Column<int>(type: "int", nullable: false),
                    SchemaVersion = table.Column<string>(type: "nvarchar(20)", maxLength: 20, nullable: false),
                    Status = table.Column<int>(type: "int", nullable: false),
                    RecordCount = table.Column<int>(type: "int", nullable: false),
                    AcceptedRecordCount = table.Column<int>(type: "int", nullable: false),
                    RejectedRecordCount = table.Column<int>(type: "int", nullable: false),
                    RequestXml = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    AcknowledgementXml = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    ErrorMessage = table.Column<string>(type: "nvarchar(2000)", maxLength: 2000, nullable: true),
                    PollAttempts = table.Column<int>(type: "int", nullable: false),
                    LastPolledUtc = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    CreatedUtc = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false),
                    SentUtc = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    AcknowledgedUtc = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Transmissions", x => x.Id);
                    // Cascade: a batch's transmissions are deleted with the batch, and through
                    // TransmissionErrors' own cascade so are their error rows.
                    table.ForeignKey(
                        name: "FK_Transmissions_FilingBatches_FilingBatchId",
                        column: x => x.FilingBatchId,
                        principalTable: "FilingBatches",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // The address columns here have different limits from FormRecords: RecipientName
            // allows 80 characters against 200 there, State 30 against 2, PostalCode 20 against
            // 10, and AddressLine1 and City are nullable. A 150-character recipient name that fits
            // FormRecords therefore does not fit here. Status is a required int, and PrintedUtc
            // and MailedUtc are nullable timestamps.
            migrationBuilder.CreateTable(
                name: "StatementMailings",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    OrganizationId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    FilingBatchId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    FormRecordId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    RecipientName = table.Column<string>(type: "nvarchar(80)", maxLength: 80, nullable: false),
                    RecipientNameLine2 = table.Column<string>(type: "nvarchar(80)", maxLength: 80, nullable: true),
                    AddressLine1 = table.Column<string>(type: "nvarchar(80)", maxLength: 80, nullable: true),
                    AddressLine2 = table.Column<string>(type: "nvarchar(80)", maxLength: 80, nullable: true),
                    City = table.Column<string>(type: "nvarchar(60)", maxLength: 60, nullable: true),
                    State = table.Column<string>(type: "nvarchar(30)", maxLength: 30, nullable: true),
                    PostalCode = table.Column<string>(type: "nvarchar(20)", maxLength: 20, nullable: true),
                    CountryCode = table.Column<string>(type: "nvarchar(2)", maxLength: 2, nullable: true),
                    Status = table.Column<int>(type: "int", nullable: false),
                    Note = table.Column<string>(type: "nvarchar(200)", maxLength: 200, nullable: true),
                    RequestedUtc = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false),
                    PrintedUtc = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    MailedUtc = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_StatementMailings", x => x.Id);
                    // Cascade: deleting a batch removes its mailings. This is the only cascading
                    // key into this table.
                    table.ForeignKey(
                        name: "FK_StatementMailings_FilingBatches_FilingBatchId",
                        column: x => x.FilingBatchId,
                        principalTable: "FilingBatches",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    // No onDelete is given, so the builder's default ReferentialAction.NoAction
                    // applies, and deleting a form record still referenced here is rejected.
                    // FormRecords already cascade from FilingBatches, so a cascade here would give
                    // SQL Server two cascade paths from FilingBatches into this table.
                    table.ForeignKey(
                        name: "FK_StatementMailings_FormRecords_FormRecordId",
                        column: x => x.FormRecordId,
                        principalTable: "FormRecords",
                        principalColumn: "Id");
                    // Also NoAction by default, so this key never deletes mailing rows itself. A
                    // cascade here would add a second path from Organizations, which already
                    // reaches this table through FilingBatches.
                    table.ForeignKey(
                        name: "FK_StatementMailings_Organizations_OrganizationId",
                        column: x => x.OrganizationId,
                        principalTable: "Organizations",
                        principalColumn: "Id");
                });

            // Per-state lines of a form record. State is required and at most two characters, and
            // PayerStateNumber is optional. The unique (FormRecordId, Sequence) index keeps each
            // record's numbering free of repeats: a record may have Sequence 1 and 2, but a second
            // row with Sequence 1 for the same record fails.
            migrationBuilder.CreateTable(
                name: "StateTaxRecords",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    FormRecordId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    Sequence = table.Column<int>(type: "int", nullable: false),
                    State = table.Column<string>(type: "nvarchar(2)", maxLength: 2, nullable: false),
                    PayerStateNumber = table.Column<string>(type: "nvarchar(20)", maxLength: 20, nullable: true),
                    StateTaxWithheld = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    StateIncome = table.Column<decimal>(type: "decimal(18,2)", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_StateTaxRecords", x => x.Id);
                    // Cascade: state lines are deleted with their form record, which in turn goes
                    // with its batch.
                    table.ForeignKey(
                        name: "FK_StateTaxRecords_FormRecords_FormRecordId",
                        column: x => x.FormRecordId,
                        principalTable: "FormRecords",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Error rows for a transmission. FormRecordId is nullable and has no foreign key, so
            // an error can exist without a record and is not checked against FormRecords. Message
            // is required and up to 2000 characters, RuleCode and XPath are optional, and Severity
            // is a required int.
            migrationBuilder.CreateTable(
                name: "TransmissionErrors",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    TransmissionId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    FormRecordId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    RecordIdentifier = table.Column<string>(type: "nvarchar(60)", maxLength: 60, nullable: true),
                    RuleCode = table.Column<string>(type: "nvarchar(60)", maxLength: 60, nullable: true),
                    XPath = table.Column<string>(type: "nvarchar(500)", maxLength: 500, nullable: true),
                    Message = table.Column<string>(type: "nvarchar(2000)", maxLength: 2000, nullable: false),
                    Severity = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_TransmissionErrors", x => x.Id);
                    // Cascade: errors are deleted with their transmission. The index on
                    // TransmissionId below serves this key and lookups by transmission.
                    table.ForeignKey(
                        name: "FK_TransmissionErrors_Transmissions_TransmissionId",
                        column: x => x.TransmissionId,
                        principalTable: "Transmissions",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Indexes follow all the tables. Every foreign key column either gets its own index or
            // leads a composite index or key, so joins and the delete checks of cascade and
            // restrict keys can use an index instead of scanning the child table.
            migrationBuilder.CreateIndex(
                name: "IX_AspNetRoleClaims_RoleId",
                table: "AspNetRoleClaims",
                column: "RoleId");

            // Unique but filtered to non-null values. A plain unique index on SQL Server admits
            // only one NULL, so the filter lets any number of roles have a null NormalizedName
            // while non-null values stay distinct: a second role normalized to ADMIN fails.
            migrationBuilder.CreateIndex(
                name: "RoleNameIndex",
                table: "AspNetRoles",
                column: "NormalizedName",
                unique: true,
                filter: "[NormalizedName] IS NOT NULL");

            // Serves the cascade from users and lookups of one user's claims.
            migrationBuilder.CreateIndex(
                name: "IX_AspNetUserClaims_UserId",
                table: "AspNetUserClaims",
                column: "UserId");

            // The login key starts with LoginProvider, so finding a user's logins by UserId needs
            // this separate index.
            migrationBuilder.CreateIndex(
                name: "IX_AspNetUserLogins_UserId",
                table: "AspNetUserLogins",
                column: "UserId");

            // UserId already leads the AspNetUserRoles key; this index covers the other direction,
            // from a role to its users.
            migrationBuilder.CreateIndex(
                name: "IX_AspNetUserRoles_RoleId",
                table: "AspNetUserRoles",
                column: "RoleId");

            // Not unique, unlike UserNameIndex, so two users may share a normalized email as far
            // as the database is concerned.
            migrationBuilder.CreateIndex(
                name: "EmailIndex",
                table: "AspNetUsers",
                column: "NormalizedEmail");

            // Serves the Restrict key to Organizations and lookups of an organization's users.
            migrationBuilder.CreateIndex(
                name: "IX_AspNetUsers_OrganizationId",
                table: "AspNetUsers",
                column: "OrganizationId");

            // Same filtered uniqueness as RoleNameIndex: any number of null normalized user names
            // are allowed, but each non-null one may appear only once.
            migrationBuilder.CreateIndex(
                name: "UserNameIndex",
                table: "AspNetUsers",
                column: "NormalizedUserName",
                unique: true,
                filter: "[NormalizedUserName] IS NOT NULL");

            // Unique: an organization can have at most one BillingAccounts row, and a second
            // insert with the same OrganizationId fails. The column is non-null, so no filter is
            // needed.
            migrationBuilder.CreateIndex(
                name: "IX_BillingAccounts_OrganizationId",
                table: "BillingAccounts",
                column: "OrganizationId",
                unique: true);

            // Leads with OrganizationId for the foreign key, then CreatedUtc, so one
            // organization's orders can be read in creation order from the index.
            migrationBuilder.CreateIndex(
                name: "IX_CheckoutOrders_OrganizationId_CreatedUtc",
                table: "CheckoutOrders",
                columns: new[] { "OrganizationId", "CreatedUtc" });

            // Non-unique and unfiltered, so several orders may share a ProviderPaymentId and null
            // values are indexed too.
            migrationBuilder.CreateIndex(
                name: "IX_CheckoutOrders_ProviderPaymentId",
                table: "CheckoutOrders",
                column: "ProviderPaymentId");

            // Unique among non-null values only: any number of orders may lack a
            // ProviderSessionId, but a given session id can be attached to at most one order.
            migrationBuilder.CreateIndex(
                name: "IX_CheckoutOrders_ProviderSessionId",
                table: "CheckoutOrders",
                column: "ProviderSessionId",
                unique: true,
                filter: "[ProviderSessionId] IS NOT NULL");

            // Serves the Restrict key from batches to issuers, which must find any batch of an
            // issuer before that issuer can be deleted.
            migrationBuilder.CreateIndex(
                name: "IX_FilingBatches_IssuerId",
                table: "FilingBatches",
                column: "IssuerId");

            // Not unique, so it speeds filtering by organization, tax year and form type without
            // limiting how many batches share them.
            migrationBuilder.CreateIndex(
                name: "IX_FilingBatches_OrganizationId_TaxYear_FormType",
                table: "FilingBatches",
                columns: new[] { "OrganizationId", "TaxYear", "FormType" });

            // Its leading FilingBatchId serves the cascade from batches; the pair itself is not
            // unique.
            migrationBuilder.CreateIndex(
                name: "IX_FormRecords_FilingBatchId_VendorId",
                table: "FormRecords",
                columns: new[] { "FilingBatchId", "VendorId" });

            // Serves the Restrict key to Vendors, which is checked whenever a vendor is deleted.
            migrationBuilder.CreateIndex(
                name: "IX_FormRecords_VendorId",
                table: "FormRecords",
                column: "VendorId");

            // Unique per organization: a second issuer with the same Tin in the same organization
            // fails, while another organization may reuse that Tin.
            migrationBuilder.CreateIndex(
                name: "IX_Issuers_OrganizationId_Tin",
                table: "Issuers",
                columns: new[] { "OrganizationId", "Tin" },
                unique: true);

            // Unique pair: an IdempotencyKey can be recorded once per organization, so repeating
            // key K for organization A fails while K under organization B is accepted.
            migrationBuilder.CreateIndex(
                name: "IX_LedgerEntries_OrganizationId_IdempotencyKey",
                table: "LedgerEntries",
                columns: new[] { "OrganizationId", "IdempotencyKey" },
                unique: true);

            // Lets one organization's entries be read in OccurredUtc order, or by time range, from
            // the index.
            migrationBuilder.CreateIndex(
                name: "IX_LedgerEntries_OrganizationId_OccurredUtc",
                table: "LedgerEntries",
                columns: new[] { "OrganizationId", "OccurredUtc" });

            // Not unique: several invitations may share an email, within one organization or
            // across several.
            migrationBuilder.CreateIndex(
                name: "IX_OrganizationInvitations_Email",
                table: "OrganizationInvitations",
                column: "Email");

            // Leads with OrganizationId for the foreign key, then CreatedUtc for ordering one
            // organization's invitations.
            migrationBuilder.CreateIndex(
                name: "IX_OrganizationInvitations_OrganizationId_CreatedUtc",
                table: "OrganizationInvitations",
                columns: new[] { "OrganizationId", "CreatedUtc" });

            // Unique, so each token hash resolves to at most one invitation row and inserting a
            // repeated hash fails.
            migrationBuilder.CreateIndex(
                name: "IX_OrganizationInvitations_TokenHash",
                table: "OrganizationInvitations",
                column: "TokenHash",
                unique: true);

            // Name is indexed for lookups but not kept unique.
            migrationBuilder.CreateIndex(
                name: "IX_Organizations_Name",
                table: "Organizations",
                column: "Name");

            // Unique pair: a form record can have at most one mailing row within its batch. Its
            // leading FilingBatchId also serves the cascade from batches.
            migrationBuilder.CreateIndex(
                name: "IX_StatementMailings_FilingBatchId_FormRecordId",
                table: "StatementMailings",
                columns: new[] { "FilingBatchId", "FormRecordId" },
                unique: true);

            // Serves the NoAction key to FormRecords, which every form record delete has to check.
            migrationBuilder.CreateIndex(
                name: "IX_StatementMailings_FormRecordId",
                table: "StatementMailings",
                column: "FormRecordId");

            // Serves the NoAction key to Organizations, which every organization delete has to
            // check.
            migrationBuilder.CreateIndex(
                name: "IX_StatementMailings_OrganizationId",
                table: "StatementMailings",
                column: "OrganizationId");

            // Status first, then RequestedUtc, so rows in one status can be read in request order.
            migrationBuilder.CreateIndex(
                name: "IX_StatementMailings_Status_RequestedUtc",
                table: "StatementMailings",
                columns: new[] { "Status", "RequestedUtc" });

            // Besides the per-record uniqueness, its leading FormRecordId serves the cascade from
            // FormRecords.
            migrationBuilder.CreateIndex(
                name: "IX_StateTaxRecords_FormRecordId_Sequence",
                table: "StateTaxRecords",
                columns: new[] { "FormRecordId", "Sequence" },
                unique: true);

            migrationBuilder.CreateIndex(
                name: "IX_TransmissionErrors_TransmissionId",
                table: "TransmissionErrors",
                column: "TransmissionId");

            // Serves the cascade from batches. It is not unique, so a batch may have many
            // transmissions.
            migrationBuilder.CreateIndex(
                name: "IX_Transmissions_FilingBatchId",
                table: "Transmissions",
                column: "FilingBatchId");

            // Built from Status, then LastPolledUtc: rows with a given Status can be read in
            // LastPolledUtc order, with null LastPolledUtc values first, as SQL Server sorts NULLs
            // first in ascending order.
            migrationBuilder.CreateIndex(
                name: "IX_Transmissions_PollQueue",
                table: "Transmissions",
                columns: new[] { "Status", "LastPolledUtc" });

            // Unique across the whole table, not per organization or batch.
            migrationBuilder.CreateIndex(
                name: "IX_Transmissions_UniqueTransmissionId",
                table: "Transmissions",
                column: "UniqueTransmissionId",
                unique: true);

            // Not unique: it orders one import's rows by RowNumber but accepts duplicates.
            migrationBuilder.CreateIndex(
                name: "IX_VendorImportRows_VendorImportId_RowNumber",
                table: "VendorImportRows",
                columns: new[] { "VendorImportId", "RowNumber" });

            // No foreign key backs VendorImports.OrganizationId, so this index is the only
            // structure tied to that column.
            migrationBuilder.CreateIndex(
                name: "IX_VendorImports_OrganizationId_CreatedUtc",
                table: "VendorImports",
                columns: new[] { "OrganizationId", "CreatedUtc" });

            // Non-unique and unfiltered: null ExternalId values are indexed, and two vendors of
            // one organization may share an ExternalId.
            migrationBuilder.CreateIndex(
                name: "IX_Vendors_OrganizationId_ExternalId",
                table: "Vendors",
                columns: new[] { "OrganizationId", "ExternalId" });

            // Lets one organization's vendors be read by name from the index, with duplicates
            // allowed.
            migrationBuilder.CreateIndex(
                name: "IX_Vendors_OrganizationId_Name",
                table: "Vendors",
                columns: new[] { "OrganizationId", "Name" });

            // Not unique, unlike the matching Issuers index, so a Tin may repeat within one
            // organization's vendors.
            migrationBuilder.CreateIndex(
                name: "IX_Vendors_OrganizationId_Tin",
                table: "Vendors",
                columns: new[] { "OrganizationId", "Tin" });
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Drops run children first, because SQL Server refuses to drop a table that another
            // table's foreign key still references. The drops down to VendorImportRows are of
            // tables that no foreign key references, so their order among themselves does not
            // matter.
            migrationBuilder.DropTable(
                name: "AspNetRoleClaims");

            migrationBuilder.DropTable(
                name: "AspNetUserClaims");

            migrationBuilder.DropTable(
                name: "AspNetUserLogins");

            migrationBuilder.DropTable(
                name: "AspNetUserRoles");

            migrationBuilder.DropTable(
                name: "AspNetUserTokens");

            migrationBuilder.DropTable(
                name: "BillingAccounts");

            migrationBuilder.DropTable(
                name: "CheckoutOrders");

            migrationBuilder.DropTable(
                name: "LedgerEntries");

            migrationBuilder.DropTable(
                name: "OrganizationInvitations");

            migrationBuilder.DropTable(
                name: "ProcessedWebhookEvents");

            // StatementMailings has to go before FormRecords and FilingBatches, both of which it
            // references.
            migrationBuilder.DropTable(
                name: "StatementMailings");

            migrationBuilder.DropTable(
                name: "StateTaxRecords");

            migrationBuilder.DropTable(
                name: "TransmissionErrors");

            migrationBuilder.DropTable(
                name: "VendorImportRows");

            // From here on, each table dropped has already lost every table that referenced it:
            // AspNetRoles comes after AspNetRoleClaims and AspNetUserRoles.
            migrationBuilder.DropTable(
                name: "AspNetRoles");

            // AspNetUsers follows its four Identity child tables. It still references
            // Organizations, which is dropped last.
            migrationBuilder.DropTable(
                name: "AspNetUsers");

            // FormRecords follows StatementMailings and StateTaxRecords, the two tables that
            // reference it.
            migrationBuilder.DropTable(
                name: "FormRecords");

            // Transmissions follows TransmissionErrors.
            migrationBuilder.DropTable(
                name: "Transmissions");

            // VendorImports follows VendorImportRows.
            migrationBuilder.DropTable(
                name: "VendorImports");

            // Vendors can only go once FormRecords is gone, because the Restrict key from
            // FormRecords would block the drop.
            migrationBuilder.DropTable(
                name: "Vendors");

            // FilingBatches follows FormRecords, Transmissions and StatementMailings, all three of
            // which reference it.
            migrationBuilder.DropTable(
                name: "FilingBatches");

            // Issuers follows FilingBatches, its only referencing table.
            migrationBuilder.DropTable(
                name: "Issuers");

            // Organizations goes last, after all nine tables that referenced it. Dropping a table
            // removes its indexes, so Down issues no DropIndex calls.
            migrationBuilder.DropTable(
                name: "Organizations");
        }
    }
}
