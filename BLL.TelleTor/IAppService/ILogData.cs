/*
 * Gives app services a settable LogData property typed in the data layer.
 */
namespace BLL.TelleTor.IAppService;

public interface ILogData
{
    DAL.TelleTor.LogData LogData { get; set; }
}
