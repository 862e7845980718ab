/*
 * Read model with the basic details of a transaction and a display code computed from its parts.
 */
using System;

namespace DAL.TelleTor.Model
{
    public class TransactionMinDetailModel
    {
        public string AuthorityName { get; set; }
        public DateTime TransactionDate { get; set; }
        public string PriorityDegreeName { get; set; }
        public bool IsExternal { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public int? TransactionSerial { get; set; }
        public byte? TransactionYear { get; set; }
        public string AuthoritySerial { get; set; }
        public byte LocationCode { get; set; }
        public string TransactionEncode
        {
            get
            {
                // Returns an empty string when TransactionSerial is null. Otherwise it joins
                // location, authority serial, year and serial with slashes: 3, "A1", 45 and 120
                // give "3/A1/45/120". A null year or authority serial leaves an empty segment, as
                // in "3//45/120".
                return (TransactionSerial != null) ? LocationCode 
                        + "/" + AuthoritySerial 
                        + "/" + TransactionYear 
                        + "/" + TransactionSerial : string.Empty;
            }
        }
    }
}
