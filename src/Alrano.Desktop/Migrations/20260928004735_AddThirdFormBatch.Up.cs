/*
 * Adds new columns to the FormRecords table as an EF Core migration bound to AppDbContext. Up
 * makes one AddColumn call per column, all against the same table, so existing rows are kept. The
 * new columns start as NULL, except the non-nullable flags, which start as false. Amounts use
 * decimal(18,2), text fields declare a maximum length, and dates, flags and whole numbers use the
 * TEXT and INTEGER store types. The ID in the Migration attribute begins with a timestamp, and EF
 * Core sorts migrations by that ID, which sets when this one runs.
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
    [Migration("20260928004735_AddThirdFormBatch")]
    public partial class AddThirdFormBatch : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable decimal columns need no default. Rows that already exist read NULL, which
            // keeps "never entered" apart from an entered zero. decimal(18,2) declares 18 digits
            // in total, 2 of them after the point, so the largest value it describes is
            // 9999999999999999.99.
            migrationBuilder.AddColumn<decimal>(
                name: "AbleBasis",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            migrationBuilder.AddColumn<decimal>(
                name: "AbleContributions",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // The code column declares a two-character limit. Like every text column added here it
            // allows NULL, so rows written before this migration carry no code.
            migrationBuilder.AddColumn<string>(
                name: "AbleDisabilityCode",
                table: "FormRecords",
                type: "TEXT",
                maxLength: 2,
                nullable: true);

            // Each amount gets its own column, and none is computed from another in the schema.
            // Any total or check across amounts must come from the code that writes the row.
            migrationBuilder.AddColumn<decimal>(
                name: "AbleEarnings",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "AbleEligibilityCode",
                table: "FormRecords",
                type: "TEXT",
                maxLength: 2,
                nullable: true);

            migrationBuilder.AddColumn<decimal>(
                name: "AbleToAbleRollover",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // A non-nullable column added to a table that may already hold rows needs a value for
            // those rows. defaultValue false gives every existing record false, held as 0 in the
            // INTEGER column. Without it the NOT NULL column could not be added to a populated
            // table.
            migrationBuilder.AddColumn<bool>(
                name: "AccountOpenedThisYear",
                table: "FormRecords",
                type: "INTEGER",
                nullable: false,
                defaultValue: false);

            // This amount and the contract amounts after it follow the same nullable decimal(18,2)
            // pattern as the columns above.
            migrationBuilder.AddColumn<decimal>(
                name: "AggregateReceived",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            migrationBuilder.AddColumn<decimal>(
                name: "BasisInContract",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            migrationBuilder.AddColumn<decimal>(
                name: "CoverdellContributions",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            migrationBuilder.AddColumn<decimal>(
                name: "CumulativeAbleContributions",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            migrationBuilder.AddColumn<decimal>(
                name: "ExercisePriceAtGrantDate",
                table: "FormRecords",
                type: "TEXT",
                nullable: true);

            migrationBuilder.AddColumn<decimal>(
                name: "ExercisePricePerShare",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            migrationBuilder.AddColumn<decimal>(
                name: "FairMarketValueOnExercise",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            migrationBuilder.AddColumn<decimal>(
                name: "FairMarketValueOnGrant",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // Another non-nullable flag. The default of false is the only value existing rows get,
            // so a row reading false may simply predate this migration.
            migrationBuilder.AddColumn<bool>(
                name: "FinalAssemblyInUsa",
                table: "FormRecords",
                type: "INTEGER",
                nullable: false,
                defaultValue: false);

            // The two insured flags are separate columns. Nothing in the schema stops a row from
            // having both true or both false, and every existing row starts with both false.
            migrationBuilder.AddColumn<bool>(
                name: "InsuredIsSelf",
                table: "FormRecords",
                type: "INTEGER",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "InsuredIsSpouse",
                table: "FormRecords",
                type: "INTEGER",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<decimal>(
                name: "InvestmentInContract",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            migrationBuilder.AddColumn<bool>(
                name: "IsFinalReturn",
                table: "FormRecords",
                type: "INTEGER",
                nullable: false,
                defaultValue: false);

            // Dates use the DateOnly CLR type over a TEXT store type and stay nullable. Records
            // created earlier have no date until one is written.
            migrationBuilder.AddColumn<DateOnly>(
                name: "LegalTitleTransferDate",
                table: "FormRecords",
                type: "TEXT",
                nullable: true);

            migrationBuilder.AddColumn<decimal>(
                name: "LongTermCarePremiums",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            migrationBuilder.AddColumn<DateOnly>(
                name: "OptionExercisedDate",
                table: "FormRecords",
                type: "TEXT",
                nullable: true);

            migrationBuilder.AddColumn<DateOnly>(
                name: "OptionGrantedDate",
                table: "FormRecords",
                type: "TEXT",
                nullable: true);

            migrationBuilder.AddColumn<bool>(
                name: "OriginalUsePurchaser",
                table: "FormRecords",
                type: "INTEGER",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<decimal>(
                name: "PaidToRecipient",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // Text limits differ per field: 80 characters for the issuer name here and 30 for the
            // policy number below. Both allow NULL.
            migrationBuilder.AddColumn<string>(
                name: "PolicyIssuerName",
                table: "FormRecords",
                type: "TEXT",
                maxLength: 80,
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "PolicyNumber",
                table: "FormRecords",
                type: "TEXT",
                maxLength: 30,
                nullable: true);

            migrationBuilder.AddColumn<DateOnly>(
                name: "PolicySaleDate",
                table: "FormRecords",
                type: "TEXT",
                nullable: true);

            // The last non-nullable flag in this batch, also defaulted to false for rows that
            // already exist.
            migrationBuilder.AddColumn<bool>(
                name: "ProgramToProgramTransfer",
                table: "FormRecords",
                type: "INTEGER",
                nullable: false,
                defaultValue: false);

            // The related-party address is split into separate nullable columns, each with its own
            // limit: 100 for the address line, 50 for the city, 10 for the postal code and 2 for
            // the state. Each column can be filled or left empty on its own.
            migrationBuilder.AddColumn<string>(
                name: "RelatedPartyAddressLine1",
                table: "FormRecords",
                type: "TEXT",
                maxLength: 100,
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "RelatedPartyCity",
                table: "FormRecords",
                type: "TEXT",
                maxLength: 50,
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "RelatedPartyName",
                table: "FormRecords",
                type: "TEXT",
                maxLength: 200,
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "RelatedPartyPostalCode",
                table: "FormRecords",
                type: "TEXT",
                maxLength: 10,
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "RelatedPartyState",
                table: "FormRecords",
                type: "TEXT",
                maxLength: 2,
                nullable: true);

            // RelatedPartyTin declares nine characters. The nullable INTEGER beside it is
            // separate, so a row can hold a TIN with no type, a type with no TIN, or neither.
            migrationBuilder.AddColumn<string>(
                name: "RelatedPartyTin",
                table: "FormRecords",
                type: "TEXT",
                maxLength: 9,
                nullable: true);

            // Being nullable, this column reads NULL for old rows rather than 0. No value of the
            // property's type is implied for records that never set it.
            migrationBuilder.AddColumn<int>(
                name: "RelatedPartyTinType",
                table: "FormRecords",
                type: "INTEGER",
                nullable: true);

            migrationBuilder.AddColumn<DateOnly>(
                name: "SaleOrExchangeDate",
                table: "FormRecords",
                type: "TEXT",
                nullable: true);

            migrationBuilder.AddColumn<decimal>(
                name: "Section128EmployerContributions",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // Share quantities are decimal(18,2) like the money columns. A count is declared to
            // two places after the point, so 10.125 shares is finer than the declared scale.
            migrationBuilder.AddColumn<decimal>(
                name: "SharesExchanged",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            migrationBuilder.AddColumn<decimal>(
                name: "SharesTransferred",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "StockClassDescription",
                table: "FormRecords",
                type: "TEXT",
                maxLength: 60,
                nullable: true);

            migrationBuilder.AddColumn<decimal>(
                name: "SurrenderAmount",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // Four amount columns share the Trump prefix and the decimal(18,2) type. As with the
            // other amounts, NULL marks a value never entered.
            migrationBuilder.AddColumn<decimal>(
                name: "TrumpOtherContributions",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            migrationBuilder.AddColumn<decimal>(
                name: "TrumpPilotAndGeneralContributions",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            migrationBuilder.AddColumn<decimal>(
                name: "TrumpQualifiedRollover",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            migrationBuilder.AddColumn<decimal>(
                name: "TrumpToAbleRollover",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // The identification number declares a 17-character limit. Make and model below each
            // declare 50.
            migrationBuilder.AddColumn<string>(
                name: "VehicleIdentificationNumber",
                table: "FormRecords",
                type: "TEXT",
                maxLength: 17,
                nullable: true);

            // The loan's acquisition date and loan date are two independent nullable columns.
            // Neither is checked against the other by the schema.
            migrationBuilder.AddColumn<DateOnly>(
                name: "VehicleLoanAcquisitionDate",
                table: "FormRecords",
                type: "TEXT",
                nullable: true);

            migrationBuilder.AddColumn<DateOnly>(
                name: "VehicleLoanDate",
                table: "FormRecords",
                type: "TEXT",
                nullable: true);

            // Interest and principal are stored separately, so neither value is derived from the
            // other here.
            migrationBuilder.AddColumn<decimal>(
                name: "VehicleLoanInterest",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            migrationBuilder.AddColumn<decimal>(
                name: "VehicleLoanPrincipal",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "VehicleMake",
                table: "FormRecords",
                type: "TEXT",
                maxLength: 50,
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "VehicleModel",
                table: "FormRecords",
                type: "TEXT",
                maxLength: 50,
                nullable: true);

            // The model year is a nullable whole number, not a date, so a year such as 2024 is
            // held as the integer 2024 and reads NULL on older rows.
            migrationBuilder.AddColumn<int>(
                name: "VehicleModelYear",
                table: "FormRecords",
                type: "INTEGER",
                nullable: true);
        }
    }
}
