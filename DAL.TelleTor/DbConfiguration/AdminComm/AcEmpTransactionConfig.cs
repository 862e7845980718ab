/*
 * Configures how EF Core maps AcEmpTransaction to the AC_EmpTransaction table: its key, the sizes
 * and SQL types of its date, Hijri and subject columns, and nine foreign keys to the creating and
 * modifying users, employee, location, status, priority, track, transaction type and user type.
 * Relationships whose principal exposes an AcEmpTransactions collection use WithMany(p =>
 * p.AcEmpTransactions), and the rest use WithMany() with no inverse navigation. Each constraint
 * gets an explicit name, so the model matches those exact database constraint names.
 */
namespace DAL.TelleTor.DbConfiguration.AdminComm;

using DAL.TelleTor.Entities.AdminComm;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using SharedKernel.Global;

public class AcEmpTransactionConfig : IEntityTypeConfiguration<AcEmpTransaction>
{
    public void Configure(EntityTypeBuilder<AcEmpTransaction> entity)
    {
        entity.HasKey(e => e.EmpTransactionCode);

        entity.ToTable("AC_EmpTransaction");

        // The three DateTime columns take their SQL type from a shared constant instead of EF
        // Core's default mapping for DateTime.
        entity.Property(e => e.CreationDate)
            .HasColumnType(PropertiesDataTypeSQL.DataTypeDateTime);

        // Hijri strings are capped at 10 characters; CreationDateHijri and TransactionDateHijri
        // are required, while ModificationDateHijri may be null.
        entity.Property(e => e.CreationDateHijri)
            .IsRequired()
            .HasMaxLength(10);

        entity.Property(e => e.ModificationDate)
            .HasColumnType(PropertiesDataTypeSQL.DataTypeDateTime);

        entity.Property(e => e.ModificationDateHijri)
            .HasMaxLength(10);

        entity.Property(e => e.Subject)
            .IsRequired()
            .HasMaxLength(150);

        entity.Property(e => e.TransactionDate)
            .HasColumnType(PropertiesDataTypeSQL.DataTypeDateTime);

        entity.Property(e => e.TransactionDateHijri)
            .IsRequired()
            .HasMaxLength(10);

        // ClientSetNull keeps the database foreign key from cascading; when a tracked principal is
        // deleted, EF Core sets this key to null only on dependents it has loaded.
        entity.HasOne(d => d.CreatedByNavigation)
            .WithMany()
            .HasForeignKey(d => d.CreatedBy)
            .OnDelete(DeleteBehavior.ClientSetNull)
            .HasConstraintName("FK_AC_EmpTransaction_CreatedUser");

        entity.HasOne(d => d.EmpTransactionStatusCodeNavigation)
            .WithMany(p => p.AcEmpTransactions)
            .HasForeignKey(d => d.EmpTransactionStatusCode)
            .OnDelete(DeleteBehavior.ClientSetNull)
            .HasConstraintName("FK_AC_EmpTransaction_AC_EmpTransactionStatus");

        entity.HasOne(d => d.EmployeeCodeNavigation)
            .WithMany()
            .HasForeignKey(d => d.EmployeeCode)
            .OnDelete(DeleteBehavior.ClientSetNull)
            .HasConstraintName("FK_AC_EmpTransaction_Employees");

        entity.HasOne(d => d.LocationCodeNavigation)
            .WithMany()
            .HasForeignKey(d => d.LocationCode)
            .OnDelete(DeleteBehavior.ClientSetNull)
            .HasConstraintName("FK_AC_EmpTransaction_Location");

        // ModifiedBy, TrackCode and UserTypeCode set no OnDelete, so EF Core's default applies:
        // ClientSetNull for an optional key, Cascade for a required one.
        entity.HasOne(d => d.ModifiedByNavigation)
            .WithMany()
            .HasForeignKey(d => d.ModifiedBy)
            .HasConstraintName("FK_AC_EmpTransaction_ModifiedUser");

        entity.HasOne(d => d.PriorityDegreeCodeNavigation)
            .WithMany(p => p.AcEmpTransactions)
            .HasForeignKey(d => d.PriorityDegreeCode)
            .OnDelete(DeleteBehavior.ClientSetNull)
            .HasConstraintName("FK_AC_EmpTransaction_AC_PriorityDegree");

        entity.HasOne(d => d.TrackCodeNavigation)
            .WithMany(p => p.AcEmpTransactions)
            .HasForeignKey(d => d.TrackCode)
            .HasConstraintName("FK_AC_EmpTransaction_AC_Track");

        entity.HasOne(d => d.TransactionTypeCodeNavigation)
            .WithMany(p => p.AcEmpTransactions)
            .HasForeignKey(d => d.TransactionTypeCode)
            .OnDelete(DeleteBehavior.ClientSetNull)
            .HasConstraintName("FK_AC_EmpTransaction_AC_TransactionType");

        entity.HasOne(d => d.UserTypeCodeNavigation)
            .WithMany(p => p.AcEmpTransactions)
            .HasForeignKey(d => d.UserTypeCode)
            .HasConstraintName("FK_AC_EmpTransaction_UserType");
    }
}
