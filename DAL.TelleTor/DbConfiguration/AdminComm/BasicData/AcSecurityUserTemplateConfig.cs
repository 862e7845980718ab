/*
 * Maps AcSecurityUserTemplate to AC_SecurityUserTemplate, joining a security user to an email
 * template type and a transaction template. The email template type and the transaction template
 * each expose an AcSecurityUserTemplates collection, so these rows can be reached from either
 * side, while the security user has no such collection.
 */
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Microsoft.EntityFrameworkCore;
using DAL.TelleTor.Entities.AdminComm.BasicData;
using DAL.TelleTor.Entities;

namespace DAL.TelleTor.DbConfiguration.AdminComm.BasicData
{
    public class AcSecurityUserTemplateConfig : IEntityTypeConfiguration<AcSecurityUserTemplate>  
    {  
        public void Configure(EntityTypeBuilder<AcSecurityUserTemplate> entity)  
        {  
            // Unlike most keys configured here, this primary key gets no explicit constraint name,
            // so EF Core's default name applies.
            entity.HasKey(e => e.SecurityUserTemplateCode);  
            entity.ToTable("AC_SecurityUserTemplate");  
            entity.HasOne(d => d.EmailTemplateTypeCodeNavigation).WithMany(p => p.AcSecurityUserTemplates)
                .HasForeignKey(d => d.EmailTemplateTypeCode)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("FK_AC_SecurityUserTemplate_EmailTemplateType");
            entity.HasOne(d => d.SecurityUserCodeNavigation).WithMany()
                .HasForeignKey(d => d.SecurityUserCode)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("FK_AC_SecurityUserTemplate_SecurityUser");
            entity.HasOne(d => d.TransactionTemplateCodeNavigation).WithMany(p => p.AcSecurityUserTemplates)
                .HasForeignKey(d => d.TransactionTemplateCode)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("FK_AC_SecurityUserTemplate_AC_TransactionTemplate");
        }  
    }  
}
