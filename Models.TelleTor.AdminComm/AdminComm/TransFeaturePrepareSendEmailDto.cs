/*
 * Pairs an optional email template with an optional authority list to prepare an outgoing email.
 */
using SharedKernel.Global.Dto;
using Models.TelleTor.AdminComm.BasicData;

namespace Models.TelleTor.AdminComm;

public class TransFeaturePrepareSendEmailDto
{
    public EmailTemplateDto? EmailTemplate { get; set; }
    public List<AuthorityDto>? AuthorityList { get; set; }
}
