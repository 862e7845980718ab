/*
 * Maps UserType with a caller-supplied key, required English and Arabic names, and a database
 * default for IsVisible.
 */
using DAL.TelleTor.Entities.AdminComm.BasicData;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace DAL.TelleTor.DbConfiguration.AdminComm.BasicData;

public class UserTypeConfig : IEntityTypeConfiguration<UserType>
{
    public void Configure(EntityTypeBuilder<UserType> entity)
    {
        entity.HasKey(e => e.UserTypeCode);

        entity.ToTable("UserType");
        // The database does not generate this code, so every new row must set it. Reusing an
        // existing code fails on the primary key.
        entity.Property(e => e.UserTypeCode)
                   .ValueGeneratedNever();

        entity.Property(e => e.Arabic_Name)
            .IsRequired()
            .HasMaxLength(150)
            .HasColumnName("Arabic_Name");
        // With no ValueGeneratedNever, EF may leave this column out of an insert when the property
        // holds its type's default, and the database then stores 1.
        entity.Property(e => e.IsVisible)
            .IsRequired()
            .HasDefaultValueSql("((1))");
        entity.Property(e => e.Name)
            .IsRequired()
            .HasMaxLength(150);
    }
}
