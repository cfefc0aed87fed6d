/*
 * Extends the FormRecords table with a batch of new columns in one Entity Framework Core
 * migration, applied through Up in the order written. Each AddColumn call adds one column of a
 * kind: nullable money amounts, nullable dates, length-capped nullable text, nullable integers, or
 * non-nullable flags with a default. Existing rows keep their data and get NULL in the nullable
 * columns and false in the flags. The migration ID in the attribute starts with a timestamp, and
 * EF Core sorts migrations by ID, so this one runs after every migration with an earlier ID for
 * AppDbContext.
 */
#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace Alrano.Data.Migrations
{
    /// <inheritdoc />
    [Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof(AppDbContext))]
    [Microsoft.EntityFrameworkCore.Migrations.Migration("20260928004730_AddThirdFormBatch")]
    public partial class AddThirdFormBatch : Microsoft.EntityFrameworkCore.Migrations.Migration
    {
        /// <inheritdoc />
        protected override void Up(Microsoft.EntityFrameworkCore.Migrations.MigrationBuilder migrationBuilder)
        {
            // Amount columns use decimal(18,2), which allows 16 digits before the point and
            // exactly 2 after; SQL Server rounds a value such as 1234.567 to 1234.57 when storing
            // it. Being nullable, the column holds NULL for rows written before this migration
            // until something sets it.
            migrationBuilder.AddColumn<decimal>(
                name: "AbleBasis",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // Like every amount column here, this one is nullable, so code reading it must tell
            // NULL apart from a stored 0.00.
            migrationBuilder.AddColumn<decimal>(
                name: "AbleContributions",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // The nvarchar(2) type and the maxLength of 2 must agree: the type fixes the database
            // column, and maxLength is the length EF Core records for the property. SQL Server
            // rejects an insert or update of a three-character value here with a truncation error
            // rather than shortening it.
            migrationBuilder.AddColumn<string>(
                name: "AbleDisabilityCode",
                table: "FormRecords",
                type: "nvarchar(2)",
                maxLength: 2,
                nullable: true);

            migrationBuilder.AddColumn<decimal>(
                name: "AbleEarnings",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "AbleEligibilityCode",
                table: "FormRecords",
                type: "nvarchar(2)",
                maxLength: 2,
                nullable: true);

            migrationBuilder.AddColumn<decimal>(
                name: "AbleToAbleRollover",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // Flag columns are NOT NULL, so they need a defaultValue; without it SQL Server would
            // refuse to add the column to a table that already has rows. With false as the
            // default, every existing row reads as false after the migration.
            migrationBuilder.AddColumn<bool>(
                name: "AccountOpenedThisYear",
                table: "FormRecords",
                type: "bit",
                nullable: false,
                defaultValue: false);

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
                type: "decimal(18,2)",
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

            // Same pattern as the other flags: the default false is written into all existing
            // rows.
            migrationBuilder.AddColumn<bool>(
                name: "FinalAssemblyInUsa",
                table: "FormRecords",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // InsuredIsSelf and InsuredIsSpouse are separate columns with no constraint between
            // them, so the database accepts both being true or both false.
            migrationBuilder.AddColumn<bool>(
                name: "InsuredIsSelf",
                table: "FormRecords",
                type: "bit",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "InsuredIsSpouse",
                table: "FormRecords",
                type: "bit",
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
                type: "bit",
                nullable: false,
                defaultValue: false);

            // DateOnly properties map to the SQL date type, which stores only the calendar day
            // with no time or offset; a null here means no date was recorded.
            migrationBuilder.AddColumn<System.DateOnly>(
                name: "LegalTitleTransferDate",
                table: "FormRecords",
                type: "date",
                nullable: true);

            // Nullable amount in the same decimal(18,2) form as the other money columns.
            migrationBuilder.AddColumn<decimal>(
                name: "LongTermCarePremiums",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            migrationBuilder.AddColumn<System.DateOnly>(
                name: "OptionExercisedDate",
                table: "FormRecords",
                type: "date",
                nullable: true);

            migrationBuilder.AddColumn<System.DateOnly>(
                name: "OptionGrantedDate",
                table: "FormRecords",
                type: "date",
                nullable: true);

            migrationBuilder.AddColumn<bool>(
                name: "OriginalUsePurchaser",
                table: "FormRecords",
                type: "bit",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<decimal>(
                name: "PaidToRecipient",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // Capped at 80 characters; a longer issuer name fails the write instead of being
            // truncated silently.
            migrationBuilder.AddColumn<string>(
                name: "PolicyIssuerName",
                table: "FormRecords",
                type: "nvarchar(80)",
                maxLength: 80,
                nullable: true);

            // Stored as text, not a number, so leading zeros and letters in a 30-character
            // identifier are kept.
            migrationBuilder.AddColumn<string>(
                name: "PolicyNumber",
                table: "FormRecords",
                type: "nvarchar(30)",
                maxLength: 30,
                nullable: true);

            migrationBuilder.AddColumn<System.DateOnly>(
                name: "PolicySaleDate",
                table: "FormRecords",
                type: "date",
                nullable: true);

            // Same non-nullable flag pattern, so existing rows read false.
            migrationBuilder.AddColumn<bool>(
                name: "ProgramToProgramTransfer",
                table: "FormRecords",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // The related-party columns form a group with separate caps: 200 for the name, 100 for
            // the address line, 50 for the city, 2 for the state, 10 for the postal code and 9 for
            // the TIN. The database stores each one on its own and does not require the others to
            // be filled.
            migrationBuilder.AddColumn<string>(
                name: "RelatedPartyAddressLine1",
                table: "FormRecords",
                type: "nvarchar(100)",
                maxLength: 100,
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "RelatedPartyCity",
                table: "FormRecords",
                type: "nvarchar(50)",
                maxLength: 50,
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "RelatedPartyName",
                table: "FormRecords",
                type: "nvarchar(200)",
                maxLength: 200,
                nullable: true);

            // Ten characters fits a nine-digit code plus one separator; anything longer is
            // rejected.
            migrationBuilder.AddColumn<string>(
                name: "RelatedPartyPostalCode",
                table: "FormRecords",
                type: "nvarchar(10)",
                maxLength: 10,
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "RelatedPartyState",
                table: "FormRecords",
                type: "nvarchar(2)",
                maxLength: 2,
                nullable: true);

            // The nine-character cap fits nine bare digits only; a value formatted with two dashes
            // is 11 characters and would fail the write, so callers must strip separators first.
            migrationBuilder.AddColumn<string>(
                name: "RelatedPartyTin",
                table: "FormRecords",
                type: "nvarchar(9)",
                maxLength: 9,
                nullable: true);

            // Stored as a plain nullable int, so the column itself limits neither which numbers
            // are allowed nor any link to RelatedPartyTin.
            migrationBuilder.AddColumn<int>(
                name: "RelatedPartyTinType",
                table: "FormRecords",
                type: "int",
                nullable: true);

            // Nullable date column like the other date additions, holding the day only.
            migrationBuilder.AddColumn<System.DateOnly>(
                name: "SaleOrExchangeDate",
                table: "FormRecords",
                type: "date",
                nullable: true);

            // Nullable amount; like the columns beside it, NULL stays distinct from zero.
            migrationBuilder.AddColumn<decimal>(
                name: "Section128EmployerContributions",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // Share counts reuse decimal(18,2), so fractional shares are kept to two places, for
            // example 10.125 stored as 10.13.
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

            // Free text capped at 60 characters.
            migrationBuilder.AddColumn<string>(
                name: "StockClassDescription",
                table: "FormRecords",
                type: "nvarchar(60)",
                maxLength: 60,
                nullable: true);

            // Nullable amount in the shared money format.
            migrationBuilder.AddColumn<decimal>(
                name: "SurrenderAmount",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // The columns added from here down are nullable amounts that follow the same
            // decimal(18,2) rule.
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

            // The 17-character cap matches the fixed length of a standard vehicle identification
            // number, but the database does not enforce a minimum length or any character rules.
            migrationBuilder.AddColumn<string>(
                name: "VehicleIdentificationNumber",
                table: "FormRecords",
                type: "nvarchar(17)",
                maxLength: 17,
                nullable: true);

            // The two vehicle loan dates are independent nullable columns; nothing here orders one
            // before the other.
            migrationBuilder.AddColumn<System.DateOnly>(
                name: "VehicleLoanAcquisitionDate",
                table: "FormRecords",
                type: "date",
                nullable: true);

            migrationBuilder.AddColumn<System.DateOnly>(
                name: "VehicleLoanDate",
                table: "FormRecords",
                type: "date",
                nullable: true);

            // Interest and principal are separate nullable amounts with no computed total stored.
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

            // Make and model each allow 50 characters.
            migrationBuilder.AddColumn<string>(
                name: "VehicleMake",
                table: "FormRecords",
                type: "nvarchar(50)",
                maxLength: 50,
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "VehicleModel",
                table: "FormRecords",
                type: "nvarchar(50)",
                maxLength: 50,
                nullable: true);

            // Model year is a nullable int, and the database applies no range check, so any
            // integer, negative ones included, would be stored.
            migrationBuilder.AddColumn<int>(
                name: "VehicleModelYear",
                table: "FormRecords",
                type: "int",
                nullable: true);
        }
    }
}
