/*
 * Bundles the data used before sending an enquiry on a transaction: an open-enquiry flag, an
 * authority flag, a department name, the enquiry itself, and pending authorities and departments.
 * The constructor starts both lists empty.
 */
using Models.TelleTor.AdminComm.BasicData;
using SharedKernel.Global.Dto;

namespace Models.TelleTor.AdminComm
{
    public class IncomingPrepareSendTransEnquiryDto
    {
        public IncomingPrepareSendTransEnquiryDto()
        {
            PendingAuthorities = [];
            DepartmentList = [];
        }

        public bool TransHaveOpenEnquiry { get; set; }
        public bool IsAcAuthority { get; set; }
        public string PenaltyDepartmentName { get; set; }
        public TransactionEnquiryDto TransactionEnquiryDto { get; set; }
        public List<AuthorityDto> PendingAuthorities { get; set; }
        public List<DepartmentListDto> DepartmentList { get; set; }
    }
}
