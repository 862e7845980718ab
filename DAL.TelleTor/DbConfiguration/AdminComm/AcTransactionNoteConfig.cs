/*
 * Maps free-text notes on a transaction to AC_TransactionNotes. Each note holds up to 500
 * characters, a creation timestamp and a Hijri date string, and is listed in its transaction's
 * TransactionNotes collection.
 */
using DAL.TelleTor.Entities.AdminComm;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using SharedKernel.Global;

namespace DAL.TelleTor.DbConfiguration.AdminComm
{
    public class AcTransactionNoteConfig : IEntityTypeConfiguration<AcTransactionNote>
    {
        public void Configure(EntityTypeBuilder<AcTransactionNote> entity)
        {
            entity.HasKey(e => e.TransactionNoteCode );

            entity.ToTable("AC_TransactionNotes");

            entity.Property(e => e.CreationDate).HasColumnType("datetime");

            // IsFixedLength with length ten makes this a fixed-width column, so SQL Server pads
            // shorter values with trailing spaces and reads return them padded; compare trimmed
            // values.
            entity.Property(e => e.CreationDateHijri)
                .IsFixedLength()
                .HasMaxLength(10);

            entity.Property(e => e.Note).HasMaxLength(500);

            entity.HasOne(d => d.TransactionCodeNavigation)
                .WithMany(p => p.TransactionNotes)
                .HasForeignKey(d => d.TransactionCode)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("FK_AC_TransactionNotes_AC_Transaction");
        }
    }
}
