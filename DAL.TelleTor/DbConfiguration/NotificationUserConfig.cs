/*
 * Maps NotificationUser to the NotificationUser table, requiring UserCode and linking each row to
 * a Notification whose NotificationUsers collection lists it.
 */
namespace DAL.TelleTor.DbConfiguration;

using DAL.TelleTor.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using SharedKernel.Global;

public class NotificationUserConfig : IEntityTypeConfiguration<NotificationUser>
{
    public void Configure(EntityTypeBuilder<NotificationUser> builder)
    {
        builder.ToTable("NotificationUser");

        builder.HasKey(e => e.NotificationUserCode);

        builder.Property(e => e.UserCode)
            .IsRequired();

        // With ClientSetNull the database does not cascade; deleting a notification that unloaded
        // rows still reference is rejected by the constraint.
        builder.HasOne(d => d.Notification)
            .WithMany(p => p.NotificationUsers)
            .HasForeignKey(d => d.NotificationCode)
            .OnDelete(DeleteBehavior.ClientSetNull)
            .HasConstraintName("FK_NotificationUser_Notification");
    }
}
