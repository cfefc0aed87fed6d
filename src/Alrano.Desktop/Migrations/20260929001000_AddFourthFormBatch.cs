/*
 * Reverts this migration's schema change by dropping 181 columns from the FormRecords table, one
 * MigrationBuilder.DropColumn call per column, and EF Core invokes Down when the database is
 * migrated back to a point before this migration. Down itself only records the drop operations in
 * the builder; EF Core turns them into SQL for the configured database provider and runs them
 * after the method returns. Every call names the same table and a single column, so no call
 * depends on another and their sequence does not change the end result. Whatever values those
 * columns hold are discarded with them, and nothing here copies them elsewhere first.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Alrano.Desktop.Migrations;

/// <inheritdoc />
public partial class AddFourthFormBatch : Migration
{
    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // Dropping a column deletes its value in every row of FormRecords, so rolling back a
        // database that already holds filled-in records loses that data for good; migrating
        // forward again recreates the column but cannot bring back what was stored in it before.
        migrationBuilder.DropColumn(
            name: "AcceleratedDeathBenefits",
            table: "FormRecords");

        // Column and table names are plain strings that the compiler never checks against the
        // model; a name that matches no existing column only surfaces as an error from the
        // database when the generated statement runs, so renaming a mapped column elsewhere means
        // updating the matching string here as well.
        migrationBuilder.DropColumn(
            name: "AcceleratedStartDate",
            table: "FormRecords");

        // The table name is repeated in every call instead of being shared, so renaming
        // FormRecords would mean changing all 181 table arguments; any call still carrying the old
        // name would target a table that no longer exists.
        migrationBuilder.DropColumn(
            name: "AnnuityStartAmount",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "AnnuityStartDate",
            table: "FormRecords");

        // Twelve month names each have an Amount and a Day column, 24 columns in all, and they
        // appear at their alphabetical positions rather than together or in calendar order: April
        // comes right after AnnuityStartDate, while January sits between IsTraditionalIra and
        // JulyAmount.
        migrationBuilder.DropColumn(
            name: "AprilAmount",
            table: "FormRecords");

        // Each month's Day column follows its Amount column only because Amount sorts before Day;
        // the two drops are independent, so deleting one call of a pair would leave that single
        // column in the table after a rollback.
        migrationBuilder.DropColumn(
            name: "AprilDay",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "ArcherMsaContributions",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "AugustAmount",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "AugustDay",
            table: "FormRecords");

        // No schema argument is passed, so each drop targets FormRecords in the provider's default
        // schema. The four Bond columns dropped from here on share a prefix and sit together
        // purely through sorting.
        migrationBuilder.DropColumn(
            name: "BondAdditionalInformation",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "BondIdentifier",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "BondIdentifierCode",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "BondTypeCode",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "BrokerReliedOnCustomerInfo",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "CardNotPresentAmount",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "CaseName",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "CaseNumber",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "CashOnlyProceeds",
            table: "FormRecords");

        // The sequence follows ordinal ordering, in which uppercase letters sort before lowercase:
        // CashOnlyProceeds precedes CashierId because the capital O sorts ahead of the lowercase
        // i, just as QEarnings later precedes QlacFairMarketValue. Searching the list for a column
        // has to allow for this.
        migrationBuilder.DropColumn(
            name: "CashierId",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "ComplianceAmount",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "ContributionDate",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "CourtOrEntityName",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "DecemberAmount",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "DecemberDay",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "DeductionLimitedToStatutoryAmount",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "DigitalAssetKindCode",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "DigitalAssetTransactionCount",
            table: "FormRecords");

        // The five DigitalAsset columns sit together, yet NftFirstSaleAmount,
        // NoncoveredDigitalAsset, QualifyingStablecoinProceeds and SpecifiedNftProceeds fall under
        // other letters further down, so a shared name prefix does not gather every column on one
        // theme into one block.
        migrationBuilder.DropColumn(
            name: "DigitalAssetTransferredInDate",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "DigitalAssetTransferredInUnits",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "DigitalAssetUnitQuantity",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "DistributionRepaymentAmount",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "DistributionRepaymentCode",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "DonatedVehicleIdNumber",
            table: "FormRecords");

        // EF Core records applied migrations in its history table and removes this migration's
        // entry as part of reverting it; editing these calls after the migration has reached a
        // database changes nothing there until that database is rolled back, and such an edit does
        // not make Up run again.
        migrationBuilder.DropColumn(
            name: "EndOfYearFairMarketValue",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "EpaSulfurDeduction",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "ExcludesLoanOriginationFees",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "FairMarketValueOnDeath",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "FebruaryAmount",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "FebruaryDay",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "FineCode",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "FirstAdditionalIdNumber",
            table: "FormRecords");

        // The five Form...Credit columns are told apart only by their digits, so each string must
        // match its column exactly; a swapped digit names a column that does not exist and the
        // database rejects that drop.
        migrationBuilder.DropColumn(
            name: "Form8844Credit",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "Form8864Credit",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "Form8896Credit",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "Form8932Credit",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "Form8941Credit",
            table: "FormRecords");

        // The four Gambling columns are consecutive here; IdenticalWagerWinnings and WagerTypeCode
        // start with other letters and so are dropped elsewhere.
        migrationBuilder.DropColumn(
            name: "GamblingEventDescription",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "GamblingTransactionDescription",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "GamblingWinningDate",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "GamblingWinnings",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "GoodsOrServicesDescription",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "GoodsOrServicesProvided",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "GoodsOrServicesValue",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "GraduateStudent",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "GrantsOrScholarships",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "GrossLongTermCareBenefits",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "GrossPaymentCardAmount",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "HalfTimeStudent",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "IdenticalWagerWinnings",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "IllnessCertifiedDate",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "IncludesNextPeriodAmounts",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "InsuranceReimbursement",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "InsuredChronicallyIll",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "InsuredTerminallyIll",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "IntangibleReligiousBenefit",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "InvestmentCredit",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "IraContributions",
            table: "FormRecords");

        // Sixteen consecutive columns start with Is, from IsArcherMsa through IsTraditionalIra;
        // other flag-like names such as InsuredChronicallyIll or GraduateStudent are outside this
        // run, so the prefix alone does not collect every such column.
        migrationBuilder.DropColumn(
            name: "IsArcherMsa",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "IsBondIssuer",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "IsCoverdellEsa",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "IsElectronicPaymentFacilitator",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "IsHsa",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "IsMedicareAdvantageMsa",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "IsPaymentCardTransaction",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "IsPaymentSettlementEntity",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "IsPrivateQtp",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "IsRothIra",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "IsSep",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "IsSimple",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "IsSpecifiedCooperative",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "IsStateQtp",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "IsThirdPartyNetworkTransaction",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "IsTraditionalIra",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "JanuaryAmount",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "JanuaryDay",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "JulyAmount",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "JulyDay",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "JuneAmount",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "JuneDay",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "LifeInsuranceCostInIra",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "MarchAmount",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "MarchDay",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "MayAmount",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "MayDay",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "MerchantCategoryCode",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "MortgageAcquisitionDate",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "MortgageInsurancePremiums",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "MortgageInterestReceived",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "MortgageOriginationDate",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "NftFirstSaleAmount",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "NoncoveredDigitalAsset",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "NonpatronageDistributions",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "NotDesignatedBeneficiary",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "NovemberAmount",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "NovemberDay",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "OctoberAmount",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "OctoberDay",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "OdometerMileage",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "OrderOrAgreementDate",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "OtherText",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "OutstandingMortgagePrincipal",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "OverpaidInterestRefund",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "PatronageDividends",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "PaymentSettlementEntityName",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "PaymentSettlementEntityPhone",
            table: "FormRecords");

        // A drop is not conditional on the column existing: if one of these columns was already
        // removed from a database by other means, its statement fails there and the rollback stops
        // at that point; whether the drops before it stay applied depends on whether the provider
        // ran the migration inside a transaction.
        migrationBuilder.DropColumn(
            name: "PaymentTransactionCount",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "PerDiemBenefits",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "PerUnitRetainAllocations",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "PointsPaidOnPurchase",
            table: "FormRecords");

        // The four PostponedContribution columns sort together as Amount, Code, Reason, Year; each
        // is still a separate drop with no tie to the others.
        migrationBuilder.DropColumn(
            name: "PostponedContributionAmount",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "PostponedContributionCode",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "PostponedContributionReason",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "PostponedContributionYear",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "PriorYearContributions",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "PriorYearScholarshipAdjustments",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "PriorYearTuitionAdjustments",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "PropertiesSecuringMortgageCount",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "PropertyAddress",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "PropertyAddressIsBorrowerAddress",
            table: "FormRecords");

        // QBasis, QDistributionCode and QEarnings have an uppercase second letter, so under
        // ordinal ordering they come ahead of the Qlac, Qtp and Qualified names that follow.
        migrationBuilder.DropColumn(
            name: "QBasis",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "QDistributionCode",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "QEarnings",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "QlacFairMarketValue",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "QlacPlanName",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "QlacPlanNumber",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "QlacPlanSponsorEin",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "QtpToRothIraTransfer",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "QualifiedLtcContract",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "QualifiedTuitionPayments",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "QualifyingStablecoinProceeds",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "ReceivedBondCreditDistribution",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "RecharacterizedContributions",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "RedeemedNonqualifiedNotices",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "ReimbursedBenefits",
            table: "FormRecords");

        // The three RequiredMinimumDistribution columns end in Amount, Date and Due, and their
        // relative order comes from those endings alone.
        migrationBuilder.DropColumn(
            name: "RequiredMinimumDistributionAmount",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "RequiredMinimumDistributionDate",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "RequiredMinimumDistributionDue",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "RestitutionAmount",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "RolloverContributions",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "RothConversionAmount",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "RothIraContributions",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "SaDistributionCode",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "SecondAdditionalIdNumber",
            table: "FormRecords");

        // The four Section199A names differ only in the characters after 199A (Aa, Ab7, Ag), so a
        // mistyped suffix would name a different or missing column rather than fail at compile
        // time.
        migrationBuilder.DropColumn(
            name: "Section199AaQualifiedItems",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "Section199AaSstbItems",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "Section199Ab7QualifiedPayments",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "Section199AgDeduction",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "SepContributions",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "SeptemberAmount",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "SeptemberDay",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "SimpleContributions",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "SoldToUnrelatedParty",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "SpecifiedAssetFairMarketValue",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "SpecifiedAssetTypeCode",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "SpecifiedNftProceeds",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "StudentLoanInterest",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "StudentTinSolicited",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "TotalBondCredits",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "TotalContributions",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "TotalFineAmount",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "TotalQlacPremiums",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "TrusteeToTrusteeTransfer",
            table: "FormRecords");

        // The five Vehicle columns run consecutively here, while DonatedVehicleIdNumber and
        // OdometerMileage fall under other letters earlier in the method.
        migrationBuilder.DropColumn(
            name: "VehicleImprovementDescription",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "VehicleNotTransferred",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "VehicleSaleDate",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "VehicleSaleProceeds",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "VehicleToNeedyIndividual",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "ViolationAmount",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "WagerTypeCode",
            table: "FormRecords");

        migrationBuilder.DropColumn(
            name: "WindowNumber",
            table: "FormRecords");

        // After this last drop Down returns; it holds only DropColumn operations on FormRecords,
        // so no row is deleted and no other table is touched, leaving each record in place with
        // just these 181 fields gone.
        migrationBuilder.DropColumn(
            name: "WorkOpportunityCredit",
            table: "FormRecords");
    }
}
