/*
 * Describes one step of a track: which user type sits at which step number, with that type's name
 * and a string identifier.
 */
using FluentValidation;

namespace Models.TelleTor.AdminComm.BasicData
{
    public class TrackDetailDto
    {
       
        /// <summary>
        /// Nullable here, unlike UserTypeCode and StepNumber, which read as 0 when never set.
        /// </summary>
        public int? TrackDetailCode
        {
            get;
            set;
        }

        public int? TrackCode
        {
            get;
            set;
        }

        public int UserTypeCode
        {
            get;
            set;
        }

        public int StepNumber
        {
            get;
            set;
        }

        public string UserTypeName
        {
            get;
            set;
        }

        public string UniqueId
        {
            get;
            set;
        }

    }
}
