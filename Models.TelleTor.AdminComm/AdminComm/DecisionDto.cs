/*
 * Holds one decision: its serial parts, dates with Hijri-named string companions, subject and
 * body, audit fields, display names and lists of files, authorities and locations. DecisionEncode
 * is the only computed member, and the rest are plain properties filled by callers.
 */
using Models.TelleTor.AdminComm.BasicData;
using Models.TelleTor.Resource;
using System.ComponentModel.DataAnnotations;
using AdminCommRes = Models.TelleTor.Resource.AdminCommRes;
namespace Models.TelleTor.AdminComm
{
    public class DecisionDto
    {
        public int? DecisionCode { get; set; }
        public string? DecisionSerial { get; set; }
        public byte DecisionYear { get; set; }
        public string? DecisionTypeSerial { get; set; }
        public byte LocationCode { get; set; }
        public int AuthorityCode { get; set; }
        /// <summary>
        /// Joins LocationCode, DecisionTypeSerial, DecisionYear and DecisionSerial with no
        /// separator, with numbers in default formatting and no padding. For LocationCode 3, type
        /// serial "A", year 45 and serial "12" it yields "3A4512". A null or whitespace
        /// DecisionSerial yields an empty string, whatever the other parts hold.
        /// </summary>
        public string? DecisionEncode =>
            string.IsNullOrWhiteSpace(DecisionSerial) ? string.Empty :
            $"{LocationCode}" + "" + $"{DecisionTypeSerial}" + "" + $"{DecisionYear}" + "" + $"{DecisionSerial}";
        public DateTime DecisionDate { get; set; }
        public string? DecisionDateHijri { get; set; }
        public string? Subject { get; set; }
        public string? Body { get; set; }
        public int DecisionTypeCode { get; set; }
        public int CreatedBy { get; set; }
        public DateTime CreationDate { get; set; }
        public string CreationDateHijri { get; set; }
        public int? ModifiedBy { get; set; }
        public DateTime? ModificationDate { get; set; }
        public string? ModificationDateHijri { get; set; }
        public string? DecisionTypeName { get; set; }
        public string? CreatedByName { get; set; }
        public string ModifiedByName { get; set; }
        public string? AuthorityName { get; set; }
        public string NotificationUrl { get; set; }
        public List<DecisionFileDto> DecisionFiles { get; set; }
        public List<DecisionAuthorityDto> DecisionAuthorities { get; set; }
        public List<DecisionLocationDto> DecisionLocations { get; set; }
        public bool IsDraft { get; set; }
        /// <summary>
        /// Starts the authority and file lists empty so callers can add to them at once;
        /// DecisionLocations is not assigned here.
        /// </summary>
        public DecisionDto()
        {
            DecisionAuthorities = [];
            DecisionFiles = [];
        }
    }
}
