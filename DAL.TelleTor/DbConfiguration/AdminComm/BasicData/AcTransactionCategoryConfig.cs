/*
 * Maps AcTransactionCategory to AC_TransactionCategory, keyed by TransactionCategoryCode, with two
 * required names. Its link to transactions is configured from the transaction side in
 * AcTransactionConfig.
 */
using DAL.TelleTor.Entities.AdminComm.BasicData;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace DAL.TelleTor.DbConfiguration.AdminComm.BasicData;

public class AcTransactionCategoryConfig : IEntityTypeConfiguration<AcTransactionCategory>
{
    public void Configure(EntityTypeBuilder<AcTransactionCategory> entity)
    {
        entity.HasKey(e => e.TransactionCategoryCode);

        entity.ToTable("AC_TransactionCategory");

        // The name columns are sized to 150 characters, larger than the 100 used for track names.
        entity.Property(e => e.Arabic_Name)
            .IsRequired()
            .HasMaxLength(150)
            .HasColumnName("Arabic_Name");
        entity.Property(e => e.Name)
            .IsRequired()
            .HasMaxLength(150);
    }
}
