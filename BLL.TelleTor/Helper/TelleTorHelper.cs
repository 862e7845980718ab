/*
 * Helpers for transactions that queue user notifications and keep an attachment folder in step
 * with a list of files. SendNotificationToUser builds one Notification with one recipient row per
 * user code and only adds it to the unit of work. SaveFiles writes files that have new content,
 * removes folder files no longer listed, and clears the matching copies from the current user's
 * temp folder. ConnectionManager.ActionBy supplies the current user both for CreatedBy and for the
 * temp folder path.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DAL.TelleTor.ApplicationContext;
using DAL.TelleTor.Entities;
using DAL.TelleTor.UnitOfWork;
using Models.TelleTor;
using SharedKernel.BLL;
using SharedKernel.Global.Dto;
namespace BLL.TelleTor.Helper
{

    public static class TelleTorHelper
    {

        /// <summary>
        /// A user code listed twice gets two recipient rows, and an empty list gives a notification
        /// with no recipients.
        /// </summary>
        public static void SendNotificationToUser(IUnitOfWork _unitOfWork, List<int> listNotificationUser, long entityCode, EmailTemplateDto emailTemplate,
           string notificationUrl ="")
        {
            // Subject and body come straight from the template, and every recipient starts unread.
            var notification = new Notification()
            {
                NotificationTypeCode = emailTemplate.EmailTemplateTypeCode,
                EntityCode = (int)entityCode,
                Subject = emailTemplate.Subject,
                Body = emailTemplate.Body,
                CreatedBy = ConnectionManager.ActionBy,
                CreationDate = System.DateTime.Now,
                NotificationUrl = notificationUrl,
                NotificationUsers = listNotificationUser.Select(p => new NotificationUser()
                {
                    UserCode = p,
                    IsReaded = false,
                }).ToList(),
            };

            // Only adds the notification to the repository; nothing here saves, so it is stored
            // when the caller commits the unit of work.
            _unitOfWork.Repository<Notification>().Add(notification);
        }
        /// <summary>
        /// حفظ الملفات المرفقة 
        /// </summary>
        /// <param name="destinationPath"></param>
        /// <param name="transactionFiles"></param>
        public static void SaveFiles(string destinationPath, List<CommonSaveFileDto> transactionFiles)
        {
            var _localStorageManagement = new LocalStorageManagement();

            // A null list means no attachments at all, so the whole folder and everything under it
            // is removed.
            if (transactionFiles == null)
            {
                DeleteFolderCode(destinationPath);
            }

            if (transactionFiles != null)
            {
                transactionFiles.ToList().
                    ForEach(p =>
                    {
                        // Entries without Content are not rewritten, which keeps an existing
                        // listed file as it is. Entries whose FilePath would resolve outside
                        // destinationPath, such as "..\x.pdf", are skipped.
                        if (p.Content != null && IsWithinFolder(destinationPath, p.FilePath))
                        {
                            _localStorageManagement.SaveFile(destinationPath, p.Content, p.FilePath);
                        }
                    });
            }
            // Delete unused files under this regulation code and its folder
            if (Directory.Exists(destinationPath))
            {
                DirectoryInfo directoryInfo = new DirectoryInfo(destinationPath);
                // Only files directly in the folder are checked; subfolders are not scanned.
                foreach (FileInfo file in directoryInfo.GetFiles())
                {
                    // A file survives only if some entry's FilePath exactly equals its bare file
                    // name.
                    if (!transactionFiles.Where(p => p.FilePath == file.Name).Any())
                    {
                        file.Delete();
                    }

                    // The user's temp copy is removed for every file found, whether the file was
                    // kept or deleted.
                    DeleteFileFromTemp(file.Name);

                }
            }

        }

        /// <summary>
        /// Removes the same-named file from the current user's temp folder if it exists, and does
        /// nothing otherwise.
        /// </summary>
        private static void DeleteFileFromTemp(string fileName)
        {

            var sourceFile = GetTempSourceFileAttachment(fileName);
            if (File.Exists(sourceFile))
                File.Delete(sourceFile);

        }

        /// <summary>
        /// مسار ملفك الرد على الطلب
        /// </summary>
        /// <param name="fileName">اسم الملف</param>
        /// <returns>المسار</returns>
        private static string GetTempSourceFileAttachment(string fileName)
        {
            // Pads the user code to seven digits, so 42 becomes "0000042".
            string ActionBy = ConnectionManager.ActionBy.ToString("0000000");

            // The user code is appended to TempArchiveFolder by plain string joining. So with
            // "C:\Temp\" and user 42, file.pdf resolves to "C:\Temp\0000042\file.pdf".
            return Path.Combine($@"{AppConfiguration.TempArchiveFolder}{ActionBy}", fileName);

        }


        /// <summary>
        /// Resolves both paths to absolute form and requires the file to start with the folder path
        /// plus a separator. That way "C:\data2\a" does not count as inside "C:\data". An empty
        /// folder means the current directory, and the comparison is ordinal, so it is
        /// case-sensitive.
        /// </summary>
        private static bool IsWithinFolder(string folderPath, string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
                return false;

            var basePath = Path.GetFullPath(string.IsNullOrEmpty(folderPath) ? "." : folderPath);
            var fullPath = Path.GetFullPath(Path.Combine(basePath, fileName));
            var basePrefix = Path.EndsInDirectorySeparator(basePath) ? basePath : basePath + Path.DirectorySeparatorChar;

            return fullPath.StartsWith(basePrefix, System.StringComparison.Ordinal);
        }

        /// <summary>
        /// Deletes the folder recursively, and does nothing when it does not exist.
        /// </summary>
        private static void DeleteFolderCode(string folderPath)
        {

            if (Directory.Exists(folderPath))
                Directory.Delete(folderPath, true);

        }



    }
}
