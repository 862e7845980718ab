/*
 * Filter of an optional decision code and byte location codes.
 */
namespace Models.TelleTor.AdminComm
{
    public class DecisionCustomSearch
    {
        public int? DecisionCode { get; set; }
        public List<byte> UserLocations { get; set; }
    }
}
