/*
 * Holds one action type with English and Arabic names and a NeedReply flag.
 */
namespace Models.TelleTor.AdminComm.BasicData;

public class ActionTypeDto
{
    public int? ActionTypeCode { get; set; }
    public string? Name { get; set; }
    public string? Arabic_Name { get; set; }
    public bool NeedReply { get; set; }
}
