/*
 * Maps employee-transaction statuses to AC_EmpTransactionStatus with a code key and three required
 * text columns: an Arabic name and a name of up to 150 characters each, plus StatusColor.
 */
using DAL.TelleTor.Entities;
using DAL.TelleTor.Entities.AdminComm;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using SharedKernel.Global;

namespace DAL.TelleTor.DbConfiguration.AdminComm
{
    public class AcEmpTransactionStatusConfig : IEntityTypeConfiguration<AcEmpTransactionStatus>
    {
        public void Configure(EntityTypeBuilder<AcEmpTransactionStatus> entity)
        {
            entity.HasKey(e => e.EmpTransactionStatusCode);

            entity.ToTable("AC_EmpTransactionStatus");

            entity.Property(e => e.Arabic_Name)
                .IsRequired()
                .HasMaxLength(150);

            entity.Property(e => e.Name)
                .IsRequired()
                .HasMaxLength(150);

            // A null StatusColor, or one longer than seven characters, fails when saved.
            entity.Property(e => e.StatusColor)
                .IsRequired()
                .HasMaxLength(7);
        }
    }
}
