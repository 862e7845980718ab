/*
 * Count of pending transactions at one byte location code, with two name strings.
 */
namespace Models.TelleTor.AdminComm
{

    public class PendingTransactionLocationDto
    {
        public byte LocationCode { get; set; }
        public string? LocationName { get; set; }
        public string LocationNameAr { get; set; }
        public int PendingTransactionCount { get; set; }
    }
}
