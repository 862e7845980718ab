/*
 * Lookup of action types with names and a NeedReply flag. The constructor creates only the
 * AcTransactionAuthorities set; the image and reply collections stay null until assigned or
 * loaded.
 */
#nullable disable
using DALTATO.Dapper;
using System.Collections.Generic;

namespace DAL.TelleTor.Entities.AdminComm.BasicData
{
    public class AcActionType
    {
        public AcActionType()
        {
            AcTransactionAuthorities = new HashSet<AcTransactionAuthority>();
        }

        public int ActionTypeCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
        /// <summary>
        /// AcTransactionAuthority stores its own NeedReply field, so a value on a link is held
        /// apart from this one.
        /// </summary>
        public bool NeedReply { get; set; }


        public virtual ICollection<AcTransactionAuthority> AcTransactionAuthorities { get; set; }
        public virtual ICollection<TransactionAuthorityImage> AcTransactionAuthorityImages { get; set; }
        public virtual ICollection<AcTransactionReply> AcTransactionReplies { get; set; }
    }
}
