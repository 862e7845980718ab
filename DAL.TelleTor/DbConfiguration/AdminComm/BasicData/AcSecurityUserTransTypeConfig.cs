/*
 * Maps AcSecurityUserTransType to AC_SecurityUserTransType, linking each row to a security user
 * and a transaction type. Both links use client-side null-on-delete, and neither side exposes a
 * reverse collection.
 */
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Microsoft.EntityFrameworkCore;
using DAL.TelleTor.Entities.AdminComm.BasicData;
using DAL.TelleTor.Entities;

namespace DAL.TelleTor.DbConfiguration.AdminComm.BasicData
{
    public class AcSecurityUserTransTypeConfig : IEntityTypeConfiguration<AcSecurityUserTransType>  
    {  
        public void Configure(EntityTypeBuilder<AcSecurityUserTransType> entity)  
        {  
            entity.HasKey(e => e.SecurityUserTransTypeCode).HasName("PK_SecurityUserTransType");  
            entity.ToTable("AC_SecurityUserTransType");  
            entity.HasOne(d => d.SecurityUserCodeNavigation).WithMany()
                .HasForeignKey(d => d.SecurityUserCode)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("FK_AC_SecurityUserTransType_SecurityUser");
            // This mirrors the transaction type link in AcSecurityGroupTransType, but its
            // constraint name carries this table's prefix, since constraint names must differ
            // within one schema.
            entity.HasOne(d => d.TransactionTypeCodeNavigation).WithMany()
                .HasForeignKey(d => d.TransactionTypeCode)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("FK_AC_SecurityUserTransType_AC_TransactionType");
        }  
    }  
}
