using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Alrano.Data;

#nullable disable

namespace Alrano.Data.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(AppDbContext))]
    [Migration("20260927181955_AddElectronicDelivery")]
    public partial class AddElectronicDelivery : Migration
    {
    }
}
