/*
 * Plain input holder with no logic: an employee transaction code, routing type, optional track and
 * user type, comment, acting employee, notification URL and date.
 */
namespace Models.TelleTor.AdminComm
{
    public class AcceptTransactionDto
    {
        public int EmpTransactionCode { get; set; }
        public int RoutingType { get; set; }
        public int? TrackCode { get; set; }
        public int? UserTypeCode { get; set; }
        public string? Comment { get; set; }
        public int EmployeeCode { get; set; }
        public string NotificationUrl { get; set; }
        public DateTime Date { get; set; }
    }
}
