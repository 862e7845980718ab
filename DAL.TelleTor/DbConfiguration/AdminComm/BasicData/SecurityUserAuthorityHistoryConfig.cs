/*
 * Maps SecurityUserAuthorityHistory rows. Each row is tied to one SecurityUserAuthority and
 * reachable from it through SecurityUserAuthorityHistories. It carries the same start, end,
 * creation and IsDefault columns as the link, though no DeletedDate column type is set here.
 */
using DAL.TelleTor.Entities.AdminComm.BasicData;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace DAL.TelleTor.DbConfiguration.AdminComm.BasicData;

public class SecurityUserAuthorityHistoryConfig : IEntityTypeConfiguration<SecurityUserAuthorityHistory>
{
    public void Configure(EntityTypeBuilder<SecurityUserAuthorityHistory> builder)
    {
        builder.HasKey(e => e.SecurityUserAuthorityHistoryCode);

        builder.ToTable("SecurityUserAuthorityHistory");

        builder.Property(e => e.CreationDate).HasColumnType("datetime");
        builder.Property(e => e.EndDate).HasColumnType("date");
        // As on the link table, EF may omit this column on insert when the property holds its
        // type's default, so the database stores 1.
        builder.Property(e => e.IsDefault)
            .IsRequired()
            .HasDefaultValueSql("((1))");
        builder.Property(e => e.StartDate).HasColumnType("date");

        // ClientSetNull nulls the key only on tracked history rows when their link is deleted.
        // Rows still in the database are not cascaded.
        builder.HasOne(d => d.SecurityUserAuthorityCodeNavigation).WithMany(p => p.SecurityUserAuthorityHistories)
            .HasForeignKey(d => d.SecurityUserAuthorityCode)
            .OnDelete(DeleteBehavior.ClientSetNull)
            .HasConstraintName("FK_SecurityUserAuthorityHistory_SecurityUserAuthority");
    }
}
