/*
 * Holds decision values as display strings: encoded number, type, date and subject.
 */
using Models.TelleTor.Resource;

namespace Models.TelleTor.AdminComm
{
    public class DecisionFields
    {
        public string? DecisionEncode { get; set; }
        public string? DecisionType { get; set; }
        public string? DecisionDate { get; set; }
        public string? Subject { get; set; }
    }
}
