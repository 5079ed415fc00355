using System;
using Microsoft.EntityFrameworkCore.Migrations;

namespace ZennoRix.Migrations
{
    public partial class McsIndexes : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.CreateTable(
                name: "McsIndexes",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    BSSMode = table.Column<string>(nullable: true),
                    Width = table.Column<int>(nullable: false),
                    Streams = table.Column<int>(nullable: false),
                    GuardInterval = table.Column<double>(nullable: false),
                    Rate = table.Column<double>(nullable: false),
                    HTIndex = table.Column<int>(nullable: false),
                    VHTIndex = table.Column<int>(nullable: false),
                    HEIndex = table.Column<int>(nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_McsIndexes", x => x.Id);
                });

            // Rate (Mbit/s) = streams * data subcarriers * bits per subcarrier * coding rate / (symbol time + guard interval) (us)
            int[] bits = { 1, 2, 2, 4, 4, 6, 6, 6, 8, 8, 10, 10 };
            // Both tables are indexed by MCS 0 to 11; the VHT rows use only 0 to 9.
            double[] coding = { 1 / 2.0, 1 / 2.0, 3 / 4.0, 1 / 2.0, 3 / 4.0, 2 / 3.0, 3 / 4.0, 5 / 6.0, 3 / 4.0, 5 / 6.0, 3 / 4.0, 5 / 6.0 };
            int[] widths = { 20, 40, 80, 160 };
            int[] vhtSubcarriers = { 52, 108, 234, 468 };
            int[] heSubcarriers = { 234, 468, 980, 1960 };
            // Every inserted value array must follow this column order.
            string[] columns = { "BSSMode", "Width", "Streams", "GuardInterval", "Rate", "HTIndex", "VHTIndex", "HEIndex" };
            for (int w = 0; w < widths.Length; w++)
            {
                for (int streams = 1; streams <= 4; streams++)
                {
                    foreach (double gi in new[] { 0.8, 0.4 })
                    {
                        for (int mcs = 0; mcs <= 9; mcs++)
                        {
                            // VHT rates the standard leaves out
                            if ((widths[w] == 20 && mcs == 9 && streams != 3) || (widths[w] == 80 && mcs == 6 && streams == 3) || (widths[w] == 160 && mcs == 9 && streams == 3))
                            {
                                continue;
                            }
                            // HT index exists only up to 40 MHz and MCS 7, numbered 8 per stream,
                            // so 3 streams at MCS 5 gives 21; -1 marks no HT index.
                            int htIndex = widths[w] <= 40 && mcs <= 7 ? mcs + (streams - 1) * 8 : -1;
                            // For example, 20 MHz, 1 stream, MCS 0, 0.8 us GI gives 52 * 1 * 0.5 /
                            // 4.0 = 6.5.
                            migrationBuilder.InsertData("McsIndexes", columns, new object[] { "n", widths[w], streams, gi, Math.Round(streams * vhtSubcarriers[w] * bits[mcs] * coding[mcs] / (3.2 + gi), 1), htIndex, mcs, -1 });
                        }
                    }
                    foreach (double gi in new[] { 0.8, 1.6, 3.2 })
                    {
                        for (int mcs = 0; mcs <= 11; mcs++)
                        {
                            // For example, 20 MHz, 1 stream, MCS 11, 0.8 us GI gives 234 * 10 *
                            // 5/6 / 13.6 = 143.4.
                            migrationBuilder.InsertData("McsIndexes", columns, new object[] { "ax", widths[w], streams, gi, Math.Round(streams * heSubcarriers[w] * bits[mcs] * coding[mcs] / (12.8 + gi), 1), -1, -1, mcs });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Dropping the table also removes every seeded rate row.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable(
                name: "McsIndexes");
        }
    }
}
