/*
 * Holds one transaction type row for a security user, with a display name and a selection flag,
 * all as plain auto-properties.
 */
using FluentValidation;

namespace Models.TelleTor.AdminComm.BasicData
{
    public class SecurityUserTransTypeDto
    {
       
        public int SecurityUserTransTypeCode
        {
            get;
            set;
        }

        public int SecurityUserCode
        {
            get;
            set;
        }

        public int TransactionTypeCode
        {
            get;
            set;
        }

        public string TransactionTypeName
        {
            get;
            set;
        }

        /// <summary>
        /// A bool auto-property, so a new instance starts as false (unselected) until set.
        /// </summary>
        public bool IsSelected
        {
            get;
            set;
        }
        

    }
}
