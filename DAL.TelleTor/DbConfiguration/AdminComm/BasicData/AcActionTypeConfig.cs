/*
 * Maps action types to the AC_ActionType table, keyed by ActionTypeCode, with two required names
 * of at most 150 characters each.
 */
using DAL.TelleTor.Entities.AdminComm.BasicData;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace DAL.TelleTor.DbConfiguration.AdminComm.BasicData;

public class AcActionTypeConfig : IEntityTypeConfiguration<AcActionType>
{
    public void Configure(EntityTypeBuilder<AcActionType> entity)
    {
        entity.HasKey(e => e.ActionTypeCode);

        entity.ToTable("AC_ActionType");

        // The column name is given explicitly and matches the property name, underscore included.
        entity.Property(e => e.Arabic_Name)
            .IsRequired()
            .HasMaxLength(150)
            .HasColumnName("Arabic_Name");
        entity.Property(e => e.Name)
            .IsRequired()
            .HasMaxLength(150);
    }
}
