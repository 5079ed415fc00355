using System;
using Microsoft.EntityFrameworkCore.Migrations;

namespace ZennoRix.Migrations
{
    public partial class Initial : Migration
    {
        /// <summary>
        /// Creates both tables in one step. Column types follow the model snapshot, so a DateTime
        /// lands in a TEXT column.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Id is an SQLite AUTOINCREMENT key, so the database assigns it on insert and never
            // reuses a deleted row's value.
            migrationBuilder.CreateTable(
                name: "Settings",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Name = table.Column<string>(nullable: true),
                    Value = table.Column<string>(nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Settings", x => x.Id);
                });

            migrationBuilder.CreateTable(
                name: "SpeedTests",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    LastDownloadSpeed = table.Column<double>(nullable: false),
                    LastUploadSpeed = table.Column<double>(nullable: false),
                    LastDelay = table.Column<float>(nullable: false),
                    LastTestDateTime = table.Column<DateTime>(nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_SpeedTests", x => x.Id);
                });
        }

        /// <summary>
        /// Neither table declares a foreign key, so the drop order carries no constraint.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable(
                name: "Settings");

            migrationBuilder.DropTable(
                name: "SpeedTests");
        }
    }
}
