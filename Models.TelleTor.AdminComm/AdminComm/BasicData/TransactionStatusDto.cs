/*
 * Carries one transaction status: a nullable code, English and Arabic names, a color string and a
 * visibility flag, with no validator defined alongside.
 */
using FluentValidation;

namespace Models.TelleTor.AdminComm.BasicData
{
    public class TransactionStatusDto
    {
       
        public int? TransactionStatusCode
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }

        public string Arabic_Name
        {
            get;
            set;
        }

        public string StatusColor
        {
            get;
            set;
        }

        public bool IsVisible
        {
            get;
            set;
        }

    }
}
