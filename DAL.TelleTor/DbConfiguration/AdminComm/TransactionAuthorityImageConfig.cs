/*
 * Maps TransactionAuthorityImage rows to AC_TransactionAuthorityImage. Each row ties a transaction
 * to an authority and records an action type, the sending user, and the send and receive dates,
 * both stored as datetime.
 */
using DAL.TelleTor.Entities.AdminComm;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace DAL.TelleTor.DbConfiguration.AdminComm;

public class TransactionAuthorityImageConfig : IEntityTypeConfiguration<TransactionAuthorityImage>
{
    public void Configure(EntityTypeBuilder<TransactionAuthorityImage> entity)
    {
        entity.HasKey(e => e.TransactionAuthorityImageCode);

        entity.ToTable("AC_TransactionAuthorityImage");

        entity.Property(e => e.ReceivingDate).HasColumnType("datetime");
        entity.Property(e => e.SendImageDate).HasColumnType("datetime");

        // The action type lists these rows in AcTransactionAuthorityImages. No OnDelete is given,
        // so EF Core's default for this relationship applies.
        entity.HasOne(d => d.ActionTypeCodeNavigation).WithMany(p => p.AcTransactionAuthorityImages)
            .HasForeignKey(d => d.ActionTypeCode)
            .HasConstraintName("FK_AC_TransactionAuthorityImage_AC_ActionType");

        // The authority also has an AcTransactionAuthorityImages collection. ClientSetNull nulls
        // the key only on tracked rows when an authority is deleted.
        entity.HasOne(d => d.AuthorityCodeNavigation).WithMany(p => p.AcTransactionAuthorityImages)
            .HasForeignKey(d => d.AuthorityCode)
            .OnDelete(DeleteBehavior.ClientSetNull)
            .HasConstraintName("FK_AC_TransactionAuthorityImage_AC_Authority");

        // The sending user has no collection of these rows, and its delete behaviour is left to
        // convention.
        entity.HasOne(d => d.SendImageByNavigation).WithMany()
            .HasForeignKey(d => d.SendImageBy)
            .HasConstraintName("FK_AC_TransactionAuthorityImage_SecurityUser");

        // The transaction lists these rows in TransactionAuthorityImages, and deleting it clears
        // TransactionCode only on tracked rows.
        entity.HasOne(d => d.TransactionCodeNavigation).WithMany(p => p.TransactionAuthorityImages)
            .HasForeignKey(d => d.TransactionCode)
            .OnDelete(DeleteBehavior.ClientSetNull)
            .HasConstraintName("FK_AC_TransactionAuthorityImage_AC_Transaction");
    }
}
