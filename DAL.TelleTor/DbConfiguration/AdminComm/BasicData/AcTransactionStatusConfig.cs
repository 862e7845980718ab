/*
 * Maps the AcTransactionStatus lookup onto AC_TransactionStatus for EF Core, with required names
 * limited to 150 characters, a 7-character colour and a visibility flag defaulted by the database.
 */
using DAL.TelleTor.Entities;
using DAL.TelleTor.Entities.AdminComm;
using DAL.TelleTor.Entities.AdminComm.BasicData;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace DAL.TelleTor.DbConfiguration.AdminComm.BasicData
{
    public class AcTransactionStatusConfig : IEntityTypeConfiguration<AcTransactionStatus>
    {
        public void Configure(EntityTypeBuilder<AcTransactionStatus> entity)
        {

            entity.HasKey(e => e.TransactionStatusCode);

            entity.ToTable("AC_TransactionStatus");

            // ValueGeneratedNever means callers must supply TransactionStatusCode on insert. A
            // duplicate code fails at SaveChanges with a key violation.
            entity.Property(e => e.TransactionStatusCode).ValueGeneratedNever();

            entity.Property(e => e.Arabic_Name)
                .IsRequired()
                .HasColumnName("Arabic_Name")
                .HasMaxLength(150);

            // HasDefaultValueSql makes SQL Server fill in 1 when EF Core leaves IsVisible out of
            // the INSERT.
            entity.Property(e => e.IsVisible)
                .IsRequired(true)
                .HasDefaultValueSql("((1))");

            entity.Property(e => e.Name)
                .IsRequired()
                .HasMaxLength(150);

            entity.Property(e => e.StatusColor)
                .IsRequired()
                .HasMaxLength(7);
        }

    }
}
