/*
 * Bundles per-request header values into plain field holders: SendMailData carries two mail flags,
 * and LogData carries the audit context that UnitOfWork reads when it commits.
 */
namespace DAL.TelleTor
{
    public class HeaderData
    {
        public static SendMailData SendMailData(bool IsSendMail, bool IsGeneralPassword)
        {
            return new SendMailData()
            {
                IsSendMail = IsSendMail,
                IsGeneralPassword = IsGeneralPassword
            };
        }

        public static LogData CreateLogData(string iPAddress, int userCode, int menuCode, string? userNameWin, bool IsAuditingDataEnabled)
        {
            return new LogData()
            {
                IPAddress = iPAddress,
                UserCode = userCode,
                MenuCode = menuCode,
                UserNameWin = userNameWin,
                IsAuditingDataEnabled = true
            };
        }
    }

    public class SendMailData
    {
        public bool IsSendMail;
        public bool IsGeneralPassword;
    }
    public class LogData
    {
        public string? IPAddress;
        public int UserCode;
        public int MenuCode;
        public string? UserNameWin;
        /// <summary>
        /// CreateLogData leaves these four description fields empty; UnitOfWork.GetLogEntries fills
        /// them from the matching user and menu rows.
        /// </summary>
        public string? UserDescription;
        public string? UserDescriptionAr;
        public string? MenuDescription;
        public string? MenuDescriptionAr;
        public string? Remarks;
        public string? RemarksAr;
        /// <summary>
        /// UnitOfWork.Commit and CommitTransaction collect audit entries only when this flag is
        /// true and LogData itself is set.
        /// </summary>
        public bool IsAuditingDataEnabled;
    }

}
