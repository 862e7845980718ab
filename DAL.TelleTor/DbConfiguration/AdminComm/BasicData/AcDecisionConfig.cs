/*
 * Maps administrative decisions to AC_Decision. It sets text limits and required flags on the
 * decision's fields and links each decision to an authority, a decision type, and the users who
 * created and modified it. The decision's files and locations point back to it through their own
 * configurations.
 */
using DAL.TelleTor.Entities.AdminComm;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace DAL.TelleTor.DbConfiguration.AdminComm.BasicData;

public class AcDecisionConfig : IEntityTypeConfiguration<AcDecision>
{
    public void Configure(EntityTypeBuilder<AcDecision> entity)
    {
        entity.HasKey(e => e.DecisionCode);

        entity.ToTable("AC_Decision");

        // Each stored date is a datetime column, and a Hijri copy of the creation and decision
        // dates is stored as required text of at most 10 characters.
        entity.Property(e => e.CreationDate).HasColumnType("datetime");
        entity.Property(e => e.CreationDateHijri)
            .IsRequired()
            .HasMaxLength(10);
        entity.Property(e => e.DecisionDate).HasColumnType("datetime");
        entity.Property(e => e.DecisionDateHijri)
            .IsRequired()
            .HasMaxLength(10);
        // DecisionSerial may be null and holds at most 10 characters, while DecisionTypeSerial
        // below is required with the same limit.
        entity.Property(e => e.DecisionSerial)
            .IsRequired(false)
            .HasMaxLength(10);
        // Body is optional and has no maximum length, so it is not limited the way Subject is
        // limited to 150 characters.
        entity.Property(e => e.Body)
            .IsRequired(false);
        entity.Property(e => e.DecisionTypeSerial)
            .IsRequired()
            .HasMaxLength(10);
        entity.Property(e => e.ModificationDate).HasColumnType("datetime");
        entity.Property(e => e.ModificationDateHijri)
            .IsRequired(false)
            .HasMaxLength(10);
        entity.Property(e => e.Subject)
            .IsRequired()
            .HasMaxLength(150);

        entity.HasOne(d => d.AuthorityCodeNavigation).WithMany()
            .HasForeignKey(d => d.AuthorityCode)
            .OnDelete(DeleteBehavior.ClientSetNull)
            .HasConstraintName("FK_AC_Decision_AC_Authority");

        // The decision type keeps an AcDecisions collection, so decisions can be reached from
        // their type as well as through DecisionTypeCodeNavigation.
        entity.HasOne(d => d.DecisionTypeCodeNavigation).WithMany(p => p.AcDecisions)
            .HasForeignKey(d => d.DecisionTypeCode)
            .OnDelete(DeleteBehavior.ClientSetNull)
            .HasConstraintName("FK_AC_Decision_AC_DecisionType");

        entity.HasOne(d => d.CreatedByNavigation).WithMany()
            .HasForeignKey(d => d.CreatedBy)
            .OnDelete(DeleteBehavior.ClientSetNull)
            .HasConstraintName("FK_AC_Decision_CreatedUser");

        // No OnDelete is set for the modifier link, so EF Core's convention for this relationship
        // applies. The creator link above uses ClientSetNull instead.
        entity.HasOne(d => d.ModifiedByNavigation).WithMany()
            .HasForeignKey(d => d.ModifiedBy)
            .HasConstraintName("FK_AC_Decision_ModifiedUser");
    }
}
