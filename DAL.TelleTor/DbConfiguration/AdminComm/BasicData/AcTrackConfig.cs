/*
 * Maps AcTrack to the AC_Track table, keyed by TrackCode, with two required names of up to 100
 * characters and a link to the transaction type that lists its tracks in AcTracks.
 */
using DAL.TelleTor.Entities.AdminComm.BasicData;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace DAL.TelleTor.DbConfiguration.AdminComm.BasicData;

public class AcTrackConfig : IEntityTypeConfiguration<AcTrack>
{
    public void Configure(EntityTypeBuilder<AcTrack> entity)
    {
        entity.HasKey(e => e.TrackCode);

        entity.ToTable("AC_Track");

        entity.Property(e => e.Arabic_Name)
            .IsRequired()
            .HasMaxLength(100)
            .HasColumnName("Arabic_Name");
        entity.Property(e => e.Name)
            .IsRequired()
            .HasMaxLength(100);

        // With ClientSetNull, deleting a tracked transaction type sets TransactionTypeCode to null
        // on loaded tracks, and the database constraint does not cascade.
        entity.HasOne(d => d.TransactionTypeCodeNavigation).WithMany(p => p.AcTracks)
            .HasForeignKey(d => d.TransactionTypeCode)
            .OnDelete(DeleteBehavior.ClientSetNull)
            .HasConstraintName("FK_AC_Track_AC_TransactionType");
    }
}
