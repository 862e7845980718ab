/*
 * Builds the application's file-system layout and culture flags from static settings and from the
 * per-request values held by ConnectionManager. Folder paths are built bottom-up: ErpPhysicalPath
 * gives the data-center root, the current branch's folder name is appended to it, and the
 * AdminComm, temp-archive and email-file folders hang off that branch folder. ErpPhysicalPath and
 * ErpPublishURL stay null until something assigns them.
 */
using SharedKernel.Global;
using System;

namespace DAL.TelleTor.ApplicationContext;

public class AppConfiguration
{
    public AppConfiguration()
    {
        // Copies the value once, at construction. Later changes to
        // ConnectionManager.BranchConnectionString in the same flow do not update this instance.
        SqlConnectionString = ConnectionManager.BranchConnectionString;
    }

    #region Main Properties

    public static Languages CurrentLanguage
        => System.Globalization.CultureInfo.CurrentCulture.Name.ToLower() == "ar-eg" ? Languages.Arabic : Languages.English;

    public static TimeZoneInfo TimeZoneInfo { get; set; }

    public static string DCenterFolderName => ConnectionManager.Branch.DCenterFolderName;

    public static bool IsArabicLanguage  => System.Globalization.CultureInfo.CurrentCulture.Name.ToLower() == "ar-eg";

    public string SqlConnectionString { set; get; }

    #endregion

    public static string BranchConnectionString => ConnectionManager.BranchConnectionString;

    /// <summary>
    /// No separator is inserted, so "D:/Erp" becomes "D:/Erp_DC". A null path gives just "_DC".
    /// </summary>
    public static string DcRootFolder => (ErpPhysicalPath ?? string.Empty) + "_DC";

    public string OldArchiveRoot => "~";

    public readonly string _password = "<password>";


    #region AdminComm Folders


    /// <summary>
    /// For root "D:/Erp_DC" and branch folder "Main" this gives "D:/Erp_DC/Main/AC/". The sibling
    /// properties add one more segment, for example ".../AC/Decision/".
    /// </summary>
    public static string AdminCommBaseFolder => $"{BranchFolder}/{AdminCommFolder}/";

    public static string AdminCommDecisionFolder => $"{BranchFolder}/{AdminCommFolder}/{AcDecisionFolder}/";

    public static string AdminCommEmpTransactionFolder => $"{BranchFolder}/{AdminCommFolder}/{AcEmpTransactionFolder}/";

    public static string AdminCommTransactionFolder => $"{BranchFolder}/{AdminCommFolder}/{AcTransactionFolder}/";

    public static string AdminCommTransactionReplyFolder => $"{BranchFolder}/{AdminCommFolder}/{AcTransactionReplyFolder}/";
    #endregion

    private const string AdminCommFolder = "AC";
    private const string AcDecisionFolder = "Decision";
    private const string AcEmpTransactionFolder = "EmpTrans";
    private const string AcTransactionFolder = "Trans";
    private const string AcTransactionReplyFolder = "Reply";
    public static string ErpPublishURL = null;
    public static string ErpPhysicalPath = null;

    public static string TempArchiveFolder => BranchFolder + "/TempArchive/";

    public static string EmailFilesFolder => BranchFolder + "/EmailFiles/";

    /// <summary>
    /// Reads ConnectionManager.Branch through DCenterFolderName, so the branch must be loaded in
    /// the current flow first or this throws.
    /// </summary>
    public static string BranchFolder => DcRootFolder + "/" + DCenterFolderName;

    public static string UserCodeStringFormat => "0000000";

    /// <summary>
    /// Pads the current user id to seven digits, so 42 becomes "0000042".
    /// </summary>
    public static string CurrentUserFolderName => ConnectionManager.ActionBy.ToString(UserCodeStringFormat);

}
