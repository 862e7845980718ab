/*
 * Collects the data prepared for a transaction flow index: flags for enquiries, images and related
 * transactions, the transaction detail, and the departments.
 */
using Models.TelleTor.AdminComm.BasicData;
using SharedKernel.Global.Dto;

namespace Models.TelleTor.AdminComm;

public class TransactionFlowPrepareIndexDto
{
     
        public bool IsHaveOpenEnquiry { get; set; }
        public bool  IsHaveEnquiry { get; set; }
        public bool  OpenEnquiryTab { get; set; }
        public bool IsHaveTransactionImage { get; set; }
        public bool  IsThereTransactionRelated { get; set; }
        public TransactionDetailDto TransactionDetailDto { get; set; }
        public List<DepartmentListDto> Departments { get; set; }

        /// <summary>
        /// Both the detail object and the department list are created here, so a new instance has
        /// neither one null.
        /// </summary>
        public TransactionFlowPrepareIndexDto()
        {
            TransactionDetailDto = new TransactionDetailDto();
            Departments = new();
        }
}
