/*
 * Maps AcTransactionType onto AC_TransactionType for EF Core, with a named primary key and two
 * required names of at most 150 characters.
 */
using DAL.TelleTor.Entities.AdminComm.BasicData;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace DAL.TelleTor.DbConfiguration.AdminComm.BasicData
{
    public class AcTransactionTypeConfig : IEntityTypeConfiguration<AcTransactionType>
    {
        public void Configure(EntityTypeBuilder<AcTransactionType> entity)
        {
            // HasName pins the key constraint name that migrations create and compare against.
            entity.HasKey(e => e.TransactionTypeCode)
                    .HasName("PK_TransactionType");

            entity.ToTable("AC_TransactionType");

            entity.Property(e => e.Arabic_Name)
                .IsRequired()
                .HasColumnName("Arabic_Name")
                .HasMaxLength(150);

            entity.Property(e => e.Name)
                .IsRequired()
                .HasMaxLength(150);
            
        }
       
    }
}
