/*
 * Maps AcSecurityUserExportAuthority to AC_SecurityUserExportAuthority and ties each row to both
 * an authority and a security user. Each link is a foreign key with client-side null-on-delete.
 */
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Microsoft.EntityFrameworkCore;
using DAL.TelleTor.Entities.AdminComm.BasicData;
using DAL.TelleTor.Entities;

namespace DAL.TelleTor.DbConfiguration.AdminComm.BasicData
{
    public class AcSecurityUserExportAuthorityConfig : IEntityTypeConfiguration<AcSecurityUserExportAuthority>  
    {  
        public void Configure(EntityTypeBuilder<AcSecurityUserExportAuthority> entity)  
        {  
            // The key constraint is named PK_AC_SecurityUserAuthority rather than after the table.
            entity.HasKey(e => e.SecurityUserAuthorityCode).HasName("PK_AC_SecurityUserAuthority");  
            entity.ToTable("AC_SecurityUserExportAuthority");  
            entity.HasOne(d => d.AuthorityCodeNavigation).WithMany()
                .HasForeignKey(d => d.AuthorityCode)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("FK_AC_SecurityUserAuthority_AC_Authority");
            // Deleting a tracked security user nulls SecurityUserCode on loaded rows; rows not
            // loaded into the context are not changed by EF Core, so the database constraint
            // decides.
            entity.HasOne(d => d.SecurityUserCodeNavigation).WithMany()
                .HasForeignKey(d => d.SecurityUserCode)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("FK_AC_SecurityUserAuthority_SecurityUser");
        }  
    }  
}
