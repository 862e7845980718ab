/*
 * Manages transaction templates through a unit of work: listing, paging, lookup, save and delete,
 * with the email template type name picked by the current language. Save and Delete enforce two
 * rules: at most one default template per email template type, and no deleting a default template
 * or one still referenced by replies or user-template links. It also handles the user links for a
 * template: GetUsersByGroupIdz finds candidate users, SecurityUserTemplatePrivilege_Read marks
 * those already linked, and SaveUserTemplatePrivilege replaces the links. Each write method copies
 * LogData onto the unit of work first and commits once at the end.
 */
using AutoMapper;
using DAL.TelleTor.Entities.AdminComm.BasicData;
using DAL.TelleTor.IRepositories;
using DAL.TelleTor.UnitOfWork;
using BLL.TelleTor.IAppService.AdminComm.BasicData;
using BLL.TelleTor.IAppService;

using DAL.TelleTor;
using SharedKernel.Global.Dto;
using Models.TelleTor.AdminComm.BasicData;
using Models.TelleTor;

using Models.TelleTor.Resource;
using SharedKernel.Global;
using DALTATO.ExtensionMethods.Paging;
using DALTATO.Exceptions;
using DALTATO.ExtensionMethods;

namespace BLL.TelleTor.AppService.AdminComm.BasicData
{
    public class AcTransactionTemplateAppService : IAcTransactionTemplateAppService, ILogData
    {
        //application variables
        private readonly IUnitOfWork _unitOfWork;
        private readonly IMapper _mapper;
        private readonly ISecurityUserTemplateRepo<AcSecurityUserTemplate> _securityUserTemplateRepo;
        /// <summary>
        /// Copied onto the unit of work by Delete, Save and SaveUserTemplatePrivilege, so whatever
        /// it holds at call time is what those commits receive.
        /// </summary>
        public DAL.TelleTor.LogData LogData { get; set ; }

        //ctor
        public AcTransactionTemplateAppService(IUnitOfWork unitOfWork, IMapper mapper, ISecurityUserTemplateRepo<AcSecurityUserTemplate> securityUserTemplateRepo)
        {
            this._unitOfWork = unitOfWork;
            this._mapper = mapper;
            this._securityUserTemplateRepo = securityUserTemplateRepo;
        }

        /// <summary>
        /// Get all Email templates
        /// </summary>
        public List<TransactionTemplateDto> GetAll()
        {
            // Projects in the query, so only the listed columns and the type's name are read; both
            // template names are returned while the type name follows the current language.
            return _unitOfWork.Repository<AcTransactionTemplate>()
                .GetAllQueryable()
                .Select(p => new TransactionTemplateDto
                {
                    TransactionTemplateCode = p.TransactionTemplateCode,
                    Name = p.Name,
                    Arabic_Name = p.Arabic_Name,
                    EmailTemplateTypeCode=p.EmailTemplateTypeCode,
                    EmailTemplateTypeName = (DAL.TelleTor.ApplicationContext.AppConfiguration.CurrentLanguage == Languages.Arabic ? p.EmailTemplateTypeCodeNavigation.Arabic_Name : p.EmailTemplateTypeCodeNavigation.Name),
                    Body=p.Body
                }).ToList();
        }


        /// <summary>
        /// Get All Search Email Templates For Paging
        /// </summary>
        public PagingResult<TransactionTemplateDto> GetAllSearch(TransactionTemplateSearchDto searchDto)
        {
            // When SrchEmailTemplateTypeCode is null the first operand is true and every template
            // passes; with a value of 3 only templates of type 3 remain before paging is applied.
            return _unitOfWork.Repository<AcTransactionTemplate>()
           .GetAllQueryable()
           .Where(p=> !searchDto.SrchEmailTemplateTypeCode.HasValue||p.EmailTemplateTypeCode==searchDto.SrchEmailTemplateTypeCode)
           .Select(p => new TransactionTemplateDto
           {
               TransactionTemplateCode = p.TransactionTemplateCode,
               Name = p.Name,
               Arabic_Name = p.Arabic_Name,
               EmailTemplateTypeCode = p.EmailTemplateTypeCode,
               EmailTemplateTypeName = (DAL.TelleTor.ApplicationContext.AppConfiguration.CurrentLanguage == Languages.Arabic ? p.EmailTemplateTypeCodeNavigation.Arabic_Name: p.EmailTemplateTypeCodeNavigation.Name),           
               Body = p.Body
           }).ToPagingResult(searchDto.PagingRequest);
        }

        /// <summary>
        /// Get TransactionTemplate detail
        /// </summary>
        public TransactionTemplateDto GetTemplateDetail(int id)
        {
            // Unlike GetAll, Name holds the single name for the current language and Arabic_Name
            // is left unset; FirstOrDefault gives null when no template has this code.
            return _unitOfWork.Repository<AcTransactionTemplate>()
                .GetAllQueryable()
                .Where(p => p.TransactionTemplateCode == id)
                .Select(p => new TransactionTemplateDto
                {
                    TransactionTemplateCode = p.TransactionTemplateCode,
                    Name = (DAL.TelleTor.ApplicationContext.AppConfiguration.CurrentLanguage == Languages.Arabic ? p.Arabic_Name : p.Name),
                    EmailTemplateTypeCode = p.EmailTemplateTypeCode,
                    EmailTemplateTypeName = (DAL.TelleTor.ApplicationContext.AppConfiguration.CurrentLanguage == Languages.Arabic ? p.EmailTemplateTypeCodeNavigation.Arabic_Name : p.EmailTemplateTypeCodeNavigation.Name),              
                    Body=p.Body
                }).FirstOrDefault();
        }

        /// <summary>
        /// Get TransactionTemplate by Id
        /// </summary>
        public TransactionTemplateDto GetById(int id)
        {
            // Loads the full entity and maps it with the configured AutoMapper profile instead of
            // a hand-written projection.
            AcTransactionTemplate TransactionTemplate = _unitOfWork.Repository<AcTransactionTemplate>().GetById(id);
            return _mapper.Map<AcTransactionTemplate, TransactionTemplateDto>(TransactionTemplate);
        }


        /// <summary>
        /// Get List Of TransactionTemplateType by idz
        /// </summary>
        public List<EmailTemplateTypeDto> GetTransactionTemplateTypeByIDz(List<int> idz)
        {
            // Keeps only types whose code is in idz, so an empty idz list yields an empty result.
            return _unitOfWork.Repository<EmailTemplateType>()
                .GetAll().
                Where(p => idz.Contains(p.EmailTemplateTypeCode))
                .Select(s => new EmailTemplateTypeDto
                {
                    EmailTemplateTypeCode = s.EmailTemplateTypeCode,
                    Name = s.Name,
                    Arabic_Name = s.Arabic_Name,
                    AppModuleCode=s.AppModuleCode
                }).ToList();
        }

        /// <summary>
        /// Delete TransactionTemplate
        /// </summary>

        public int Delete(int id)
        {
            _unitOfWork.LogData = LogData;

            AcTransactionTemplate TransactionTemplate = _unitOfWork.Repository<AcTransactionTemplate>().GetById(id);

            // A default template cannot be removed, which keeps each type's default in place once
            // Save has set it.
            if (TransactionTemplate.IsDefault)
            {
                throw new CustomException(AdminCommRes.MsgCannotDeleteDefaultTemplate);
            }

            // Templates still referenced by replies or by user-template links are refused with
            // their own messages, so removal never leaves those rows pointing at a missing
            // template.
            if (_unitOfWork.Repository<AcTransactionReply>().GetAllQueryable().Where(p => p.TransactionTemplateCode == id).Count() > 0)
            {
                throw new CustomException(AdminCommRes.MsgTransactionTemplateRelatedToTransactionReply);
            }

            if (_unitOfWork.Repository<AcSecurityUserTemplate>().GetAllQueryable().Where(p => p.TransactionTemplateCode == id).Count() > 0)
            {
                throw new CustomException(AdminCommRes.MsgTransactionTemplateRelatedToSecurityUserTemplate);
            }

            _unitOfWork.Repository<AcTransactionTemplate>().Remove(TransactionTemplate);

            // Removal takes effect only here; the returned value is whatever the unit of work's
            // Commit reports.
            return _unitOfWork.Commit();
        }


        /// <summary>
        ///Add or Update TransactionTemplate
        /// </summary>
        public int Save(TransactionTemplateDto model, int id = 0)
        {

            _unitOfWork.LogData = LogData;

            // The DTO is mapped to a new entity in both branches; id 0 means insert, any other id
            // means update of that row.
            AcTransactionTemplate TransactionTemplate = _mapper.Map<AcTransactionTemplate>(model);

            if (id == 0)
            {
                // Throws only when the new row is default and a default already exists for its
                // type: adding a default for type 5 while another type 5 default exists fails,
                // while a non-default add always passes.
                if (ValidateIsDefaultByEmailTemplateTypeCode(TransactionTemplate.EmailTemplateTypeCode, TransactionTemplate.IsDefault))
                {
                    throw new CustomException(AdminCommRes.MsgCannotSaveManyDefaultTemplate);
                }

                _unitOfWork.Repository<AcTransactionTemplate>().Add(TransactionTemplate);
            }

            else
            {

                // The key comes from the id argument, not from the model, so Edit targets the row
                // the caller named.
                TransactionTemplate.TransactionTemplateCode = id;

                // Passing id excludes the row being edited, so re-saving default template 7 as
                // default does not count against itself.
                if (ValidateIsDefaultByEmailTemplateTypeCode(TransactionTemplate.EmailTemplateTypeCode, TransactionTemplate.IsDefault, id))
                {
                    throw new CustomException(AdminCommRes.MsgCannotSaveManyDefaultTemplate);
                }
                _unitOfWork.Repository<AcTransactionTemplate>().Edit(id, TransactionTemplate);
            }

            int result=_unitOfWork.Commit();

            // After Commit the key is copied back to the model, so callers of an insert can read
            // the new code.
            model.TransactionTemplateCode = TransactionTemplate.TransactionTemplateCode;

            return result;

        }




        /// <summary>
        /// The isDefault flag sits inside the predicate, so when saving a non-default row the whole
        /// Any is false without depending on the stored rows.
        /// </summary>
        private bool ValidateIsDefaultByEmailTemplateTypeCode(int emailTemplateTypeCode, bool isDefault)
        {
            return _unitOfWork.Repository<AcTransactionTemplate>()
                .GetAllQueryable().Any(x => x.EmailTemplateTypeCode == emailTemplateTypeCode && x.IsDefault && isDefault);
        }


        /// <summary>
        /// Same check as above but ignores the row with transactionTemplateCode, for use when
        /// updating that row.
        /// </summary>
        private bool ValidateIsDefaultByEmailTemplateTypeCode(int emailTemplateTypeCode, bool isDefault, int transactionTemplateCode)
        {
            return _unitOfWork.Repository<AcTransactionTemplate>()
                .GetAllQueryable().Any(x => x.EmailTemplateTypeCode == emailTemplateTypeCode && x.IsDefault && isDefault && x.TransactionTemplateCode != transactionTemplateCode);
        }

        /// <summary>
        /// Get Default Template By  EmailTemlateTypeCode
        /// </summary>

        public TransactionTemplateDto GetDefaultByEmailTemplateTypeCode(int emailTemplateTypeCode)
        {
            // Null when the type has no default template; SingleOrDefault throws when it has more
            // than one, and Save keeps the count at one or less.
            AcTransactionTemplate TransactionTemplate = _unitOfWork.Repository<AcTransactionTemplate>()
                .GetAllQueryable().SingleOrDefault(p => p.EmailTemplateTypeCode == emailTemplateTypeCode && p.IsDefault);

            // The lookup returns null when the type has no default, and the mapper receives that
            // null source.
            return _mapper.Map<AcTransactionTemplate, TransactionTemplateDto>(TransactionTemplate);

        }



        /// <summary>
        /// Reads only the Body column; null when no template has this code.
        /// </summary>
        public string GetTemplateBodyById(int transactionTemplateCode)
        {
            return _unitOfWork.Repository<AcTransactionTemplate>().GetAllQueryable().Where(p => p.TransactionTemplateCode == transactionTemplateCode)
                .Select(p => p.Body).FirstOrDefault();
        }


        public List<SecurityUserDto> GetUsersByGroupIdz(int locationCode,List<int> groupIdz)
        {
            // Joins users to their location rows, then keeps editable, active users in one of the
            // given groups at the given location; DistinctBy keeps one row per user code if a user
            // matches through more than one location row.
            return _unitOfWork.Repository<DAL.TelleTor.Entities.SecurityUser>()
                    .GetAll()
                    .Join(_unitOfWork.Repository<SecurityUserLocation>().GetAll(), user => user.SecurityUserCode, loc => loc.SecurityUserCode, (user, loc) => new { user, loc })
                    .Where(x => x.user.IsEditable && x.user.IsActive && groupIdz.Contains(x.user.SecurityGroupCode) && x.loc.LocationCode == locationCode)
                    .Select(x => new SecurityUserDto
                    {
                        SecurityUserCode = x.user.SecurityUserCode,
                        Arabic_Name = $"{x.user.UserName} - {x.user.Arabic_Name}",
                        Name = $"{x.user.UserName} - {x.user.Name}"
                    }) .DistinctBy(x => x.SecurityUserCode)
                    .ToList();

        }

        public List<SecurityUserTemplateDto> SecurityUserTemplatePrivilege_Read(SecurityUserTemplatePrivilegeSearchDto searchDto)
        {

            // Candidate users come only from the requested groups and location, so a linked user
            // outside them is not listed.
            List<SecurityUserDto> lst = GetUsersByGroupIdz(searchDto.LocationCode, searchDto.GroupIdz);

            List<SecurityUserTemplateDto> ret = new();

            // Codes of users already linked to this exact template and type pair, used to pre-tick
            // the candidates.
            List<int> secUserIdz = _unitOfWork.Repository<AcSecurityUserTemplate>().GetAllQueryable().Where
                (p => p.TransactionTemplateCode == searchDto.TransactionTemplateCode && p.EmailTemplateTypeCode == searchDto.EmailTemplateTypeCode)
                .Select(p => p.SecurityUserCode).ToList();

            foreach (SecurityUserDto user in lst)
            {
                // One row per candidate; IsSelected is true when that user's code is in
                // secUserIdz, and the name follows the current language.
                ret.Add(new SecurityUserTemplateDto
                {
                    TransactionTemplateCode = searchDto.TransactionTemplateCode,
                    EmailTemplateTypeCode = searchDto.EmailTemplateTypeCode,
                    SecurityUserCode = user.SecurityUserCode.GetValueOrDefault(),
                    SecurityUserName = DAL.TelleTor.ApplicationContext.AppConfiguration.CurrentLanguage == Languages.Arabic ? user.Arabic_Name : user.Name,
                    IsSelected = secUserIdz.Contains((int)user.SecurityUserCode)
                });
            }

            return ret;

        }

        public List<SecurityUserTemplateDto> GetSecurityUserListByTemplateCode(int transactionTemplateCode,int emailTemplateTypeCode)
        {
            // Delegates the query to the dedicated repository and maps the entities to DTOs.
            List<AcSecurityUserTemplate> lst = _securityUserTemplateRepo.GetSecurityUserListByTemplateCode(transactionTemplateCode, emailTemplateTypeCode);

            return _mapper.Map<List<SecurityUserTemplateDto>>(lst);
        }

        public int SaveUserTemplatePrivilege(List<SecurityUserTemplateDto> userTransactionTemplateLst)
        {
            _unitOfWork.LogData = LogData;
            // The list must hold at least one item, since indexing [0] on an empty list throws;
            // the first item's pair decides which links are cleared.
            int emailTemplateTypeCode = userTransactionTemplateLst[0].EmailTemplateTypeCode;
            int transactionTemplateCode = userTransactionTemplateLst[0].TransactionTemplateCode;

            // All existing links for that pair are removed before the new ones are added, so after
            // Commit the stored links equal the list passed in.
            _unitOfWork.Repository<AcSecurityUserTemplate>().RemoveRange(_unitOfWork.Repository<AcSecurityUserTemplate>().GetAllQueryable().Where
               (p => p.EmailTemplateTypeCode == emailTemplateTypeCode && p.TransactionTemplateCode == transactionTemplateCode));

            foreach (SecurityUserTemplateDto userTemplate in userTransactionTemplateLst)
            {
                // A fresh DTO carrying only the three key fields is mapped, so display fields such
                // as the name or IsSelected never reach the entity.
                SecurityUserTemplateDto dto = new ();

                dto.TransactionTemplateCode = userTemplate.TransactionTemplateCode;
                dto.EmailTemplateTypeCode = userTemplate.EmailTemplateTypeCode;
                dto.SecurityUserCode = userTemplate.SecurityUserCode;

                AcSecurityUserTemplate securityUserTemplate = _mapper.Map<AcSecurityUserTemplate>(dto);

                _unitOfWork.Repository<AcSecurityUserTemplate>().Add(securityUserTemplate);
           
            }

            // The removal and all additions are committed together in this single Commit.
            return _unitOfWork.Commit();
           
        }


    }
}
