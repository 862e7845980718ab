/*
 * Extends QuickSearchDto with nullable filters on location, authority, user and a from/to date
 * range.
 */
using FluentValidation;
using SharedKernel.Global.Dto;
using System;

namespace Models.TelleTor.AdminComm.BasicData
{
    public class UserAuthoritiesSearchDto : QuickSearchDto
    {

        /// <summary>
        /// Typed as byte, unlike the int LocationCode in the other search DTOs, so it holds only 0
        /// to 255.
        /// </summary>
        public byte? SrcLocationCode
        {
            get;
            set;
        }

        public int? SrcAuthorityCode
        {
            get;
            set;
        }

        public int? SrcUserCode
        {
            get;
            set;
        }

        public DateTime? SrcFromDate
        {
            get;
            set;
        }

        public DateTime? SrcToDate
        {
            get;
            set;
        }
    }
}
