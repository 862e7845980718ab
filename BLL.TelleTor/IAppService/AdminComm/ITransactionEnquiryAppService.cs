namespace BLL.TelleTor.IAppService.AdminComm;

/// <summary>
/// Enquiry service; implementers carry a settable LogData.
/// </summary>
public interface ITransactionEnquiryAppService : ILogData
{
}
