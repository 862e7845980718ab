/*
 * Maps enquiries raised against a transaction to AC_TransactionEnquiry, with required content and
 * a required penalty department code. The creation and optional modification timestamps are each
 * paired with a ten-character Hijri string. Each enquiry belongs to one transaction, whose
 * TransactionEnquiries collection lists it.
 */
using DAL.TelleTor.Entities.AdminComm;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace DAL.TelleTor.DbConfiguration.AdminComm
{
    public class AcTransactionEnquiryConfig : IEntityTypeConfiguration<AcTransactionEnquiry>
    {
        public void Configure(EntityTypeBuilder<AcTransactionEnquiry> entity)
        {
            entity.HasKey(e => e.TransactionEnquiryId);

            entity.ToTable("AC_TransactionEnquiry");

            // Required, but with no length set here, so this configuration puts no size cap on the
            // column.
            entity.Property(e => e.Content).IsRequired();

            entity.Property(e => e.CreationDate).HasColumnType("datetime");

            entity.Property(e => e.CreationDateHijri)
                .IsRequired()
                .HasMaxLength(10)
                ;

            entity.Property(e => e.ModificationDate).HasColumnType("datetime");

            // Unlike the creation Hijri date, this one is optional, so an enquiry that was never
            // modified can leave it null.
            entity.Property(e => e.ModificationDateHijri)
                .HasMaxLength(10)
               ;

            entity.Property(e => e.PenaltyDepartmentCode)
                .IsRequired()
                .HasMaxLength(20)
                ;

            entity.HasOne(d => d.TransactionNavigation)
                .WithMany(p => p.TransactionEnquiries)
                .HasForeignKey(d => d.TransactionCode)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("FK_AC_TransactionEnquiry_AC_Transaction");
        }
    }
}
