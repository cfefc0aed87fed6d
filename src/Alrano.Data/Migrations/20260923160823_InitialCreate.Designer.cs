using Alrano.Data;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

#nullable disable

namespace Alrano.Data.Migrations
{
    [DbContext(typeof(AppDbContext))]
    [Migration("20260923160823_InitialCreate")]
    public partial class InitialCreate : Migration
    {
    }
}
