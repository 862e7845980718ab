// Stand-in for the vendor's SharedKernel.BLL (not to be had here): mail composed with
// System.Net.Mail and delivered to a pickup folder (there is no mail server here), and files
// written to local storage.
using System.Net.Mail;
using System.Net.Mime;
using System.Text.RegularExpressions;
using SharedKernel.Global;
using SharedKernel.Global.Dto;

namespace SharedKernel.BLL
{
    public static class ExtensionMethods
    {
        /// <summary>The folder mails are delivered to (setting Mail:PickupDirectory); no folder, no mail.</summary>
        public static string PickupDirectory { get; set; }

        public static string From { get; set; } = "adminComm@telletor.test";

        /// <summary>
        /// Composes one HTML mail to the recipients, with data-URI images of the body embedded as
        /// linked resources, and delivers it when isSendMail is set. The module, entity and
        /// notification link go into headers.
        /// </summary>
        public static Task SendMailWithEmbeddedImagesAsync(SystemModules module, List<EmployeeDto> to, List<EmployeeDto> cc, object attachments,
            string subject, string body, int entityCode, int actionBy, bool isSendMail, bool isGeneralPassword, string connectionString, string notificationUrl)
        {
            var recipients = (to ?? []).Where(p => !string.IsNullOrWhiteSpace(p.EMail)).ToList();
            if (!isSendMail || recipients.Count == 0 || string.IsNullOrEmpty(PickupDirectory)) return Task.CompletedTask;

            using var message = new MailMessage { From = new MailAddress(From), Subject = subject ?? string.Empty, SubjectEncoding = System.Text.Encoding.UTF8, IsBodyHtml = true };
            recipients.ForEach(p => message.To.Add(new MailAddress(p.EMail, p.Name)));
            (cc ?? []).Where(p => !string.IsNullOrWhiteSpace(p.EMail)).ToList().ForEach(p => message.CC.Add(new MailAddress(p.EMail, p.Name)));
            message.Headers.Add("X-Module", module.ToString());
            message.Headers.Add("X-Entity-Code", entityCode.ToString());
            message.Headers.Add("X-Action-By", actionBy.ToString());
            if (!string.IsNullOrEmpty(notificationUrl)) message.Headers.Add("X-Notification-Url", notificationUrl);

            var images = new List<LinkedResource>();
            string html = Regex.Replace(body ?? string.Empty, "src=\"data:(image/[a-z+]+);base64,([^\"]+)\"", m =>
            {
                var image = new LinkedResource(new MemoryStream(Convert.FromBase64String(m.Groups[2].Value)), m.Groups[1].Value) { ContentId = "img" + images.Count };
                images.Add(image);
                return $"src=\"cid:{image.ContentId}\"";
            });
            var view = AlternateView.CreateAlternateViewFromString(html, System.Text.Encoding.UTF8, MediaTypeNames.Text.Html);
            view.TransferEncoding = TransferEncoding.EightBit;
            images.ForEach(view.LinkedResources.Add);
            message.AlternateViews.Add(view);

            Directory.CreateDirectory(PickupDirectory);
            using var client = new SmtpClient { DeliveryMethod = SmtpDeliveryMethod.SpecifiedPickupDirectory, PickupDirectoryLocation = Path.GetFullPath(PickupDirectory) };
            client.Send(message);
            return Task.CompletedTask;
        }

        public static Task SendMailWithEmbeddedImagesAsync(this List<EmployeeDto> to, SystemModules module, List<EmployeeDto> cc, object attachments,
            string subject, string body, int entityCode, int actionBy, bool isSendMail, bool isGeneralPassword, string connectionString, string notificationUrl)
            => SendMailWithEmbeddedImagesAsync(module, to, cc, attachments, subject, body, entityCode, actionBy, isSendMail, isGeneralPassword, connectionString, notificationUrl);
    }

    public class LocalStorageManagement
    {
        public void SaveFile(string destinationPath, byte[] content, string fileName)
        {
            Directory.CreateDirectory(destinationPath);
            File.WriteAllBytes(Path.Combine(destinationPath, Path.GetFileName(fileName)), content);
        }
    }
}
