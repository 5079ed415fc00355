/*
 * EF Core context over the SQLite file gardafen.db in the program data folder. Constructing a
 * context applies any pending migrations, so each new instance may change the schema.
 */
using System.IO;
using CoreWlcClient;
using Microsoft.EntityFrameworkCore;

namespace ZennoRix.Data
{
    public class GardafenDbContext : DbContext
    {
        public DbSet<Settings> Settings { get; set; }
        public DbSet<SpeedTests> SpeedTests { get; set; }
        public DbSet<MCSIndex> McsIndexes { get; set; }

        public GardafenDbContext()
        {
            Database.Migrate();
        }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            // SQLite cannot create its file in a missing folder, so the folder is created first.
            Directory.CreateDirectory(WFSConstants.PROGRAM_DATA_FOLDER_PATH);
            optionsBuilder.UseSqlite("Data Source=" + Path.Combine(WFSConstants.PROGRAM_DATA_FOLDER_PATH, "gardafen.db"));
        }
    }
}
