/*
 * Maps AcTrackDetail to AC_TrackDetail, keyed by TrackDetailCode, and ties each row to one track
 * and one user type, both with ClientSetNull delete behaviour.
 */
using DAL.TelleTor.Entities.AdminComm.BasicData;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace DAL.TelleTor.DbConfiguration.AdminComm.BasicData;

public class AcTrackDetailConfig : IEntityTypeConfiguration<AcTrackDetail>
{
    public void Configure(EntityTypeBuilder<AcTrackDetail> entity)
    {
        entity.HasKey(e => e.TrackDetailCode);

        entity.ToTable("AC_TrackDetail");

        // The track exposes its detail rows through its AC_TrackDetail collection, while the user
        // type uses AcTrackDetails.
        entity.HasOne(d => d.TrackCodeNavigation).WithMany(p => p.AC_TrackDetail)
            .HasForeignKey(d => d.TrackCode)
            .OnDelete(DeleteBehavior.ClientSetNull)
            .HasConstraintName("FK_AC_TrackDetail_AC_Track");

        // Deleting a tracked user type nulls UserTypeCode only on detail rows EF has loaded.
        entity.HasOne(d => d.UserTypeCodeNavigation).WithMany(p => p.AcTrackDetails)
            .HasForeignKey(d => d.UserTypeCode)
            .OnDelete(DeleteBehavior.ClientSetNull)
            .HasConstraintName("FK_AC_TrackDetail_UserType");
    }
}
