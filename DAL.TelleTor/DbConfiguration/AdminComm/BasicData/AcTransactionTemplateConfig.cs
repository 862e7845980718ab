/*
 * Maps AcTransactionTemplate onto AC_TransactionTemplate for EF Core, requiring both names and the
 * Body text, and tying each template to an email template type.
 */
using DAL.TelleTor.Entities.AdminComm.BasicData;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace DAL.TelleTor.DbConfiguration.AdminComm.BasicData
{
    public class AcTransactionTemplateConfig : IEntityTypeConfiguration<AcTransactionTemplate>
    {
        public void Configure(EntityTypeBuilder<AcTransactionTemplate> entity)
        {
            // The key constraint is named explicitly, so the model uses this exact name rather
            // than one derived from the table name.
            entity.HasKey(e => e.TransactionTemplateCode)
                    .HasName("PK_AC_TransactionTemplet");

            entity.ToTable("AC_TransactionTemplate");

            entity.Property(e => e.Arabic_Name)
                .IsRequired()
                .HasColumnName("Arabic_Name")
                .HasMaxLength(150);

            entity.Property(e => e.Body).IsRequired();

            entity.Property(e => e.Name)
                .IsRequired()
                .HasMaxLength(150);

            // Under ClientSetNull, deleting a tracked email template type makes EF Core null
            // EmailTemplateTypeCode on loaded templates. The database constraint does not cascade,
            // and a non-nullable key makes SaveChanges throw.
            entity.HasOne(d => d.EmailTemplateTypeCodeNavigation)
                    .WithMany(p => p.AcTransactionTemplates)
                    .HasForeignKey(d => d.EmailTemplateTypeCode)
                    .OnDelete(DeleteBehavior.ClientSetNull)
                    .HasConstraintName("FK_AC_TransactionTemplet_EmailTemplateType");

        }

    }
}
