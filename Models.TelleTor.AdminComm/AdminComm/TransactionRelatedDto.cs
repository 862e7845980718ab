/*
 * Links one transaction to another by code, with an optional row id.
 */
namespace Models.TelleTor.AdminComm;

public class TransactionRelatedDto
{
    public int? TransactionRelatedID { get; set; }
    public int TransactionCode { get; set; }
    public int TransactionRelatedCode { get; set; }
}
