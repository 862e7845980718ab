/*
 * Maps files attached to a transaction to AC_TransactionFile, keyed by TransactionFileCode, and
 * links each file to its parent transaction.
 */
using DAL.TelleTor.Entities.AdminComm;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace DAL.TelleTor.DbConfiguration.AdminComm;

public class TransactionFileConfig : IEntityTypeConfiguration<TransactionFile>
{
    public void Configure(EntityTypeBuilder<TransactionFile> entity)
    {
        entity.HasKey(e => e.TransactionFileCode);

        entity.ToTable("AC_TransactionFile");

        // Unlike the decision file path, this path is not marked required. Only its length is
        // capped at 250 characters.
        entity.Property(e => e.FilePath).HasMaxLength(250);

        // The transaction keeps these files in TransactionFiles. Deleting it nulls the key only on
        // tracked files.
        entity.HasOne(d => d.TransactionCodeNavigation).WithMany(p => p.TransactionFiles)
            .HasForeignKey(d => d.TransactionCode)
            .OnDelete(DeleteBehavior.ClientSetNull)
            .HasConstraintName("FK_AC_TransactionFile_AC_Transaction");
    }
}
