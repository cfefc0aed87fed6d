/*
 * Widens the existing FormRecords table in one Up step by adding many optional columns, issued in
 * alphabetical order by name. Money-style amounts use nullable decimal(18,2), unit quantities use
 * nullable decimal(38,18), counts and days use nullable int, dates use nullable date (mapped from
 * DateOnly, which needs the System import), and text uses nullable nvarchar with a matching
 * maxLength. Every bool becomes a NOT NULL bit with default false, so rows already in the table
 * read back as false, while every other new column reads back as NULL. Entity Framework Core
 * orders migrations by the id in the Migration attribute, so this step runs only after FormRecords
 * exists.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Alrano.Data.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(AppDbContext))]
    [Migration("20260929000955_AddFourthFormBatch")]
    public partial class AddFourthFormBatch : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Amount columns typed decimal(18,2) hold 16 integer digits and 2 fractional digits,
            // so the largest storable value is 9999999999999999.99; rows that already exist get
            // NULL, which keeps "no value" distinct from a stored 0.00.
            migrationBuilder.AddColumn<decimal>(
                name: "AcceleratedDeathBenefits",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // Despite the Date in its name this column is a bit flag, not a date. A NOT NULL
            // column added to a table that already has rows needs a default, so defaultValue false
            // fills every existing row with 0 (false).
            migrationBuilder.AddColumn<bool>(
                name: "AcceleratedStartDate",
                table: "FormRecords",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // Nullable like the other amounts; nothing here ties it to AnnuityStartDate, so either
            // one can be NULL while the other is set.
            migrationBuilder.AddColumn<decimal>(
                name: "AnnuityStartAmount",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // DateOnly maps to SQL Server date, which stores only year, month and day with no time
            // or offset, so no time-zone shift applies on read or write.
            migrationBuilder.AddColumn<DateOnly>(
                name: "AnnuityStartDate",
                table: "FormRecords",
                type: "date",
                nullable: true);

            // First of twelve month pairs, each an Amount decimal(18,2) and a Day int. Because
            // columns are added alphabetically, the months appear out of calendar order (April,
            // August, December, February…). A record with only April filled leaves the other
            // eleven Amount columns NULL.
            migrationBuilder.AddColumn<decimal>(
                name: "AprilAmount",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // Plain nullable int with no check constraint in this migration, so the database
            // accepts 0, 31 or 99 for April alike; any 1–30 range rule has to be enforced before
            // the value is saved.
            migrationBuilder.AddColumn<int>(
                name: "AprilDay",
                table: "FormRecords",
                type: "int",
                nullable: true);

            // Named like the IsArcherMsa flag added below, but the schema does not link them; a
            // row can hold an amount here while that flag stays false.
            migrationBuilder.AddColumn<decimal>(
                name: "ArcherMsaContributions",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // Same decimal(18,2) shape as the other month amounts; NULL for existing rows.
            migrationBuilder.AddColumn<decimal>(
                name: "AugustAmount",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // Day companion of AugustAmount; the two are independent columns, so a day can be
            // stored without an amount or the reverse.
            migrationBuilder.AddColumn<int>(
                name: "AugustDay",
                table: "FormRecords",
                type: "int",
                nullable: true);

            // nvarchar stores Unicode text up to the stated number of characters; maxLength 200
            // mirrors the column type so the EF model and the database agree. SQL Server rejects
            // an insert or update longer than 200 characters with a truncation error rather than
            // cutting it.
            migrationBuilder.AddColumn<string>(
                name: "BondAdditionalInformation",
                table: "FormRecords",
                type: "nvarchar(200)",
                maxLength: 200,
                nullable: true);

            // Text limit of 39 characters; stored as text, so leading zeros and letters in the
            // identifier are kept exactly.
            migrationBuilder.AddColumn<string>(
                name: "BondIdentifier",
                table: "FormRecords",
                type: "nvarchar(39)",
                maxLength: 39,
                nullable: true);

            // At most 6 characters; nvarchar is variable length, so shorter codes are not padded
            // with spaces.
            migrationBuilder.AddColumn<string>(
                name: "BondIdentifierCode",
                table: "FormRecords",
                type: "nvarchar(6)",
                maxLength: 6,
                nullable: true);

            // At most 3 characters; a 4-character value fails on save.
            migrationBuilder.AddColumn<string>(
                name: "BondTypeCode",
                table: "FormRecords",
                type: "nvarchar(3)",
                maxLength: 3,
                nullable: true);

            // NOT NULL bit with default false, so every pre-existing row reads as false rather
            // than NULL.
            migrationBuilder.AddColumn<bool>(
                name: "BrokerReliedOnCustomerInfo",
                table: "FormRecords",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // Nullable decimal(18,2); existing rows get NULL.
            migrationBuilder.AddColumn<decimal>(
                name: "CardNotPresentAmount",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // Up to 200 characters, the same width as the other free-text columns in this step.
            migrationBuilder.AddColumn<string>(
                name: "CaseName",
                table: "FormRecords",
                type: "nvarchar(200)",
                maxLength: 200,
                nullable: true);

            // Kept as text rather than a number, so separators and leading zeros survive; limit 40
            // characters.
            migrationBuilder.AddColumn<string>(
                name: "CaseNumber",
                table: "FormRecords",
                type: "nvarchar(40)",
                maxLength: 40,
                nullable: true);

            // Defaults to false for existing rows.
            migrationBuilder.AddColumn<bool>(
                name: "CashOnlyProceeds",
                table: "FormRecords",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // Stored as text up to 30 characters, so it is never parsed or range-checked as a
            // number.
            migrationBuilder.AddColumn<string>(
                name: "CashierId",
                table: "FormRecords",
                type: "nvarchar(30)",
                maxLength: 30,
                nullable: true);

            // Nullable amount with two decimal places.
            migrationBuilder.AddColumn<decimal>(
                name: "ComplianceAmount",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // Date only; existing rows get NULL.
            migrationBuilder.AddColumn<DateOnly>(
                name: "ContributionDate",
                table: "FormRecords",
                type: "date",
                nullable: true);

            // Up to 80 characters.
            migrationBuilder.AddColumn<string>(
                name: "CourtOrEntityName",
                table: "FormRecords",
                type: "nvarchar(80)",
                maxLength: 80,
                nullable: true);

            // December amount of the month pairs; NULL until set.
            migrationBuilder.AddColumn<decimal>(
                name: "DecemberAmount",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // Nullable int with no 1–31 check in this migration.
            migrationBuilder.AddColumn<int>(
                name: "DecemberDay",
                table: "FormRecords",
                type: "int",
                nullable: true);

            // Existing rows read as false after the default fill.
            migrationBuilder.AddColumn<bool>(
                name: "DeductionLimitedToStatutoryAmount",
                table: "FormRecords",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // Two-character text code; a three-character value is rejected on save.
            migrationBuilder.AddColumn<string>(
                name: "DigitalAssetKindCode",
                table: "FormRecords",
                type: "nvarchar(2)",
                maxLength: 2,
                nullable: true);

            // Count stored as nullable int, so NULL (not recorded) and 0 (recorded as none)
            // differ; maximum 2147483647.
            migrationBuilder.AddColumn<int>(
                name: "DigitalAssetTransactionCount",
                table: "FormRecords",
                type: "int",
                nullable: true);

            // Date without time component; NULL for existing rows.
            migrationBuilder.AddColumn<DateOnly>(
                name: "DigitalAssetTransferredInDate",
                table: "FormRecords",
                type: "date",
                nullable: true);

            // decimal(38,18) uses SQL Server's maximum precision of 38 with 18 fractional digits,
            // leaving 20 integer digits. For example 0.000000000000000001 is stored exactly, while
            // a value with a 19th fractional digit cannot be held at full precision.
            migrationBuilder.AddColumn<decimal>(
                name: "DigitalAssetTransferredInUnits",
                table: "FormRecords",
                type: "decimal(38,18)",
                nullable: true);

            // Same decimal(38,18) scale as DigitalAssetTransferredInUnits, so the two quantities
            // can be compared or subtracted without one side having lost fractional digits.
            migrationBuilder.AddColumn<decimal>(
                name: "DigitalAssetUnitQuantity",
                table: "FormRecords",
                type: "decimal(38,18)",
                nullable: true);

            // Nullable amount; no constraint pairs it with the code column that follows.
            migrationBuilder.AddColumn<decimal>(
                name: "DistributionRepaymentAmount",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // At most 2 characters.
            migrationBuilder.AddColumn<string>(
                name: "DistributionRepaymentCode",
                table: "FormRecords",
                type: "nvarchar(2)",
                maxLength: 2,
                nullable: true);

            // Text up to 25 characters, so letters and digits are stored as entered.
            migrationBuilder.AddColumn<string>(
                name: "DonatedVehicleIdNumber",
                table: "FormRecords",
                type: "nvarchar(25)",
                maxLength: 25,
                nullable: true);

            // Nullable decimal(18,2).
            migrationBuilder.AddColumn<decimal>(
                name: "EndOfYearFairMarketValue",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // Nullable amount; existing rows get NULL.
            migrationBuilder.AddColumn<decimal>(
                name: "EpaSulfurDeduction",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // Bit flag defaulting to false.
            migrationBuilder.AddColumn<bool>(
                name: "ExcludesLoanOriginationFees",
                table: "FormRecords",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // Nullable decimal(18,2); NULL until a value is written.
            migrationBuilder.AddColumn<decimal>(
                name: "FairMarketValueOnDeath",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // February amount of the month pairs.
            migrationBuilder.AddColumn<decimal>(
                name: "FebruaryAmount",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // Stored as a plain int, so whether 29 is valid for a given year is not checked by the
            // schema.
            migrationBuilder.AddColumn<int>(
                name: "FebruaryDay",
                table: "FormRecords",
                type: "int",
                nullable: true);

            // Two-character code; paired by name with TotalFineAmount, but the columns are
            // independent.
            migrationBuilder.AddColumn<string>(
                name: "FineCode",
                table: "FormRecords",
                type: "nvarchar(2)",
                maxLength: 2,
                nullable: true);

            // Text up to 30 characters; SecondAdditionalIdNumber below has the same width, so
            // values can move between the two without hitting a length error.
            migrationBuilder.AddColumn<string>(
                name: "FirstAdditionalIdNumber",
                table: "FormRecords",
                type: "nvarchar(30)",
                maxLength: 30,
                nullable: true);

            // First of five FormNNNNCredit amounts (8844, 8864, 8896, 8932, 8941), each a nullable
            // decimal(18,2) with no relation enforced between them.
            migrationBuilder.AddColumn<decimal>(
                name: "Form8844Credit",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // Same shape as Form8844Credit.
            migrationBuilder.AddColumn<decimal>(
                name: "Form8864Credit",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // Same shape as the other credit columns; NULL for existing rows.
            migrationBuilder.AddColumn<decimal>(
                name: "Form8896Credit",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // Nullable decimal(18,2).
            migrationBuilder.AddColumn<decimal>(
                name: "Form8932Credit",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // Last of the five FormNNNNCredit columns.
            migrationBuilder.AddColumn<decimal>(
                name: "Form8941Credit",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // Limited to 50 characters, narrower than the 200-character description columns;
            // longer text fails on save.
            migrationBuilder.AddColumn<string>(
                name: "GamblingEventDescription",
                table: "FormRecords",
                type: "nvarchar(50)",
                maxLength: 50,
                nullable: true);

            // Same 50-character limit as GamblingEventDescription.
            migrationBuilder.AddColumn<string>(
                name: "GamblingTransactionDescription",
                table: "FormRecords",
                type: "nvarchar(50)",
                maxLength: 50,
                nullable: true);

            // Date only.
            migrationBuilder.AddColumn<DateOnly>(
                name: "GamblingWinningDate",
                table: "FormRecords",
                type: "date",
                nullable: true);

            // Nullable amount with two decimal places.
            migrationBuilder.AddColumn<decimal>(
                name: "GamblingWinnings",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // Up to 200 characters.
            migrationBuilder.AddColumn<string>(
                name: "GoodsOrServicesDescription",
                table: "FormRecords",
                type: "nvarchar(200)",
                maxLength: 200,
                nullable: true);

            // Defaults to false; nothing stops GoodsOrServicesValue or GoodsOrServicesDescription
            // being filled while this stays false.
            migrationBuilder.AddColumn<bool>(
                name: "GoodsOrServicesProvided",
                table: "FormRecords",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // Nullable decimal(18,2), independent of the GoodsOrServicesProvided flag.
            migrationBuilder.AddColumn<decimal>(
                name: "GoodsOrServicesValue",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // Bit flag, false for existing rows.
            migrationBuilder.AddColumn<bool>(
                name: "GraduateStudent",
                table: "FormRecords",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // Nullable amount.
            migrationBuilder.AddColumn<decimal>(
                name: "GrantsOrScholarships",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // Nullable decimal(18,2); NULL for existing rows.
            migrationBuilder.AddColumn<decimal>(
                name: "GrossLongTermCareBenefits",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // Nullable amount; unrelated in the schema to CardNotPresentAmount or the month
            // columns.
            migrationBuilder.AddColumn<decimal>(
                name: "GrossPaymentCardAmount",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // Separate bit from GraduateStudent, so both can be true on one row.
            migrationBuilder.AddColumn<bool>(
                name: "HalfTimeStudent",
                table: "FormRecords",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // Nullable decimal(18,2).
            migrationBuilder.AddColumn<decimal>(
                name: "IdenticalWagerWinnings",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // Date only; NULL for existing rows.
            migrationBuilder.AddColumn<DateOnly>(
                name: "IllnessCertifiedDate",
                table: "FormRecords",
                type: "date",
                nullable: true);

            // Defaults to false.
            migrationBuilder.AddColumn<bool>(
                name: "IncludesNextPeriodAmounts",
                table: "FormRecords",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // Nullable amount.
            migrationBuilder.AddColumn<decimal>(
                name: "InsuranceReimbursement",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // Separate bit from InsuredTerminallyIll; the schema allows both, either or neither to
            // be true.
            migrationBuilder.AddColumn<bool>(
                name: "InsuredChronicallyIll",
                table: "FormRecords",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // Defaults to false like every bool column in this step.
            migrationBuilder.AddColumn<bool>(
                name: "InsuredTerminallyIll",
                table: "FormRecords",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // Bit flag, false for existing rows.
            migrationBuilder.AddColumn<bool>(
                name: "IntangibleReligiousBenefit",
                table: "FormRecords",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // Nullable decimal(18,2).
            migrationBuilder.AddColumn<decimal>(
                name: "InvestmentCredit",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // Nullable amount with two decimal places.
            migrationBuilder.AddColumn<decimal>(
                name: "IraContributions",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // Start of a run of Is… flags, each its own NOT NULL bit rather than one shared type
            // column, so the schema allows several at once, for example IsTraditionalIra and
            // IsRothIra both true; all start false on existing rows.
            migrationBuilder.AddColumn<bool>(
                name: "IsArcherMsa",
                table: "FormRecords",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // Defaults to false.
            migrationBuilder.AddColumn<bool>(
                name: "IsBondIssuer",
                table: "FormRecords",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // Independent bit; false for existing rows.
            migrationBuilder.AddColumn<bool>(
                name: "IsCoverdellEsa",
                table: "FormRecords",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // Defaults to false.
            migrationBuilder.AddColumn<bool>(
                name: "IsElectronicPaymentFacilitator",
                table: "FormRecords",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // Independent of IsArcherMsa and IsMedicareAdvantageMsa; all three can hold any
            // combination.
            migrationBuilder.AddColumn<bool>(
                name: "IsHsa",
                table: "FormRecords",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // Defaults to false.
            migrationBuilder.AddColumn<bool>(
                name: "IsMedicareAdvantageMsa",
                table: "FormRecords",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // Independent of IsThirdPartyNetworkTransaction; both may be true.
            migrationBuilder.AddColumn<bool>(
                name: "IsPaymentCardTransaction",
                table: "FormRecords",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // Defaults to false.
            migrationBuilder.AddColumn<bool>(
                name: "IsPaymentSettlementEntity",
                table: "FormRecords",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // Separate from IsStateQtp; both can be set on the same row.
            migrationBuilder.AddColumn<bool>(
                name: "IsPrivateQtp",
                table: "FormRecords",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // Defaults to false.
            migrationBuilder.AddColumn<bool>(
                name: "IsRothIra",
                table: "FormRecords",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // Bit flag, false on existing rows.
            migrationBuilder.AddColumn<bool>(
                name: "IsSep",
                table: "FormRecords",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // Defaults to false.
            migrationBuilder.AddColumn<bool>(
                name: "IsSimple",
                table: "FormRecords",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // Bit flag; false for existing rows.
            migrationBuilder.AddColumn<bool>(
                name: "IsSpecifiedCooperative",
                table: "FormRecords",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // Defaults to false.
            migrationBuilder.AddColumn<bool>(
                name: "IsStateQtp",
                table: "FormRecords",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // Bit flag, false until set.
            migrationBuilder.AddColumn<bool>(
                name: "IsThirdPartyNetworkTransaction",
                table: "FormRecords",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // Last of the Is… flags; defaults to false.
            migrationBuilder.AddColumn<bool>(
                name: "IsTraditionalIra",
                table: "FormRecords",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // January amount of the month pairs.
            migrationBuilder.AddColumn<decimal>(
                name: "JanuaryAmount",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // Nullable int, range not checked.
            migrationBuilder.AddColumn<int>(
                name: "JanuaryDay",
                table: "FormRecords",
                type: "int",
                nullable: true);

            // July amount; NULL for existing rows.
            migrationBuilder.AddColumn<decimal>(
                name: "JulyAmount",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // Day companion of JulyAmount.
            migrationBuilder.AddColumn<int>(
                name: "JulyDay",
                table: "FormRecords",
                type: "int",
                nullable: true);

            // June amount.
            migrationBuilder.AddColumn<decimal>(
                name: "JuneAmount",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // No constraint keeps this at 30 or below.
            migrationBuilder.AddColumn<int>(
                name: "JuneDay",
                table: "FormRecords",
                type: "int",
                nullable: true);

            // Nullable decimal(18,2).
            migrationBuilder.AddColumn<decimal>(
                name: "LifeInsuranceCostInIra",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // March amount.
            migrationBuilder.AddColumn<decimal>(
                name: "MarchAmount",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // Nullable day for March.
            migrationBuilder.AddColumn<int>(
                name: "MarchDay",
                table: "FormRecords",
                type: "int",
                nullable: true);

            // May amount.
            migrationBuilder.AddColumn<decimal>(
                name: "MayAmount",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // Nullable day for May.
            migrationBuilder.AddColumn<int>(
                name: "MayDay",
                table: "FormRecords",
                type: "int",
                nullable: true);

            // Held as text up to 4 characters, so a value with a leading zero such as "0123" keeps
            // all four characters, which an int column would drop.
            migrationBuilder.AddColumn<string>(
                name: "MerchantCategoryCode",
                table: "FormRecords",
                type: "nvarchar(4)",
                maxLength: 4,
                nullable: true);

            // Date only; a separate column from MortgageOriginationDate, and no ordering between
            // them is enforced.
            migrationBuilder.AddColumn<DateOnly>(
                name: "MortgageAcquisitionDate",
                table: "FormRecords",
                type: "date",
                nullable: true);

            // Nullable amount.
            migrationBuilder.AddColumn<decimal>(
                name: "MortgageInsurancePremiums",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // Nullable decimal(18,2).
            migrationBuilder.AddColumn<decimal>(
                name: "MortgageInterestReceived",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // Date only; NULL for existing rows.
            migrationBuilder.AddColumn<DateOnly>(
                name: "MortgageOriginationDate",
                table: "FormRecords",
                type: "date",
                nullable: true);

            // Nullable amount.
            migrationBuilder.AddColumn<decimal>(
                name: "NftFirstSaleAmount",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // Defaults to false.
            migrationBuilder.AddColumn<bool>(
                name: "NoncoveredDigitalAsset",
                table: "FormRecords",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // Nullable decimal(18,2); independent of PatronageDividends.
            migrationBuilder.AddColumn<decimal>(
                name: "NonpatronageDistributions",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // Bit flag; false for existing rows.
            migrationBuilder.AddColumn<bool>(
                name: "NotDesignatedBeneficiary",
                table: "FormRecords",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // November amount.
            migrationBuilder.AddColumn<decimal>(
                name: "NovemberAmount",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // Nullable day for November.
            migrationBuilder.AddColumn<int>(
                name: "NovemberDay",
                table: "FormRecords",
                type: "int",
                nullable: true);

            // October amount.
            migrationBuilder.AddColumn<decimal>(
                name: "OctoberAmount",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // Nullable day for October.
            migrationBuilder.AddColumn<int>(
                name: "OctoberDay",
                table: "FormRecords",
                type: "int",
                nullable: true);

            // Nullable int, so the largest storable reading is 2147483647; NULL means nothing was
            // recorded.
            migrationBuilder.AddColumn<int>(
                name: "OdometerMileage",
                table: "FormRecords",
                type: "int",
                nullable: true);

            // Date only.
            migrationBuilder.AddColumn<DateOnly>(
                name: "OrderOrAgreementDate",
                table: "FormRecords",
                type: "date",
                nullable: true);

            // Free text up to 200 characters.
            migrationBuilder.AddColumn<string>(
                name: "OtherText",
                table: "FormRecords",
                type: "nvarchar(200)",
                maxLength: 200,
                nullable: true);

            // Nullable amount.
            migrationBuilder.AddColumn<decimal>(
                name: "OutstandingMortgagePrincipal",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // Nullable decimal(18,2).
            migrationBuilder.AddColumn<decimal>(
                name: "OverpaidInterestRefund",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // Nullable amount.
            migrationBuilder.AddColumn<decimal>(
                name: "PatronageDividends",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // Up to 80 characters.
            migrationBuilder.AddColumn<string>(
                name: "PaymentSettlementEntityName",
                table: "FormRecords",
                type: "nvarchar(80)",
                maxLength: 80,
                nullable: true);

            // Stored as text up to 20 characters, so a leading plus sign, spaces or dashes are
            // kept as entered.
            migrationBuilder.AddColumn<string>(
                name: "PaymentSettlementEntityPhone",
                table: "FormRecords",
                type: "nvarchar(20)",
                maxLength: 20,
                nullable: true);

            // Nullable count; NULL and 0 stay distinct.
            migrationBuilder.AddColumn<int>(
                name: "PaymentTransactionCount",
                table: "FormRecords",
                type: "int",
                nullable: true);

            // Bit flag, not an amount; defaults to false.
            migrationBuilder.AddColumn<bool>(
                name: "PerDiemBenefits",
                table: "FormRecords",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // Nullable decimal(18,2).
            migrationBuilder.AddColumn<decimal>(
                name: "PerUnitRetainAllocations",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // Nullable amount.
            migrationBuilder.AddColumn<decimal>(
                name: "PointsPaidOnPurchase",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // First of four PostponedContribution columns (amount, code, reason, year); each is
            // nullable and none requires the others.
            migrationBuilder.AddColumn<decimal>(
                name: "PostponedContributionAmount",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // At most 6 characters.
            migrationBuilder.AddColumn<string>(
                name: "PostponedContributionCode",
                table: "FormRecords",
                type: "nvarchar(6)",
                maxLength: 6,
                nullable: true);

            // Up to 100 characters.
            migrationBuilder.AddColumn<string>(
                name: "PostponedContributionReason",
                table: "FormRecords",
                type: "nvarchar(100)",
                maxLength: 100,
                nullable: true);

            // A year kept as a plain nullable int, not a date, with no range check in this
            // migration.
            migrationBuilder.AddColumn<int>(
                name: "PostponedContributionYear",
                table: "FormRecords",
                type: "int",
                nullable: true);

            // Nullable amount.
            migrationBuilder.AddColumn<decimal>(
                name: "PriorYearContributions",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // Nullable decimal(18,2); stored separately from PriorYearTuitionAdjustments.
            migrationBuilder.AddColumn<decimal>(
                name: "PriorYearScholarshipAdjustments",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // Nullable amount.
            migrationBuilder.AddColumn<decimal>(
                name: "PriorYearTuitionAdjustments",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // Nullable count; negative values are not rejected by this migration.
            migrationBuilder.AddColumn<int>(
                name: "PropertiesSecuringMortgageCount",
                table: "FormRecords",
                type: "int",
                nullable: true);

            // One 200-character text field, so an address is not split into street, city or postal
            // parts at the database level.
            migrationBuilder.AddColumn<string>(
                name: "PropertyAddress",
                table: "FormRecords",
                type: "nvarchar(200)",
                maxLength: 200,
                nullable: true);

            // Defaults to false; PropertyAddress may still hold a value when this is true, since
            // the schema does not couple them.
            migrationBuilder.AddColumn<bool>(
                name: "PropertyAddressIsBorrowerAddress",
                table: "FormRecords",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // Nullable amount.
            migrationBuilder.AddColumn<decimal>(
                name: "QBasis",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // Two-character code.
            migrationBuilder.AddColumn<string>(
                name: "QDistributionCode",
                table: "FormRecords",
                type: "nvarchar(2)",
                maxLength: 2,
                nullable: true);

            // Nullable decimal(18,2).
            migrationBuilder.AddColumn<decimal>(
                name: "QEarnings",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // Nullable amount.
            migrationBuilder.AddColumn<decimal>(
                name: "QlacFairMarketValue",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // Up to 80 characters.
            migrationBuilder.AddColumn<string>(
                name: "QlacPlanName",
                table: "FormRecords",
                type: "nvarchar(80)",
                maxLength: 80,
                nullable: true);

            // Text of at most 20 characters, so a plan number keeps any leading zeros.
            migrationBuilder.AddColumn<string>(
                name: "QlacPlanNumber",
                table: "FormRecords",
                type: "nvarchar(20)",
                maxLength: 20,
                nullable: true);

            // Limited to 9 characters; a value written with a separator, making 10 characters,
            // fails on save.
            migrationBuilder.AddColumn<string>(
                name: "QlacPlanSponsorEin",
                table: "FormRecords",
                type: "nvarchar(9)",
                maxLength: 9,
                nullable: true);

            // Bit flag; false for existing rows.
            migrationBuilder.AddColumn<bool>(
                name: "QtpToRothIraTransfer",
                table: "FormRecords",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // Defaults to false.
            migrationBuilder.AddColumn<bool>(
                name: "QualifiedLtcContract",
                table: "FormRecords",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // Nullable amount.
            migrationBuilder.AddColumn<decimal>(
                name: "QualifiedTuitionPayments",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // Defaults to false.
            migrationBuilder.AddColumn<bool>(
                name: "QualifyingStablecoinProceeds",
                table: "FormRecords",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // Bit flag, false until set; independent of TotalBondCredits.
            migrationBuilder.AddColumn<bool>(
                name: "ReceivedBondCreditDistribution",
                table: "FormRecords",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // Nullable decimal(18,2).
            migrationBuilder.AddColumn<decimal>(
                name: "RecharacterizedContributions",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // Nullable amount.
            migrationBuilder.AddColumn<decimal>(
                name: "RedeemedNonqualifiedNotices",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // Bit flag; false for existing rows.
            migrationBuilder.AddColumn<bool>(
                name: "ReimbursedBenefits",
                table: "FormRecords",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // One of three RequiredMinimumDistribution columns (amount, date, due flag); a row can
            // have the flag true with amount and date still NULL.
            migrationBuilder.AddColumn<decimal>(
                name: "RequiredMinimumDistributionAmount",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // Date only.
            migrationBuilder.AddColumn<DateOnly>(
                name: "RequiredMinimumDistributionDate",
                table: "FormRecords",
                type: "date",
                nullable: true);

            // Defaults to false.
            migrationBuilder.AddColumn<bool>(
                name: "RequiredMinimumDistributionDue",
                table: "FormRecords",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // Nullable amount.
            migrationBuilder.AddColumn<decimal>(
                name: "RestitutionAmount",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // Nullable decimal(18,2).
            migrationBuilder.AddColumn<decimal>(
                name: "RolloverContributions",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // Nullable amount.
            migrationBuilder.AddColumn<decimal>(
                name: "RothConversionAmount",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // Nullable decimal(18,2).
            migrationBuilder.AddColumn<decimal>(
                name: "RothIraContributions",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // Exactly one character at most; any longer code fails on save.
            migrationBuilder.AddColumn<string>(
                name: "SaDistributionCode",
                table: "FormRecords",
                type: "nvarchar(1)",
                maxLength: 1,
                nullable: true);

            // Same 30-character width as FirstAdditionalIdNumber.
            migrationBuilder.AddColumn<string>(
                name: "SecondAdditionalIdNumber",
                table: "FormRecords",
                type: "nvarchar(30)",
                maxLength: 30,
                nullable: true);

            // First of four Section199A… amounts, each a nullable decimal(18,2) with no relation
            // enforced between them.
            migrationBuilder.AddColumn<decimal>(
                name: "Section199AaQualifiedItems",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // Nullable amount.
            migrationBuilder.AddColumn<decimal>(
                name: "Section199AaSstbItems",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // Nullable decimal(18,2).
            migrationBuilder.AddColumn<decimal>(
                name: "Section199Ab7QualifiedPayments",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // Last of the Section199A… amounts.
            migrationBuilder.AddColumn<decimal>(
                name: "Section199AgDeduction",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // Nullable amount.
            migrationBuilder.AddColumn<decimal>(
                name: "SepContributions",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // September amount.
            migrationBuilder.AddColumn<decimal>(
                name: "SeptemberAmount",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // Nullable day for September.
            migrationBuilder.AddColumn<int>(
                name: "SeptemberDay",
                table: "FormRecords",
                type: "int",
                nullable: true);

            // Nullable decimal(18,2).
            migrationBuilder.AddColumn<decimal>(
                name: "SimpleContributions",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // Defaults to false.
            migrationBuilder.AddColumn<bool>(
                name: "SoldToUnrelatedParty",
                table: "FormRecords",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // Nullable amount.
            migrationBuilder.AddColumn<decimal>(
                name: "SpecifiedAssetFairMarketValue",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // Code text of up to 10 characters.
            migrationBuilder.AddColumn<string>(
                name: "SpecifiedAssetTypeCode",
                table: "FormRecords",
                type: "nvarchar(10)",
                maxLength: 10,
                nullable: true);

            // Bit flag; false for existing rows.
            migrationBuilder.AddColumn<bool>(
                name: "SpecifiedNftProceeds",
                table: "FormRecords",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // Nullable decimal(18,2).
            migrationBuilder.AddColumn<decimal>(
                name: "StudentLoanInterest",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // Defaults to false.
            migrationBuilder.AddColumn<bool>(
                name: "StudentTinSolicited",
                table: "FormRecords",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // Nullable amount.
            migrationBuilder.AddColumn<decimal>(
                name: "TotalBondCredits",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // Stored value, not computed in the database, so it is not kept equal to any sum of
            // other contribution columns.
            migrationBuilder.AddColumn<decimal>(
                name: "TotalContributions",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // Nullable decimal(18,2).
            migrationBuilder.AddColumn<decimal>(
                name: "TotalFineAmount",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // Nullable amount.
            migrationBuilder.AddColumn<decimal>(
                name: "TotalQlacPremiums",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // Defaults to false.
            migrationBuilder.AddColumn<bool>(
                name: "TrusteeToTrusteeTransfer",
                table: "FormRecords",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // Up to 200 characters.
            migrationBuilder.AddColumn<string>(
                name: "VehicleImprovementDescription",
                table: "FormRecords",
                type: "nvarchar(200)",
                maxLength: 200,
                nullable: true);

            // Bit flag; false for existing rows.
            migrationBuilder.AddColumn<bool>(
                name: "VehicleNotTransferred",
                table: "FormRecords",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // Date only.
            migrationBuilder.AddColumn<DateOnly>(
                name: "VehicleSaleDate",
                table: "FormRecords",
                type: "date",
                nullable: true);

            // Nullable amount.
            migrationBuilder.AddColumn<decimal>(
                name: "VehicleSaleProceeds",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // Defaults to false.
            migrationBuilder.AddColumn<bool>(
                name: "VehicleToNeedyIndividual",
                table: "FormRecords",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // Nullable decimal(18,2).
            migrationBuilder.AddColumn<decimal>(
                name: "ViolationAmount",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);

            // Single-character code.
            migrationBuilder.AddColumn<string>(
                name: "WagerTypeCode",
                table: "FormRecords",
                type: "nvarchar(1)",
                maxLength: 1,
                nullable: true);

            // Text of at most 30 characters, not a number.
            migrationBuilder.AddColumn<string>(
                name: "WindowNumber",
                table: "FormRecords",
                type: "nvarchar(30)",
                maxLength: 30,
                nullable: true);

            // Last column added. On SQL Server, Entity Framework Core runs a migration's
            // statements inside a transaction by default, so a failure here, such as a name clash
            // with an existing column, rolls back every column added above.
            migrationBuilder.AddColumn<decimal>(
                name: "WorkOpportunityCredit",
                table: "FormRecords",
                type: "decimal(18,2)",
                nullable: true);
        }
    }
}
