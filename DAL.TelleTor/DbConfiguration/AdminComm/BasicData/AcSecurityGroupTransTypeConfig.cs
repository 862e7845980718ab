/*
 * Maps AcSecurityGroupTransType to AC_SecurityGroupTransType and links each row to a transaction
 * type through TransactionTypeCode.
 */
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Microsoft.EntityFrameworkCore;
using DAL.TelleTor.Entities.AdminComm.BasicData;

namespace DAL.TelleTor.DbConfiguration.AdminComm.BasicData
{
    public class AcSecurityGroupTransTypeConfig : IEntityTypeConfiguration<AcSecurityGroupTransType>  
    {  
        public void Configure(EntityTypeBuilder<AcSecurityGroupTransType> entity)  
        {  
            entity.HasKey(e => e.SecurityGroupTransTypeCode).HasName("PK_SecurityGroupTransType");  
            entity.ToTable("AC_SecurityGroupTransType");  
            // WithMany() with no argument means the transaction type exposes no collection of
            // these rows, and the constraint name is given explicitly.
            entity.HasOne(d => d.TransactionTypeCodeNavigation).WithMany()
                .HasForeignKey(d => d.TransactionTypeCode)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("FK_AC_SecurityGroupTransType_AC_TransactionType");
        }  
    }  
}
