/*
 * Holds one step of a track, pairing a step number with a user type under TrackCode, with
 * navigations to both.
 */
#nullable disable
using DALTATO.Dapper;
using DALTATO.ExtensionMethods;

namespace DAL.TelleTor.Entities.AdminComm.BasicData
{
    public  class AcTrackDetail
    {
       
        public int TrackDetailCode { get; set; }
        public int TrackCode { get; set; }
        public int UserTypeCode { get; set; }
        public int StepNumber { get; set; }

        public virtual AcTrack TrackCodeNavigation { get; set; }
        public virtual UserType UserTypeCodeNavigation { get; set; }
    }
}
