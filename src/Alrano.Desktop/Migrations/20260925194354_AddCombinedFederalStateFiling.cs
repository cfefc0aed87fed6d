/*
 * An Entity Framework Core schema migration that adds billing, ledger, checkout, invitation and
 * webhook-tracking storage, plus two flags on existing tables. Up first adds two non-null boolean
 * columns, then creates five tables, and only then builds indexes over them, since an index needs
 * its table to exist. Four of the new tables point at Organizations with cascading deletes. Guids
 * are stored as TEXT, and booleans, counts and timestamps as INTEGER. Down undoes the work by
 * dropping the five tables and then removing the two columns.
 */
#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace Alrano.Desktop.Migrations;

using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

/// <inheritdoc />
public partial class AddCombinedFederalStateFiling : Migration
{
    /// <inheritdoc />
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // The column is non-nullable, so rows already in FilingBatches need a value. The default
        // of false fills every existing batch; without it, adding a NOT NULL column to a populated
        // table would fail.
        migrationBuilder.AddColumn<bool>(
            name: "CombinedFederalStateFiling",
            table: "FilingBatches",
            type: "INTEGER",
            nullable: false,
            defaultValue: false);

        // The same default applies to every existing user row, so no account has this flag set
        // until code or data changes it.
        migrationBuilder.AddColumn<bool>(
            name: "IsPlatformAdmin",
            table: "AspNetUsers",
            type: "INTEGER",
            nullable: false,
            defaultValue: false);

        // Holds one set of integer credit counters per organization, plus an optional payment
        // customer id of up to 80 characters. CreatedUtc is a 64-bit integer rather than a date
        // type, so code must convert it when reading or writing.
        migrationBuilder.CreateTable(
            name: "BillingAccounts",
            columns: table => new
            {
                Id = table.Column<Guid>(type: "TEXT", nullable: false),
                OrganizationId = table.Column<Guid>(type: "TEXT", nullable: false),
                CreatedUtc = table.Column<long>(type: "INTEGER", nullable: false),
                FilingCredits = table.Column<int>(type: "INTEGER", nullable: false),
                PaymentCustomerId = table.Column<string>(type: "TEXT", maxLength: 80, nullable: true),
                PrintAndMailCredits = table.Column<int>(type: "INTEGER", nullable: false),
                TinMatchCredits = table.Column<int>(type: "INTEGER", nullable: false)
            },
            constraints: table =>
            {
                table.PrimaryKey("PK_BillingAccounts", x => x.Id);
                // With cascade, deleting an organization also deletes its billing account row, so
                // no orphaned account can remain.
                table.ForeignKey(
                    name: "FK_BillingAccounts_Organizations_OrganizationId",
                    column: x => x.OrganizationId,
                    principalTable: "Organizations",
                    principalColumn: "Id",
                    onDelete: ReferentialAction.Cascade);
            });

        // Amounts, including refunded amounts, are whole cents in a 64-bit integer, so no
        // fractional values are stored. Currency is limited to three characters. CompletedUtc, the
        // provider ids, DisputeId and FailureMessage are nullable, so an order can exist before
        // any of them is known. Status and Meter are stored as plain integers.
        migrationBuilder.CreateTable(
            name: "CheckoutOrders",
            columns: table => new
            {
                Id = table.Column<Guid>(type: "TEXT", nullable: false),
                OrganizationId = table.Column<Guid>(type: "TEXT", nullable: false),
                AmountCents = table.Column<long>(type: "INTEGER", nullable: false),
                ClawedBackQuantity = table.Column<int>(type: "INTEGER", nullable: false),
                CompletedUtc = table.Column<long>(type: "INTEGER", nullable: true),
                CreatedUtc = table.Column<long>(type: "INTEGER", nullable: false),
                Currency = table.Column<string>(type: "TEXT", maxLength: 3, nullable: false),
                DisputeId = table.Column<string>(type: "TEXT", maxLength: 200, nullable: true),
                FailureMessage = table.Column<string>(type: "TEXT", maxLength: 400, nullable: true),
                Meter = table.Column<int>(type: "INTEGER", nullable: false),
                ProviderPaymentId = table.Column<string>(type: "TEXT", maxLength: 200, nullable: true),
                ProviderSessionId = table.Column<string>(type: "TEXT", maxLength: 200, nullable: true),
                Quantity = table.Column<int>(type: "INTEGER", nullable: false),
                RefundedAmountCents = table.Column<long>(type: "INTEGER", nullable: false),
                Status = table.Column<int>(type: "INTEGER", nullable: false)
            },
            constraints: table =>
            {
                table.PrimaryKey("PK_CheckoutOrders", x => x.Id);
                // Orders cascade with their organization, so deleting an organization removes its
                // order history.
                table.ForeignKey(
                    name: "FK_CheckoutOrders_Organizations_OrganizationId",
                    column: x => x.OrganizationId,
                    principalTable: "Organizations",
                    principalColumn: "Id",
                    onDelete: ReferentialAction.Cascade);
            });

        // Each entry records a Quantity together with the resulting BalanceAfter. It also carries
        // a required IdempotencyKey of up to 120 characters, which the unique index below enforces
        // per organization.
        migrationBuilder.CreateTable(
            name: "LedgerEntries",
            columns: table => new
            {
                Id = table.Column<Guid>(type: "TEXT", nullable: false),
                OrganizationId = table.Column<Guid>(type: "TEXT", nullable: false),
                AmountCents = table.Column<long>(type: "INTEGER", nullable: false),
                BalanceAfter = table.Column<int>(type: "INTEGER", nullable: false),
                Currency = table.Column<string>(type: "TEXT", maxLength: 3, nullable: true),
                IdempotencyKey = table.Column<string>(type: "TEXT", maxLength: 120, nullable: false),
                Kind = table.Column<int>(type: "INTEGER", nullable: false),
                Memo = table.Column<string>(type: "TEXT", maxLength: 200, nullable: false),
                Meter = table.Column<int>(type: "INTEGER", nullable: false),
                OccurredUtc = table.Column<long>(type: "INTEGER", nullable: false),
                Quantity = table.Column<int>(type: "INTEGER", nullable: false),
                Reference = table.Column<string>(type: "TEXT", maxLength: 120, nullable: true)
            },
            constraints: table =>
            {
                table.PrimaryKey("PK_LedgerEntries", x => x.Id);
                // Ledger entries are deleted with their organization.
                table.ForeignKey(
                    name: "FK_LedgerEntries_Organizations_OrganizationId",
                    column: x => x.OrganizationId,
                    principalTable: "Organizations",
                    principalColumn: "Id",
                    onDelete: ReferentialAction.Cascade);
            });

        // Invitations store only TokenHash, not the token itself. AcceptedUtc, AcceptedByUserId
        // and RevokedUtc stay null until those events happen, while ExpiresUtc is always set.
        migrationBuilder.CreateTable(
            name: "OrganizationInvitations",
            columns: table => new
            {
                Id = table.Column<Guid>(type: "TEXT", nullable: false),
                OrganizationId = table.Column<Guid>(type: "TEXT", nullable: false),
                AcceptedByUserId = table.Column<string>(type: "TEXT", maxLength: 450, nullable: true),
                AcceptedUtc = table.Column<long>(type: "INTEGER", nullable: true),
                CanTransmit = table.Column<bool>(type: "INTEGER", nullable: false),
                CreatedUtc = table.Column<long>(type: "INTEGER", nullable: false),
                Email = table.Column<string>(type: "TEXT", maxLength: 256, nullable: false),
                ExpiresUtc = table.Column<long>(type: "INTEGER", nullable: false),
                InvitedBy = table.Column<string>(type: "TEXT", maxLength: 200, nullable: false),
                RevokedUtc = table.Column<long>(type: "INTEGER", nullable: true),
                TokenHash = table.Column<string>(type: "TEXT", maxLength: 64, nullable: false)
            },
            constraints: table =>
            {
                table.PrimaryKey("PK_OrganizationInvitations", x => x.Id);
                table.ForeignKey(
                    name: "FK_OrganizationInvitations_Organizations_OrganizationId",
                    column: x => x.OrganizationId,
                    principalTable: "Organizations",
                    principalColumn: "Id",
                    onDelete: ReferentialAction.Cascade);
            });

        // The primary key is a caller-supplied string of up to 200 characters, not a generated
        // Guid. Recording the same event id twice fails on the key. The table has no foreign key,
        // so organization deletes never remove its rows.
        migrationBuilder.CreateTable(
            name: "ProcessedWebhookEvents",
            columns: table => new
            {
                Id = table.Column<string>(type: "TEXT", maxLength: 200, nullable: false),
                EventType = table.Column<string>(type: "TEXT", maxLength: 100, nullable: false),
                ReceivedUtc = table.Column<long>(type: "INTEGER", nullable: false)
            },
            constraints: table =>
            {
                table.PrimaryKey("PK_ProcessedWebhookEvents", x => x.Id);
            });

        // Because the index is unique, each organization can have at most one billing account.
        migrationBuilder.CreateIndex(
            name: "IX_BillingAccounts_OrganizationId",
            table: "BillingAccounts",
            column: "OrganizationId",
            unique: true);

        // OrganizationId comes first, so this composite index serves queries that filter by
        // organization and sort or range over CreatedUtc. A query on CreatedUtc alone cannot seek
        // on it.
        migrationBuilder.CreateIndex(
            name: "IX_CheckoutOrders_OrganizationId_CreatedUtc",
            table: "CheckoutOrders",
            columns: new[] { "OrganizationId", "CreatedUtc" });

        // This index is not unique, so several orders may share one ProviderPaymentId value.
        migrationBuilder.CreateIndex(
            name: "IX_CheckoutOrders_ProviderPaymentId",
            table: "CheckoutOrders",
            column: "ProviderPaymentId");

        // Unlike the payment id, a session id may belong to only one order. A second order with
        // the same non-null value is rejected.
        migrationBuilder.CreateIndex(
            name: "IX_CheckoutOrders_ProviderSessionId",
            table: "CheckoutOrders",
            column: "ProviderSessionId",
            unique: true);

        // A second insert with the same organization and IdempotencyKey violates this constraint.
        // For example, retrying key "k1" for one organization fails, while "k1" under another
        // organization is allowed.
        migrationBuilder.CreateIndex(
            name: "IX_LedgerEntries_OrganizationId_IdempotencyKey",
            table: "LedgerEntries",
            columns: new[] { "OrganizationId", "IdempotencyKey" },
            unique: true);

        // Supports reading one organization's ledger in time order.
        migrationBuilder.CreateIndex(
            name: "IX_LedgerEntries_OrganizationId_OccurredUtc",
            table: "LedgerEntries",
            columns: new[] { "OrganizationId", "OccurredUtc" });

        // This index is not unique, so one address may hold several invitations, whether across
        // organizations or repeated ones.
        migrationBuilder.CreateIndex(
            name: "IX_OrganizationInvitations_Email",
            table: "OrganizationInvitations",
            column: "Email");

        migrationBuilder.CreateIndex(
            name: "IX_OrganizationInvitations_OrganizationId_CreatedUtc",
            table: "OrganizationInvitations",
            columns: new[] { "OrganizationId", "CreatedUtc" });

        // A token hash identifies at most one invitation, so a lookup by hash returns zero or one
        // row.
        migrationBuilder.CreateIndex(
            name: "IX_OrganizationInvitations_TokenHash",
            table: "OrganizationInvitations",
            column: "TokenHash",
            unique: true);
    }

    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // Dropping each table also removes its indexes and foreign keys, so no separate DropIndex
        // calls are needed. All billing, order, ledger, invitation and webhook rows are lost.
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

        // Dropping the columns discards their values. Running Up again recreates them as false for
        // every row.
        migrationBuilder.DropColumn(
            name: "CombinedFederalStateFiling",
            table: "FilingBatches");

        migrationBuilder.DropColumn(
            name: "IsPlatformAdmin",
            table: "AspNetUsers");
    }
}
