/*
 * Maps authority delegations to AC_AuthorityDelegation. Each row links to two authorities and to
 * the users who created and modified it. Date columns use the datetime type, and each audit date
 * has a Hijri text copy.
 */
using DAL.TelleTor.Entities.AdminComm.BasicData;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace DAL.TelleTor.DbConfiguration.AdminComm.BasicData;

public class AcAuthorityDelegationConfig : IEntityTypeConfiguration<AcAuthorityDelegation>
{
    public void Configure(EntityTypeBuilder<AcAuthorityDelegation> builder)
    {
        builder.HasKey(e => e.DelegationCode);

        builder.ToTable("AC_AuthorityDelegation");

        // HasColumnType("datetime") sets the SQL column type in place of the default that EF Core
        // would choose for a DateTime property.
        builder.Property(e => e.CreationDate).HasColumnType("datetime");
        // The creation Hijri date is required and holds at most 10 characters. The modification
        // Hijri date below may be null, because a row need not have been modified.
        builder.Property(e => e.CreationDateHijri)
            .IsRequired()
            .HasMaxLength(10);
        builder.Property(e => e.FromDate).HasColumnType("datetime");
        builder.Property(e => e.ModificationDate).HasColumnType("datetime");
        builder.Property(e => e.ModificationDateHijri)
            .IsRequired(false)
            .HasMaxLength(10);
        builder.Property(e => e.ToDate).HasColumnType("datetime");

        // Like the other links that use ClientSetNull, deleting the authority only nulls the key
        // on tracked delegations and leaves the database without a cascade.
        builder.HasOne(d => d.AuthorityCodeNavigation).WithMany()
            .HasForeignKey(d => d.AuthorityCode)
            .OnDelete(DeleteBehavior.ClientSetNull)
            .HasConstraintName("FK_AC_AuthorityDelegation_AC_Authority");

        builder.HasOne(d => d.CreatedByNavigation).WithMany()
            .HasForeignKey(d => d.CreatedBy)
            .OnDelete(DeleteBehavior.ClientSetNull)
            .HasConstraintName("FK_AC_AuthorityDelegation_CreatorUser");

        // The second link to the authority table goes through DelegatorAuthorityCode. It uses its
        // own constraint name so that it stays apart from the AuthorityCode link above.
        builder.HasOne(d => d.DelegatorAuthorityCodeNavigation).WithMany()
            .HasForeignKey(d => d.DelegatorAuthorityCode)
            .OnDelete(DeleteBehavior.ClientSetNull)
            .HasConstraintName("FK_AC_AuthorityDelegation_AC_AuthorityDelegated");

        // Unlike the creator link, no delete behaviour is set here, so EF Core's convention for
        // this relationship decides what happens when the modifying user is removed.
        builder.HasOne(d => d.ModifiedByNavigation).WithMany()
            .HasForeignKey(d => d.ModifiedBy)
            .HasConstraintName("FK_AC_AuthorityDelegation_ModifierUser");
    }
}
