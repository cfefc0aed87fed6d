using Alrano.Data;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

#nullable disable

namespace Alrano.Desktop.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(AppDbContext))]
    [Migration("20260925194354_AddCombinedFederalStateFiling")]
    public partial class AddCombinedFederalStateFiling : Migration
    {
        /// <inheritdoc />
        public AddCombinedFederalStateFiling()
        {
        }
    }
}
