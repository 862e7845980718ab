/*
 * Flat record of one enquiry fetched by id. Unlike TransactionEnquiryDto, its id and AuthorityCode
 * are non-nullable ints, so a missing value reads as 0. It carries no display names and no reply
 * list.
 */
namespace Models.TelleTor.AdminComm;

public class TransactionEnquiryGetByIdDto
{
    public int TransactionEnquiryId { get; set; }
    public int TransactionCode { get; set; }
    public int AuthorityCode { get; set; }
    public string? Content { get; set; }
    public byte Status { get; set; }
    public int CreatedBy { get; set; }
    public DateTime CreationDate { get; set; }
    public string? CreationDateHijri { get; set; }
    public int? ModifiedBy { get; set; }
    public DateTime? ModificationDate { get; set; }
    public string? ModificationDateHijri { get; set; }
    public string? ReplyContent { get; set; }
    public int? AuthorityUserCode { get; set; }
    public string? PenaltyDepartmentCode { get; set; }
}
