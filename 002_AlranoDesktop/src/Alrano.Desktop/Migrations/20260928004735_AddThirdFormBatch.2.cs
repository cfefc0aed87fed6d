using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Alrano.Desktop.Migrations
{
    /// <inheritdoc />
    public partial class AddThirdFormBatch : Migration
    {
    }
}
