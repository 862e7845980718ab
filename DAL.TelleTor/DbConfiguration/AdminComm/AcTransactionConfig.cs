/*
 * Maps the AcTransaction entity onto the AC_Transaction table for Entity Framework Core. When this
 * configuration is applied to the model builder, it fixes the key, store types, lengths and
 * nullability. It also sets up the foreign keys to authority, priority, status, category,
 * employee-transaction and user rows. Several of these links use ClientSetNull, so EF clears the
 * key on tracked transactions in memory and the database constraint does not cascade.
 */
using DAL.TelleTor.Entities.AdminComm;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace DAL.TelleTor.DbConfiguration.AdminComm;

public class AcTransactionConfig : IEntityTypeConfiguration<AcTransaction>
{
    public void Configure(EntityTypeBuilder<AcTransaction> entity)
    {
        // The primary key constraint is named PK_Transaction instead of EF's default, which would
        // be built from the table name.
        entity.HasKey(e => e.TransactionCode).HasName("PK_Transaction");

        entity.ToTable("AC_Transaction");

        entity.Property(e => e.AuthoritySerial)
            .IsRequired(false)
            .HasMaxLength(20);
        entity.Property(e => e.Body)
            .IsRequired(false);
        entity.Property(e => e.AuthorityContent)
            .IsRequired(false);
        // The text is stored as a comment on the database column and documents the codes 1 for
        // Secret and 2 for Other; nothing here limits the value to those two.
        entity.Property(e => e.BodyConfidentialityDegree)
            .HasComment("1:Secret\r\n2:Other");
        entity.Property(e => e.ConfidentialityDegree)
            .HasComment("1:Secret\r\n2:Other");
        // Each date uses the datetime store type rather than the provider's default and has a
        // Hijri text companion capped at 10 characters.
        entity.Property(e => e.CreationDate).HasColumnType("datetime");
        entity.Property(e => e.CreationDateHijri)
            .IsRequired()
            .HasMaxLength(10);
        entity.Property(e => e.ModificationDate).HasColumnType("datetime");
        entity.Property(e => e.ModificationDateHijri)
            .IsRequired(false)
            .HasMaxLength(10);
        entity.Property(e => e.Subject)
            .IsRequired()
            .HasMaxLength(150);
        entity.Property(e => e.TransactionDate).HasColumnType("datetime");
        entity.Property(e => e.TransactionDateHijri)
            .IsRequired()
            .HasMaxLength(10);

        // WithMany() with no argument gives the authority no collection of its transactions.
        // Deleting a tracked authority nulls AuthorityCode only on transactions EF has loaded.
        entity.HasOne(d => d.AuthorityRelease).WithMany()
            .HasForeignKey(d => d.AuthorityCode)
            .OnDelete(DeleteBehavior.ClientSetNull)
            .HasConstraintName("FK_AC_Transaction_AC_Authority");

        entity.HasOne(d => d.PriorityDegree).WithMany(p => p.AcTransactions)
            .HasForeignKey(d => d.PriorityDegreeCode)
            .OnDelete(DeleteBehavior.ClientSetNull)
            .HasConstraintName("FK_AC_Transaction_AC_PriorityDegree");

        entity.HasOne(d => d.TransactionStatusCodeNavigation).WithMany(p => p.AcTransactions)
            .HasForeignKey(d => d.TransactionStatusCode)
            .OnDelete(DeleteBehavior.ClientSetNull)
            .HasConstraintName("FK_AC_Transaction_AC_TransactionStatus");

        // No OnDelete is given here or for the employee-transaction and modified-user links, so EF
        // picks the delete behaviour by convention from whether the key property is nullable.
        entity.HasOne(d => d.TransactionCategoryCodeNavigation).WithMany(p => p.AcTransactions)
            .HasForeignKey(d => d.TransactionCategoryCode)
            .HasConstraintName("FK_AC_Transaction_AC_TransactionCategory");

        entity.HasOne(d => d.EmpTransaction).WithMany(p => p.AcTransactions)
            .HasForeignKey(d => d.EmpTransactionCode)
            .HasConstraintName("FK_AC_Transaction_AC_EmpTransaction");

        // Two foreign keys point at the user table, so each has its own navigation and constraint
        // name.
        entity.HasOne(d => d.CreatedByNavigation).WithMany()
            .HasForeignKey(d => d.CreatedBy)
            .OnDelete(DeleteBehavior.ClientSetNull)
            .HasConstraintName("FK_AC_Transaction_CreatedUsers");

        entity.HasOne(d => d.ModifiedByNavigation).WithMany()
            .HasForeignKey(d => d.ModifiedBy)
            .HasConstraintName("FK_AC_Transaction_ModifiedUsers");
    }
}
