/*
 * Maps files attached to a transaction reply to AC_TransactionReplyFile, keyed by
 * TransactionReplyFileCode, with an optional path of up to 250 characters.
 */
using DAL.TelleTor.Entities.AdminComm;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace DAL.TelleTor.DbConfiguration.AdminComm;

public class TransactionReplyFileConfig : IEntityTypeConfiguration<TransactionReplyFile>
{
    public void Configure(EntityTypeBuilder<TransactionReplyFile> entity)
    {
        entity.HasKey(e => e.TransactionReplyFileCode);

        entity.ToTable("AC_TransactionReplyFile");

        entity.Property(e => e.FilePath).HasMaxLength(250);

        // Here the navigation is TransactionReply rather than a ...CodeNavigation name, and it is
        // joined through TransactionReplyCode. A deleted reply nulls the key only on tracked
        // files.
        entity.HasOne(d => d.TransactionReply).WithMany(p => p.TransactionReplyFiles)
            .HasForeignKey(d => d.TransactionReplyCode)
            .OnDelete(DeleteBehavior.ClientSetNull)
            .HasConstraintName("FK_AC_TransactionReplyFile_AC_TransactionReply");
    }
}
