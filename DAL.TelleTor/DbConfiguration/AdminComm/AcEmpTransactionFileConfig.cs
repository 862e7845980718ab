/*
 * Maps AcEmpTransactionFile to AC_EmpTransactionFile with a required path of at most 250
 * characters, linking each file to the transaction whose TransactionFiles collection holds it.
 */
namespace DAL.TelleTor.DbConfiguration.AdminComm;

using DAL.TelleTor.Entities.AdminComm;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

public class AcEmpTransactionFileConfig : IEntityTypeConfiguration<AcEmpTransactionFile>
{
    public void Configure(EntityTypeBuilder<AcEmpTransactionFile> entity)
    {
        entity.HasKey(e => e.EmpTransactionFileCode);

        entity.ToTable("AC_EmpTransactionFile");

        entity.Property(e => e.FilePath)
            .IsRequired()
            .HasMaxLength(250);

        // Deleting a transaction does not cascade to its files; EF Core only nulls this key on
        // files it has loaded.
        entity.HasOne(d => d.EmpTransactionCodeNavigation)
            .WithMany(p => p.TransactionFiles)
            .HasForeignKey(d => d.EmpTransactionCode)
            .OnDelete(DeleteBehavior.ClientSetNull)
            .HasConstraintName("FK_AC_EmpTransactionFile_AC_EmpTransaction");
    }
}
