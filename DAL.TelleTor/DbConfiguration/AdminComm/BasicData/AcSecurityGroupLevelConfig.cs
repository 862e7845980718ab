/*
 * Maps AcSecurityGroupLevel to AC_SecurityGroupLevel, keyed by SecurityGroupLevelCode, and links
 * each row to a user type through UserTypeCode.
 */
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Microsoft.EntityFrameworkCore;
using DAL.TelleTor.Entities.AdminComm.BasicData;

namespace DAL.TelleTor.DbConfiguration.AdminComm.BasicData
{
    public class AcSecurityGroupLevelConfig : IEntityTypeConfiguration<AcSecurityGroupLevel>  
    {  
        public void Configure(EntityTypeBuilder<AcSecurityGroupLevel> entity)  
        {  
            entity.HasKey(e => e.SecurityGroupLevelCode).HasName("PK_SecurityGroupLevel");  
            entity.ToTable("AC_SecurityGroupLevel");  
            // With ClientSetNull, deleting a tracked user type sets UserTypeCode to null on loaded
            // levels instead of cascading in the database.
            entity.HasOne(d => d.UserTypeCodeNavigation).WithMany()
                .HasForeignKey(d => d.UserTypeCode)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("FK_SecurityGroupLevel_UserType");
        }  
    }  
}
