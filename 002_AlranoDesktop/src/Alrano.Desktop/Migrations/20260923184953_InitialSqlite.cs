using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Alrano.Desktop.Migrations
{
    public partial class InitialSqlite : Migration
    {
    }
}
