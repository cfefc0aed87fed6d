using Alrano.Data;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Alrano.Desktop.Migrations
{
    [DbContext(typeof(AppDbContext))]
    [Migration("20260929001000_AddFourthFormBatch")]
    public partial class AddFourthFormBatch : Migration
    {
    }
}
