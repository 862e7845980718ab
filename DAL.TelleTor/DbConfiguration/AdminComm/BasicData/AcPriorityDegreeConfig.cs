/*
 * Maps AcPriorityDegree to the AC_PriorityDegree table, keyed by PriorityDegreeCode. It sets
 * required English and Arabic names, an optional color and a documented duration unit.
 */
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Microsoft.EntityFrameworkCore;
using DAL.TelleTor.Entities.AdminComm.BasicData;

namespace DAL.TelleTor.DbConfiguration.AdminComm.BasicData
{
    public class AcPriorityDegreeConfig : IEntityTypeConfiguration<AcPriorityDegree>  
    {  
        public void Configure(EntityTypeBuilder<AcPriorityDegree> entity)  
        {  
            // The primary key constraint is named PK_TransactionWeight, which differs from the
            // table name, so EF Core must be given it explicitly.
            entity.HasKey(e => e.PriorityDegreeCode).HasName("PK_TransactionWeight");  
            entity.ToTable("AC_PriorityDegree");  
            entity.Property(e => e.Arabic_Name)  
                .IsRequired()  
                .HasMaxLength(150)  
                .HasColumnName("Arabic_Name");  
            // IsRequired(false) lets DegreeColor be null, capped at 30 characters when set.
            entity.Property(e => e.DegreeColor)  
                .IsRequired(false)  
                .HasMaxLength(30);  
            // HasComment stores the code meanings in the schema: DurationType 1 is days, 2 hours
            // and 3 minutes.
            entity.Property(e => e.DurationType)  
                .HasComment("1:Day\r\n2:Hour\r\n3:Minute");  
            entity.Property(e => e.Name)  
                .IsRequired()  
                .HasMaxLength(150);  
        }  
    }  
}
