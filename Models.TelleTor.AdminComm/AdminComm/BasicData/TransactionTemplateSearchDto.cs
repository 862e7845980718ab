/*
 * Adds an optional email template type code to the inherited QuickSearchDto search fields.
 */
using FluentValidation;
using SharedKernel.Global.Dto;

namespace Models.TelleTor.AdminComm.BasicData
{
    public class TransactionTemplateSearchDto: QuickSearchDto
    {
        public int? SrchEmailTemplateTypeCode
        {
            get;
            set;
        }

    }
}
