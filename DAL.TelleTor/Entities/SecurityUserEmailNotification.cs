/*
 * Links a security user code to an email template type code.
 */
namespace DAL.TelleTor.Entities;

public class SecurityUserEmailNotification
{
    public int SecurityUserEmailNotificationCode { get; set; }
    public int SecurityUserCode { get; set; }
    public int EmailTemplateTypeCode { get; set; }
}
