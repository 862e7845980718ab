/*
 * Maps SecurityUser to the SecurityUser table, limiting its English and Arabic names to lengths
 * taken from shared constants and linking it to an employee without an inverse collection.
 */
namespace DAL.TelleTor.DbConfiguration;

using DAL.TelleTor.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using SharedKernel.TelleTor;
using SharedKernel.Global;

public class SecurityUserConfig : IEntityTypeConfiguration<SecurityUser>
{
    public void Configure(EntityTypeBuilder<SecurityUser> builder)
    {
        builder.HasKey(e => e.SecurityUserCode);
        builder.ToTable("SecurityUser");

        builder.Property(c => c.Name)
            .IsRequired()
            .HasMaxLength(PropertiesLengthFields.NameMaxLength);

        builder.Property(c => c.Arabic_Name)
            .IsRequired()
            .HasMaxLength(PropertiesLengthFields.Arabic_NameMaxLength);

        // No OnDelete is set, so the delete rule follows EF Core's default for the nullability of
        // EmployeeCode.
        builder.HasOne(d => d.EmployeeCodeNavigation)
            .WithMany()
            .HasForeignKey(d => d.EmployeeCode)
            .HasConstraintName("FK_SecurityUser_Employees");
    }
}
