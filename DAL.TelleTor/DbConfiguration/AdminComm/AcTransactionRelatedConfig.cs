/*
 * Maps AC_TransactionRelated as a self-referencing link between transactions: each row pairs
 * TransactionCode with TransactionRelatedCode, and both point at AC_Transaction. Because both keys
 * target the same entity, each relationship gets its own navigation and its own inverse collection
 * so EF Core keeps the two apart.
 */
using DAL.TelleTor.Entities.AdminComm;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace DAL.TelleTor.DbConfiguration.AdminComm
{
    public class AcTransactionRelatedConfig : IEntityTypeConfiguration<AcTransactionRelated>
    {
        public void Configure(EntityTypeBuilder<AcTransactionRelated> entity)
        {
            entity.HasKey(e => e.TransactionRelatedId);

            entity.ToTable("AC_TransactionRelated");

            // The column name differs from the property only in the casing of its last two
            // letters, so it is mapped explicitly.
            entity.Property(e => e.TransactionRelatedId).HasColumnName("TransactionRelatedID");

            entity.Property(e => e.CreationDate).HasColumnType("datetime");

            entity.Property(e => e.CreationDateHijri).HasMaxLength(10);

            entity.HasOne(d => d.TransactionNavigation)
                  .WithMany(p => p.TransactionRelatedNavigations)
                  .HasForeignKey(d => d.TransactionCode)
                  .OnDelete(DeleteBehavior.ClientSetNull)
                  .HasConstraintName("FK_AC_TransactionRelated_AC_Transaction1");

            // This inverse collection lists the rows in which a transaction appears as the related
            // one. Neither key cascades, so both sets of link rows must be cleared before a
            // transaction can be deleted.
            entity.HasOne(d => d.TransactionRelatedNavigation)
                  .WithMany(p => p.TransactionRelatedTransRelatedCodeNavigations)
                  .HasForeignKey(d => d.TransactionRelatedCode)
                  .OnDelete(DeleteBehavior.ClientSetNull)
                  .HasConstraintName("FK_AC_TransactionRelated_AC_Transaction");
        }
    }
}
