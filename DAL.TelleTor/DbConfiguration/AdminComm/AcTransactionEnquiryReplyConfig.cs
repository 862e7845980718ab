/*
 * Maps replies to AC_TransactionEnquiryReply, each tied by TransactionEnquiryId to one enquiry and
 * listed in that enquiry's TransactionEnquiryReplies collection. Timestamps use the datetime
 * column type; the creation Hijri string is required and the modification one optional.
 */
using DAL.TelleTor.Entities.AdminComm;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace DAL.TelleTor.DbConfiguration.AdminComm
{
    public class AcTransactionEnquiryReplyConfig : IEntityTypeConfiguration<AcTransactionEnquiryReply>
    {
        public void Configure(EntityTypeBuilder<AcTransactionEnquiryReply> entity)
        {
            entity.HasKey(e => e.TransEnquiryReplyId);

            entity.ToTable("AC_TransactionEnquiryReply");

            entity.Property(e => e.CreationDate).HasColumnType("datetime");

            entity.Property(e => e.CreationDateHijri)
                .IsRequired()
                .HasMaxLength(10)
                ;

            entity.Property(e => e.ModificationDate).HasColumnType("datetime");

            entity.Property(e => e.ModificationDateHijri)
                .HasMaxLength(10)
               ;

            // ClientSetNull means deleting an enquiry is not cascaded in the database. Stored
            // replies still pointing at it block the delete until their keys are cleared or the
            // rows are removed.
            entity.HasOne(d => d.TransactionEnquiry)
                .WithMany(p => p.TransactionEnquiryReplies)
                .HasForeignKey(d => d.TransactionEnquiryId)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("FK_AC_TransactionEnquiryReply_AC_TransactionEnquiry");
        }
    }
}
