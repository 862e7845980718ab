/*
 * Maps the AcDecisionType entity to the AC_DecisionType table for Entity Framework Core, keyed by
 * DecisionTypeCode, with three required string columns capped at 150, 10 and 150 characters.
 */
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Microsoft.EntityFrameworkCore;
using DAL.TelleTor.Entities.AdminComm.BasicData;

namespace DAL.TelleTor.DbConfiguration.AdminComm.BasicData
{
    public class AcDecisionTypeConfig : IEntityTypeConfiguration<AcDecisionType>  
    {  
        public void Configure(EntityTypeBuilder<AcDecisionType> entity)  
        {  
            entity.HasKey(e => e.DecisionTypeCode);  
            entity.ToTable("AC_DecisionType");  
            // HasColumnName pins the column to Arabic_Name, so renaming the property does not
            // rename the column.
            entity.Property(e => e.Arabic_Name)  
                .IsRequired()  
                .HasMaxLength(150)  
                .HasColumnName("Arabic_Name");  
            // HasMaxLength sets the column size, and EF Core does not check it before saving.
            entity.Property(e => e.DecisionTypeSerial)  
                .IsRequired()  
                .HasMaxLength(10);  
            entity.Property(e => e.Name)  
                .IsRequired()  
                .HasMaxLength(150);  
        }  
    }  
}
