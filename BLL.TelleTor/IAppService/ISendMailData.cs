/*
 * Gives app services a settable SendMailData property typed in the data layer.
 */
namespace BLL.TelleTor.IAppService;

public interface ISendMailData
{
    DAL.TelleTor.SendMailData SendMailData { get; set; }
}
