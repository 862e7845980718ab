using DAL.TelleTor.Entities;
using DAL.TelleTor.Entities.AdminComm.BasicData;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using SharedKernel.Global.Entities;

namespace DAL.TelleTor.DbConfiguration.AdminComm.BasicData;

/// <summary>
/// Maps SecurityUserLocation, pairing a security user with a Location. Neither Location nor
/// SecurityUser gets a back collection. Both keys use ClientSetNull, so deleting either parent
/// nulls the key only on tracked rows, and the database enforces the named foreign keys without
/// cascading.
/// </summary>
public class SecurityUserLocationConfig : IEntityTypeConfiguration<SecurityUserLocation>
{
    public void Configure(EntityTypeBuilder<SecurityUserLocation> entity)
    {
        entity.HasKey(e => e.SecurityUserLocationCode);

        entity.ToTable("SecurityUserLocation");

        entity.HasOne(d => d.LocationCodeNavigation).WithMany()
            .HasForeignKey(d => d.LocationCode)
            .OnDelete(DeleteBehavior.ClientSetNull)
            .HasConstraintName("FK_SecurityUserLocation_Location");

        entity.HasOne(d => d.SecurityUserCodeNavigation).WithMany()
            .HasForeignKey(d => d.SecurityUserCode)
            .OnDelete(DeleteBehavior.ClientSetNull)
            .HasConstraintName("FK_SecurityUserLocation_SecurityUser");
    }
}
