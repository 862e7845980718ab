/*
 * Maps EmailTemplateType to its table, with required English and Arabic names of at most 150
 * characters and a database default for HaveUserAccount.
 */
using DAL.TelleTor.Entities.AdminComm.BasicData;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace DAL.TelleTor.DbConfiguration.AdminComm.BasicData;

public class EmailTemplateTypeConfig : IEntityTypeConfiguration<EmailTemplateType>
{
    public void Configure(EntityTypeBuilder<EmailTemplateType> entity)
    {
        entity.HasKey(e => e.EmailTemplateTypeCode);

        entity.ToTable("EmailTemplateType");

        entity.Property(e => e.Arabic_Name)
            .IsRequired()
            .HasMaxLength(150)
            .HasColumnName("Arabic_Name");
        // The property is not marked ValueGeneratedNever, so EF may leave the column out of an
        // insert when the property holds its type's default value. The database then stores 1.
        entity.Property(e => e.HaveUserAccount)
            .IsRequired()
            .HasDefaultValueSql("((1))");
        entity.Property(e => e.Name)
            .IsRequired()
            .HasMaxLength(150);
    }
}
