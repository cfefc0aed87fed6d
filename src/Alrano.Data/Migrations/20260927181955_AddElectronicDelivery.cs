/*
 * Creates the SQL Server tables for electronic statement delivery: RecipientConsents holds each
 * vendor's email consent request, its answer and its withdrawal, and StatementDeliveries links a
 * filing batch and form record to a recipient email, with a viewing window and view tracking. Up
 * creates both tables with their keys and then adds the indexes. Down drops both tables, which
 * removes their indexes and foreign keys with them. Each table has a token column under a unique
 * index, so an issued token matches at most one row.
 */
using System;
using Alrano.Data;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Alrano.Data.Migrations;

public partial class AddElectronicDelivery : Migration
{
    /// <inheritdoc />
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // Token and TokenExpiresUtc are nullable, so a consent row can exist without an
        // outstanding token. AnsweredFromIp allows 45 characters, which fits the longest text form
        // of an IPv6 address.
        migrationBuilder.CreateTable(
            name: "RecipientConsents",
            columns: table => new
            {
                Id = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                OrganizationId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                VendorId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                Email = table.Column<string>(type: "nvarchar(200)", maxLength: 200, nullable: false),
                Status = table.Column<int>(type: "int", nullable: false),
                ProvedAccess = table.Column<bool>(type: "bit", nullable: false),
                DisclosureVersion = table.Column<string>(type: "nvarchar(20)", maxLength: 20, nullable: true),
                Token = table.Column<string>(type: "nvarchar(64)", maxLength: 64, nullable: true),
                TokenExpiresUtc = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                RequestedUtc = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false),
                AnsweredUtc = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                AnsweredFromIp = table.Column<string>(type: "nvarchar(45)", maxLength: 45, nullable: true),
                AnsweredUserAgent = table.Column<string>(type: "nvarchar(300)", maxLength: 300, nullable: true),
                WithdrawnUtc = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true)
            },
            constraints: table =>
            {
                table.PrimaryKey("PK_RecipientConsents", x => x.Id);
                // No onDelete is given here, so the migration uses no action. The database will
                // refuse to delete an organization while consent rows still reference it.
                table.ForeignKey(
                    name: "FK_RecipientConsents_Organizations_OrganizationId",
                    column: x => x.OrganizationId,
                    principalTable: "Organizations",
                    principalColumn: "Id");
                // Deleting a vendor deletes its consent row along with it.
                table.ForeignKey(
                    name: "FK_RecipientConsents_Vendors_VendorId",
                    column: x => x.VendorId,
                    principalTable: "Vendors",
                    principalColumn: "Id",
                    onDelete: ReferentialAction.Cascade);
            });

        // Unlike in RecipientConsents, Token and AvailableUntilUtc are required here, so every
        // delivery row has a token and an expiry from the moment it is inserted.
        migrationBuilder.CreateTable(
            name: "StatementDeliveries",
            columns: table => new
            {
                Id = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                OrganizationId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                FilingBatchId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                FormRecordId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                RecipientName = table.Column<string>(type: "nvarchar(80)", maxLength: 80, nullable: false),
                Email = table.Column<string>(type: "nvarchar(200)", maxLength: 200, nullable: false),
                Token = table.Column<string>(type: "nvarchar(64)", maxLength: 64, nullable: false),
                Status = table.Column<int>(type: "int", nullable: false),
                Note = table.Column<string>(type: "nvarchar(200)", maxLength: 200, nullable: true),
                NotifiedUtc = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false),
                AvailableUntilUtc = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false),
                FirstViewedUtc = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                LastViewedUtc = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                ViewCount = table.Column<int>(type: "int", nullable: false)
            },
            constraints: table =>
            {
                table.PrimaryKey("PK_StatementDeliveries", x => x.Id);
                // Deleting a filing batch removes its delivery rows. The form record and
                // organization keys below use no action, so those parent rows cannot be deleted
                // while deliveries still reference them.
                table.ForeignKey(
                    name: "FK_StatementDeliveries_FilingBatches_FilingBatchId",
                    column: x => x.FilingBatchId,
                    principalTable: "FilingBatches",
                    principalColumn: "Id",
                    onDelete: ReferentialAction.Cascade);
                table.ForeignKey(
                    name: "FK_StatementDeliveries_FormRecords_FormRecordId",
                    column: x => x.FormRecordId,
                    principalTable: "FormRecords",
                    principalColumn: "Id");
                table.ForeignKey(
                    name: "FK_StatementDeliveries_Organizations_OrganizationId",
                    column: x => x.OrganizationId,
                    principalTable: "Organizations",
                    principalColumn: "Id");
            });

        migrationBuilder.CreateIndex(
            name: "IX_RecipientConsents_OrganizationId",
            table: "RecipientConsents",
            column: "OrganizationId");

        // In SQL Server a plain unique index counts NULLs as equal, which would allow only one row
        // without a token. The filter leaves untokened rows out of the index, so any number of
        // them can exist while issued tokens stay unique.
        migrationBuilder.CreateIndex(
            name: "IX_RecipientConsents_Token",
            table: "RecipientConsents",
            column: "Token",
            unique: true,
            filter: "[Token] IS NOT NULL");

        // This unique index allows at most one consent row per vendor. A second insert for the
        // same vendor fails.
        migrationBuilder.CreateIndex(
            name: "IX_RecipientConsents_VendorId",
            table: "RecipientConsents",
            column: "VendorId",
            unique: true);

        // The index is not unique, so one form record in a batch can have several delivery rows.
        // It serves lookups by batch, or by batch and form record together.
        migrationBuilder.CreateIndex(
            name: "IX_StatementDeliveries_FilingBatchId_FormRecordId",
            table: "StatementDeliveries",
            columns: new[] { "FilingBatchId", "FormRecordId" });

        // The composite index above starts with FilingBatchId, so it cannot serve seeks on
        // FormRecordId alone. This index covers that foreign key by itself.
        migrationBuilder.CreateIndex(
            name: "IX_StatementDeliveries_FormRecordId",
            table: "StatementDeliveries",
            column: "FormRecordId");

        migrationBuilder.CreateIndex(
            name: "IX_StatementDeliveries_OrganizationId",
            table: "StatementDeliveries",
            column: "OrganizationId");

        // No filter is needed here because Token is never null in this table.
        migrationBuilder.CreateIndex(
            name: "IX_StatementDeliveries_Token",
            table: "StatementDeliveries",
            column: "Token",
            unique: true);
    }

    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // Neither table references the other, so they can be dropped in either order.
        migrationBuilder.DropTable(
            name: "RecipientConsents");

        migrationBuilder.DropTable(
            name: "StatementDeliveries");
    }
}
