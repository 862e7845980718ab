/*
 * Maps the decision-authority entity to the AC_DecisionAuthority table for Entity Framework Core,
 * keyed on DecisionAuthorityCode. Each row links to one authority, one decision and the receiving
 * security user through three foreign keys. Configure runs while the model is built, and its
 * settings shape queries, change tracking and generated migrations.
 */
using DAL.TelleTor.Entities.AdminComm;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace DAL.TelleTor.DbConfiguration.AdminComm
{
    public class AC_DecisionAuthorityConfig : IEntityTypeConfiguration<AC_DecisionAuthority>
    {
        public void Configure(EntityTypeBuilder<AC_DecisionAuthority> entity)
        {
            entity.HasKey(e => e.DecisionAuthorityCode);

            entity.ToTable("AC_DecisionAuthority");

            entity.Property(e => e.ReceivingDate).HasColumnType("datetime");

            entity.Property(e => e.ReceivingDateHijri).HasMaxLength(10);

            // WithMany() with no argument means the authority has no collection back to these
            // rows. ClientSetNull gives the constraint no database cascade: when an authority is
            // deleted, EF Core only nulls the key on dependents it is tracking.
            entity.HasOne(d => d.AC_Authority)
                .WithMany()
                .HasForeignKey(d => d.AuthorityCode)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("FK_AC_DecisionAuthority_AC_Authority");

            entity.HasOne(d => d.AC_Decision)
                .WithMany(p => p.DecisionAuthorities)
                .HasForeignKey(d => d.DecisionCode)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("FK_AC_DecisionAuthority_AC_Decision");

            // No OnDelete is set, so EF Core's default applies: cascade if RecievedBy is required,
            // client set-null if it is optional.
            entity.HasOne(d => d.RecievedUser)
                .WithMany()
                .HasForeignKey(d => d.RecievedBy)
                .HasConstraintName("FK_AC_DecisionAuthority_SecurityUser");
        }
    }
}
