/*
 * Maps the link between a decision and a location to the AC_DecisionLocation table, with its own
 * DecisionLocationCode key and a foreign key to each side.
 */
using DAL.TelleTor.Entities.AdminComm;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace DAL.TelleTor.DbConfiguration.AdminComm;

public class Ac_DecisionLocationConfig : IEntityTypeConfiguration<Ac_DecisionLocation>
{
    public void Configure(EntityTypeBuilder<Ac_DecisionLocation> entity)
    {
        entity.HasKey(e => e.DecisionLocationCode);

        entity.ToTable("AC_DecisionLocation");

        // The decision side has a DecisionLocations collection. Deleting a decision nulls
        // DecisionCode only on tracked rows, and no cascade is set in the database.
        entity.HasOne(d => d.DecisionCodeNavigation).WithMany(p => p.DecisionLocations)
            .HasForeignKey(d => d.DecisionCode)
            .OnDelete(DeleteBehavior.ClientSetNull)
            .HasConstraintName("FK_AC_DecisionLocation_AC_Decision");

        // WithMany() with no argument means the location entity has no collection of these rows,
        // so the link can only be followed from this side.
        entity.HasOne(d => d.LocationCodeNavigation).WithMany()
            .HasForeignKey(d => d.LocationCode)
            .OnDelete(DeleteBehavior.ClientSetNull)
            .HasConstraintName("FK_AC_DecisionLocation_Location");
    }
}
