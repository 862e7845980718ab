/*
 * Maps AC_TransactionLocation as a link between transactions and locations. Each row holds one
 * LocationCode and one TransactionCode, so a transaction gets many locations through its
 * AC_TransactionLocation collection.
 */
using DAL.TelleTor.Entities.AdminComm;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using SharedKernel.Global;

namespace DAL.TelleTor.DbConfiguration.AdminComm
{
    public class AcTransactionLocationConfig : IEntityTypeConfiguration<AcTransactionLocation>
    {
        public void Configure(EntityTypeBuilder<AcTransactionLocation> entity)
        {
            entity.HasKey(e => e.TransactionLocationCode);

            entity.ToTable("AC_TransactionLocation");

            // Location has no collection back to these rows, so links are reached only from the
            // transaction side or by querying this set directly.
            entity.HasOne(d => d.Location)
                .WithMany()
                .HasForeignKey(d => d.LocationCode)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("FK_AC_TransactionLocation_Location");

            // Neither foreign key cascades, so a link row must be removed before its transaction
            // or location can be deleted from the database.
            entity.HasOne(d => d.AC_Transaction)
                .WithMany(p => p.AC_TransactionLocation)
                .HasForeignKey(d => d.TransactionCode)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("FK_AC_TransactionLocation_AC_Transaction");
        }
    }
}
