/*
 * An AutoMapper profile that registers conversions between data-layer entities and the DTOs for
 * email templates and the admin communication area. Its constructor does all the registration.
 * Most pairs use ReverseMap, so each pair converts both ways by matching member names. The one
 * exception is AC_Authority to AuthorityDto: in the DTO-to-entity direction, whole numbers are
 * squeezed into byte-sized fields through SafeConvertToByte. Paged wrappers get their own maps,
 * next to the maps for the items they carry. IsArabic is a separate static check on the current
 * thread culture.
 */
using System.Globalization;
using AutoMapper;

using Models.TelleTor.AdminComm;
using Models.TelleTor.AdminComm.BasicData;

using SharedKernel.Global.Dto;

using DAL.TelleTor.Entities.AdminComm;
using DAL.TelleTor.Entities.AdminComm.BasicData;
using DAL.TelleTor.Model;

using DALTATO.ExtensionMethods.Paging;
namespace BLL.TelleTor
{
    public class AutoMapping : Profile
    {
        /// <summary>
        /// True only when the current culture name, lowercased, equals "ar-eg". So "ar-EG" gives
        /// true, while "ar" or "ar-SA" give false.
        /// </summary>
        public static bool IsArabic =>
            (CultureInfo.CurrentCulture.Name.ToLower()) == "ar-eg";
        
        /// <summary>
        /// All maps are registered when the profile is created; each CreateMap call adds one
        /// direction, and ReverseMap adds the opposite one.
        /// </summary>
        public AutoMapping()
        {

            #region Common 
            // Email templates convert both ways with members matched by name.
            CreateMap<EmailTemplateModel, EmailTemplateDto>().ReverseMap();
            #endregion

            #region Admin Comm

            #region Authority
            // Entity-to-DTO map that names its source for three members explicitly; the others
            // still match by name.
            CreateMap<DAL.TelleTor.Entities.AdminComm.BasicData.AC_Authority, AuthorityDto>()
            .ForMember(dest => dest.LocationCode, opt => opt.MapFrom(src => src.LocationCode))
            .ForMember(dest => dest.AuthorityKind, opt => opt.MapFrom(src => src.AuthorityKind))
            .ForMember(dest => dest.AuthorityLevel, opt => opt.MapFrom(src => src.AuthorityLevel));

            // DTO-to-entity map written by hand instead of with ReverseMap, so that whole-number
            // DTO values are clamped into the byte range rather than cast directly.
            CreateMap<AuthorityDto, DAL.TelleTor.Entities.AdminComm.BasicData.AC_Authority>()
                .ForMember(dest => dest.LocationCode, opt => opt.MapFrom(src => SafeConvertToByte(src.LocationCode)))
                .ForMember(dest => dest.AuthorityKind, opt => opt.MapFrom(src => SafeConvertToByte(src.AuthorityKind)))
                .ForMember(dest => dest.AuthorityLevel, opt => opt.MapFrom(src => src.AuthorityLevel.HasValue ? SafeConvertToByte(src.AuthorityLevel.Value) : (byte?)null));


            // Paged result types are registered separately from their item types; converting the
            // items inside a page relies on the matching element map.
            CreateMap<PagingResult<DAL.TelleTor.Entities.AdminComm.BasicData.AC_Authority>, PagingResult<AuthorityDto>>().ReverseMap();
            // The security-user link tables below convert both ways with name-matched members and
            // no custom rules.
            CreateMap<DAL.TelleTor.Entities.AdminComm.BasicData.SecurityUserAuthority, SecurityUserAuthorityDto>().ReverseMap();
            CreateMap<DAL.TelleTor.Entities.AdminComm.BasicData.AcSecurityUserLevel, SecurityUserLevelDto>().ReverseMap();
            CreateMap<DAL.TelleTor.Entities.AdminComm.BasicData.AcSecurityUserTransType, SecurityUserTransTypeDto>().ReverseMap();
            CreateMap<DAL.TelleTor.Entities.AdminComm.BasicData.AcSecurityUserExportAuthority, SecurityUserExportAuthorityDto>().ReverseMap();
            CreateMap<PagingResult<DAL.TelleTor.Entities.AdminComm.BasicData.AcPriorityDegree>, PagingResult<PriorityDegreeDto>>().ReverseMap();
            CreateMap<DAL.TelleTor.Entities.AdminComm.BasicData.AcPriorityDegree, PriorityDegreeDto>().ReverseMap();
            CreateMap<DAL.TelleTor.Entities.AdminComm.BasicData.AcTransactionType, TransactionTypeDto>().ReverseMap();
            CreateMap<PagingResult<DAL.TelleTor.Entities.AdminComm.BasicData.AcTransactionType>, PagingResult<TransactionTypeDto>>().ReverseMap();
            CreateMap<PagingResult<DAL.TelleTor.Entities.AdminComm.BasicData.AcDecisionType>, PagingResult<DecisionTypeDto>>().ReverseMap();
            CreateMap<DAL.TelleTor.Entities.AdminComm.BasicData.AcDecisionType, DecisionTypeDto>().ReverseMap();
            CreateMap<PagingResult<DAL.TelleTor.Entities.AdminComm.BasicData.AcTransactionStatus>, PagingResult<TransactionStatusDto>>().ReverseMap();
            CreateMap<DAL.TelleTor.Entities.AdminComm.BasicData.AcTransactionStatus, TransactionStatusDto>().ReverseMap();
            CreateMap<DAL.TelleTor.Entities.AdminComm.BasicData.AcTrack, AC_TrackDto>().ReverseMap();
            CreateMap<DAL.TelleTor.Entities.AdminComm.BasicData.AcTrackDetail, TrackDetailDto>().ReverseMap();
            CreateMap<DAL.TelleTor.Entities.AdminComm.BasicData.AcEmployeeTrack, EmployeeTrackDto>().ReverseMap();
            CreateMap<DAL.TelleTor.Entities.AdminComm.BasicData.AcActionType, ActionTypeDto>().ReverseMap();
            CreateMap<PagingResult<DAL.TelleTor.Entities.AdminComm.BasicData.AcActionType>, PagingResult<ActionTypeDto>>().ReverseMap();
            CreateMap<DAL.TelleTor.Entities.AdminComm.BasicData.AcAuthorityDelegation, AuthorityDelegationDto>().ReverseMap();
            CreateMap<DAL.TelleTor.Entities.AdminComm.BasicData.AcSecurityUserTemplate, SecurityUserTemplateDto>().ReverseMap();
            CreateMap<DAL.TelleTor.Entities.AdminComm.BasicData.AcSecurityGroupTemplate, SecurityGroupTemplateDto>().ReverseMap();
            CreateMap<DAL.TelleTor.Entities.AdminComm.BasicData.AcTransactionTemplate, TransactionTemplateDto>().ReverseMap();
            CreateMap<PagingResult<DAL.TelleTor.Entities.AdminComm.BasicData.AcTransactionCategory>, PagingResult<TransactionCategoryDto>>().ReverseMap();
            CreateMap<DAL.TelleTor.Entities.AdminComm.BasicData.AcTransactionCategory, TransactionCategoryDto>().ReverseMap();
            #endregion

            #region TransactionCategoryServices

            // One entity can have several DTO maps, for example a read shape and a save shape. The
            // destination type passed to the mapper picks which map applies, and ReverseMap lets
            // either DTO be mapped back into the entity.
            CreateMap<DAL.TelleTor.Entities.AdminComm.AcDecision, DecisionDto>().ReverseMap();
            CreateMap<DAL.TelleTor.Entities.AdminComm.AcDecision, DecisionSaveDto>().ReverseMap();
            CreateMap<DAL.TelleTor.Entities.AdminComm.Ac_DecisionFile, DecisionFileDto>().ReverseMap();
            CreateMap<DAL.TelleTor.Entities.AdminComm.AC_DecisionAuthority, DecisionAuthorityDto>().ReverseMap();
            CreateMap<DAL.TelleTor.Entities.AdminComm.Ac_DecisionLocation, DecisionLocationDto>().ReverseMap();
            CreateMap<DAL.TelleTor.Entities.AdminComm.AC_DecisionAuthority, DecisionAuthoritySaveDto>().ReverseMap();
            CreateMap<DAL.TelleTor.Entities.AdminComm.Ac_DecisionLocation, DecisionLocationSaveDto>().ReverseMap();
            CreateMap<DAL.TelleTor.Entities.AdminComm.AcEmpTransaction, EmpTransactionDto>().ReverseMap();
            CreateMap<DAL.TelleTor.Entities.AdminComm.AcEmpTransactionFile, EmpTransactionFileDto>().ReverseMap();
            CreateMap<DAL.TelleTor.Entities.AdminComm.AcEmpTransactionHistory, EmpTransactionHistoryDto>().ReverseMap();
            CreateMap<DAL.TelleTor.Entities.AdminComm.AcTransactionEnquiryReply, TransactionEnquiryReplySaveDto>().ReverseMap();
            // A transaction has separate maps for the save shape and the get-by-id shape.
            CreateMap<DAL.TelleTor.Entities.AdminComm.AcTransaction, TransactionSaveDto>().ReverseMap();
            CreateMap<DAL.TelleTor.Entities.AdminComm.BasicData.AcTransactionAuthority, TransactionAuthorityDto>().ReverseMap();
            CreateMap<DAL.TelleTor.Entities.AdminComm.BasicData.AcTransactionHistory, TransactionHistoryDto>().ReverseMap();
            CreateMap<DAL.TelleTor.Entities.AdminComm.BasicData.AcTransactionReply, TransactionReplyDto>().ReverseMap();
            CreateMap<DAL.TelleTor.Entities.AdminComm.TransactionFile, TransactionFileDto>().ReverseMap();
            CreateMap<DAL.TelleTor.Entities.AdminComm.AcTransaction, TransactionGetByIdDto>().ReverseMap();

            // Pair also registered near the top of the profile; here it uses plain ReverseMap with
            // name matching in both directions.
            CreateMap<DAL.TelleTor.Entities.AdminComm.BasicData.AC_Authority, AuthorityDto>().ReverseMap();
            CreateMap<DAL.TelleTor.Entities.AdminComm.AcTransactionRelated, TransactionRelatedDto>().ReverseMap();
            CreateMap<DAL.TelleTor.Entities.AdminComm.AcTransactionEnquiry, TransactionEnquirySaveDto>().ReverseMap();
            CreateMap<DAL.TelleTor.Entities.AdminComm.AcTransactionEnquiry, TransactionEnquiryDto>().ReverseMap();
            CreateMap<DAL.TelleTor.Entities.AdminComm.AcTransactionNote, TransactionNotesDto>().ReverseMap();
            CreateMap<DAL.TelleTor.Entities.AdminComm.TransactionAuthorityImage, TransactionAuthorityImageDto>().ReverseMap();
            CreateMap<DAL.TelleTor.Entities.AdminComm.BasicData.AcTransactionReply, TransactionReplySaveDto>().ReverseMap();
            CreateMap<DAL.TelleTor.Entities.AdminComm.TransactionReplyFile, TransactionReplyFileDto>().ReverseMap();

            // Reply files also map to the history-detail DTO, so the same entity can feed that
            // view.
            CreateMap<DAL.TelleTor.Entities.AdminComm.TransactionReplyFile, TransactionHistoryDetailDto>().ReverseMap();
            CreateMap<DAL.TelleTor.Entities.AdminComm.BasicData.AcTransactionReply, TransactionReplyDetailDto>().ReverseMap();
            #endregion

            #endregion
        }

        /// <summary>
        /// Clamps an int into 0..255 instead of letting a cast wrap around: -3 gives 0, 256 gives
        /// 255, and 17 stays 17. It is called from inside the member-mapping lambdas above.
        /// </summary>
        private byte SafeConvertToByte(int value)
        {
            return value < 0 ? (byte)0 : (value > 255 ? (byte)255 : (byte)value);
        }
    }
}
