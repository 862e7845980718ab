/*
 * Maps Notification to the Notification table keyed by NotificationCode and makes
 * NotificationTypeCode a required, non-null column; its users are linked from
 * NotificationUserConfig.
 */
namespace DAL.TelleTor.DbConfiguration;

using DAL.TelleTor.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using SharedKernel.Global;

public class NotificationConfig : IEntityTypeConfiguration<Notification>
{
    public void Configure(EntityTypeBuilder<Notification> builder)
    {
        builder.ToTable("Notification");

        builder.HasKey(e => e.NotificationCode);

        builder.Property(e => e.NotificationTypeCode)
            .IsRequired();
    }
}
