/*
 * Bundles a transaction loaded by id with action types and user authorities to prepare a save.
 */
using Models.TelleTor.AdminComm.BasicData;

namespace Models.TelleTor.AdminComm;

public class TransactionPrepareSaveDto
{
    /// <summary>
    /// Setting TransactionGetByIdDto here keeps it non-null on a new instance until a caller
    /// assigns over it.
    /// </summary>
    public TransactionPrepareSaveDto()
    {
        TransactionGetByIdDto = new TransactionGetByIdDto();
    }
    public TransactionGetByIdDto TransactionGetByIdDto { get; set; }
    public List<ActionTypeDto>? ActionTypes { get; set; }
    public List<AuthorityDto>? UserAuthorities { get; set; }
}
