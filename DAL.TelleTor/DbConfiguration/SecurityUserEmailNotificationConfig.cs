/*
 * Registers SecurityUserEmailNotification with EF Core, setting only its key and table name, so
 * every other property and relationship falls to EF Core's conventions.
 */
namespace DAL.TelleTor.DbConfiguration;

using DAL.TelleTor.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using SharedKernel.Global;

public class SecurityUserEmailNotificationConfig : IEntityTypeConfiguration<SecurityUserEmailNotification>
{
	public void Configure(EntityTypeBuilder<SecurityUserEmailNotification> builder)
	{
		builder.HasKey(e => e.SecurityUserEmailNotificationCode);

		builder.ToTable("SecurityUserEmailNotification");
	}
}
