#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace Alrano.Desktop.Migrations;

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

/// <inheritdoc />
public partial class AddCombinedFederalStateFiling : Migration
{
    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder)
    {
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

        migrationBuilder.DropColumn(
            name: "CombinedFederalStateFiling",
            table: "FilingBatches");

        migrationBuilder.DropColumn(
            name: "IsPlatformAdmin",
            table: "AspNetUsers");
    }
}
