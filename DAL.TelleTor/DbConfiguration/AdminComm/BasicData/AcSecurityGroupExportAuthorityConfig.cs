/*
 * Maps AcSecurityGroupExportAuthority to AC_SecurityGroupExportAuthority and links each row to an
 * authority through AuthorityCode, with no reverse collection on the authority.
 */
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Microsoft.EntityFrameworkCore;
using DAL.TelleTor.Entities.AdminComm.BasicData;

namespace DAL.TelleTor.DbConfiguration.AdminComm.BasicData
{
    public class AcSecurityGroupExportAuthorityConfig : IEntityTypeConfiguration<AcSecurityGroupExportAuthority>  
    {  
        public void Configure(EntityTypeBuilder<AcSecurityGroupExportAuthority> entity)  
        {  
            // The key constraint is named PK_AC_SecurityGroupAuthority rather than after the
            // table, so the name is given explicitly.
            entity.HasKey(e => e.SecurityGroupAuthorityCode).HasName("PK_AC_SecurityGroupAuthority");  
            entity.ToTable("AC_SecurityGroupExportAuthority");  
            entity.HasOne(d => d.AuthorityCodeNavigation).WithMany()
                .HasForeignKey(d => d.AuthorityCode)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("FK_AC_SecurityGroupAuthority_AC_Authority");
        }  
    }  
}
