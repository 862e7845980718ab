/*
 * Tells Entity Framework Core how to store a decision's attached file in the AC_DecisionFile
 * table: keyed by DecisionFileCode, with a required FilePath of at most 250 characters.
 */
using DAL.TelleTor.Entities.AdminComm;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace DAL.TelleTor.DbConfiguration.AdminComm;

public class Ac_DecisionFileConfig : IEntityTypeConfiguration<Ac_DecisionFile>
{
    public void Configure(EntityTypeBuilder<Ac_DecisionFile> entity)
    {
        entity.HasKey(e => e.DecisionFileCode);

        entity.ToTable("AC_DecisionFile");

        entity.Property(e => e.FilePath)
            .IsRequired()
            .HasMaxLength(250);

        // Each file belongs to one decision, which lists it in DecisionFiles. With ClientSetNull,
        // deleting a decision clears DecisionCode only on files the context is tracking; the
        // database does not cascade.
        entity.HasOne(d => d.DecisionCodeNavigation).WithMany(p => p.DecisionFiles)
            .HasForeignKey(d => d.DecisionCode)
            .OnDelete(DeleteBehavior.ClientSetNull)
            .HasConstraintName("FK_AC_DecisionFile_AC_Decision");
    }
}
