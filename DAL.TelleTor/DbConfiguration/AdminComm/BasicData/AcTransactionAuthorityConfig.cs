/*
 * Maps AcTransactionAuthority to AC_TransactionAuthority. Each row links one transaction to one
 * authority, with an action type and a receiving date. The transaction sees these rows as
 * TransactionAuthorities, and the authority sees them as AcTransactionAuthorities.
 */
using DAL.TelleTor.Entities.AdminComm;
using DAL.TelleTor.Entities.AdminComm.BasicData;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace DAL.TelleTor.DbConfiguration.AdminComm.BasicData;

public class AcTransactionAuthorityConfig : IEntityTypeConfiguration<AcTransactionAuthority>
{
    public void Configure(EntityTypeBuilder<AcTransactionAuthority> entity)
    {
        entity.HasKey(e => e.TransactionAuthorityCode);

        entity.ToTable("AC_TransactionAuthority");

        entity.Property(e => e.ReceivingDate).HasColumnType("datetime");
        // The Hijri copy of the receiving date is nullable and holds at most 10 characters.
        entity.Property(e => e.ReceivingDateHijri)
            .IsRequired(false)
            .HasMaxLength(10);

        // The action-type link has no OnDelete, so EF sets its delete behaviour by convention from
        // ActionTypeCode's nullability. The transaction and authority links use ClientSetNull.
        entity.HasOne(d => d.ActionTypeCodeNavigation).WithMany(p => p.AcTransactionAuthorities)
            .HasForeignKey(d => d.ActionTypeCode)
            .HasConstraintName("FK_AC_TransactionAuthority_AC_ActionType");

        entity.HasOne(d => d.TransactionNavigation).WithMany(p => p.TransactionAuthorities)
            .HasForeignKey(d => d.TransactionCode)
            .OnDelete(DeleteBehavior.ClientSetNull)
            .HasConstraintName("FK_AC_TransactionAuthority_AC_Transaction");

        entity.HasOne(d => d.AuthorityCodeNavigation).WithMany(p => p.AcTransactionAuthorities)
            .HasForeignKey(d => d.AuthorityCode)
            .OnDelete(DeleteBehavior.ClientSetNull)
            .HasConstraintName("FK_AC_TransactionAuthority_AC_Authority");
    }
}
