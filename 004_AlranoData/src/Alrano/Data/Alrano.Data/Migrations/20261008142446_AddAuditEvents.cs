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
    }
}
