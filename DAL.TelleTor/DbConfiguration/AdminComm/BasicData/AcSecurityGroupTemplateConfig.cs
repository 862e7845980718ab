/*
 * Maps AcSecurityGroupTemplate to the AC_SecurityGroupTemplate table with
 * SecurityGroupTemplateCode as a key named PK_SecurityGroupTemplate; no relationships or column
 * rules are set, so EF Core conventions cover every other property.
 */
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Microsoft.EntityFrameworkCore;
using DAL.TelleTor.Entities.AdminComm.BasicData;

namespace DAL.TelleTor.DbConfiguration.AdminComm.BasicData
{
    public class AcSecurityGroupTemplateConfig : IEntityTypeConfiguration<AcSecurityGroupTemplate>  
    {  
        public void Configure(EntityTypeBuilder<AcSecurityGroupTemplate> entity)  
        {  
            entity.HasKey(e => e.SecurityGroupTemplateCode).HasName("PK_SecurityGroupTemplate");  
            entity.ToTable("AC_SecurityGroupTemplate");  
        }  
    }  
}
