/*
 * Maps the AC_Authority entity to the AC_Authority table, keyed on AuthorityCode under the
 * constraint name PK_Authority. It sets required, length-limited serial and name columns, and an
 * optional short name, level, department and external serial. It also gives IsActive a database
 * default and adds a link to Location with client-side null on delete.
 */
using DAL.TelleTor.Entities.AdminComm.BasicData;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using SharedKernel.Global.Entities;

namespace DAL.TelleTor.DbConfiguration.AdminComm.BasicData;

public class AuthorityConfig : IEntityTypeConfiguration<AC_Authority>
{
    public void Configure(EntityTypeBuilder<AC_Authority> b)
    {
        b.HasKey(e => e.AuthorityCode).HasName("PK_Authority");

        b.ToTable("AC_Authority");

        b.Property(e => e.AuthoritySerial)
            .IsRequired()
            .HasMaxLength(20);
        b.Property(e => e.Name)
            .IsRequired()
            .HasMaxLength(150);
        b.Property(e => e.Arabic_Name)
            .IsRequired()
            .HasMaxLength(150);
        // The comment is written into the database schema as column metadata. It does not limit
        // which values EF accepts.
        b.Property(e => e.AuthorityKind)
            .IsRequired()
            .HasComment("1=CEO,2=AC,3=Other");
        b.Property(e => e.ExternalAuthoritySerial)
            .IsRequired(false)
            .HasMaxLength(20);
        // Always sent, so an inactive authority is stored inactive; the default serves other writers.
        b.Property(e => e.IsActive)
            .HasDefaultValueSql("((1))")
            .ValueGeneratedNever();
        b.Property(e => e.ShortName)
            .IsRequired(false)
            .HasMaxLength(50);
        b.Property(e => e.AuthorityLevel).IsRequired(false);

        b.Property(e => e.DepartmentCode)
            .IsRequired(false)
            .HasMaxLength(20);

        // WithMany() with no argument gives Location no collection of authorities. ClientSetNull
        // makes EF null LocationCode on tracked authorities when their location is deleted, but
        // adds no database cascade.
        b.HasOne(d => d.LocationCodeNavigation).WithMany()
            .HasForeignKey(d => d.LocationCode)
            .OnDelete(DeleteBehavior.ClientSetNull)
            .HasConstraintName("FK_AC_Authority_Location");
    }
}
