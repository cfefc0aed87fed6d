/*
 * Creates the AuditEvents table, with a Guid primary key and two lookup indexes, when EF Core
 * migrates forward. It drops that table again when the migration is reverted. Up builds the table
 * before its indexes because each index refers to it.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.SqlServer.Infrastructure;
#nullable disable

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace Alrano.Data.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(AppDbContext))]
    [Migration("20261008142446_AddAuditEvents")]
    public partial class AddAuditEvents : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // UserId is nvarchar(450), which is 900 bytes, so it stays within SQL Server's index
            // key size limit for the index on it below.
            migrationBuilder.CreateTable(
                name: "AuditEvents",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    OrganizationId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    UserId = table.Column<string>(type: "nvarchar(450)", maxLength: 450, nullable: false),
                    UserEmail = table.Column<string>(type: "nvarchar(256)", maxLength: 256, nullable: true),
                    Action = table.Column<int>(type: "int", nullable: false),
                    EntityType = table.Column<string>(type: "nvarchar(64)", maxLength: 64, nullable: false),
                    EntityId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    Count = table.Column<int>(type: "int", nullable: false),
                    Detail = table.Column<string>(type: "nvarchar(256)", maxLength: 256, nullable: true),
                    OccurredUtc = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false)
                },
                constraints: table =>
                {
                    // Id has no database default, so each insert must supply its own Guid.
                    table.PrimaryKey("PK_AuditEvents", x => x.Id);
                });

            // OrganizationId comes first, so lookups for one organization over a time range or in
            // time order can seek. A filter on OccurredUtc alone cannot seek this index.
            migrationBuilder.CreateIndex(
                name: "IX_AuditEvents_OrganizationId_OccurredUtc",
                table: "AuditEvents",
                columns: new[] { "OrganizationId", "OccurredUtc" });

            // The index is not unique, so one user can have many rows.
            migrationBuilder.CreateIndex(
                name: "IX_AuditEvents_UserId",
                table: "AuditEvents",
                column: "UserId");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the table also removes its key, both indexes and every stored row.
            migrationBuilder.DropTable(
                name: "AuditEvents");
        }
    }
}
