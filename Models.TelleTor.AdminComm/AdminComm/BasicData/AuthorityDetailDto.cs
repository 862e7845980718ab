/*
 * Shorter view of an authority that keeps the code, serial, names in two languages and kind,
 * without location or status fields.
 */
namespace Models.TelleTor.AdminComm.BasicData
{
    public class AuthorityDetailDto
    {
        public int? AuthorityCode { get; set; }
        public string AuthoritySerial { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
        public byte AuthorityKind { get; set; }
    }
}
