/*
 * One file of a decision, linked by DecisionCode, with a path and raw byte content.
 */
namespace Models.TelleTor.AdminComm
{
    public class DecisionFileDto
    {
        public int DecisionFileCode { get; set; }
        public int DecisionCode { get; set; }
        public string? FilePath { get; set; }
        public byte[] Content { get; set; }
    }
}
