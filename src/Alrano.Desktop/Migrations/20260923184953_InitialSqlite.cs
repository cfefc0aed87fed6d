/*
 * Creates every table, key and index that AppDbContext maps in an empty SQLite database, and
 * removes them again. Up creates twenty tables. It creates each table before any table whose
 * foreign key names it as principal. Only after every table exists does it add the secondary
 * indexes. Down drops the same twenty tables in the opposite direction: each dependent goes before
 * the table it points at, and Organizations goes last. EF Core runs Up when this migration is
 * applied and Down when it is reverted, and records the Migration attribute's id in its history
 * table, so the id and the two methods must stay in step.
 */
using System;
using Alrano.Data;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Alrano.Desktop.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(AppDbContext))]
    [Migration("20260923184953_InitialSqlite")]
    public partial class InitialSqlite : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Role table for ASP.NET Core Identity, with a string key and no foreign keys of its
            // own. The TEXT columns are emitted without a length, so SQLite does not enforce the
            // 256 here or any other maxLength in this file; the database itself accepts longer
            // strings.
            migrationBuilder.CreateTable(
                name: "AspNetRoles",
                columns: table => new
                {
                    Id = table.Column<string>(type: "TEXT", nullable: false),
                    ConcurrencyStamp = table.Column<string>(type: "TEXT", nullable: true),
                    Name = table.Column<string>(type: "TEXT", maxLength: 256, nullable: true),
                    NormalizedName = table.Column<string>(type: "TEXT", maxLength: 256, nullable: true)
                },
                constraints: table =>
                {
                    // A TEXT primary key is never generated by SQLite, so every role row needs an
                    // Id supplied by the application.
                    table.PrimaryKey("PK_AspNetRoles", x => x.Id);
                });

            // Most other tables hang off this one. AspNetUsers, Issuers, Vendors, FilingBatches,
            // RecipientConsents, StatementDeliveries and StatementMailings all hold a foreign key
            // to it, each with its own delete rule. CreatedUtc is a long stored as INTEGER, so
            // sorting and range tests on it in SQL are plain integer comparisons, as for every
            // *Utc column below.
            migrationBuilder.CreateTable(
                name: "Organizations",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "TEXT", nullable: false),
                    ContactEmail = table.Column<string>(type: "TEXT", maxLength: 256, nullable: true),
                    ContactName = table.Column<string>(type: "TEXT", maxLength: 100, nullable: true),
                    ContactPhone = table.Column<string>(type: "TEXT", maxLength: 20, nullable: true),
                    CreatedUtc = table.Column<long>(type: "INTEGER", nullable: false),
                    IsActive = table.Column<bool>(type: "INTEGER", nullable: false),
                    Name = table.Column<string>(type: "TEXT", maxLength: 200, nullable: false)
                },
                constraints: table =>
                {
                    // Guid keys are stored as TEXT and, like every Guid Id in this file, must be
                    // assigned before insert. No column in this migration declares a default
                    // value, so any insert outside EF must supply every NOT NULL column except an
                    // autoincrement Id.
                    table.PrimaryKey("PK_Organizations", x => x.Id);
                });

            // Header row for an import; its parsed lines live in VendorImportRows, which cascades
            // from it. OrganizationId carries no foreign key here, so the database neither checks
            // it against Organizations nor removes these rows when an organization is deleted.
            // ColumnMap and SourceColumns are unbounded NOT NULL TEXT, while CommittedUtc and
            // FailureReason are the only nullable columns.
            migrationBuilder.CreateTable(
                name: "VendorImports",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "TEXT", nullable: false),
                    ColumnMap = table.Column<string>(type: "TEXT", nullable: false),
                    CommittedUtc = table.Column<long>(type: "INTEGER", nullable: true),
                    CreatedUtc = table.Column<long>(type: "INTEGER", nullable: false),
                    CreatedVendorCount = table.Column<int>(type: "INTEGER", nullable: false),
                    ErrorCount = table.Column<int>(type: "INTEGER", nullable: false),
                    FailureReason = table.Column<string>(type: "TEXT", maxLength: 2000, nullable: true),
                    FileName = table.Column<string>(type: "TEXT", maxLength: 260, nullable: false),
                    FileSizeBytes = table.Column<long>(type: "INTEGER", nullable: false),
                    OrganizationId = table.Column<Guid>(type: "TEXT", nullable: false),
                    RowCount = table.Column<int>(type: "INTEGER", nullable: false),
                    SourceColumns = table.Column<string>(type: "TEXT", nullable: false),
                    Status = table.Column<int>(type: "INTEGER", nullable: false),
                    UpdatedVendorCount = table.Column<int>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    // No single-column OrganizationId index exists for this table; lookups by
                    // organization go through the composite index on OrganizationId and CreatedUtc
                    // created further down.
                    table.PrimaryKey("PK_VendorImports", x => x.Id);
                });

            // Claims attached to a role. The Sqlite:Autoincrement annotation makes SQLite declare
            // the INTEGER key with AUTOINCREMENT, so the database assigns each Id and never hands
            // out the value of a row that was deleted.
            migrationBuilder.CreateTable(
                name: "AspNetRoleClaims",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    ClaimType = table.Column<string>(type: "TEXT", nullable: true),
                    ClaimValue = table.Column<string>(type: "TEXT", nullable: true),
                    RoleId = table.Column<string>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_AspNetRoleClaims", x => x.Id);
                    // Cascade: deleting a role deletes its claims in the same statement.
                    table.ForeignKey(
                        name: "FK_AspNetRoleClaims_AspNetRoles_RoleId",
                        column: x => x.RoleId,
                        principalTable: "AspNetRoles",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Identity user table with extra columns: OrganizationId, CanTransmit, CreatedUtc and
            // DisplayName. LockoutEnd is stored as a nullable INTEGER rather than text, so a null
            // means no lockout value at all. NormalizedUserName gets a unique index below and
            // NormalizedEmail a non-unique one, so the database lets two users share an email but
            // not a user name.
            migrationBuilder.CreateTable(
                name: "AspNetUsers",
                columns: table => new
                {
                    Id = table.Column<string>(type: "TEXT", nullable: false),
                    OrganizationId = table.Column<Guid>(type: "TEXT", nullable: false),
                    AccessFailedCount = table.Column<int>(type: "INTEGER", nullable: false),
                    CanTransmit = table.Column<bool>(type: "INTEGER", nullable: false),
                    ConcurrencyStamp = table.Column<string>(type: "TEXT", nullable: true),
                    CreatedUtc = table.Column<long>(type: "INTEGER", nullable: false),
                    DisplayName = table.Column<string>(type: "TEXT", maxLength: 100, nullable: true),
                    Email = table.Column<string>(type: "TEXT", maxLength: 256, nullable: true),
                    EmailConfirmed = table.Column<bool>(type: "INTEGER", nullable: false),
                    LockoutEnabled = table.Column<bool>(type: "INTEGER", nullable: false),
                    LockoutEnd = table.Column<long>(type: "INTEGER", nullable: true),
                    NormalizedEmail = table.Column<string>(type: "TEXT", maxLength: 256, nullable: true),
                    NormalizedUserName = table.Column<string>(type: "TEXT", maxLength: 256, nullable: true),
                    PasswordHash = table.Column<string>(type: "TEXT", nullable: true),
                    PhoneNumber = table.Column<string>(type: "TEXT", nullable: true),
                    PhoneNumberConfirmed = table.Column<bool>(type: "INTEGER", nullable: false),
                    SecurityStamp = table.Column<string>(type: "TEXT", nullable: true),
                    TwoFactorEnabled = table.Column<bool>(type: "INTEGER", nullable: false),
                    UserName = table.Column<string>(type: "TEXT", maxLength: 256, nullable: true)
                },
                constraints: table =>
                {
                    // Like AspNetRoles, the string key must come from the application; SQLite
                    // generates nothing for it.
                    table.PrimaryKey("PK_AspNetUsers", x => x.Id);
                    // Restrict: an organization that still has user rows cannot be deleted, which
                    // differs from Issuers and Vendors, where the same organization key cascades.
                    table.ForeignKey(
                        name: "FK_AspNetUsers_Organizations_OrganizationId",
                        column: x => x.OrganizationId,
                        principalTable: "Organizations",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Restrict);
                });

            // Issuers owned by an organization. Name, AddressLine1, City, CountryCode, Tin and
            // TinType are required, while State, PostalCode and the contact fields may be null.
            // The unique index on OrganizationId and Tin below means one organization cannot hold
            // two issuers with the same Tin, though two different organizations can.
            migrationBuilder.CreateTable(
                name: "Issuers",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "TEXT", nullable: false),
                    OrganizationId = table.Column<Guid>(type: "TEXT", nullable: false),
                    AddressLine1 = table.Column<string>(type: "TEXT", maxLength: 100, nullable: false),
                    AddressLine2 = table.Column<string>(type: "TEXT", maxLength: 100, nullable: true),
                    City = table.Column<string>(type: "TEXT", maxLength: 50, nullable: false),
                    ContactEmail = table.Column<string>(type: "TEXT", maxLength: 256, nullable: true),
                    ContactName = table.Column<string>(type: "TEXT", maxLength: 100, nullable: true),
                    CountryCode = table.Column<string>(type: "TEXT", maxLength: 2, nullable: false),
                    CreatedUtc = table.Column<long>(type: "INTEGER", nullable: false),
                    IsActive = table.Column<bool>(type: "INTEGER", nullable: false),
                    IsTransferAgent = table.Column<bool>(type: "INTEGER", nullable: false),
                    Name = table.Column<string>(type: "TEXT", maxLength: 200, nullable: false),
                    NameLine2 = table.Column<string>(type: "TEXT", maxLength: 200, nullable: true),
                    Phone = table.Column<string>(type: "TEXT", maxLength: 20, nullable: true),
                    PostalCode = table.Column<string>(type: "TEXT", maxLength: 10, nullable: true),
                    State = table.Column<string>(type: "TEXT", maxLength: 2, nullable: true),
                    Tin = table.Column<string>(type: "TEXT", maxLength: 9, nullable: false),
                    TinType = table.Column<int>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Issuers", x => x.Id);
                    // Cascade: deleting an organization deletes its issuers. FilingBatches points
                    // here with Restrict, so an issuer that still has filing batches cannot be
                    // deleted on its own.
                    table.ForeignKey(
                        name: "FK_Issuers_Organizations_OrganizationId",
                        column: x => x.OrganizationId,
                        principalTable: "Organizations",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Vendor rows held per organization, with address, TIN, W9 and exemption flags, and
            // the result fields of a TIN match. TinMatchOutcome, TinMatchedUtc and TinMatchedValue
            // are each nullable on their own; the schema does not require them to be set together.
            // The three composite indexes below all lead with OrganizationId, and none is unique,
            // so one organization may hold two vendors with the same Tin, Name or ExternalId.
            migrationBuilder.CreateTable(
                name: "Vendors",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "TEXT", nullable: false),
                    OrganizationId = table.Column<Guid>(type: "TEXT", nullable: false),
                    AccountNumber = table.Column<string>(type: "TEXT", maxLength: 20, nullable: true),
                    AddressLine1 = table.Column<string>(type: "TEXT", maxLength: 100, nullable: false),
                    AddressLine2 = table.Column<string>(type: "TEXT", maxLength: 100, nullable: true),
                    City = table.Column<string>(type: "TEXT", maxLength: 50, nullable: false),
                    CountryCode = table.Column<string>(type: "TEXT", maxLength: 2, nullable: false),
                    CreatedUtc = table.Column<long>(type: "INTEGER", nullable: false),
                    Email = table.Column<string>(type: "TEXT", maxLength: 256, nullable: true),
                    ExternalId = table.Column<string>(type: "TEXT", maxLength: 50, nullable: true),
                    ForeignProvince = table.Column<string>(type: "TEXT", maxLength: 100, nullable: true),
                    HasW9OnFile = table.Column<bool>(type: "INTEGER", nullable: false),
                    IsActive = table.Column<bool>(type: "INTEGER", nullable: false),
                    IsExemptFromReporting = table.Column<bool>(type: "INTEGER", nullable: false),
                    Name = table.Column<string>(type: "TEXT", maxLength: 200, nullable: false),
                    NameLine2 = table.Column<string>(type: "TEXT", maxLength: 200, nullable: true),
                    Notes = table.Column<string>(type: "TEXT", maxLength: 500, nullable: true),
                    Phone = table.Column<string>(type: "TEXT", maxLength: 20, nullable: true),
                    PostalCode = table.Column<string>(type: "TEXT", maxLength: 10, nullable: true),
                    SecondTinNotice = table.Column<bool>(type: "INTEGER", nullable: false),
                    State = table.Column<string>(type: "TEXT", maxLength: 2, nullable: true),
                    Tin = table.Column<string>(type: "TEXT", maxLength: 9, nullable: false),
                    TinMatchOutcome = table.Column<int>(type: "INTEGER", nullable: true),
                    TinMatchedUtc = table.Column<long>(type: "INTEGER", nullable: true),
                    TinMatchedValue = table.Column<string>(type: "TEXT", maxLength: 220, nullable: true),
                    TinType = table.Column<int>(type: "INTEGER", nullable: false),
                    UpdatedUtc = table.Column<long>(type: "INTEGER", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Vendors", x => x.Id);
                    // Cascade: deleting an organization deletes its vendors, and the cascade on
                    // RecipientConsents then removes their consent rows. FormRecords points here
                    // with Restrict, so a vendor used on any form record cannot be deleted
                    // directly.
                    table.ForeignKey(
                        name: "FK_Vendors_Organizations_OrganizationId",
                        column: x => x.OrganizationId,
                        principalTable: "Organizations",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // One row per parsed line of an import. Values and Messages are NOT NULL TEXT with no
            // length, so a null is rejected for either. MatchedVendorId has no foreign key, so it
            // is not checked against Vendors and is left as it is when that vendor is deleted.
            migrationBuilder.CreateTable(
                name: "VendorImportRows",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "TEXT", nullable: false),
                    VendorImportId = table.Column<Guid>(type: "TEXT", nullable: false),
                    HasErrors = table.Column<bool>(type: "INTEGER", nullable: false),
                    Include = table.Column<bool>(type: "INTEGER", nullable: false),
                    MatchedVendorId = table.Column<Guid>(type: "TEXT", nullable: true),
                    Messages = table.Column<string>(type: "TEXT", nullable: false),
                    RowNumber = table.Column<int>(type: "INTEGER", nullable: false),
                    Values = table.Column<string>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_VendorImportRows", x => x.Id);
                    // Cascade: deleting an import deletes all of its rows with it.
                    table.ForeignKey(
                        name: "FK_VendorImportRows_VendorImports_VendorImportId",
                        column: x => x.VendorImportId,
                        principalTable: "VendorImports",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Per-user claims, keyed like AspNetRoleClaims by an autoincrement integer. UserId is
            // TEXT to match the string key of AspNetUsers.
            migrationBuilder.CreateTable(
                name: "AspNetUserClaims",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    ClaimType = table.Column<string>(type: "TEXT", nullable: true),
                    ClaimValue = table.Column<string>(type: "TEXT", nullable: true),
                    UserId = table.Column<string>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_AspNetUserClaims", x => x.Id);
                    // Cascade: deleting a user deletes the user's claims.
                    table.ForeignKey(
                        name: "FK_AspNetUserClaims_AspNetUsers_UserId",
                        column: x => x.UserId,
                        principalTable: "AspNetUsers",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // External login links for a user, with no surrogate Id; the row is identified by
            // provider and provider key.
            migrationBuilder.CreateTable(
                name: "AspNetUserLogins",
                columns: table => new
                {
                    LoginProvider = table.Column<string>(type: "TEXT", nullable: false),
                    ProviderKey = table.Column<string>(type: "TEXT", nullable: false),
                    ProviderDisplayName = table.Column<string>(type: "TEXT", nullable: true),
                    UserId = table.Column<string>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    // Composite key on LoginProvider then ProviderKey, so one provider key can
                    // belong to only one user. UserId is not part of this key, so a separate
                    // UserId index is created further down.
                    table.PrimaryKey("PK_AspNetUserLogins", x => new { x.LoginProvider, x.ProviderKey });
                    // Cascade: deleting a user removes the user's external login links.
                    table.ForeignKey(
                        name: "FK_AspNetUserLogins_AspNetUsers_UserId",
                        column: x => x.UserId,
                        principalTable: "AspNetUsers",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Join table between users and roles, holding nothing but the two keys.
            migrationBuilder.CreateTable(
                name: "AspNetUserRoles",
                columns: table => new
                {
                    UserId = table.Column<string>(type: "TEXT", nullable: false),
                    RoleId = table.Column<string>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    // The pair key lets a user hold a given role at most once. Because UserId
                    // leads, lookups by user can use this key, but lookups by role need the
                    // separate RoleId index created below.
                    table.PrimaryKey("PK_AspNetUserRoles", x => new { x.UserId, x.RoleId });
                    // Cascade from the role side: deleting a role removes every membership in it.
                    table.ForeignKey(
                        name: "FK_AspNetUserRoles_AspNetRoles_RoleId",
                        column: x => x.RoleId,
                        principalTable: "AspNetRoles",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    // Cascade from the user side as well, so a membership row disappears when
                    // either its user or its role is deleted.
                    table.ForeignKey(
                        name: "FK_AspNetUserRoles_AspNetUsers_UserId",
                        column: x => x.UserId,
                        principalTable: "AspNetUsers",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Tokens stored per user; Value is the only nullable column.
            migrationBuilder.CreateTable(
                name: "AspNetUserTokens",
                columns: table => new
                {
                    UserId = table.Column<string>(type: "TEXT", nullable: false),
                    LoginProvider = table.Column<string>(type: "TEXT", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: false),
                    Value = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    // Three-part key: one Value per user, provider and token name, so storing the
                    // same three values again must update the row rather than insert one. UserId
                    // leads, so no extra UserId index is needed, and none is created below.
                    table.PrimaryKey("PK_AspNetUserTokens", x => new { x.UserId, x.LoginProvider, x.Name });
                    // Cascade: deleting a user deletes the user's tokens.
                    table.ForeignKey(
                        name: "FK_AspNetUserTokens_AspNetUsers_UserId",
                        column: x => x.UserId,
                        principalTable: "AspNetUsers",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // A batch belongs to one organization and one issuer. FormRecords, Transmissions,
            // StatementDeliveries and StatementMailings all cascade from it. FormType,
            // CorrectionType, Status and TaxYear are NOT NULL integers with no CHECK constraints,
            // so the database accepts any integer in them. BrokerVariant, SubmissionId,
            // SubmittedUtc and ValidatedUtc may stay null.
            migrationBuilder.CreateTable(
                name: "FilingBatches",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "TEXT", nullable: false),
                    IssuerId = table.Column<Guid>(type: "TEXT", nullable: false),
                    OrganizationId = table.Column<Guid>(type: "TEXT", nullable: false),
                    BrokerVariant = table.Column<int>(type: "INTEGER", nullable: true),
                    CorrectionType = table.Column<int>(type: "INTEGER", nullable: false),
                    CreatedUtc = table.Column<long>(type: "INTEGER", nullable: false),
                    FormType = table.Column<int>(type: "INTEGER", nullable: false),
                    Name = table.Column<string>(type: "TEXT", maxLength: 120, nullable: false),
                    Status = table.Column<int>(type: "INTEGER", nullable: false),
                    SubmissionId = table.Column<string>(type: "TEXT", maxLength: 30, nullable: true),
                    SubmittedUtc = table.Column<long>(type: "INTEGER", nullable: true),
                    TaxYear = table.Column<int>(type: "INTEGER", nullable: false),
                    ValidatedUtc = table.Column<long>(type: "INTEGER", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_FilingBatches", x => x.Id);
                    // Restrict: the issuer of any existing batch cannot be deleted while that
                    // batch remains.
                    table.ForeignKey(
                        name: "FK_FilingBatches_Issuers_IssuerId",
                        column: x => x.IssuerId,
                        principalTable: "Issuers",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Restrict);
                    // Cascade: deleting an organization deletes its batches, and with them every
                    // row that cascades from a batch.
                    table.ForeignKey(
                        name: "FK_FilingBatches_Organizations_OrganizationId",
                        column: x => x.OrganizationId,
                        principalTable: "Organizations",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Consent rows for a vendor's email address, holding the request time, answer details,
            // token and withdrawal time. The unique index on VendorId below allows at most one
            // consent row per vendor, so a new request for the same vendor must reuse or replace
            // that row. Token is nullable and uniquely indexed; SQLite treats each NULL as
            // distinct in a unique index, so only tokens that are set must differ.
            migrationBuilder.CreateTable(
                name: "RecipientConsents",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "TEXT", nullable: false),
                    OrganizationId = table.Column<Guid>(type: "TEXT", nullable: false),
                    VendorId = table.Column<Guid>(type: "TEXT", nullable: false),
                    AnsweredFromIp = table.Column<string>(type: "TEXT", maxLength: 45, nullable: true),
                    AnsweredUserAgent = table.Column<string>(type: "TEXT", maxLength: 300, nullable: true),
                    AnsweredUtc = table.Column<long>(type: "INTEGER", nullable: true),
                    DisclosureVersion = table.Column<string>(type: "TEXT", maxLength: 20, nullable: true),
                    Email = table.Column<string>(type: "TEXT", maxLength: 200, nullable: false),
                    ProvedAccess = table.Column<bool>(type: "INTEGER", nullable: false),
                    RequestedUtc = table.Column<long>(type: "INTEGER", nullable: false),
                    Status = table.Column<int>(type: "INTEGER", nullable: false),
                    Token = table.Column<string>(type: "TEXT", maxLength: 64, nullable: true),
                    TokenExpiresUtc = table.Column<long>(type: "INTEGER", nullable: true),
                    WithdrawnUtc = table.Column<long>(type: "INTEGER", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_RecipientConsents", x => x.Id);
                    // No onDelete is given, so the default NoAction applies. The database never
                    // deletes a consent because of this key, and a consent row still pointing at
                    // the organization when a delete completes makes the foreign-key check fail.
                    table.ForeignKey(
                        name: "FK_RecipientConsents_Organizations_OrganizationId",
                        column: x => x.OrganizationId,
                        principalTable: "Organizations",
                        principalColumn: "Id");
                    // Cascade: deleting the vendor deletes its consent row.
                    table.ForeignKey(
                        name: "FK_RecipientConsents_Vendors_VendorId",
                        column: x => x.VendorId,
                        principalTable: "Vendors",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // One form entry for one vendor in one batch. Amounts are nullable decimal(18,2), so a
            // missing amount (null) stays distinct from zero; the two percentage columns use
            // decimal(5,2). SQLite gives a declared type containing DEC numeric affinity and does
            // not enforce its precision or scale. DateOnly columns are TEXT written by the SQLite
            // provider as yyyy-MM-dd, so text order matches date order. Each bool flag is NOT NULL
            // except IrsAccepted, whose null is distinct from false.
            migrationBuilder.CreateTable(
                name: "FormRecords",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "TEXT", nullable: false),
                    FilingBatchId = table.Column<Guid>(type: "TEXT", nullable: false),
                    VendorId = table.Column<Guid>(type: "TEXT", nullable: false),
                    AbandonmentOrAcquisitionDate = table.Column<DateOnly>(type: "TEXT", nullable: true),
                    AccruedMarketDiscount = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    AcquiredDate = table.Column<DateOnly>(type: "TEXT", nullable: true),
                    AcquisitionPremium = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    AddressOrLegalDescription = table.Column<string>(type: "TEXT", maxLength: 100, nullable: true),
                    AggregateContractProfitLoss = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    AgriculturePayments = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    AmountAllocableToIrr = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    BarterAmount = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    BasisReportedToIrs = table.Column<bool>(type: "INTEGER", nullable: false),
                    BondPremium = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    BondPremiumOnTaxExemptBond = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    BondPremiumOnTreasuryObligations = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    BuyerPartOfRealEstateTax = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    CapitalGain = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    CashGrossProceeds = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    CashLiquidationDistributions = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    CashTips = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    ClosedContractProfitLoss = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    ClosingDate = table.Column<DateOnly>(type: "TEXT", nullable: true),
                    Collectibles = table.Column<bool>(type: "INTEGER", nullable: false),
                    Collectibles28PercentGain = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    CorrectionType = table.Column<int>(type: "INTEGER", nullable: false),
                    CorrectsRecordId = table.Column<Guid>(type: "TEXT", nullable: true),
                    CorrectsUniqueRecordId = table.Column<string>(type: "TEXT", maxLength: 120, nullable: true),
                    CostOrOtherBasis = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    CreatedUtc = table.Column<long>(type: "INTEGER", nullable: false),
                    CropInsuranceProceeds = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    CurrentYearOpenContractProfitLoss = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    CusipNumber = table.Column<string>(type: "TEXT", maxLength: 9, nullable: true),
                    CusipOrObligationDescription = table.Column<string>(type: "TEXT", maxLength: 100, nullable: true),
                    DebtDescription = table.Column<string>(type: "TEXT", maxLength: 100, nullable: true),
                    DebtDischarged = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    DesignatedRothFirstYear = table.Column<int>(type: "INTEGER", nullable: true),
                    DigitalAssetAcquiredDate = table.Column<DateOnly>(type: "TEXT", nullable: true),
                    DigitalAssetGrossProceeds = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    DigitalAssetName = table.Column<string>(type: "TEXT", maxLength: 35, nullable: true),
                    DigitalAssetTypeCode = table.Column<string>(type: "TEXT", maxLength: 9, nullable: true),
                    DigitalAssetUnits = table.Column<string>(type: "TEXT", maxLength: 51, nullable: true),
                    DirectSalesIndicator = table.Column<bool>(type: "INTEGER", nullable: false),
                    DistributionCodes = table.Column<string>(type: "TEXT", maxLength: 2, nullable: true),
                    EarlyWithdrawalPenalty = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    EmployeeContributions = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    ExcessContributionsEarnings = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    ExcessGoldenParachute = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    ExemptInterestDividends = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    FairMarketValue = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    FamilyLeaveBenefits = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    FatcaFilingRequirement = table.Column<bool>(type: "INTEGER", nullable: false),
                    FederalIncomeTaxWithheld = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    FiledReceiptId = table.Column<string>(type: "TEXT", maxLength: 60, nullable: true),
                    FiledSubmissionId = table.Column<string>(type: "TEXT", maxLength: 30, nullable: true),
                    FishPurchasedForResale = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    FishingBoatProceeds = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    ForeignTaxCountry = table.Column<string>(type: "TEXT", maxLength: 60, nullable: true),
                    ForeignTaxPaid = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    Form8949Code = table.Column<string>(type: "TEXT", maxLength: 1, nullable: true),
                    GrossDistribution = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    GrossProceeds = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    GrossProceedsToAttorney = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    IdentifiableEventCode = table.Column<string>(type: "TEXT", maxLength: 1, nullable: true),
                    IdentifiableEventDate = table.Column<DateOnly>(type: "TEXT", nullable: true),
                    InterestIncludedInDebt = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    InterestIncome = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    InterestOnUsSavingsBonds = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    InvestmentExpenses = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    IraSepSimple = table.Column<bool>(type: "INTEGER", nullable: false),
                    IrsAccepted = table.Column<bool>(type: "INTEGER", nullable: true),
                    IrsErrorDetail = table.Column<string>(type: "TEXT", maxLength: 2000, nullable: true),
                    LongTermGainLoss = table.Column<bool>(type: "INTEGER", nullable: false),
                    LossNotAllowed = table.Column<bool>(type: "INTEGER", nullable: false),
                    MarketDiscount = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    MarketGain = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    MedicalHealthPayments = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    NetUnrealizedAppreciation = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    NoncashLiquidationDistributions = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    NoncoveredSecurity = table.Column<bool>(type: "INTEGER", nullable: false),
                    NondividendDistributions = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    NonemployeeCompensation = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    NonqualifiedDeferredComp = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    OrdinaryGainLoss = table.Column<bool>(type: "INTEGER", nullable: false),
                    OrganizationId = table.Column<Guid>(type: "TEXT", nullable: false),
                    OriginalIssueDiscount = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    OtherDistribution = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    OtherDistributionPercent = table.Column<decimal>(type: "decimal(5,2)", nullable: true),
                    OtherIncome = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    OtherPeriodicInterest = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    PayersRtn = table.Column<string>(type: "TEXT", maxLength: 9, nullable: true),
                    PaymentDate = table.Column<DateOnly>(type: "TEXT", nullable: true),
                    PercentageOfTotalDistribution = table.Column<decimal>(type: "decimal(5,2)", nullable: true),
                    PersonallyLiableForDebt = table.Column<bool>(type: "INTEGER", nullable: false),
                    PrincipalBalanceDue = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    PriorYearOpenContractProfitLoss = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    PrivateActivityBondDividends = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    Proceeds = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    ProceedsAreGross = table.Column<bool>(type: "INTEGER", nullable: false),
                    ProceedsAreNet = table.Column<bool>(type: "INTEGER", nullable: false),
                    PropertyDescription = table.Column<string>(type: "TEXT", maxLength: 100, nullable: true),
                    QualifiedDividends = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    QualifiedOpportunityFund = table.Column<bool>(type: "INTEGER", nullable: false),
                    QualifiedOvertimeCompensation = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    RecordSequence = table.Column<int>(type: "INTEGER", nullable: false),
                    RefundForTaxYear = table.Column<int>(type: "INTEGER", nullable: true),
                    Rents = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    Royalties = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    RtaaPayments = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    Section1202Gain = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    Section199ADividends = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    Section409ADeferrals = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    Section897CapitalGain = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    Section897OrdinaryDividends = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    ShortTermGainLoss = table.Column<bool>(type: "INTEGER", nullable: false),
                    SoldOrDisposedDate = table.Column<DateOnly>(type: "TEXT", nullable: true),
                    SpecifiedPrivateActivityBondInterest = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    StateLocalRefund = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    SubstitutePayments = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    TaxExemptBondCusip = table.Column<string>(type: "TEXT", maxLength: 80, nullable: true),
                    TaxExemptInterest = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    TaxExemptOid = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    TaxableAmount = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    TaxableAmountNotDetermined = table.Column<bool>(type: "INTEGER", nullable: false),
                    TaxableGrants = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    TotalCapitalGainDistributions = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    TotalDistribution = table.Column<bool>(type: "INTEGER", nullable: false),
                    TotalEmployeeContributions = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    TotalOrdinaryDividends = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    TradeOrBusinessIncome = table.Column<bool>(type: "INTEGER", nullable: false),
                    TransferorIsForeignPerson = table.Column<bool>(type: "INTEGER", nullable: false),
                    TransferorReceivedConsideration = table.Column<bool>(type: "INTEGER", nullable: false),
                    TreasuryObligationOid = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    TrumpAccount = table.Column<bool>(type: "INTEGER", nullable: false),
                    TtocCodes = table.Column<string>(type: "TEXT", maxLength: 7, nullable: true),
                    UnemploymentCompensation = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    UnrecapturedSection1250Gain = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    WashSaleLossDisallowed = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    RecipientAccountNumber = table.Column<string>(type: "TEXT", maxLength: 20, nullable: true),
                    RecipientAddressLine1 = table.Column<string>(type: "TEXT", maxLength: 100, nullable: false),
                    RecipientAddressLine2 = table.Column<string>(type: "TEXT", maxLength: 100, nullable: true),
                    RecipientCity = table.Column<string>(type: "TEXT", maxLength: 50, nullable: false),
                    RecipientCountryCode = table.Column<string>(type: "TEXT", maxLength: 2, nullable: false),
                    RecipientForeignProvince = table.Column<string>(type: "TEXT", maxLength: 100, nullable: true),
                    RecipientName = table.Column<string>(type: "TEXT", maxLength: 200, nullable: false),
                    RecipientNameLine2 = table.Column<string>(type: "TEXT", maxLength: 200, nullable: true),
                    RecipientPostalCode = table.Column<string>(type: "TEXT", maxLength: 10, nullable: true),
                    RecipientSecondTinNotice = table.Column<bool>(type: "INTEGER", nullable: false),
                    RecipientState = table.Column<string>(type: "TEXT", maxLength: 2, nullable: true),
                    RecipientTin = table.Column<string>(type: "TEXT", maxLength: 9, nullable: false),
                    RecipientTinType = table.Column<int>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    // The Recipient* columns hold the record's own name, address, TIN and TIN
                    // type, and nothing in the schema keeps them in step with the Vendors row, so
                    // a later change to a vendor does not touch records already stored.
                    // OrganizationId and CorrectsRecordId have no foreign keys, so the database
                    // checks neither of them.
                    table.PrimaryKey("PK_FormRecords", x => x.Id);
                    // Cascade: deleting a batch deletes its form records, and the cascade on
                    // StateTaxRecords then removes their state lines.
                    table.ForeignKey(
                        name: "FK_FormRecords_FilingBatches_FilingBatchId",
                        column: x => x.FilingBatchId,
                        principalTable: "FilingBatches",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    // Restrict: a vendor that appears on any form record cannot be deleted until
                    // those records are gone.
                    table.ForeignKey(
                        name: "FK_FormRecords_Vendors_VendorId",
                        column: x => x.VendorId,
                        principalTable: "Vendors",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Restrict);
                });

            // Transmissions of a batch, holding the request and acknowledgement XML as unbounded
            // TEXT, record counts, polling state and a status. OrganizationId has no foreign key.
            // SubmissionId, SchemaVersion and UniqueTransmissionId are required. The unique index
            // below makes UniqueTransmissionId unique across the whole table, not just within one
            // batch.
            migrationBuilder.CreateTable(
                name: "Transmissions",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "TEXT", nullable: false),
                    FilingBatchId = table.Column<Guid>(type: "TEXT", nullable: false),
                    AcceptedRecordCount = table.Column<int>(type: "INTEGER", nullable: false),
                    AcknowledgedUtc = table.Column<long>(type: "INTEGER", nullable: true),
                    AcknowledgementXml = table.Column<string>(type: "TEXT", nullable: true),
                    CreatedUtc = table.Column<long>(type: "INTEGER", nullable: false),
                    Environment = table.Column<int>(type: "INTEGER", nullable: false),
                    ErrorMessage = table.Column<string>(type: "TEXT", maxLength: 2000, nullable: true),
                    LastPolledUtc = table.Column<long>(type: "INTEGER", nullable: true),
                    OrganizationId = table.Column<Guid>(type: "TEXT", nullable: false),
                    PollAttempts = table.Column<int>(type: "INTEGER", nullable: false),
                    ReceiptId = table.Column<string>(type: "TEXT", maxLength: 60, nullable: true),
                    RecordCount = table.Column<int>(type: "INTEGER", nullable: false),
                    RejectedRecordCount = table.Column<int>(type: "INTEGER", nullable: false),
                    RequestXml = table.Column<string>(type: "TEXT", nullable: true),
                    SchemaVersion = table.Column<string>(type: "TEXT", maxLength: 20, nullable: false),
                    SentUtc = table.Column<long>(type: "INTEGER", nullable: true),
                    Status = table.Column<int>(type: "INTEGER", nullable: false),
                    SubmissionId = table.Column<string>(type: "TEXT", maxLength: 30, nullable: false),
                    UniqueTransmissionId = table.Column<string>(type: "TEXT", maxLength: 120, nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Transmissions", x => x.Id);
                    // Cascade: deleting a batch deletes its transmissions, and the cascade on
                    // TransmissionErrors then removes their errors.
                    table.ForeignKey(
                        name: "FK_Transmissions_FilingBatches_FilingBatchId",
                        column: x => x.FilingBatchId,
                        principalTable: "FilingBatches",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Delivery rows for a form record, each found by a Token and carrying notification,
            // availability and view times plus a view count. Token is NOT NULL and uniquely
            // indexed, so every delivery needs its own distinct token. The index on FilingBatchId
            // and FormRecordId is not unique, so, unlike StatementMailings, one record in a batch
            // may have several deliveries.
            migrationBuilder.CreateTable(
                name: "StatementDeliveries",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "TEXT", nullable: false),
                    FilingBatchId = table.Column<Guid>(type: "TEXT", nullable: false),
                    FormRecordId = table.Column<Guid>(type: "TEXT", nullable: false),
                    OrganizationId = table.Column<Guid>(type: "TEXT", nullable: false),
                    AvailableUntilUtc = table.Column<long>(type: "INTEGER", nullable: false),
                    Email = table.Column<string>(type: "TEXT", maxLength: 200, nullable: false),
                    FirstViewedUtc = table.Column<long>(type: "INTEGER", nullable: true),
                    LastViewedUtc = table.Column<long>(type: "INTEGER", nullable: true),
                    Note = table.Column<string>(type: "TEXT", maxLength: 200, nullable: true),
                    NotifiedUtc = table.Column<long>(type: "INTEGER", nullable: false),
                    RecipientName = table.Column<string>(type: "TEXT", maxLength: 80, nullable: false),
                    Status = table.Column<int>(type: "INTEGER", nullable: false),
                    Token = table.Column<string>(type: "TEXT", maxLength: 64, nullable: false),
                    ViewCount = table.Column<int>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_StatementDeliveries", x => x.Id);
                    // Cascade from the batch; this is the only key on the table that deletes
                    // deliveries.
                    table.ForeignKey(
                        name: "FK_StatementDeliveries_FilingBatches_FilingBatchId",
                        column: x => x.FilingBatchId,
                        principalTable: "FilingBatches",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    // NoAction by default: deleting a form record on its own fails the foreign-key
                    // check while a delivery still points at it, and the database does not remove
                    // the delivery.
                    table.ForeignKey(
                        name: "FK_StatementDeliveries_FormRecords_FormRecordId",
                        column: x => x.FormRecordId,
                        principalTable: "FormRecords",
                        principalColumn: "Id");
                    // NoAction as well: the organization key is checked but never deletes or
                    // changes deliveries.
                    table.ForeignKey(
                        name: "FK_StatementDeliveries_Organizations_OrganizationId",
                        column: x => x.OrganizationId,
                        principalTable: "Organizations",
                        principalColumn: "Id");
                });

            // Mailing rows for a form record: a postal address copied into nullable columns with
            // their own limits, plus requested, printed and mailed times. RecipientName,
            // RequestedUtc and Status are the only required values besides the keys. The unique
            // index on FilingBatchId and FormRecordId below allows a single mailing per record in
            // a batch.
            migrationBuilder.CreateTable(
                name: "StatementMailings",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "TEXT", nullable: false),
                    FilingBatchId = table.Column<Guid>(type: "TEXT", nullable: false),
                    FormRecordId = table.Column<Guid>(type: "TEXT", nullable: false),
                    OrganizationId = table.Column<Guid>(type: "TEXT", nullable: false),
                    AddressLine1 = table.Column<string>(type: "TEXT", maxLength: 80, nullable: true),
                    AddressLine2 = table.Column<string>(type: "TEXT", maxLength: 80, nullable: true),
                    City = table.Column<string>(type: "TEXT", maxLength: 60, nullable: true),
                    CountryCode = table.Column<string>(type: "TEXT", maxLength: 2, nullable: true),
                    MailedUtc = table.Column<long>(type: "INTEGER", nullable: true),
                    Note = table.Column<string>(type: "TEXT", maxLength: 200, nullable: true),
                    PostalCode = table.Column<string>(type: "TEXT", maxLength: 20, nullable: true),
                    PrintedUtc = table.Column<long>(type: "INTEGER", nullable: true),
                    RecipientName = table.Column<string>(type: "TEXT", maxLength: 80, nullable: false),
                    RecipientNameLine2 = table.Column<string>(type: "TEXT", maxLength: 80, nullable: true),
                    RequestedUtc = table.Column<long>(type: "INTEGER", nullable: false),
                    State = table.Column<string>(type: "TEXT", maxLength: 30, nullable: true),
                    Status = table.Column<int>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_StatementMailings", x => x.Id);
                    // Cascade from the batch, the only cascading key on this table.
                    table.ForeignKey(
                        name: "FK_StatementMailings_FilingBatches_FilingBatchId",
                        column: x => x.FilingBatchId,
                        principalTable: "FilingBatches",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    // NoAction by default: a form record with a mailing row cannot be deleted on
                    // its own, and the mailing is not removed for it.
                    table.ForeignKey(
                        name: "FK_StatementMailings_FormRecords_FormRecordId",
                        column: x => x.FormRecordId,
                        principalTable: "FormRecords",
                        principalColumn: "Id");
                    // NoAction: the organization key is checked but never cascades to mailings.
                    table.ForeignKey(
                        name: "FK_StatementMailings_Organizations_OrganizationId",
                        column: x => x.OrganizationId,
                        principalTable: "Organizations",
                        principalColumn: "Id");
                });

            // Per-state lines of one form record, each with a required two-character State and
            // optional amounts. The unique index on FormRecordId and Sequence below means each
            // Sequence value occurs once per record. For example, Sequence 1 and 2 for one record
            // are accepted, a second 1 for that record is rejected, and a 1 on another record is
            // fine.
            migrationBuilder.CreateTable(
                name: "StateTaxRecords",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "TEXT", nullable: false),
                    FormRecordId = table.Column<Guid>(type: "TEXT", nullable: false),
                    PayerStateNumber = table.Column<string>(type: "TEXT", maxLength: 20, nullable: true),
                    Sequence = table.Column<int>(type: "INTEGER", nullable: false),
                    State = table.Column<string>(type: "TEXT", maxLength: 2, nullable: false),
                    StateIncome = table.Column<decimal>(type: "decimal(18,2)", nullable: true),
                    StateTaxWithheld = table.Column<decimal>(type: "decimal(18,2)", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_StateTaxRecords", x => x.Id);
                    // Cascade: deleting a form record deletes its state lines.
                    table.ForeignKey(
                        name: "FK_StateTaxRecords_FormRecords_FormRecordId",
                        column: x => x.FormRecordId,
                        principalTable: "FormRecords",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Errors reported for a transmission, each with a required Message and Severity and
            // optional rule code, XPath and record identifier. FormRecordId is nullable and has no
            // foreign key, so an error may stand without any record. The database neither checks
            // that value nor clears it when a form record is deleted.
            migrationBuilder.CreateTable(
                name: "TransmissionErrors",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "TEXT", nullable: false),
                    TransmissionId = table.Column<Guid>(type: "TEXT", nullable: false),
                    FormRecordId = table.Column<Guid>(type: "TEXT", nullable: true),
                    Message = table.Column<string>(type: "TEXT", maxLength: 2000, nullable: false),
                    RecordIdentifier = table.Column<string>(type: "TEXT", maxLength: 60, nullable: true),
                    RuleCode = table.Column<string>(type: "TEXT", maxLength: 60, nullable: true),
                    Severity = table.Column<int>(type: "INTEGER", nullable: false),
                    XPath = table.Column<string>(type: "TEXT", maxLength: 500, nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_TransmissionErrors", x => x.Id);
                    // Cascade: deleting a transmission deletes its errors.
                    table.ForeignKey(
                        name: "FK_TransmissionErrors_Transmissions_TransmissionId",
                        column: x => x.TransmissionId,
                        principalTable: "Transmissions",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Foreign-key columns that do not lead a primary key or composite index get their own
            // index here. Without one, SQLite's foreign-key check on a parent delete, and any join
            // from parent to child, scans the whole child table. RoleId on role claims is the
            // first of these.
            migrationBuilder.CreateIndex(
                name: "IX_AspNetRoleClaims_RoleId",
                table: "AspNetRoleClaims",
                column: "RoleId");

            // Unique on NormalizedName. Because SQLite counts each NULL as distinct in a unique
            // index, several roles with a null normalized name can coexist.
            migrationBuilder.CreateIndex(
                name: "RoleNameIndex",
                table: "AspNetRoles",
                column: "NormalizedName",
                unique: true);

            // Serves the cascade from AspNetUsers and lookups of a user's claims.
            migrationBuilder.CreateIndex(
                name: "IX_AspNetUserClaims_UserId",
                table: "AspNetUserClaims",
                column: "UserId");

            // UserId is not part of the login key, so this index carries the cascade from
            // AspNetUsers and lookups of a user's logins.
            migrationBuilder.CreateIndex(
                name: "IX_AspNetUserLogins_UserId",
                table: "AspNetUserLogins",
                column: "UserId");

            // RoleId is the second column of the membership key, so the role-side cascade and
            // lookups by role need this index.
            migrationBuilder.CreateIndex(
                name: "IX_AspNetUserRoles_RoleId",
                table: "AspNetUserRoles",
                column: "RoleId");

            // Not unique: the database stores two users with the same normalized email without
            // complaint.
            migrationBuilder.CreateIndex(
                name: "EmailIndex",
                table: "AspNetUsers",
                column: "NormalizedEmail");

            // Lets the Restrict check on an organization delete find its users without a scan.
            migrationBuilder.CreateIndex(
                name: "IX_AspNetUsers_OrganizationId",
                table: "AspNetUsers",
                column: "OrganizationId");

            // Unique: two users cannot share a normalized user name, though rows where it is null
            // are not limited.
            migrationBuilder.CreateIndex(
                name: "UserNameIndex",
                table: "AspNetUsers",
                column: "NormalizedUserName",
                unique: true);

            // IssuerId is not a leading column anywhere else, so this index serves the Restrict
            // check when an issuer is deleted.
            migrationBuilder.CreateIndex(
                name: "IX_FilingBatches_IssuerId",
                table: "FilingBatches",
                column: "IssuerId");

            // OrganizationId leads, so this index also serves the organization foreign key, and no
            // single-column index is made for it. It is not unique, so several batches may share
            // organization, tax year and form type.
            migrationBuilder.CreateIndex(
                name: "IX_FilingBatches_OrganizationId_TaxYear_FormType",
                table: "FilingBatches",
                columns: new[] { "OrganizationId", "TaxYear", "FormType" });

            // Leads with FilingBatchId, so it also carries the batch cascade. It is not unique, so
            // one vendor may have several records in one batch.
            migrationBuilder.CreateIndex(
                name: "IX_FormRecords_FilingBatchId_VendorId",
                table: "FormRecords",
                columns: new[] { "FilingBatchId", "VendorId" });

            // VendorId is not the leading column of the composite index above, so this separate
            // index serves the Restrict check on vendor deletion and lookups by vendor.
            migrationBuilder.CreateIndex(
                name: "IX_FormRecords_VendorId",
                table: "FormRecords",
                column: "VendorId");

            // Breaking the one-Tin-per-organization rule on insert or update makes SQLite raise a
            // constraint error when the change is saved.
            migrationBuilder.CreateIndex(
                name: "IX_Issuers_OrganizationId_Tin",
                table: "Issuers",
                columns: new[] { "OrganizationId", "Tin" },
                unique: true);

            // Not unique, so two organizations may share a name.
            migrationBuilder.CreateIndex(
                name: "IX_Organizations_Name",
                table: "Organizations",
                column: "Name");

            // Serves the NoAction check on the organization key of consents.
            migrationBuilder.CreateIndex(
                name: "IX_RecipientConsents_OrganizationId",
                table: "RecipientConsents",
                column: "OrganizationId");

            // Unique on Token; a clash on insert or update fails the save.
            migrationBuilder.CreateIndex(
                name: "IX_RecipientConsents_Token",
                table: "RecipientConsents",
                column: "Token",
                unique: true);

            // Unique on VendorId, which also serves the vendor cascade, so deleting a vendor finds
            // its consent row without a scan.
            migrationBuilder.CreateIndex(
                name: "IX_RecipientConsents_VendorId",
                table: "RecipientConsents",
                column: "VendorId",
                unique: true);

            // Leads with FilingBatchId and so also serves the batch cascade. It is not unique,
            // which is what lets a record have several deliveries.
            migrationBuilder.CreateIndex(
                name: "IX_StatementDeliveries_FilingBatchId_FormRecordId",
                table: "StatementDeliveries",
                columns: new[] { "FilingBatchId", "FormRecordId" });

            // FormRecordId is the second column above, so this index serves the NoAction check
            // when a form record is deleted.
            migrationBuilder.CreateIndex(
                name: "IX_StatementDeliveries_FormRecordId",
                table: "StatementDeliveries",
                column: "FormRecordId");

            // Serves the NoAction check on the organization key of deliveries.
            migrationBuilder.CreateIndex(
                name: "IX_StatementDeliveries_OrganizationId",
                table: "StatementDeliveries",
                column: "OrganizationId");

            // Unique and on a NOT NULL column, so every delivery row holds a token that no other
            // delivery has.
            migrationBuilder.CreateIndex(
                name: "IX_StatementDeliveries_Token",
                table: "StatementDeliveries",
                column: "Token",
                unique: true);

            // Unique pair: a mailing for batch B and record R blocks a second one for the same B
            // and R, while R in another batch may still get one.
            migrationBuilder.CreateIndex(
                name: "IX_StatementMailings_FilingBatchId_FormRecordId",
                table: "StatementMailings",
                columns: new[] { "FilingBatchId", "FormRecordId" },
                unique: true);

            // FormRecordId is not leading above, so this index serves the NoAction check when a
            // form record is deleted.
            migrationBuilder.CreateIndex(
                name: "IX_StatementMailings_FormRecordId",
                table: "StatementMailings",
                column: "FormRecordId");

            // Serves the NoAction check on the organization key of mailings.
            migrationBuilder.CreateIndex(
                name: "IX_StatementMailings_OrganizationId",
                table: "StatementMailings",
                column: "OrganizationId");

            // With Status leading, a query can fix one status and range or sort on RequestedUtc
            // from the index. A query on RequestedUtc alone cannot seek into it.
            migrationBuilder.CreateIndex(
                name: "IX_StatementMailings_Status_RequestedUtc",
                table: "StatementMailings",
                columns: new[] { "Status", "RequestedUtc" });

            // Leading FormRecordId also serves the cascade from FormRecords, so no separate index
            // is created for it.
            migrationBuilder.CreateIndex(
                name: "IX_StateTaxRecords_FormRecordId_Sequence",
                table: "StateTaxRecords",
                columns: new[] { "FormRecordId", "Sequence" },
                unique: true);

            // Serves the cascade from Transmissions and lookups of a transmission's errors.
            migrationBuilder.CreateIndex(
                name: "IX_TransmissionErrors_TransmissionId",
                table: "TransmissionErrors",
                column: "TransmissionId");

            // Serves the batch cascade and lookups of a batch's transmissions.
            migrationBuilder.CreateIndex(
                name: "IX_Transmissions_FilingBatchId",
                table: "Transmissions",
                column: "FilingBatchId");

            // Lets a query fix Status and then range or order on LastPolledUtc. Since
            // LastPolledUtc is nullable, rows never polled hold NULL there, which SQLite sorts
            // before any number.
            migrationBuilder.CreateIndex(
                name: "IX_Transmissions_PollQueue",
                table: "Transmissions",
                columns: new[] { "Status", "LastPolledUtc" });

            // Unique: a second transmission row with the same UniqueTransmissionId is rejected
            // even if it belongs to another batch.
            migrationBuilder.CreateIndex(
                name: "IX_Transmissions_UniqueTransmissionId",
                table: "Transmissions",
                column: "UniqueTransmissionId",
                unique: true);

            // Leads with VendorImportId, so it serves the import cascade and reads an import's
            // rows in RowNumber order. It is not unique.
            migrationBuilder.CreateIndex(
                name: "IX_VendorImportRows_VendorImportId_RowNumber",
                table: "VendorImportRows",
                columns: new[] { "VendorImportId", "RowNumber" });

            // There is no foreign key on this OrganizationId. This index lets a query list one
            // organization's imports in CreatedUtc order.
            migrationBuilder.CreateIndex(
                name: "IX_VendorImports_OrganizationId_CreatedUtc",
                table: "VendorImports",
                columns: new[] { "OrganizationId", "CreatedUtc" });

            // With OrganizationId leading, this and the next two indexes all serve the
            // organization cascade and lookups by organization. ExternalId may repeat within an
            // organization.
            migrationBuilder.CreateIndex(
                name: "IX_Vendors_OrganizationId_ExternalId",
                table: "Vendors",
                columns: new[] { "OrganizationId", "ExternalId" });

            // Not unique: two vendors in one organization may have the same name.
            migrationBuilder.CreateIndex(
                name: "IX_Vendors_OrganizationId_Name",
                table: "Vendors",
                columns: new[] { "OrganizationId", "Name" });

            // Not unique: the same Tin may appear on several vendors in one organization.
            migrationBuilder.CreateIndex(
                name: "IX_Vendors_OrganizationId_Tin",
                table: "Vendors",
                columns: new[] { "OrganizationId", "Tin" });
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Drops run in the reverse of Up's dependency order, children first. With foreign keys
            // enforced, SQLite runs an implicit delete when a table is dropped, and a child still
            // referencing it would fail that delete. Dropping a table also drops its indexes, so
            // no index is dropped separately. The five Identity link tables go first.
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

            // RecipientConsents, StatementDeliveries, StatementMailings, StateTaxRecords and
            // TransmissionErrors have no dependents of their own, so they can go before the tables
            // they point at.
            migrationBuilder.DropTable(
                name: "RecipientConsents");

            migrationBuilder.DropTable(
                name: "StatementDeliveries");

            migrationBuilder.DropTable(
                name: "StatementMailings");

            migrationBuilder.DropTable(
                name: "StateTaxRecords");

            migrationBuilder.DropTable(
                name: "TransmissionErrors");

            // VendorImportRows goes before VendorImports, its only principal.
            migrationBuilder.DropTable(
                name: "VendorImportRows");

            // AspNetRoles can go now that AspNetRoleClaims and AspNetUserRoles, its only
            // dependents, are gone.
            migrationBuilder.DropTable(
                name: "AspNetRoles");

            // AspNetUsers follows the removal of its claims, logins, role links and tokens.
            migrationBuilder.DropTable(
                name: "AspNetUsers");

            // FormRecords goes after StatementDeliveries, StatementMailings and StateTaxRecords,
            // the tables whose keys point at it.
            migrationBuilder.DropTable(
                name: "FormRecords");

            // Transmissions goes once TransmissionErrors is gone.
            migrationBuilder.DropTable(
                name: "Transmissions");

            // VendorImports has no remaining dependents once VendorImportRows is dropped.
            migrationBuilder.DropTable(
                name: "VendorImports");

            // Vendors goes after RecipientConsents and FormRecords, both of which reference it.
            migrationBuilder.DropTable(
                name: "Vendors");

            // FilingBatches goes after FormRecords, Transmissions, StatementDeliveries and
            // StatementMailings.
            migrationBuilder.DropTable(
                name: "FilingBatches");

            // Issuers goes only after FilingBatches, which referenced it with Restrict.
            migrationBuilder.DropTable(
                name: "Issuers");

            // Organizations is dropped last because every other table that had a foreign key to it
            // is already gone.
            migrationBuilder.DropTable(
                name: "Organizations");
        }
    }
}
