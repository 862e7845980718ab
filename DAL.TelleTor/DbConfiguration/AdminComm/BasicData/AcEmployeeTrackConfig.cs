/*
 * Maps AcEmployeeTrack to AC_EmployeeTrack with three many-to-one links: to a transaction type, an
 * employee and a track. Only the transaction type side exposes a reverse collection,
 * AcEmployeeTracks.
 */
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Microsoft.EntityFrameworkCore;
using DAL.TelleTor.Entities.AdminComm.BasicData;
using SharedKernel.Global.Entities;

namespace DAL.TelleTor.DbConfiguration.AdminComm.BasicData
{
    public class AcEmployeeTrackConfig : IEntityTypeConfiguration<AcEmployeeTrack>  
    {  
        public void Configure(EntityTypeBuilder<AcEmployeeTrack> entity)  
        {  
            entity.HasKey(e => e.EmployeeTrackCode);  
            entity.ToTable("AC_EmployeeTrack");  
            // With ClientSetNull, EF Core sets the foreign key to null on tracked dependents when
            // the principal is deleted, and no cascade is configured in the database.
            entity.HasOne(d => d.TransactionTypeCodeNavigation).WithMany(p => p.AcEmployeeTracks)
                .HasForeignKey(d => d.TransactionTypeCode)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("FK_AC_EmployeeTrack_AC_TransactionType");
            entity.HasOne(d => d.EmployeeCodeNavigation).WithMany()
                .HasForeignKey(d => d.EmployeeCode)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("FK_AC_EmployeeTrack_Employees");
            // No OnDelete is set here, so this link takes EF Core's default delete behaviour,
            // which depends on whether TrackCode is nullable.
            entity.HasOne(d => d.TrackCodeNavigation).WithMany()
                .HasForeignKey(d => d.TrackCode)
                .HasConstraintName("FK_AC_EmployeeTrack_AC_Track");
        }  
    }  
}
