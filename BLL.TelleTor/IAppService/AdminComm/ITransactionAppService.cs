namespace BLL.TelleTor.IAppService.AdminComm;

/// <summary>
/// The shared transaction service; implementers carry a settable LogData.
/// </summary>
public interface ITransactionAppService : ILogData
{
}
