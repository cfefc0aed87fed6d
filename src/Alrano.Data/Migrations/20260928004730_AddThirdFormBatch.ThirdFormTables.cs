/*
 * Creates, and on rollback removes, two SQLite tables: ThirdFormBatches, with one row per batch,
 * and ThirdFormRecords, where each row belongs to one batch and may point at a row in
 * Form1099Records. Up builds the batch table first because the record table's foreign key refers
 * to it, then indexes both foreign-key columns; Down drops the tables in the opposite order.
 * Booleans are stored as INTEGER and DateTime values as TEXT, since SQLite has no native types for
 * them. Each record repeats the batch's tax year, form type, box, rights and correction fields
 * alongside its own filer and payee columns.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Alrano.Data.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(AppDbContext))]
    [Migration("20260928004730_AddThirdFormBatch")]
    public partial class AddThirdFormBatch : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The Sqlite autoincrement annotation keeps SQLite from reusing the id of a deleted
            // batch. The maxLength values describe the model only; SQLite does not enforce lengths
            // on TEXT columns, so longer strings are stored unless the application rejects them.
            migrationBuilder.CreateTable(
                name: "ThirdFormBatches",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    TaxYear = table.Column<int>(type: "INTEGER", nullable: false),
                    BatchName = table.Column<string>(type: "TEXT", nullable: false),
                    Form1099Type = table.Column<string>(type: "TEXT", maxLength: 20, nullable: false),
                    BoxNumber = table.Column<int>(type: "INTEGER", nullable: false),
                    RightsType = table.Column<string>(type: "TEXT", maxLength: 20, nullable: false),
                    IndividualRightsDescription = table.Column<string>(type: "TEXT", maxLength: 255, nullable: true),
                    PayerStateCode = table.Column<string>(type: "TEXT", maxLength: 2, nullable: true),
                    IsCorrected = table.Column<bool>(type: "INTEGER", nullable: false),
                    CorrectedReturnIndicator = table.Column<string>(type: "TEXT", nullable: true),
                    IsGovernmentEntity = table.Column<bool>(type: "INTEGER", nullable: false),
                    FilerEmail = table.Column<string>(type: "TEXT", nullable: true),
                    Status = table.Column<string>(type: "TEXT", maxLength: 20, nullable: false),
                    CreatedAt = table.Column<DateTime>(type: "TEXT", nullable: false),
                    AdoptedAt = table.Column<DateTime>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    // The key is Id alone, and no unique constraint covers BatchName or TaxYear,
                    // so two batches with the same name and year are both accepted.
                    table.PrimaryKey("PK_ThirdFormBatches", x => x.Id);
                });

            // This table is created second because its ThirdFormBatchId foreign key refers to
            // ThirdFormBatches. SequenceNumber has no unique constraint, so any ordering or
            // uniqueness within a batch must be kept by the application. Form1099Id is nullable,
            // so a record can exist with no linked Form1099Records row.
            migrationBuilder.CreateTable(
                name: "ThirdFormRecords",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    ThirdFormBatchId = table.Column<int>(type: "INTEGER", nullable: false),
                    SequenceNumber = table.Column<int>(type: "INTEGER", nullable: false),
                    Form1099Id = table.Column<int>(type: "INTEGER", nullable: true),
                    CreatedAt = table.Column<DateTime>(type: "TEXT", nullable: false),
                    TaxYear = table.Column<int>(type: "INTEGER", nullable: false),
                    Form1099Type = table.Column<string>(type: "TEXT", maxLength: 20, nullable: false),
                    BoxNumber = table.Column<int>(type: "INTEGER", nullable: false),
                    RightsType = table.Column<string>(type: "TEXT", maxLength: 20, nullable: false),
                    IndividualRightsDescription = table.Column<string>(type: "TEXT", maxLength: 255, nullable: true),
                    PayerStateCode = table.Column<string>(type: "TEXT", maxLength: 2, nullable: true),
                    IsCorrected = table.Column<bool>(type: "INTEGER", nullable: false),
                    CorrectedReturnIndicator = table.Column<string>(type: "TEXT", nullable: true),
                    FilerType = table.Column<string>(type: "TEXT", nullable: true),
                    IsGovernmentEntity = table.Column<bool>(type: "INTEGER", nullable: false),
                    FilerOrgName = table.Column<string>(type: "TEXT", maxLength: 160, nullable: false),
                    FilerFirstName = table.Column<string>(type: "TEXT", maxLength: 35, nullable: true),
                    FilerLastName = table.Column<string>(type: "TEXT", maxLength: 35, nullable: true),
                    FilerTin = table.Column<string>(type: "TEXT", maxLength: 9, nullable: false),
                    FilerTinType = table.Column<string>(type: "TEXT", maxLength: 20, nullable: false),
                    FilerAddress = table.Column<string>(type: "TEXT", maxLength: 40, nullable: true),
                    FilerCity = table.Column<string>(type: "TEXT", maxLength: 40, nullable: true),
                    FilerState = table.Column<string>(type: "TEXT", maxLength: 2, nullable: true),
                    FilerZip = table.Column<string>(type: "TEXT", maxLength: 10, nullable: true),
                    FilerCountry = table.Column<string>(type: "TEXT", nullable: true),
                    FilerEmail = table.Column<string>(type: "TEXT", nullable: true),
                    PayeeTin = table.Column<string>(type: "TEXT", maxLength: 9, nullable: false),
                    PayeeTinType = table.Column<string>(type: "TEXT", maxLength: 20, nullable: false),
                    PayeeName = table.Column<string>(type: "TEXT", maxLength: 160, nullable: false),
                    PayeeAddress = table.Column<string>(type: "TEXT", maxLength: 40, nullable: true),
                    PayeeCity = table.Column<string>(type: "TEXT", maxLength: 40, nullable: true),
                    PayeeState = table.Column<string>(type: "TEXT", maxLength: 2, nullable: true),
                    PayeeZip = table.Column<string>(type: "TEXT", maxLength: 10, nullable: true),
                    PayeeCountry = table.Column<string>(type: "TEXT", nullable: true),
                    PayeeEmail = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_ThirdFormRecords", x => x.Id);
                    // This is an optional link. When the referenced Form1099Records row is
                    // deleted, the database sets Form1099Id to null and keeps the record, which is
                    // why the column must be nullable.
                    table.ForeignKey(
                        name: "FK_ThirdFormRecords_Form1099Records_Form1099Id",
                        column: x => x.Form1099Id,
                        principalTable: "Form1099Records",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.SetNull);
                    // Deleting a batch deletes every record whose ThirdFormBatchId matches it, so
                    // a record cannot outlive its batch.
                    table.ForeignKey(
                        name: "FK_ThirdFormRecords_ThirdFormBatches_ThirdFormBatchId",
                        column: x => x.ThirdFormBatchId,
                        principalTable: "ThirdFormBatches",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // This index lets queries look up records by Form1099 id. It also serves the set-null
            // update that runs when a Form1099Records row is deleted, so that update does not scan
            // the whole table.
            migrationBuilder.CreateIndex(
                name: "IX_ThirdFormRecords_Form1099Id",
                table: "ThirdFormRecords",
                column: "Form1099Id");

            // This index serves loading a batch's records and finding the rows to remove when the
            // cascade delete runs.
            migrationBuilder.CreateIndex(
                name: "IX_ThirdFormRecords_ThirdFormBatchId",
                table: "ThirdFormRecords",
                column: "ThirdFormBatchId");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Records are dropped first, reversing Up, so the batch table is never removed while
            // rows still refer to it.
            migrationBuilder.DropTable(
                name: "ThirdFormRecords");

            // This table is dropped last, once nothing refers to it. Form1099Records and its data
            // are left untouched.
            migrationBuilder.DropTable(
                name: "ThirdFormBatches");
        }
    }
}
