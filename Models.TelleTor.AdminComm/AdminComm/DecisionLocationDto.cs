/*
 * Links a decision to a byte location code, with a display name and an IsSelected flag for
 * choosing locations.
 */
namespace Models.TelleTor.AdminComm
{
    public class DecisionLocationDto
    {
        public int DecisionLocationCode { get; set; }
        public byte LocationCode { get; set; }
        public int DecisionCode { get; set; }
        public bool IsSelected { get; set; }
        public string? LocationName { get; set; }
    }
}
