using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using ZennoRix.Data;

namespace ZennoRix.Migrations
{
    [DbContext(typeof(GardafenDbContext))]
    [Migration("20211028190213_Initial")]
    partial class Initial
    {
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            modelBuilder
                .HasAnnotation("ProductVersion", "3.1.20");

            modelBuilder.Entity("ZennoRix.Data.Settings", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    b.Property<string>("Value")
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.ToTable("Settings");
                });

            modelBuilder.Entity("ZennoRix.Data.SpeedTests", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<float>("LastDelay")
                        .HasColumnType("REAL");

                    b.Property<double>("LastDownloadSpeed")
                        .HasColumnType("REAL");

                    b.Property<DateTime>("LastTestDateTime")
                        .HasColumnType("TEXT");

                    b.Property<double>("LastUploadSpeed")
                        .HasColumnType("REAL");

                    b.HasKey("Id");

                    b.ToTable("SpeedTests");
                });
#pragma warning restore 612, 618
        }
    }
}
