/*
 * Maps AcSecurityUserLevel to AC_SecurityUserLevel and links each row to a security user and a
 * user type; neither principal exposes a collection of these rows.
 */
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Microsoft.EntityFrameworkCore;
using DAL.TelleTor.Entities.AdminComm.BasicData;
using DAL.TelleTor.Entities;

namespace DAL.TelleTor.DbConfiguration.AdminComm.BasicData
{
    public class AcSecurityUserLevelConfig : IEntityTypeConfiguration<AcSecurityUserLevel>  
    {  
        public void Configure(EntityTypeBuilder<AcSecurityUserLevel> entity)  
        {  
            // The key and both foreign key constraint names omit the AC_ prefix that the table
            // name carries.
            entity.HasKey(e => e.SecurityUserLevelCode).HasName("PK_SecurityUserLevel");  
            entity.ToTable("AC_SecurityUserLevel");  
            entity.HasOne(d => d.SecurityUserCodeNavigation).WithMany()
                .HasForeignKey(d => d.SecurityUserCode)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("FK_SecurityUserLevel_SecurityUser");
            // As with the security user link, ClientSetNull only clears UserTypeCode on levels
            // loaded in the context when their user type is deleted.
            entity.HasOne(d => d.UserTypeCodeNavigation).WithMany()
                .HasForeignKey(d => d.UserTypeCode)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("FK_SecurityUserLevel_UserType");
        }  
    }  
}
