/*
 * Holds an authority and its content as two display strings.
 */
using Models.TelleTor.Resource;

namespace Models.TelleTor.AdminComm
{
    public class TransactionContentFields
    {
        public string? Authority { get; set; }
        public string? AuthorityContent { get; set; }
    }
}
