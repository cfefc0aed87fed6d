using System;
using Alrano.Data;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

#nullable disable

namespace Alrano.Desktop.Migrations
{
    [DbContext(typeof(AppDbContext))]
    [Migration("20261008142457_AddAuditEvents")]
    partial class AddAuditEvents
    {
        /// <inheritdoc />
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            modelBuilder.HasAnnotation("ProductVersion", "10.0.12");

            modelBuilder.Entity("Alrano.Core.Domain.AuditEvent", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("TEXT");

                    b.Property<int>("Action")
                        .HasColumnType("INTEGER");

                    b.Property<int>("Count")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Detail")
                        .HasMaxLength(256)
                        .HasColumnType("TEXT");

                    b.Property<Guid?>("EntityId")
                        .HasColumnType("TEXT");

                    b.Property<string>("EntityType")
                        .IsRequired()
                        .HasMaxLength(64)
                        .HasColumnType("TEXT");

                    b.Property<long>("OccurredUtc")
                        .HasColumnType("INTEGER");

                    b.Property<Guid>("OrganizationId")
                        .HasColumnType("TEXT");

                    b.Property<string>("UserEmail")
                        .HasMaxLength(256)
                        .HasColumnType("TEXT");

                    b.Property<string>("UserId")
                        .IsRequired()
                        .HasMaxLength(450)
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("UserId");

                    b.HasIndex("OrganizationId", "OccurredUtc");

                    b.ToTable("AuditEvents");
                });

            modelBuilder.Entity("Alrano.Core.Domain.BillingAccount", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("TEXT");

                    b.Property<long>("CreatedUtc")
                        .HasColumnType("INTEGER");

                    b.Property<int>("FilingCredits")
                        .HasColumnType("INTEGER");

                    b.Property<Guid>("OrganizationId")
                        .HasColumnType("TEXT");

                    b.Property<string>("PaymentCustomerId")
                        .HasMaxLength(80)
                        .HasColumnType("TEXT");

                    b.Property<int>("PrintAndMailCredits")
                        .HasColumnType("INTEGER");

                    b.Property<int>("TinMatchCredits")
                        .HasColumnType("INTEGER");

                    b.HasKey("Id");

                    b.HasIndex("OrganizationId")
                        .IsUnique();

                    b.ToTable("BillingAccounts");
                });

            modelBuilder.Entity("Alrano.Core.Domain.CheckoutOrder", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("TEXT");

                    b.Property<long>("AmountCents")
                        .HasColumnType("INTEGER");

                    b.Property<int>("ClawedBackQuantity")
                        .HasColumnType("INTEGER");

                    b.Property<long?>("CompletedUtc")
                        .HasColumnType("INTEGER");

                    b.Property<long>("CreatedUtc")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Currency")
                        .IsRequired()
                        .HasMaxLength(3)
                        .HasColumnType("TEXT");

                    b.Property<string>("DisputeId")
                        .HasMaxLength(200)
                        .HasColumnType("TEXT");

                    b.Property<string>("FailureMessage")
                        .HasMaxLength(400)
                        .HasColumnType("TEXT");

                    b.Property<int>("Meter")
                        .HasColumnType("INTEGER");

                    b.Property<Guid>("OrganizationId")
                        .HasColumnType("TEXT");

                    b.Property<string>("ProviderPaymentId")
                        .HasMaxLength(200)
                        .HasColumnType("TEXT");

                    b.Property<string>("ProviderSessionId")
                        .HasMaxLength(200)
                        .HasColumnType("TEXT");

                    b.Property<int>("Quantity")
                        .HasColumnType("INTEGER");

                    b.Property<long>("RefundedAmountCents")
                        .HasColumnType("INTEGER");

                    b.Property<int>("Status")
                        .HasColumnType("INTEGER");

                    b.HasKey("Id");

                    b.HasIndex("ProviderPaymentId");

                    b.HasIndex("ProviderSessionId")
                        .IsUnique();

                    b.HasIndex("OrganizationId", "CreatedUtc");

                    b.ToTable("CheckoutOrders");
                });

            modelBuilder.Entity("Alrano.Core.Domain.FilingBatch", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("TEXT");

                    b.Property<int?>("BrokerVariant")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("CombinedFederalStateFiling")
                        .HasColumnType("INTEGER");

                    b.Property<int>("CorrectionType")
                        .HasColumnType("INTEGER");

                    b.Property<long>("CreatedUtc")
                        .HasColumnType("INTEGER");

                    b.Property<int>("FormType")
                        .HasColumnType("INTEGER");

                    b.Property<Guid>("IssuerId")
                        .HasColumnType("TEXT");

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasMaxLength(120)
                        .HasColumnType("TEXT");

                    b.Property<Guid>("OrganizationId")
                        .HasColumnType("TEXT");

                    b.Property<int>("Status")
                        .HasColumnType("INTEGER");

                    b.Property<string>("SubmissionId")
                        .HasMaxLength(30)
                        .HasColumnType("TEXT");

                    b.Property<long?>("SubmittedUtc")
                        .HasColumnType("INTEGER");

                    b.Property<int>("TaxYear")
                        .HasColumnType("INTEGER");

                    b.Property<long?>("ValidatedUtc")
                        .HasColumnType("INTEGER");

                    b.HasKey("Id");

                    b.HasIndex("IssuerId");

                    b.HasIndex("OrganizationId", "TaxYear", "FormType");

                    b.ToTable("FilingBatches");
                });

            modelBuilder.Entity("Alrano.Core.Domain.FormRecord", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("TEXT");

                    b.Property<DateOnly?>("AbandonmentOrAcquisitionDate")
                        .HasColumnType("TEXT");

                    b.Property<decimal?>("AbleBasis")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("AbleContributions")
                        .HasColumnType("decimal(18,2)");

                    b.Property<string>("AbleDisabilityCode")
                        .HasMaxLength(2)
                        .HasColumnType("TEXT");

                    b.Property<decimal?>("AbleEarnings")
                        .HasColumnType("decimal(18,2)");

                    b.Property<string>("AbleEligibilityCode")
                        .HasMaxLength(2)
                        .HasColumnType("TEXT");

                    b.Property<decimal?>("AbleToAbleRollover")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("AcceleratedDeathBenefits")
                        .HasColumnType("decimal(18,2)");

                    b.Property<bool>("AcceleratedStartDate")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("AccountOpenedThisYear")
                        .HasColumnType("INTEGER");

                    b.Property<decimal?>("AccruedMarketDiscount")
                        .HasColumnType("decimal(18,2)");

                    b.Property<DateOnly?>("AcquiredDate")
                        .HasColumnType("TEXT");

                    b.Property<decimal?>("AcquisitionPremium")
                        .HasColumnType("decimal(18,2)");

                    b.Property<string>("AddressOrLegalDescription")
                        .HasMaxLength(100)
                        .HasColumnType("TEXT");

                    b.Property<decimal?>("AggregateContractProfitLoss")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("AggregateReceived")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("AgriculturePayments")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("AmountAllocableToIrr")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("AnnuityStartAmount")
                        .HasColumnType("decimal(18,2)");

                    b.Property<DateOnly?>("AnnuityStartDate")
                        .HasColumnType("TEXT");

                    b.Property<decimal?>("AprilAmount")
                        .HasColumnType("decimal(18,2)");

                    b.Property<int?>("AprilDay")
                        .HasColumnType("INTEGER");

                    b.Property<decimal?>("ArcherMsaContributions")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("AugustAmount")
                        .HasColumnType("decimal(18,2)");

                    b.Property<int?>("AugustDay")
                        .HasColumnType("INTEGER");

                    b.Property<decimal?>("BarterAmount")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("BasisInContract")
                        .HasColumnType("decimal(18,2)");

                    b.Property<bool>("BasisReportedToIrs")
                        .HasColumnType("INTEGER");

                    b.Property<string>("BondAdditionalInformation")
                        .HasMaxLength(200)
                        .HasColumnType("TEXT");

                    b.Property<string>("BondIdentifier")
                        .HasMaxLength(39)
                        .HasColumnType("TEXT");

                    b.Property<string>("BondIdentifierCode")
                        .HasMaxLength(6)
                        .HasColumnType("TEXT");

                    b.Property<decimal?>("BondPremium")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("BondPremiumOnTaxExemptBond")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("BondPremiumOnTreasuryObligations")
                        .HasColumnType("decimal(18,2)");

                    b.Property<string>("BondTypeCode")
                        .HasMaxLength(3)
                        .HasColumnType("TEXT");

                    b.Property<bool>("BrokerReliedOnCustomerInfo")
                        .HasColumnType("INTEGER");

                    b.Property<decimal?>("BuyerPartOfRealEstateTax")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("CapitalGain")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("CardNotPresentAmount")
                        .HasColumnType("decimal(18,2)");

                    b.Property<string>("CaseName")
                        .HasMaxLength(200)
                        .HasColumnType("TEXT");

                    b.Property<string>("CaseNumber")
                        .HasMaxLength(40)
                        .HasColumnType("TEXT");

                    b.Property<decimal?>("CashGrossProceeds")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("CashLiquidationDistributions")
                        .HasColumnType("decimal(18,2)");

                    b.Property<bool>("CashOnlyProceeds")
                        .HasColumnType("INTEGER");

                    b.Property<decimal?>("CashTips")
                        .HasColumnType("decimal(18,2)");

                    b.Property<string>("CashierId")
                        .HasMaxLength(30)
                        .HasColumnType("TEXT");

                    b.Property<decimal?>("ClosedContractProfitLoss")
                        .HasColumnType("decimal(18,2)");

                    b.Property<DateOnly?>("ClosingDate")
                        .HasColumnType("TEXT");

                    b.Property<bool>("Collectibles")
                        .HasColumnType("INTEGER");

                    b.Property<decimal?>("Collectibles28PercentGain")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("ComplianceAmount")
                        .HasColumnType("decimal(18,2)");

                    b.Property<DateOnly?>("ContributionDate")
                        .HasColumnType("TEXT");

                    b.Property<int>("CorrectionType")
                        .HasColumnType("INTEGER");

                    b.Property<Guid?>("CorrectsRecordId")
                        .HasColumnType("TEXT");

                    b.Property<string>("CorrectsUniqueRecordId")
                        .HasMaxLength(120)
                        .HasColumnType("TEXT");

                    b.Property<decimal?>("CostOrOtherBasis")
                        .HasColumnType("decimal(18,2)");

                    b.Property<string>("CourtOrEntityName")
                        .HasMaxLength(80)
                        .HasColumnType("TEXT");

                    b.Property<decimal?>("CoverdellContributions")
                        .HasColumnType("decimal(18,2)");

                    b.Property<long>("CreatedUtc")
                        .HasColumnType("INTEGER");

                    b.Property<decimal?>("CropInsuranceProceeds")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("CumulativeAbleContributions")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("CurrentYearOpenContractProfitLoss")
                        .HasColumnType("decimal(18,2)");

                    b.Property<string>("CusipNumber")
                        .HasMaxLength(9)
                        .HasColumnType("TEXT");

                    b.Property<string>("CusipOrObligationDescription")
                        .HasMaxLength(100)
                        .HasColumnType("TEXT");

                    b.Property<string>("DebtDescription")
                        .HasMaxLength(100)
                        .HasColumnType("TEXT");

                    b.Property<decimal?>("DebtDischarged")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("DecemberAmount")
                        .HasColumnType("decimal(18,2)");

                    b.Property<int?>("DecemberDay")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("DeductionLimitedToStatutoryAmount")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("DesignatedRothFirstYear")
                        .HasColumnType("INTEGER");

                    b.Property<DateOnly?>("DigitalAssetAcquiredDate")
                        .HasColumnType("TEXT");

                    b.Property<decimal?>("DigitalAssetGrossProceeds")
                        .HasColumnType("decimal(18,2)");

                    b.Property<string>("DigitalAssetKindCode")
                        .HasMaxLength(2)
                        .HasColumnType("TEXT");

                    b.Property<string>("DigitalAssetName")
                        .HasMaxLength(35)
                        .HasColumnType("TEXT");

                    b.Property<int?>("DigitalAssetTransactionCount")
                        .HasColumnType("INTEGER");

                    b.Property<DateOnly?>("DigitalAssetTransferredInDate")
                        .HasColumnType("TEXT");

                    b.Property<decimal?>("DigitalAssetTransferredInUnits")
                        .HasColumnType("decimal(38,18)");

                    b.Property<string>("DigitalAssetTypeCode")
                        .HasMaxLength(9)
                        .HasColumnType("TEXT");

                    b.Property<decimal?>("DigitalAssetUnitQuantity")
                        .HasColumnType("decimal(38,18)");

                    b.Property<string>("DigitalAssetUnits")
                        .HasMaxLength(51)
                        .HasColumnType("TEXT");

                    b.Property<bool>("DirectSalesIndicator")
                        .HasColumnType("INTEGER");

                    b.Property<string>("DistributionCodes")
                        .HasMaxLength(2)
                        .HasColumnType("TEXT");

                    b.Property<decimal?>("DistributionRepaymentAmount")
                        .HasColumnType("decimal(18,2)");

                    b.Property<string>("DistributionRepaymentCode")
                        .HasMaxLength(2)
                        .HasColumnType("TEXT");

                    b.Property<string>("DonatedVehicleIdNumber")
                        .HasMaxLength(25)
                        .HasColumnType("TEXT");

                    b.Property<decimal?>("EarlyWithdrawalPenalty")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("EmployeeContributions")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("EndOfYearFairMarketValue")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("EpaSulfurDeduction")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("ExcessContributionsEarnings")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("ExcessGoldenParachute")
                        .HasColumnType("decimal(18,2)");

                    b.Property<bool>("ExcludesLoanOriginationFees")
                        .HasColumnType("INTEGER");

                    b.Property<decimal?>("ExemptInterestDividends")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("ExercisePriceAtGrantDate")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("ExercisePricePerShare")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("FairMarketValue")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("FairMarketValueOnDeath")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("FairMarketValueOnExercise")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("FairMarketValueOnGrant")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("FamilyLeaveBenefits")
                        .HasColumnType("decimal(18,2)");

                    b.Property<bool>("FatcaFilingRequirement")
                        .HasColumnType("INTEGER");

                    b.Property<decimal?>("FebruaryAmount")
                        .HasColumnType("decimal(18,2)");

                    b.Property<int?>("FebruaryDay")
                        .HasColumnType("INTEGER");

                    b.Property<decimal?>("FederalIncomeTaxWithheld")
                        .HasColumnType("decimal(18,2)");

                    b.Property<string>("FiledReceiptId")
                        .HasMaxLength(60)
                        .HasColumnType("TEXT");

                    b.Property<string>("FiledSubmissionId")
                        .HasMaxLength(30)
                        .HasColumnType("TEXT");

                    b.Property<Guid>("FilingBatchId")
                        .HasColumnType("TEXT");

                    b.Property<bool>("FinalAssemblyInUsa")
                        .HasColumnType("INTEGER");

                    b.Property<string>("FineCode")
                        .HasMaxLength(2)
                        .HasColumnType("TEXT");

                    b.Property<string>("FirstAdditionalIdNumber")
                        .HasMaxLength(30)
                        .HasColumnType("TEXT");

                    b.Property<decimal?>("FishPurchasedForResale")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("FishingBoatProceeds")
                        .HasColumnType("decimal(18,2)");

                    b.Property<string>("ForeignTaxCountry")
                        .HasMaxLength(60)
                        .HasColumnType("TEXT");

                    b.Property<decimal?>("ForeignTaxPaid")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("Form8844Credit")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("Form8864Credit")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("Form8896Credit")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("Form8932Credit")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("Form8941Credit")
                        .HasColumnType("decimal(18,2)");

                    b.Property<string>("Form8949Code")
                        .HasMaxLength(1)
                        .HasColumnType("TEXT");

                    b.Property<string>("GamblingEventDescription")
                        .HasMaxLength(50)
                        .HasColumnType("TEXT");

                    b.Property<string>("GamblingTransactionDescription")
                        .HasMaxLength(50)
                        .HasColumnType("TEXT");

                    b.Property<DateOnly?>("GamblingWinningDate")
                        .HasColumnType("TEXT");

                    b.Property<decimal?>("GamblingWinnings")
                        .HasColumnType("decimal(18,2)");

                    b.Property<string>("GoodsOrServicesDescription")
                        .HasMaxLength(200)
                        .HasColumnType("TEXT");

                    b.Property<bool>("GoodsOrServicesProvided")
                        .HasColumnType("INTEGER");

                    b.Property<decimal?>("GoodsOrServicesValue")
                        .HasColumnType("decimal(18,2)");

                    b.Property<bool>("GraduateStudent")
                        .HasColumnType("INTEGER");

                    b.Property<decimal?>("GrantsOrScholarships")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("GrossDistribution")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("GrossLongTermCareBenefits")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("GrossPaymentCardAmount")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("GrossProceeds")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("GrossProceedsToAttorney")
                        .HasColumnType("decimal(18,2)");

                    b.Property<bool>("HalfTimeStudent")
                        .HasColumnType("INTEGER");

                    b.Property<decimal?>("IdenticalWagerWinnings")
                        .HasColumnType("decimal(18,2)");

                    b.Property<string>("IdentifiableEventCode")
                        .HasMaxLength(1)
                        .HasColumnType("TEXT");

                    b.Property<DateOnly?>("IdentifiableEventDate")
                        .HasColumnType("TEXT");

                    b.Property<DateOnly?>("IllnessCertifiedDate")
                        .HasColumnType("TEXT");

                    b.Property<bool>("IncludesNextPeriodAmounts")
                        .HasColumnType("INTEGER");

                    b.Property<decimal?>("InsuranceReimbursement")
                        .HasColumnType("decimal(18,2)");

                    b.Property<bool>("InsuredChronicallyIll")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("InsuredIsSelf")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("InsuredIsSpouse")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("InsuredTerminallyIll")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IntangibleReligiousBenefit")
                        .HasColumnType("INTEGER");

                    b.Property<decimal?>("InterestIncludedInDebt")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("InterestIncome")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("InterestOnUsSavingsBonds")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("InvestmentCredit")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("InvestmentExpenses")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("InvestmentInContract")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("IraContributions")
                        .HasColumnType("decimal(18,2)");

                    b.Property<bool>("IraSepSimple")
                        .HasColumnType("INTEGER");

                    b.Property<bool?>("IrsAccepted")
                        .HasColumnType("INTEGER");

                    b.Property<string>("IrsErrorDetail")
                        .HasMaxLength(2000)
                        .HasColumnType("TEXT");

                    b.Property<bool>("IsArcherMsa")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsBondIssuer")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsCoverdellEsa")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsElectronicPaymentFacilitator")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsFinalReturn")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsHsa")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsMedicareAdvantageMsa")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsPaymentCardTransaction")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsPaymentSettlementEntity")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsPrivateQtp")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsRothIra")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsSep")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsSimple")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsSpecifiedCooperative")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsStateQtp")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsThirdPartyNetworkTransaction")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsTraditionalIra")
                        .HasColumnType("INTEGER");

                    b.Property<decimal?>("JanuaryAmount")
                        .HasColumnType("decimal(18,2)");

                    b.Property<int?>("JanuaryDay")
                        .HasColumnType("INTEGER");

                    b.Property<decimal?>("JulyAmount")
                        .HasColumnType("decimal(18,2)");

                    b.Property<int?>("JulyDay")
                        .HasColumnType("INTEGER");

                    b.Property<decimal?>("JuneAmount")
                        .HasColumnType("decimal(18,2)");

                    b.Property<int?>("JuneDay")
                        .HasColumnType("INTEGER");

                    b.Property<DateOnly?>("LegalTitleTransferDate")
                        .HasColumnType("TEXT");

                    b.Property<decimal?>("LifeInsuranceCostInIra")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("LongTermCarePremiums")
                        .HasColumnType("decimal(18,2)");

                    b.Property<bool>("LongTermGainLoss")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("LossNotAllowed")
                        .HasColumnType("INTEGER");

                    b.Property<decimal?>("MarchAmount")
                        .HasColumnType("decimal(18,2)");

                    b.Property<int?>("MarchDay")
                        .HasColumnType("INTEGER");

                    b.Property<decimal?>("MarketDiscount")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("MarketGain")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("MayAmount")
                        .HasColumnType("decimal(18,2)");

                    b.Property<int?>("MayDay")
                        .HasColumnType("INTEGER");

                    b.Property<decimal?>("MedicalHealthPayments")
                        .HasColumnType("decimal(18,2)");

                    b.Property<string>("MerchantCategoryCode")
                        .HasMaxLength(4)
                        .HasColumnType("TEXT");

                    b.Property<DateOnly?>("MortgageAcquisitionDate")
                        .HasColumnType("TEXT");

                    b.Property<decimal?>("MortgageInsurancePremiums")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("MortgageInterestReceived")
                        .HasColumnType("decimal(18,2)");

                    b.Property<DateOnly?>("MortgageOriginationDate")
                        .HasColumnType("TEXT");

                    b.Property<decimal?>("NetUnrealizedAppreciation")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("NftFirstSaleAmount")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("NoncashLiquidationDistributions")
                        .HasColumnType("decimal(18,2)");

                    b.Property<bool>("NoncoveredDigitalAsset")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("NoncoveredSecurity")
                        .HasColumnType("INTEGER");

                    b.Property<decimal?>("NondividendDistributions")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("NonemployeeCompensation")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("NonpatronageDistributions")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("NonqualifiedDeferredComp")
                        .HasColumnType("decimal(18,2)");

                    b.Property<bool>("NotDesignatedBeneficiary")
                        .HasColumnType("INTEGER");

                    b.Property<decimal?>("NovemberAmount")
                        .HasColumnType("decimal(18,2)");

                    b.Property<int?>("NovemberDay")
                        .HasColumnType("INTEGER");

                    b.Property<decimal?>("OctoberAmount")
                        .HasColumnType("decimal(18,2)");

                    b.Property<int?>("OctoberDay")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("OdometerMileage")
                        .HasColumnType("INTEGER");

                    b.Property<DateOnly?>("OptionExercisedDate")
                        .HasColumnType("TEXT");

                    b.Property<DateOnly?>("OptionGrantedDate")
                        .HasColumnType("TEXT");

                    b.Property<DateOnly?>("OrderOrAgreementDate")
                        .HasColumnType("TEXT");

                    b.Property<bool>("OrdinaryGainLoss")
                        .HasColumnType("INTEGER");

                    b.Property<Guid>("OrganizationId")
                        .HasColumnType("TEXT");

                    b.Property<decimal?>("OriginalIssueDiscount")
                        .HasColumnType("decimal(18,2)");

                    b.Property<bool>("OriginalUsePurchaser")
                        .HasColumnType("INTEGER");

                    b.Property<decimal?>("OtherDistribution")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("OtherDistributionPercent")
                        .HasColumnType("decimal(5,2)");

                    b.Property<decimal?>("OtherIncome")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("OtherPeriodicInterest")
                        .HasColumnType("decimal(18,2)");

                    b.Property<string>("OtherText")
                        .HasMaxLength(200)
                        .HasColumnType("TEXT");

                    b.Property<decimal?>("OutstandingMortgagePrincipal")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("OverpaidInterestRefund")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("PaidToRecipient")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("PatronageDividends")
                        .HasColumnType("decimal(18,2)");

                    b.Property<string>("PayersRtn")
                        .HasMaxLength(9)
                        .HasColumnType("TEXT");

                    b.Property<DateOnly?>("PaymentDate")
                        .HasColumnType("TEXT");

                    b.Property<string>("PaymentSettlementEntityName")
                        .HasMaxLength(80)
                        .HasColumnType("TEXT");

                    b.Property<string>("PaymentSettlementEntityPhone")
                        .HasMaxLength(20)
                        .HasColumnType("TEXT");

                    b.Property<int?>("PaymentTransactionCount")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("PerDiemBenefits")
                        .HasColumnType("INTEGER");

                    b.Property<decimal?>("PerUnitRetainAllocations")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("PercentageOfTotalDistribution")
                        .HasColumnType("decimal(5,2)");

                    b.Property<bool>("PersonallyLiableForDebt")
                        .HasColumnType("INTEGER");

                    b.Property<decimal?>("PointsPaidOnPurchase")
                        .HasColumnType("decimal(18,2)");

                    b.Property<string>("PolicyIssuerName")
                        .HasMaxLength(80)
                        .HasColumnType("TEXT");

                    b.Property<string>("PolicyNumber")
                        .HasMaxLength(30)
                        .HasColumnType("TEXT");

                    b.Property<DateOnly?>("PolicySaleDate")
                        .HasColumnType("TEXT");

                    b.Property<decimal?>("PostponedContributionAmount")
                        .HasColumnType("decimal(18,2)");

                    b.Property<string>("PostponedContributionCode")
                        .HasMaxLength(6)
                        .HasColumnType("TEXT");

                    b.Property<string>("PostponedContributionReason")
                        .HasMaxLength(100)
                        .HasColumnType("TEXT");

                    b.Property<int?>("PostponedContributionYear")
                        .HasColumnType("INTEGER");

                    b.Property<decimal?>("PrincipalBalanceDue")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("PriorYearContributions")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("PriorYearOpenContractProfitLoss")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("PriorYearScholarshipAdjustments")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("PriorYearTuitionAdjustments")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("PrivateActivityBondDividends")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("Proceeds")
                        .HasColumnType("decimal(18,2)");

                    b.Property<bool>("ProceedsAreGross")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("ProceedsAreNet")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("ProgramToProgramTransfer")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("PropertiesSecuringMortgageCount")
                        .HasColumnType("INTEGER");

                    b.Property<string>("PropertyAddress")
                        .HasMaxLength(200)
                        .HasColumnType("TEXT");

                    b.Property<bool>("PropertyAddressIsBorrowerAddress")
                        .HasColumnType("INTEGER");

                    b.Property<string>("PropertyDescription")
                        .HasMaxLength(100)
                        .HasColumnType("TEXT");

                    b.Property<decimal?>("QBasis")
                        .HasColumnType("decimal(18,2)");

                    b.Property<string>("QDistributionCode")
                        .HasMaxLength(2)
                        .HasColumnType("TEXT");

                    b.Property<decimal?>("QEarnings")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("QlacFairMarketValue")
                        .HasColumnType("decimal(18,2)");

                    b.Property<string>("QlacPlanName")
                        .HasMaxLength(80)
                        .HasColumnType("TEXT");

                    b.Property<string>("QlacPlanNumber")
                        .HasMaxLength(20)
                        .HasColumnType("TEXT");

                    b.Property<string>("QlacPlanSponsorEin")
                        .HasMaxLength(9)
                        .HasColumnType("TEXT");

                    b.Property<bool>("QtpToRothIraTransfer")
                        .HasColumnType("INTEGER");

                    b.Property<decimal?>("QualifiedDividends")
                        .HasColumnType("decimal(18,2)");

                    b.Property<bool>("QualifiedLtcContract")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("QualifiedOpportunityFund")
                        .HasColumnType("INTEGER");

                    b.Property<decimal?>("QualifiedOvertimeCompensation")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("QualifiedTuitionPayments")
                        .HasColumnType("decimal(18,2)");

                    b.Property<bool>("QualifyingStablecoinProceeds")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("ReceivedBondCreditDistribution")
                        .HasColumnType("INTEGER");

                    b.Property<decimal?>("RecharacterizedContributions")
                        .HasColumnType("decimal(18,2)");

                    b.Property<int>("RecordSequence")
                        .HasColumnType("INTEGER");

                    b.Property<decimal?>("RedeemedNonqualifiedNotices")
                        .HasColumnType("decimal(18,2)");

                    b.Property<int?>("RefundForTaxYear")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("ReimbursedBenefits")
                        .HasColumnType("INTEGER");

                    b.Property<decimal?>("Rents")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("RequiredMinimumDistributionAmount")
                        .HasColumnType("decimal(18,2)");

                    b.Property<DateOnly?>("RequiredMinimumDistributionDate")
                        .HasColumnType("TEXT");

                    b.Property<bool>("RequiredMinimumDistributionDue")
                        .HasColumnType("INTEGER");

                    b.Property<decimal?>("RestitutionAmount")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("RolloverContributions")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("RothConversionAmount")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("RothIraContributions")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("Royalties")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("RtaaPayments")
                        .HasColumnType("decimal(18,2)");

                    b.Property<string>("SaDistributionCode")
                        .HasMaxLength(1)
                        .HasColumnType("TEXT");

                    b.Property<DateOnly?>("SaleOrExchangeDate")
                        .HasColumnType("TEXT");

                    b.Property<string>("SecondAdditionalIdNumber")
                        .HasMaxLength(30)
                        .HasColumnType("TEXT");

                    b.Property<decimal?>("Section1202Gain")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("Section128EmployerContributions")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("Section199ADividends")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("Section199AaQualifiedItems")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("Section199AaSstbItems")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("Section199Ab7QualifiedPayments")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("Section199AgDeduction")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("Section409ADeferrals")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("Section897CapitalGain")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("Section897OrdinaryDividends")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("SepContributions")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("SeptemberAmount")
                        .HasColumnType("decimal(18,2)");

                    b.Property<int?>("SeptemberDay")
                        .HasColumnType("INTEGER");

                    b.Property<decimal?>("SharesExchanged")
                        .HasColumnType("decimal(18,4)");

                    b.Property<decimal?>("SharesTransferred")
                        .HasColumnType("decimal(18,4)");

                    b.Property<bool>("ShortTermGainLoss")
                        .HasColumnType("INTEGER");

                    b.Property<decimal?>("SimpleContributions")
                        .HasColumnType("decimal(18,2)");

                    b.Property<DateOnly?>("SoldOrDisposedDate")
                        .HasColumnType("TEXT");

                    b.Property<bool>("SoldToUnrelatedParty")
                        .HasColumnType("INTEGER");

                    b.Property<decimal?>("SpecifiedAssetFairMarketValue")
                        .HasColumnType("decimal(18,2)");

                    b.Property<string>("SpecifiedAssetTypeCode")
                        .HasMaxLength(10)
                        .HasColumnType("TEXT");

                    b.Property<bool>("SpecifiedNftProceeds")
                        .HasColumnType("INTEGER");

                    b.Property<decimal?>("SpecifiedPrivateActivityBondInterest")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("StateLocalRefund")
                        .HasColumnType("decimal(18,2)");

                    b.Property<string>("StockClassDescription")
                        .HasMaxLength(60)
                        .HasColumnType("TEXT");

                    b.Property<decimal?>("StudentLoanInterest")
                        .HasColumnType("decimal(18,2)");

                    b.Property<bool>("StudentTinSolicited")
                        .HasColumnType("INTEGER");

                    b.Property<decimal?>("SubstitutePayments")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("SurrenderAmount")
                        .HasColumnType("decimal(18,2)");

                    b.Property<string>("TaxExemptBondCusip")
                        .HasMaxLength(80)
                        .HasColumnType("TEXT");

                    b.Property<decimal?>("TaxExemptInterest")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("TaxExemptOid")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("TaxableAmount")
                        .HasColumnType("decimal(18,2)");

                    b.Property<bool>("TaxableAmountNotDetermined")
                        .HasColumnType("INTEGER");

                    b.Property<decimal?>("TaxableGrants")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("TotalBondCredits")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("TotalCapitalGainDistributions")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("TotalContributions")
                        .HasColumnType("decimal(18,2)");

                    b.Property<bool>("TotalDistribution")
                        .HasColumnType("INTEGER");

                    b.Property<decimal?>("TotalEmployeeContributions")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("TotalFineAmount")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("TotalOrdinaryDividends")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("TotalQlacPremiums")
                        .HasColumnType("decimal(18,2)");

                    b.Property<bool>("TradeOrBusinessIncome")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("TransferorIsForeignPerson")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("TransferorReceivedConsideration")
                        .HasColumnType("INTEGER");

                    b.Property<decimal?>("TreasuryObligationOid")
                        .HasColumnType("decimal(18,2)");

                    b.Property<bool>("TrumpAccount")
                        .HasColumnType("INTEGER");

                    b.Property<decimal?>("TrumpOtherContributions")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("TrumpPilotAndGeneralContributions")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("TrumpQualifiedRollover")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("TrumpToAbleRollover")
                        .HasColumnType("decimal(18,2)");

                    b.Property<bool>("TrusteeToTrusteeTransfer")
                        .HasColumnType("INTEGER");

                    b.Property<string>("TtocCodes")
                        .HasMaxLength(7)
                        .HasColumnType("TEXT");

                    b.Property<decimal?>("UnemploymentCompensation")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("UnrecapturedSection1250Gain")
                        .HasColumnType("decimal(18,2)");

                    b.Property<string>("VehicleIdentificationNumber")
                        .HasMaxLength(17)
                        .HasColumnType("TEXT");

                    b.Property<string>("VehicleImprovementDescription")
                        .HasMaxLength(200)
                        .HasColumnType("TEXT");

                    b.Property<DateOnly?>("VehicleLoanAcquisitionDate")
                        .HasColumnType("TEXT");

                    b.Property<DateOnly?>("VehicleLoanDate")
                        .HasColumnType("TEXT");

                    b.Property<decimal?>("VehicleLoanInterest")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("VehicleLoanPrincipal")
                        .HasColumnType("decimal(18,2)");

                    b.Property<string>("VehicleMake")
                        .HasMaxLength(50)
                        .HasColumnType("TEXT");

                    b.Property<string>("VehicleModel")
                        .HasMaxLength(50)
                        .HasColumnType("TEXT");

                    b.Property<int?>("VehicleModelYear")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("VehicleNotTransferred")
                        .HasColumnType("INTEGER");

                    b.Property<DateOnly?>("VehicleSaleDate")
                        .HasColumnType("TEXT");

                    b.Property<decimal?>("VehicleSaleProceeds")
                        .HasColumnType("decimal(18,2)");

                    b.Property<bool>("VehicleToNeedyIndividual")
                        .HasColumnType("INTEGER");

                    b.Property<Guid>("VendorId")
                        .HasColumnType("TEXT");

                    b.Property<decimal?>("ViolationAmount")
                        .HasColumnType("decimal(18,2)");

                    b.Property<string>("WagerTypeCode")
                        .HasMaxLength(1)
                        .HasColumnType("TEXT");

                    b.Property<decimal?>("WashSaleLossDisallowed")
                        .HasColumnType("decimal(18,2)");

                    b.Property<string>("WindowNumber")
                        .HasMaxLength(30)
                        .HasColumnType("TEXT");

                    b.Property<decimal?>("WorkOpportunityCredit")
                        .HasColumnType("decimal(18,2)");

                    b.HasKey("Id");

                    b.HasIndex("VendorId");

                    b.HasIndex("FilingBatchId", "VendorId");

                    b.ToTable("FormRecords");
                });

            modelBuilder.Entity("Alrano.Core.Domain.Issuer", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("TEXT");

                    b.Property<string>("AddressLine1")
                        .IsRequired()
                        .HasMaxLength(100)
                        .HasColumnType("TEXT");

                    b.Property<string>("AddressLine2")
                        .HasMaxLength(100)
                        .HasColumnType("TEXT");

                    b.Property<string>("City")
                        .IsRequired()
                        .HasMaxLength(50)
                        .HasColumnType("TEXT");

                    b.Property<string>("ContactEmail")
                        .HasMaxLength(256)
                        .HasColumnType("TEXT");

                    b.Property<string>("ContactName")
                        .HasMaxLength(100)
                        .HasColumnType("TEXT");

                    b.Property<string>("CountryCode")
                        .IsRequired()
                        .HasMaxLength(2)
                        .HasColumnType("TEXT");

                    b.Property<long>("CreatedUtc")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsActive")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsTransferAgent")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasMaxLength(200)
                        .HasColumnType("TEXT");

                    b.Property<string>("NameLine2")
                        .HasMaxLength(200)
                        .HasColumnType("TEXT");

                    b.Property<Guid>("OrganizationId")
                        .HasColumnType("TEXT");

                    b.Property<string>("Phone")
                        .HasMaxLength(20)
                        .HasColumnType("TEXT");

                    b.Property<string>("PostalCode")
                        .HasMaxLength(10)
                        .HasColumnType("TEXT");

                    b.Property<string>("State")
                        .HasMaxLength(2)
                        .HasColumnType("TEXT");

                    b.Property<string>("Tin")
                        .IsRequired()
                        .HasMaxLength(9)
                        .HasColumnType("TEXT");

                    b.Property<int>("TinType")
                        .HasColumnType("INTEGER");

                    b.HasKey("Id");

                    b.HasIndex("OrganizationId", "Tin")
                        .IsUnique();

                    b.ToTable("Issuers");
                });

            modelBuilder.Entity("Alrano.Core.Domain.LedgerEntry", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("TEXT");

                    b.Property<long>("AmountCents")
                        .HasColumnType("INTEGER");

                    b.Property<int>("BalanceAfter")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Currency")
                        .HasMaxLength(3)
                        .HasColumnType("TEXT");

                    b.Property<string>("IdempotencyKey")
                        .IsRequired()
                        .HasMaxLength(120)
                        .HasColumnType("TEXT");

                    b.Property<int>("Kind")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Memo")
                        .IsRequired()
                        .HasMaxLength(200)
                        .HasColumnType("TEXT");

                    b.Property<int>("Meter")
                        .HasColumnType("INTEGER");

                    b.Property<long>("OccurredUtc")
                        .HasColumnType("INTEGER");

                    b.Property<Guid>("OrganizationId")
                        .HasColumnType("TEXT");

                    b.Property<int>("Quantity")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Reference")
                        .HasMaxLength(120)
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("OrganizationId", "IdempotencyKey")
                        .IsUnique();

                    b.HasIndex("OrganizationId", "OccurredUtc");

                    b.ToTable("LedgerEntries");
                });

            modelBuilder.Entity("Alrano.Core.Domain.Organization", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("TEXT");

                    b.Property<string>("ContactEmail")
                        .HasMaxLength(256)
                        .HasColumnType("TEXT");

                    b.Property<string>("ContactName")
                        .HasMaxLength(100)
                        .HasColumnType("TEXT");

                    b.Property<string>("ContactPhone")
                        .HasMaxLength(20)
                        .HasColumnType("TEXT");

                    b.Property<long>("CreatedUtc")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsActive")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasMaxLength(200)
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("Name");

                    b.ToTable("Organizations");
                });

            modelBuilder.Entity("Alrano.Core.Domain.OrganizationInvitation", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("TEXT");

                    b.Property<string>("AcceptedByUserId")
                        .HasMaxLength(450)
                        .HasColumnType("TEXT");

                    b.Property<long?>("AcceptedUtc")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("CanTransmit")
                        .HasColumnType("INTEGER");

                    b.Property<long>("CreatedUtc")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Email")
                        .IsRequired()
                        .HasMaxLength(256)
                        .HasColumnType("TEXT");

                    b.Property<long>("ExpiresUtc")
                        .HasColumnType("INTEGER");

                    b.Property<string>("InvitedBy")
                        .IsRequired()
                        .HasMaxLength(200)
                        .HasColumnType("TEXT");

                    b.Property<Guid>("OrganizationId")
                        .HasColumnType("TEXT");

                    b.Property<long?>("RevokedUtc")
                        .HasColumnType("INTEGER");

                    b.Property<string>("TokenHash")
                        .IsRequired()
                        .HasMaxLength(64)
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("Email");

                    b.HasIndex("TokenHash")
                        .IsUnique();

                    b.HasIndex("OrganizationId", "CreatedUtc");

                    b.ToTable("OrganizationInvitations");
                });

            modelBuilder.Entity("Alrano.Core.Domain.ProcessedWebhookEvent", b =>
                {
                    b.Property<string>("Id")
                        .HasMaxLength(200)
                        .HasColumnType("TEXT");

                    b.Property<string>("EventType")
                        .IsRequired()
                        .HasMaxLength(100)
                        .HasColumnType("TEXT");

                    b.Property<long>("ReceivedUtc")
                        .HasColumnType("INTEGER");

                    b.HasKey("Id");

                    b.ToTable("ProcessedWebhookEvents");
                });

            modelBuilder.Entity("Alrano.Core.Domain.RecipientConsent", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("TEXT");

                    b.Property<string>("AnsweredFromIp")
                        .HasMaxLength(45)
                        .HasColumnType("TEXT");

                    b.Property<string>("AnsweredUserAgent")
                        .HasMaxLength(300)
                        .HasColumnType("TEXT");

                    b.Property<long?>("AnsweredUtc")
                        .HasColumnType("INTEGER");

                    b.Property<string>("DisclosureVersion")
                        .HasMaxLength(20)
                        .HasColumnType("TEXT");

                    b.Property<string>("Email")
                        .IsRequired()
                        .HasMaxLength(200)
                        .HasColumnType("TEXT");

                    b.Property<Guid>("OrganizationId")
                        .HasColumnType("TEXT");

                    b.Property<bool>("ProvedAccess")
                        .HasColumnType("INTEGER");

                    b.Property<long>("RequestedUtc")
                        .HasColumnType("INTEGER");

                    b.Property<int>("Status")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Token")
                        .HasMaxLength(64)
                        .HasColumnType("TEXT");

                    b.Property<long?>("TokenExpiresUtc")
                        .HasColumnType("INTEGER");

                    b.Property<Guid>("VendorId")
                        .HasColumnType("TEXT");

                    b.Property<long?>("WithdrawnUtc")
                        .HasColumnType("INTEGER");

                    b.HasKey("Id");

                    b.HasIndex("OrganizationId");

                    b.HasIndex("Token")
                        .IsUnique();

                    b.HasIndex("VendorId")
                        .IsUnique();

                    b.ToTable("RecipientConsents");
                });

            modelBuilder.Entity("Alrano.Core.Domain.StateTaxRecord", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("TEXT");

                    b.Property<Guid>("FormRecordId")
                        .HasColumnType("TEXT");

                    b.Property<string>("PayerStateNumber")
                        .HasMaxLength(20)
                        .HasColumnType("TEXT");

                    b.Property<int>("Sequence")
                        .HasColumnType("INTEGER");

                    b.Property<string>("State")
                        .IsRequired()
                        .HasMaxLength(2)
                        .HasColumnType("TEXT");

                    b.Property<decimal?>("StateIncome")
                        .HasColumnType("decimal(18,2)");

                    b.Property<decimal?>("StateTaxWithheld")
                        .HasColumnType("decimal(18,2)");

                    b.HasKey("Id");

                    b.HasIndex("FormRecordId", "Sequence")
                        .IsUnique();

                    b.ToTable("StateTaxRecords");
                });

            modelBuilder.Entity("Alrano.Core.Domain.StatementDelivery", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("TEXT");

                    b.Property<long>("AvailableUntilUtc")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Email")
                        .IsRequired()
                        .HasMaxLength(200)
                        .HasColumnType("TEXT");

                    b.Property<Guid>("FilingBatchId")
                        .HasColumnType("TEXT");

                    b.Property<long?>("FirstViewedUtc")
                        .HasColumnType("INTEGER");

                    b.Property<Guid>("FormRecordId")
                        .HasColumnType("TEXT");

                    b.Property<long?>("LastViewedUtc")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Note")
                        .HasMaxLength(200)
                        .HasColumnType("TEXT");

                    b.Property<long>("NotifiedUtc")
                        .HasColumnType("INTEGER");

                    b.Property<Guid>("OrganizationId")
                        .HasColumnType("TEXT");

                    b.Property<string>("RecipientName")
                        .IsRequired()
                        .HasMaxLength(80)
                        .HasColumnType("TEXT");

                    b.Property<int>("Status")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Token")
                        .IsRequired()
                        .HasMaxLength(64)
                        .HasColumnType("TEXT");

                    b.Property<int>("ViewCount")
                        .HasColumnType("INTEGER");

                    b.HasKey("Id");

                    b.HasIndex("FormRecordId");

                    b.HasIndex("OrganizationId");

                    b.HasIndex("Token")
                        .IsUnique();

                    b.HasIndex("FilingBatchId", "FormRecordId");

                    b.ToTable("StatementDeliveries");
                });

            modelBuilder.Entity("Alrano.Core.Domain.StatementMailing", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("TEXT");

                    b.Property<string>("AddressLine1")
                        .HasMaxLength(80)
                        .HasColumnType("TEXT");

                    b.Property<string>("AddressLine2")
                        .HasMaxLength(80)
                        .HasColumnType("TEXT");

                    b.Property<string>("City")
                        .HasMaxLength(60)
                        .HasColumnType("TEXT");

                    b.Property<string>("CountryCode")
                        .HasMaxLength(2)
                        .HasColumnType("TEXT");

                    b.Property<Guid>("FilingBatchId")
                        .HasColumnType("TEXT");

                    b.Property<Guid>("FormRecordId")
                        .HasColumnType("TEXT");

                    b.Property<long?>("MailedUtc")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Note")
                        .HasMaxLength(200)
                        .HasColumnType("TEXT");

                    b.Property<Guid>("OrganizationId")
                        .HasColumnType("TEXT");

                    b.Property<string>("PostalCode")
                        .HasMaxLength(20)
                        .HasColumnType("TEXT");

                    b.Property<long?>("PrintedUtc")
                        .HasColumnType("INTEGER");

                    b.Property<string>("RecipientName")
                        .IsRequired()
                        .HasMaxLength(80)
                        .HasColumnType("TEXT");

                    b.Property<string>("RecipientNameLine2")
                        .HasMaxLength(80)
                        .HasColumnType("TEXT");

                    b.Property<long>("RequestedUtc")
                        .HasColumnType("INTEGER");

                    b.Property<string>("State")
                        .HasMaxLength(30)
                        .HasColumnType("TEXT");

                    b.Property<int>("Status")
                        .HasColumnType("INTEGER");

                    b.HasKey("Id");

                    b.HasIndex("FormRecordId");

                    b.HasIndex("OrganizationId");

                    b.HasIndex("FilingBatchId", "FormRecordId")
                        .IsUnique();

                    b.HasIndex("Status", "RequestedUtc");

                    b.ToTable("StatementMailings");
                });

            modelBuilder.Entity("Alrano.Core.Domain.Transmission", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("TEXT");

                    b.Property<int>("AcceptedRecordCount")
                        .HasColumnType("INTEGER");

                    b.Property<long?>("AcknowledgedUtc")
                        .HasColumnType("INTEGER");

                    b.Property<string>("AcknowledgementXml")
                        .HasColumnType("TEXT");

                    b.Property<long>("CreatedUtc")
                        .HasColumnType("INTEGER");

                    b.Property<int>("Environment")
                        .HasColumnType("INTEGER");

                    b.Property<string>("ErrorMessage")
                        .HasMaxLength(2000)
                        .HasColumnType("TEXT");

                    b.Property<Guid>("FilingBatchId")
                        .HasColumnType("TEXT");

                    b.Property<long?>("LastPolledUtc")
                        .HasColumnType("INTEGER");

                    b.Property<Guid>("OrganizationId")
                        .HasColumnType("TEXT");

                    b.Property<int>("PollAttempts")
                        .HasColumnType("INTEGER");

                    b.Property<string>("ReceiptId")
                        .HasMaxLength(60)
                        .HasColumnType("TEXT");

                    b.Property<int>("RecordCount")
                        .HasColumnType("INTEGER");

                    b.Property<int>("RejectedRecordCount")
                        .HasColumnType("INTEGER");

                    b.Property<string>("RequestXml")
                        .HasColumnType("TEXT");

                    b.Property<string>("SchemaVersion")
                        .IsRequired()
                        .HasMaxLength(20)
                        .HasColumnType("TEXT");

                    b.Property<long?>("SentUtc")
                        .HasColumnType("INTEGER");

                    b.Property<int>("Status")
                        .HasColumnType("INTEGER");

                    b.Property<string>("SubmissionId")
                        .IsRequired()
                        .HasMaxLength(30)
                        .HasColumnType("TEXT");

                    b.Property<string>("UniqueTransmissionId")
                        .IsRequired()
                        .HasMaxLength(120)
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("FilingBatchId");

                    b.HasIndex("UniqueTransmissionId")
                        .IsUnique();

                    b.HasIndex("Status", "LastPolledUtc")
                        .HasDatabaseName("IX_Transmissions_PollQueue");

                    b.ToTable("Transmissions");
                });

            modelBuilder.Entity("Alrano.Core.Domain.TransmissionError", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("TEXT");

                    b.Property<Guid?>("FormRecordId")
                        .HasColumnType("TEXT");

                    b.Property<string>("Message")
                        .IsRequired()
                        .HasMaxLength(2000)
                        .HasColumnType("TEXT");

                    b.Property<string>("RecordIdentifier")
                        .HasMaxLength(60)
                        .HasColumnType("TEXT");

                    b.Property<string>("RuleCode")
                        .HasMaxLength(60)
                        .HasColumnType("TEXT");

                    b.Property<int>("Severity")
                        .HasColumnType("INTEGER");

                    b.Property<Guid>("TransmissionId")
                        .HasColumnType("TEXT");

                    b.Property<string>("XPath")
                        .HasMaxLength(500)
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("TransmissionId");

                    b.ToTable("TransmissionErrors");
                });

            modelBuilder.Entity("Alrano.Core.Domain.Vendor", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("TEXT");

                    b.Property<string>("AccountNumber")
                        .HasMaxLength(20)
                        .HasColumnType("TEXT");

                    b.Property<string>("AddressLine1")
                        .IsRequired()
                        .HasMaxLength(100)
                        .HasColumnType("TEXT");

                    b.Property<string>("AddressLine2")
                        .HasMaxLength(100)
                        .HasColumnType("TEXT");

                    b.Property<string>("City")
                        .IsRequired()
                        .HasMaxLength(50)
                        .HasColumnType("TEXT");

                    b.Property<string>("CountryCode")
                        .IsRequired()
                        .HasMaxLength(2)
                        .HasColumnType("TEXT");

                    b.Property<long>("CreatedUtc")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Email")
                        .HasMaxLength(256)
                        .HasColumnType("TEXT");

                    b.Property<string>("ExternalId")
                        .HasMaxLength(50)
                        .HasColumnType("TEXT");

                    b.Property<string>("ForeignProvince")
                        .HasMaxLength(100)
                        .HasColumnType("TEXT");

                    b.Property<bool>("HasW9OnFile")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsActive")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsExemptFromReporting")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasMaxLength(200)
                        .HasColumnType("TEXT");

                    b.Property<string>("NameLine2")
                        .HasMaxLength(200)
                        .HasColumnType("TEXT");

                    b.Property<string>("Notes")
                        .HasMaxLength(500)
                        .HasColumnType("TEXT");

                    b.Property<Guid>("OrganizationId")
                        .HasColumnType("TEXT");

                    b.Property<string>("Phone")
                        .HasMaxLength(20)
                        .HasColumnType("TEXT");

                    b.Property<string>("PostalCode")
                        .HasMaxLength(10)
                        .HasColumnType("TEXT");

                    b.Property<bool>("SecondTinNotice")
                        .HasColumnType("INTEGER");

                    b.Property<string>("State")
                        .HasMaxLength(2)
                        .HasColumnType("TEXT");

                    b.Property<string>("Tin")
                        .IsRequired()
                        .HasMaxLength(9)
                        .HasColumnType("TEXT");

                    b.Property<int?>("TinMatchOutcome")
                        .HasColumnType("INTEGER");

                    b.Property<long?>("TinMatchedUtc")
                        .HasColumnType("INTEGER");

                    b.Property<string>("TinMatchedValue")
                        .HasMaxLength(220)
                        .HasColumnType("TEXT");

                    b.Property<int>("TinType")
                        .HasColumnType("INTEGER");

                    b.Property<long?>("UpdatedUtc")
                        .HasColumnType("INTEGER");

                    b.HasKey("Id");

                    b.HasIndex("OrganizationId", "ExternalId");

                    b.HasIndex("OrganizationId", "Name");

                    b.HasIndex("OrganizationId", "Tin");

                    b.ToTable("Vendors");
                });

            modelBuilder.Entity("Alrano.Core.Domain.VendorImport", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("TEXT");

                    b.Property<string>("ColumnMap")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<long?>("CommittedUtc")
                        .HasColumnType("INTEGER");

                    b.Property<long>("CreatedUtc")
                        .HasColumnType("INTEGER");

                    b.Property<int>("CreatedVendorCount")
                        .HasColumnType("INTEGER");

                    b.Property<int>("ErrorCount")
                        .HasColumnType("INTEGER");

                    b.Property<string>("FailureReason")
                        .HasMaxLength(2000)
                        .HasColumnType("TEXT");

                    b.Property<string>("FileName")
                        .IsRequired()
                        .HasMaxLength(260)
                        .HasColumnType("TEXT");

                    b.Property<long>("FileSizeBytes")
                        .HasColumnType("INTEGER");

                    b.Property<Guid>("OrganizationId")
                        .HasColumnType("TEXT");

                    b.Property<int>("RowCount")
                        .HasColumnType("INTEGER");

                    b.Property<string>("SourceColumns")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<int>("Status")
                        .HasColumnType("INTEGER");

                    b.Property<int>("UpdatedVendorCount")
                        .HasColumnType("INTEGER");

                    b.HasKey("Id");

                    b.HasIndex("OrganizationId", "CreatedUtc");

                    b.ToTable("VendorImports");
                });

            modelBuilder.Entity("Alrano.Core.Domain.VendorImportRow", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("TEXT");

                    b.Property<bool>("HasErrors")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("Include")
                        .HasColumnType("INTEGER");

                    b.Property<Guid?>("MatchedVendorId")
                        .HasColumnType("TEXT");

                    b.Property<string>("Messages")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<int>("RowNumber")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Values")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<Guid>("VendorImportId")
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("VendorImportId", "RowNumber");

                    b.ToTable("VendorImportRows");
                });

            modelBuilder.Entity("Alrano.Data.ApplicationUser", b =>
                {
                    b.Property<string>("Id")
                        .HasColumnType("TEXT");

                    b.Property<int>("AccessFailedCount")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("CanTransmit")
                        .HasColumnType("INTEGER");

                    b.Property<string>("ConcurrencyStamp")
                        .IsConcurrencyToken()
                        .HasColumnType("TEXT");

                    b.Property<long>("CreatedUtc")
                        .HasColumnType("INTEGER");

                    b.Property<string>("DisplayName")
                        .HasMaxLength(100)
                        .HasColumnType("TEXT");

                    b.Property<string>("Email")
                        .HasMaxLength(256)
                        .HasColumnType("TEXT");

                    b.Property<bool>("EmailConfirmed")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsPlatformAdmin")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("LockoutEnabled")
                        .HasColumnType("INTEGER");

                    b.Property<long?>("LockoutEnd")
                        .HasColumnType("INTEGER");

                    b.Property<string>("NormalizedEmail")
                        .HasMaxLength(256)
                        .HasColumnType("TEXT");

                    b.Property<string>("NormalizedUserName")
                        .HasMaxLength(256)
                        .HasColumnType("TEXT");

                    b.Property<Guid>("OrganizationId")
                        .HasColumnType("TEXT");

                    b.Property<string>("PasswordHash")
                        .HasColumnType("TEXT");

                    b.Property<string>("PhoneNumber")
                        .HasColumnType("TEXT");

                    b.Property<bool>("PhoneNumberConfirmed")
                        .HasColumnType("INTEGER");

                    b.Property<string>("SecurityStamp")
                        .HasColumnType("TEXT");

                    b.Property<bool>("TwoFactorEnabled")
                        .HasColumnType("INTEGER");

                    b.Property<string>("UserName")
                        .HasMaxLength(256)
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("NormalizedEmail")
                        .HasDatabaseName("EmailIndex");

                    b.HasIndex("NormalizedUserName")
                        .IsUnique()
                        .HasDatabaseName("UserNameIndex");

                    b.HasIndex("OrganizationId");

                    b.ToTable("AspNetUsers", (string)null);
                });

            modelBuilder.Entity("Microsoft.AspNetCore.Identity.IdentityRole", b =>
                {
                    b.Property<string>("Id")
                        .HasColumnType("TEXT");

                    b.Property<string>("ConcurrencyStamp")
                        .IsConcurrencyToken()
                        .HasColumnType("TEXT");

                    b.Property<string>("Name")
                        .HasMaxLength(256)
                        .HasColumnType("TEXT");

                    b.Property<string>("NormalizedName")
                        .HasMaxLength(256)
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("NormalizedName")
                        .IsUnique()
                        .HasDatabaseName("RoleNameIndex");

                    b.ToTable("AspNetRoles", (string)null);
                });

            modelBuilder.Entity("Microsoft.AspNetCore.Identity.IdentityRoleClaim<string>", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<string>("ClaimType")
                        .HasColumnType("TEXT");

                    b.Property<string>("ClaimValue")
                        .HasColumnType("TEXT");

                    b.Property<string>("RoleId")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("RoleId");

                    b.ToTable("AspNetRoleClaims", (string)null);
                });

            modelBuilder.Entity("Microsoft.AspNetCore.Identity.IdentityUserClaim<string>", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<string>("ClaimType")
                        .HasColumnType("TEXT");

                    b.Property<string>("ClaimValue")
                        .HasColumnType("TEXT");

                    b.Property<string>("UserId")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("UserId");

                    b.ToTable("AspNetUserClaims", (string)null);
                });

            modelBuilder.Entity("Microsoft.AspNetCore.Identity.IdentityUserLogin<string>", b =>
                {
                    b.Property<string>("LoginProvider")
                        .HasColumnType("TEXT");

                    b.Property<string>("ProviderKey")
                        .HasColumnType("TEXT");

                    b.Property<string>("ProviderDisplayName")
                        .HasColumnType("TEXT");

                    b.Property<string>("UserId")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.HasKey("LoginProvider", "ProviderKey");

                    b.HasIndex("UserId");

                    b.ToTable("AspNetUserLogins", (string)null);
                });

            modelBuilder.Entity("Microsoft.AspNetCore.Identity.IdentityUserRole<string>", b =>
                {
                    b.Property<string>("UserId")
                        .HasColumnType("TEXT");

                    b.Property<string>("RoleId")
                        .HasColumnType("TEXT");

                    b.HasKey("UserId", "RoleId");

                    b.HasIndex("RoleId");

                    b.ToTable("AspNetUserRoles", (string)null);
                });

            modelBuilder.Entity("Microsoft.AspNetCore.Identity.IdentityUserToken<string>", b =>
                {
                    b.Property<string>("UserId")
                        .HasColumnType("TEXT");

                    b.Property<string>("LoginProvider")
                        .HasColumnType("TEXT");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    b.Property<string>("Value")
                        .HasColumnType("TEXT");

                    b.HasKey("UserId", "LoginProvider", "Name");

                    b.ToTable("AspNetUserTokens", (string)null);
                });

            modelBuilder.Entity("Alrano.Core.Domain.BillingAccount", b =>
                {
                    b.HasOne("Alrano.Core.Domain.Organization", "Organization")
                        .WithMany()
                        .HasForeignKey("OrganizationId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Organization");
                });

            modelBuilder.Entity("Alrano.Core.Domain.CheckoutOrder", b =>
                {
                    b.HasOne("Alrano.Core.Domain.Organization", "Organization")
                        .WithMany()
                        .HasForeignKey("OrganizationId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Organization");
                });

            modelBuilder.Entity("Alrano.Core.Domain.FilingBatch", b =>
                {
                    b.HasOne("Alrano.Core.Domain.Issuer", "Issuer")
                        .WithMany("Batches")
                        .HasForeignKey("IssuerId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    b.HasOne("Alrano.Core.Domain.Organization", "Organization")
                        .WithMany("Batches")
                        .HasForeignKey("OrganizationId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Issuer");

                    b.Navigation("Organization");
                });

            modelBuilder.Entity("Alrano.Core.Domain.FormRecord", b =>
                {
                    b.HasOne("Alrano.Core.Domain.FilingBatch", "FilingBatch")
                        .WithMany("Records")
                        .HasForeignKey("FilingBatchId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("Alrano.Core.Domain.Vendor", "Vendor")
                        .WithMany("FormRecords")
                        .HasForeignKey("VendorId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    b.OwnsOne("Alrano.Core.Domain.RecipientSnapshot", "Recipient", b1 =>
                        {
                            b1.Property<Guid>("FormRecordId")
                                .HasColumnType("TEXT");

                            b1.Property<string>("AccountNumber")
                                .HasMaxLength(20)
                                .HasColumnType("TEXT")
                                .HasColumnName("RecipientAccountNumber");

                            b1.Property<string>("AddressLine1")
                                .IsRequired()
                                .HasMaxLength(100)
                                .HasColumnType("TEXT")
                                .HasColumnName("RecipientAddressLine1");

                            b1.Property<string>("AddressLine2")
                                .HasMaxLength(100)
                                .HasColumnType("TEXT")
                                .HasColumnName("RecipientAddressLine2");

                            b1.Property<string>("City")
                                .IsRequired()
                                .HasMaxLength(50)
                                .HasColumnType("TEXT")
                                .HasColumnName("RecipientCity");

                            b1.Property<string>("CountryCode")
                                .IsRequired()
                                .HasMaxLength(2)
                                .HasColumnType("TEXT")
                                .HasColumnName("RecipientCountryCode");

                            b1.Property<string>("ForeignProvince")
                                .HasMaxLength(100)
                                .HasColumnType("TEXT")
                                .HasColumnName("RecipientForeignProvince");

                            b1.Property<string>("Name")
                                .IsRequired()
                                .HasMaxLength(200)
                                .HasColumnType("TEXT")
                                .HasColumnName("RecipientName");

                            b1.Property<string>("NameLine2")
                                .HasMaxLength(200)
                                .HasColumnType("TEXT")
                                .HasColumnName("RecipientNameLine2");

                            b1.Property<string>("PostalCode")
                                .HasMaxLength(10)
                                .HasColumnType("TEXT")
                                .HasColumnName("RecipientPostalCode");

                            b1.Property<bool>("SecondTinNotice")
                                .HasColumnType("INTEGER")
                                .HasColumnName("RecipientSecondTinNotice");

                            b1.Property<string>("State")
                                .HasMaxLength(2)
                                .HasColumnType("TEXT")
                                .HasColumnName("RecipientState");

                            b1.Property<string>("Tin")
                                .IsRequired()
                                .HasMaxLength(9)
                                .HasColumnType("TEXT")
                                .HasColumnName("RecipientTin");

                            b1.Property<int>("TinType")
                                .HasColumnType("INTEGER")
                                .HasColumnName("RecipientTinType");

                            b1.HasKey("FormRecordId");

                            b1.ToTable("FormRecords");

                            b1.WithOwner()
                                .HasForeignKey("FormRecordId");
                        });

                    b.OwnsOne("Alrano.Core.Domain.RelatedParty", "RelatedParty", b1 =>
                        {
                            b1.Property<Guid>("FormRecordId")
                                .HasColumnType("TEXT");

                            b1.Property<string>("AddressLine1")
                                .HasMaxLength(100)
                                .HasColumnType("TEXT")
                                .HasColumnName("RelatedPartyAddressLine1");

                            b1.Property<string>("City")
                                .HasMaxLength(50)
                                .HasColumnType("TEXT")
                                .HasColumnName("RelatedPartyCity");

                            b1.Property<string>("Name")
                                .IsRequired()
                                .HasMaxLength(200)
                                .HasColumnType("TEXT")
                                .HasColumnName("RelatedPartyName");

                            b1.Property<string>("PostalCode")
                                .HasMaxLength(10)
                                .HasColumnType("TEXT")
                                .HasColumnName("RelatedPartyPostalCode");

                            b1.Property<string>("State")
                                .HasMaxLength(2)
                                .HasColumnType("TEXT")
                                .HasColumnName("RelatedPartyState");

                            b1.Property<string>("Tin")
                                .HasMaxLength(9)
                                .HasColumnType("TEXT")
                                .HasColumnName("RelatedPartyTin");

                            b1.Property<int>("TinType")
                                .HasColumnType("INTEGER")
                                .HasColumnName("RelatedPartyTinType");

                            b1.HasKey("FormRecordId");

                            b1.ToTable("FormRecords");

                            b1.WithOwner()
                                .HasForeignKey("FormRecordId");
                        });

                    b.Navigation("FilingBatch");

                    b.Navigation("Recipient")
                        .IsRequired();

                    b.Navigation("RelatedParty");

                    b.Navigation("Vendor");
                });

            modelBuilder.Entity("Alrano.Core.Domain.Issuer", b =>
                {
                    b.HasOne("Alrano.Core.Domain.Organization", "Organization")
                        .WithMany("Issuers")
                        .HasForeignKey("OrganizationId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Organization");
                });

            modelBuilder.Entity("Alrano.Core.Domain.LedgerEntry", b =>
                {
                    b.HasOne("Alrano.Core.Domain.Organization", "Organization")
                        .WithMany()
                        .HasForeignKey("OrganizationId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Organization");
                });

            modelBuilder.Entity("Alrano.Core.Domain.OrganizationInvitation", b =>
                {
                    b.HasOne("Alrano.Core.Domain.Organization", "Organization")
                        .WithMany()
                        .HasForeignKey("OrganizationId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Organization");
                });

            modelBuilder.Entity("Alrano.Core.Domain.RecipientConsent", b =>
                {
                    b.HasOne("Alrano.Core.Domain.Organization", "Organization")
                        .WithMany()
                        .HasForeignKey("OrganizationId")
                        .OnDelete(DeleteBehavior.NoAction)
                        .IsRequired();

                    b.HasOne("Alrano.Core.Domain.Vendor", "Vendor")
                        .WithMany()
                        .HasForeignKey("VendorId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Organization");

                    b.Navigation("Vendor");
                });

            modelBuilder.Entity("Alrano.Core.Domain.StateTaxRecord", b =>
                {
                    b.HasOne("Alrano.Core.Domain.FormRecord", "FormRecord")
                        .WithMany("StateRecords")
                        .HasForeignKey("FormRecordId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("FormRecord");
                });

            modelBuilder.Entity("Alrano.Core.Domain.StatementDelivery", b =>
                {
                    b.HasOne("Alrano.Core.Domain.FilingBatch", "FilingBatch")
                        .WithMany()
                        .HasForeignKey("FilingBatchId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("Alrano.Core.Domain.FormRecord", "FormRecord")
                        .WithMany()
                        .HasForeignKey("FormRecordId")
                        .OnDelete(DeleteBehavior.NoAction)
                        .IsRequired();

                    b.HasOne("Alrano.Core.Domain.Organization", "Organization")
                        .WithMany()
                        .HasForeignKey("OrganizationId")
                        .OnDelete(DeleteBehavior.NoAction)
                        .IsRequired();

                    b.Navigation("FilingBatch");

                    b.Navigation("FormRecord");

                    b.Navigation("Organization");
                });

            modelBuilder.Entity("Alrano.Core.Domain.StatementMailing", b =>
                {
                    b.HasOne("Alrano.Core.Domain.FilingBatch", "FilingBatch")
                        .WithMany()
                        .HasForeignKey("FilingBatchId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("Alrano.Core.Domain.FormRecord", "FormRecord")
                        .WithMany()
                        .HasForeignKey("FormRecordId")
                        .OnDelete(DeleteBehavior.NoAction)
                        .IsRequired();

                    b.HasOne("Alrano.Core.Domain.Organization", "Organization")
                        .WithMany()
                        .HasForeignKey("OrganizationId")
                        .OnDelete(DeleteBehavior.NoAction)
                        .IsRequired();

                    b.Navigation("FilingBatch");

                    b.Navigation("FormRecord");

                    b.Navigation("Organization");
                });

            modelBuilder.Entity("Alrano.Core.Domain.Transmission", b =>
                {
                    b.HasOne("Alrano.Core.Domain.FilingBatch", "FilingBatch")
                        .WithMany("Transmissions")
                        .HasForeignKey("FilingBatchId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("FilingBatch");
                });

            modelBuilder.Entity("Alrano.Core.Domain.TransmissionError", b =>
                {
                    b.HasOne("Alrano.Core.Domain.Transmission", "Transmission")
                        .WithMany("Errors")
                        .HasForeignKey("TransmissionId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Transmission");
                });

            modelBuilder.Entity("Alrano.Core.Domain.Vendor", b =>
                {
                    b.HasOne("Alrano.Core.Domain.Organization", "Organization")
                        .WithMany("Vendors")
                        .HasForeignKey("OrganizationId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Organization");
                });

            modelBuilder.Entity("Alrano.Core.Domain.VendorImportRow", b =>
                {
                    b.HasOne("Alrano.Core.Domain.VendorImport", "VendorImport")
                        .WithMany("Rows")
                        .HasForeignKey("VendorImportId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("VendorImport");
                });

            modelBuilder.Entity("Alrano.Data.ApplicationUser", b =>
                {
                    b.HasOne("Alrano.Core.Domain.Organization", "Organization")
                        .WithMany()
                        .HasForeignKey("OrganizationId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    b.Navigation("Organization");
                });

            modelBuilder.Entity("Microsoft.AspNetCore.Identity.IdentityRoleClaim<string>", b =>
                {
                    b.HasOne("Microsoft.AspNetCore.Identity.IdentityRole", null)
                        .WithMany()
                        .HasForeignKey("RoleId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            modelBuilder.Entity("Microsoft.AspNetCore.Identity.IdentityUserClaim<string>", b =>
                {
                    b.HasOne("Alrano.Data.ApplicationUser", null)
                        .WithMany()
                        .HasForeignKey("UserId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            modelBuilder.Entity("Microsoft.AspNetCore.Identity.IdentityUserLogin<string>", b =>
                {
                    b.HasOne("Alrano.Data.ApplicationUser", null)
                        .WithMany()
                        .HasForeignKey("UserId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            modelBuilder.Entity("Microsoft.AspNetCore.Identity.IdentityUserRole<string>", b =>
                {
                    b.HasOne("Microsoft.AspNetCore.Identity.IdentityRole", null)
                        .WithMany()
                        .HasForeignKey("RoleId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("Alrano.Data.ApplicationUser", null)
                        .WithMany()
                        .HasForeignKey("UserId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            modelBuilder.Entity("Microsoft.AspNetCore.Identity.IdentityUserToken<string>", b =>
                {
                    b.HasOne("Alrano.Data.ApplicationUser", null)
                        .WithMany()
                        .HasForeignKey("UserId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            modelBuilder.Entity("Alrano.Core.Domain.FilingBatch", b =>
                {
                    b.Navigation("Records");

                    b.Navigation("Transmissions");
                });

            modelBuilder.Entity("Alrano.Core.Domain.FormRecord", b =>
                {
                    b.Navigation("StateRecords");
                });

            modelBuilder.Entity("Alrano.Core.Domain.Issuer", b =>
                {
                    b.Navigation("Batches");
                });

            modelBuilder.Entity("Alrano.Core.Domain.Organization", b =>
                {
                    b.Navigation("Batches");

                    b.Navigation("Issuers");

                    b.Navigation("Vendors");
                });

            modelBuilder.Entity("Alrano.Core.Domain.Transmission", b =>
                {
                    b.Navigation("Errors");
                });

            modelBuilder.Entity("Alrano.Core.Domain.Vendor", b =>
                {
                    b.Navigation("FormRecords");
                });

            modelBuilder.Entity("Alrano.Core.Domain.VendorImport", b =>
                {
                    b.Navigation("Rows");
                });
#pragma warning restore 612, 618
        }
    }
}
