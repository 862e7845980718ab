/*
 * Maps AcTransactionHistory onto the AC_TransactionHistory table for EF Core, setting its key,
 * column types and lengths, and seven foreign keys to its transaction, reply, status, export and
 * release authorities, and the changing and receiving users. Configure only declares model
 * metadata and reads or writes no rows.
 */
using DAL.TelleTor.Entities;
using DAL.TelleTor.Entities.AdminComm;
using DAL.TelleTor.Entities.AdminComm.BasicData;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace DAL.TelleTor.DbConfiguration.AdminComm.BasicData
{
    public class AcTransactionHistoryConfig : IEntityTypeConfiguration<AcTransactionHistory>
    {
        public void Configure(EntityTypeBuilder<AcTransactionHistory> entity)
        {
            entity.HasKey(e => e.TransactionHistoryCode);

            entity.ToTable("AC_TransactionHistory");

            // SQL Server datetime rounds to roughly 3 ms steps and rejects years before 1753,
            // unlike datetime2.
            entity.Property(e => e.ChangeDate).HasColumnType("datetime");

            // The Hijri text is stored beside ChangeDate. Nothing here keeps the two in step, and
            // the database rejects values longer than 10 characters.
            entity.Property(e => e.ChangeDateHijri).IsRequired().HasMaxLength(10);

            entity.Property(e => e.Comment).HasMaxLength(500);

            entity.Property(e => e.ReceivingDate).HasColumnType("datetime");

            entity.Property(e => e.ReceivingDateHijri).HasMaxLength(10);

            // With ClientSetNull, deleting a tracked transaction makes EF Core null
            // TransactionCode on loaded history rows, while the database constraint does no
            // cascade. If the column is non-nullable, SaveChanges fails instead.
            entity.HasOne(d => d.TransactionCodeNavigation)
                .WithMany(p => p.TransactionHistories)
                .HasForeignKey(d => d.TransactionCode)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("FK_AC_TransactionHistory_AC_Transaction");

            // No OnDelete is given, so EF Core's default applies: cascade for a non-nullable key
            // and client set-null for a nullable one.
            entity.HasOne(d => d.TransactionReplyCodeNavigation)
                .WithMany(p => p.AcTransactionHistories)
                .HasForeignKey(d => d.TransactionReplyCode)
                .HasConstraintName("FK_AC_TransactionHistory_AC_TransactionReply");

            entity.HasOne(d => d.TransactionStatusCodeNavigation)
                .WithMany(p => p.AcTransactionHistories)
                .HasForeignKey(d => d.TransactionStatusCode)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("FK_AC_TransactionHistory_AC_TransactionStatus");

            entity.HasOne(d => d.AC_AuthorityExport)
                .WithMany(p => p.TransactionHistoryAuthorityExport)
                .HasForeignKey(d => d.AuthorityExportCode)
                .HasConstraintName("FK_AC_TransactionHistory_AC_AuthorityExport");

            entity.HasOne(d => d.AC_AuthorityRelease)
                .WithMany(p => p.TransactionHistoryAuthorityRelease)
                .HasForeignKey(d => d.AuthorityReleaseCode)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("FK_AC_TransactionHistory_AC_AuthorityRelease");

            // WithMany() with no argument gives the user entity no collection back, so this link
            // is navigable only from the history row.
            entity.HasOne(d => d.ChangedByNavigation)
                .WithMany()
                .HasForeignKey(d => d.ChangedBy)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("FK_AC_TransactionHistory_SecurityUser");

            entity.HasOne(d => d.RecievedByNavigation)
                .WithMany()
                .HasForeignKey(d => d.RecievedBy)
                .HasConstraintName("FK_AC_TransactionHistory_ReceiverUser");
        }
    }
}
