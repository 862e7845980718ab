/*
 * Decision search criteria extending QuickSearchDto: serial, subject, a from-to date pair, type,
 * byte location and a list of authority ids, all nullable.
 */
using SharedKernel.Global.Dto;

namespace Models.TelleTor.AdminComm
{
    public class DecisionSearch : QuickSearchDto
    {
        public string? SrchDecisionSerial { get; set; }
        public string? SrchSubject { get; set; }
        public DateTime? SrchDecisionDate { get; set; }
        public DateTime? SrchToDecisionDate { get; set; }
        public int? SrchDecisionTypeCode { get; set; }
        public byte? SrchLocationCode { get; set; }
        public List<int>? MyAuthoritiesIdz { get; set; }
    }
}
