/*
 * Maps employee-transaction history rows to AC_EmpTransactionHistory, each recording a change with
 * its date, Hijri date string, comment and receiving date. Four foreign keys tie a row to its
 * transaction, the status it held, and the users it came from and went to. The transaction and
 * status links have inverse collections on their principals; the user links have none. The
 * datetime column type is read from the shared PropertiesDataTypeSQL constant instead of a
 * literal.
 */
using DAL.TelleTor.Entities;
using DAL.TelleTor.Entities.AdminComm;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using SharedKernel.Global;

namespace DAL.TelleTor.DbConfiguration.AdminComm
{
    public class AcEmpTransactionHistoryConfig : IEntityTypeConfiguration<AcEmpTransactionHistory>
    {
        public void Configure(EntityTypeBuilder<AcEmpTransactionHistory> entity)
        {
            entity.HasKey(e => e.EmpTransactionHistoryCode);
            entity.ToTable("AC_EmpTransactionHistory");

            // Changing the shared constant changes this column's type in the next migration.
            entity.Property(e => e.ChangeDate).HasColumnType(PropertiesDataTypeSQL.DataTypeDateTime);

            // Required and capped at ten characters, so saving a null or a longer value is
            // rejected by the database.
            entity.Property(e => e.ChangeDateHijri)
                .IsRequired()
                .HasMaxLength(10);
            ;
            entity.Property(e => e.Comment).HasMaxLength(500);

            entity.Property(e => e.ReceivingDate).HasColumnType(PropertiesDataTypeSQL.DataTypeDateTime);
            entity.Property(e => e.ReceivingDateHijri).HasMaxLength(10);

            entity.HasOne(d => d.EmpTransactionCodeNavigation)
                .WithMany(p => p.TransactionHistories)
                .HasForeignKey(d => d.EmpTransactionCode)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("FK_AC_EmpTransactionHistory_AC_EmpTransaction");

            // Deleting a status is not cascaded by the database. Stored history rows that still
            // reference it make the delete fail at the constraint unless their keys are cleared
            // first.
            entity.HasOne(d => d.EmpTransactionStatusCodeNavigation)
                 .WithMany(p => p.AcEmpTransactionHistories)
                 .HasForeignKey(d => d.EmpTransactionStatusCode)
                 .OnDelete(DeleteBehavior.ClientSetNull)
                 .HasConstraintName("FK_AC_EmpTransactionHistory_AC_EmpTransactionStatus");

            entity.HasOne(d => d.FromUserCodeNavigation)
                .WithMany()
                .HasForeignKey(d => d.FromUserCode)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("FK_AC_EmpTransactionHistory_FromUser");

            // Unlike FromUserCode, no delete behavior is set here, so the default for this key's
            // nullability applies.
            entity.HasOne(d => d.ToUserCodeNavigation)
                .WithMany()
                .HasForeignKey(d => d.ToUserCode)
                .HasConstraintName("FK_AC_EmpTransactionHistory_ToUser");
        }
    }
}
