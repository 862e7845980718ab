/*
 * Decision type record holding a nullable code, a serial and names in two languages, checked by
 * DecisionTypeValidator.
 */
namespace Models.TelleTor.AdminComm.BasicData
{
    public class DecisionTypeDto
    {
        public int? DecisionTypeCode { get; set; }
        public string DecisionTypeSerial { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
    }
}
