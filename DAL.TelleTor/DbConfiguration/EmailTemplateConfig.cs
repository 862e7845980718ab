/*
 * Maps EmailTemplate to the EmailTemplate table, making the English and Arabic names, subject and
 * body required and capping the three short text columns at 150 characters.
 */
namespace DAL.TelleTor.DbConfiguration;

using DAL.TelleTor.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using SharedKernel.Global;

/// <summary>
/// قالب البريد
/// </summary>
public class EmailTemplateConfig : IEntityTypeConfiguration<EmailTemplate>
{
    public void Configure(EntityTypeBuilder<EmailTemplate> builder)
    {
        builder.ToTable("EmailTemplate");

        builder.HasKey(e => e.EmailTemplateCode);

        builder.Property(e => e.Arabic_Name)
            .IsRequired()
            .HasMaxLength(150);

        // Body has no maximum length, so the provider's unbounded string type is used.
        builder.Property(e => e.Body)
            .IsRequired();

        builder.Property(e => e.Name)
            .IsRequired()
            .HasMaxLength(150);

        builder.Property(e => e.Subject)
            .IsRequired()
            .HasMaxLength(150);
    }
}
