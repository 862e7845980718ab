/*
 * Maps SecurityUserAuthority, which links a security user to an AC_Authority with start, end,
 * creation and deletion dates and an IsDefault flag. The authority side reaches its links through
 * SecurityUserAuthorities, while the user side has no back collection.
 */
using DAL.TelleTor.Entities;
using DAL.TelleTor.Entities.AdminComm.BasicData;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace DAL.TelleTor.DbConfiguration.AdminComm.BasicData;

public class SecurityUserAuthorityConfig : IEntityTypeConfiguration<SecurityUserAuthority>
{
    public void Configure(EntityTypeBuilder<SecurityUserAuthority> builder)
    {
        builder.HasKey(e => e.SecurityUserAuthorityCode);

        builder.ToTable("SecurityUserAuthority");

        builder.Property(e => e.CreationDate).HasColumnType("datetime");
        builder.Property(e => e.DeletedDate).HasColumnType("datetime");
        // Stored as date, so any time part of EndDate and StartDate is dropped, unlike the
        // datetime creation and deletion stamps.
        builder.Property(e => e.EndDate).HasColumnType("date");
        // With a database default and no ValueGeneratedNever, EF may omit this column on insert
        // when the property holds its type's default. The database value 1 is then stored instead.
        builder.Property(e => e.IsDefault)
            .IsRequired()
            .HasDefaultValueSql("((1))");
        builder.Property(e => e.StartDate).HasColumnType("date");

        // ClientSetNull: deleting a tracked authority makes EF null AuthorityCode on its loaded
        // links, while the database itself does not cascade.
        builder.HasOne(d => d.AuthorityCodeNavigation).WithMany(a => a.SecurityUserAuthorities)
            .HasForeignKey(d => d.AuthorityCode)
            .OnDelete(DeleteBehavior.ClientSetNull)
            .HasConstraintName("FK_SecurityUserAuthority_AC_Authority");

        builder.HasOne(d => d.SecurityUserCodeNavigation).WithMany()
            .HasForeignKey(d => d.SecurityUserCode)
            .OnDelete(DeleteBehavior.ClientSetNull)
            .HasConstraintName("FK_SecurityUserAuthority_SecurityUser");
    }
}
