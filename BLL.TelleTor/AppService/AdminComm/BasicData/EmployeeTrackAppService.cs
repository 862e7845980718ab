/*
 * Reads and writes employee track assignments, one row per employee and transaction type, through
 * a unit of work, and returns DTOs whose names follow AppConfiguration.CurrentLanguage (value 1
 * selects Arabic_Name, any other value selects Name). Read methods either project entities
 * straight into DTOs inside the query or map loaded entities with AutoMapper. Save and Delete copy
 * LogData onto the unit of work before they stage changes. Add and Edit never call Commit
 * themselves, so their changes persist only through the single Commit at the end of Save, whose
 * int result is returned. Save either expands a section into its employees or uses the one
 * employee named in the entries, and decides for each transaction type whether to add or update.
 */
using AutoMapper;
using DAL.TelleTor;
using DAL.TelleTor.Entities.AdminComm.BasicData;
using DAL.TelleTor.UnitOfWork;
using Microsoft.EntityFrameworkCore;
using Models.TelleTor.AdminComm.BasicData;
using Models.TelleTor.Resource;
using SharedKernel.TelleTor.Helper;
using DALTATO.ExtensionMethods.Paging;
using DALTATO.Exceptions;
using BLL.TelleTor.IAppService;
using BLL.TelleTor.IAppService.AdminComm.BasicData;
using DAL.TelleTor.ApplicationContext;

namespace BLL.TelleTor.AppService.AdminComm.BasicData
{
    public class EmployeeTrackAppService : IEmployeeTrackAppService, ILogData
    {

        #region Construction
        private readonly IUnitOfWork _unitOfWork;
        private readonly IMapper _mapper;
        /// <summary>
        /// Save and Delete hand this value to the unit of work before staging changes, so the
        /// caller sets it before calling them.
        /// </summary>
        public LogData LogData { get; set; }
        public EmployeeTrackAppService(IUnitOfWork unitOfWork, IMapper mapper)
        {
            _unitOfWork = unitOfWork;
            _mapper = mapper;
        }
        #endregion

        #region Get
        /// <summary>
        /// Only rows that have a track are returned, so an employee whose transaction types all
        /// have null tracks does not appear. ToList runs the query here.
        /// </summary>
        public List<EmployeeTrackDto> GetAll()
        {


            var employeeTrack =
                _unitOfWork.Repository<AcEmployeeTrack>().GetAllQueryable().Where(w => w.TrackCode != null).Select(
                        s => new EmployeeTrackDto
                        {
                            EmployeeCode = s.EmployeeCode,
                            EmployeeTrackCode = s.EmployeeTrackCode,
                            EmployeeName = (int)AppConfiguration.CurrentLanguage == 1 ? s.EmployeeCodeNavigation.Arabic_Name : s.EmployeeCodeNavigation.Name,
                            TransactionTypeCode = s.TransactionTypeCode,
                            TransactionTypeName = (int)AppConfiguration.CurrentLanguage == 1 ? s.TransactionTypeCodeNavigation.Arabic_Name : s.TransactionTypeCodeNavigation.Name,
                            TrackCode = s.TrackCode,
                            TrackName = (int)AppConfiguration.CurrentLanguage == 1 ? s.TrackCodeNavigation.Arabic_Name : s.TrackCodeNavigation.Name,
                        }).ToList();
            return employeeTrack;
        }

        /// <summary>
        /// The query stays deferred until ToPagingResult applies the paging request, so every
        /// filter below is part of a single database query.
        /// </summary>
        public PagingResult<EmployeeTrackDto> GetAllSearch(AcEmployeeTrackSearchDto trackSearch)
        {
            try
            {
                // Employees without a section are always excluded, in both filter modes below.
                var q = _unitOfWork.Repository<AcEmployeeTrack>().GetAllQueryable().Include(p => p.EmployeeCodeNavigation)
                    .Where(p => p.EmployeeCodeNavigation.SectionCode != null);
                // When IsSearch is false and sections are given, the conditions are ORed: rows in
                // those sections plus the rows of EmployeeCode. For example, SectionCode ["A"]
                // with EmployeeCode 5 returns section A rows and also employee 5's rows from other
                // sections. TransactionTypeCode is ignored in this mode.
                if ((!trackSearch.IsSearch && trackSearch.SectionCode != null && trackSearch.SectionCode.Count > 0))
                {
                    q = q.Where(p =>
                        (trackSearch.SectionCode.Contains(p.EmployeeCodeNavigation.SectionCode)) ||
                        (p.EmployeeCode == trackSearch.EmployeeCode));
                }
                else
                {
                    // In this branch each supplied filter narrows the result (AND). With IsSearch
                    // true, SectionCode ["A"] and EmployeeCode 5, only employee 5's rows in
                    // section A are returned.
                    if (trackSearch.EmployeeCode != null)
                    {
                        q = q.Where(p => p.EmployeeCode == trackSearch.EmployeeCode);
                    }

                    if (trackSearch.SectionCode != null && trackSearch.SectionCode.Count > 0)
                    {
                        q = q.Where(p =>
                            (trackSearch.SectionCode.Contains(p.EmployeeCodeNavigation.SectionCode)));
                    }

                    if (trackSearch.TransactionTypeCode != null)
                    {
                        q = q.Where(p => p.TransactionTypeCode == trackSearch.TransactionTypeCode);
                    }
                }

                // Rows whose track was cleared, for example by Delete, are hidden in both modes.
                q = q.Where(p => p.TrackCode != null);
                var employeeTrack =
                    q.Select(
                        s => new EmployeeTrackDto
                        {
                            EmployeeCode = s.EmployeeCode,
                            EmployeeTrackCode = s.EmployeeTrackCode,
                            EmployeeName = (int)AppConfiguration.CurrentLanguage == 1 ? s.EmployeeCodeNavigation.Arabic_Name : s.EmployeeCodeNavigation.Name,
                            TransactionTypeCode = s.TransactionTypeCode,
                            TransactionTypeName = (int)AppConfiguration.CurrentLanguage == 1 ? s.TransactionTypeCodeNavigation.Arabic_Name : s.TransactionTypeCodeNavigation.Name,
                            TrackCode = s.TrackCode,
                            TrackName = (int)AppConfiguration.CurrentLanguage == 1 ? s.TrackCodeNavigation.Arabic_Name : s.TrackCodeNavigation.Name,
                            SectionCode = s.EmployeeCodeNavigation.SectionCode,
                            SectionName = (int)AppConfiguration.CurrentLanguage == 1 ? s.EmployeeCodeNavigation.Section.Arabic_Name : s.EmployeeCodeNavigation.Section.Name
                        });

                return employeeTrack.ToPagingResult(trackSearch.PagingRequest);
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Single throws when no row has this code.
        /// </summary>
        public EmployeeTrackDto GetById(int id)
        {
            var employeeTrack = _unitOfWork.Repository<AcEmployeeTrack>().GetAllQueryable().Single(p => p.EmployeeTrackCode == id);
            var res = _mapper.Map<AcEmployeeTrack, EmployeeTrackDto>(employeeTrack);
            return res;
        }
        /// <summary>
        /// The navigations are loaded so the mapper can fill the transaction type and track
        /// details. Unlike GetAll, rows with a null TrackCode are included.
        /// </summary>
        public List<EmployeeTrackDto> GetByEmployeeId(int id)
        {
            var employeeTrack = _unitOfWork.Repository<AcEmployeeTrack>().GetAllQueryable().Include(x => x.TransactionTypeCodeNavigation).Include(x => x.TrackCodeNavigation)
                .Where(w => w.EmployeeCode == id).ToList();
            var res = _mapper.Map<List<AcEmployeeTrack>, List<EmployeeTrackDto>>(employeeTrack);
            return res;
        }
        /// <summary>
        /// Returns every track defined for the given transaction type, mapped to DTOs.
        /// </summary>
        public List<AC_TrackDto> GetTrackByRequestType(int? requestType)
        {
            var track = _unitOfWork.Repository<AcTrack>().GetAllQueryable()
                .Where(w => w.TransactionTypeCode == requestType).ToList();
            var res = _mapper.Map<List<AcTrack>, List<AC_TrackDto> >(track);
            return res;
        }
        /// <summary>
        /// Returns null when the employee has no row for this transaction type. SingleOrDefault
        /// throws if the pair appears twice, so the code expects the pair to be unique. Only
        /// TrackCode, TrackName and the type's IsTrackRequired are filled.
        /// </summary>
        public EmployeeTrackDto GetEmployeeTrack(int employeeCode, int transactionTypeCode)
        {
            var employeeTrack = _unitOfWork.Repository<AcEmployeeTrack>().GetAllQueryable()
                .Where(w => w.EmployeeCode == employeeCode && w.TransactionTypeCode == transactionTypeCode).Select(
                s => new EmployeeTrackDto
                {

                    TrackCode = s.TrackCode,
                    TrackName = (int)AppConfiguration.CurrentLanguage == 1 ? s.TrackCodeNavigation.Arabic_Name : s.TrackCodeNavigation.Name,
                    TransactionType = new TransactionTypeDto { IsTrackRequired = s.TransactionTypeCodeNavigation.IsTrackRequired },
                }).SingleOrDefault();
            return employeeTrack;
        }
        /// <summary>
        /// ToList loads every track row into memory before Any runs. The result is true if any
        /// listed employee has any row, even a row with a null track.
        /// </summary>
        public bool AreSectionEmployeesAssignedToTrack(List<int> empIds)
        {
            bool exists = _unitOfWork.Repository<AcEmployeeTrack>().GetAllQueryable().ToList().Any(p => empIds.Contains(p.EmployeeCode));
            return exists;
        }

        /// <summary>
        /// Save treats a null result from this method as meaning no row exists yet for the pair and
        /// adds one; otherwise it edits the existing row.
        /// </summary>
        public EmployeeTrackDto? GetEmployeeTrackForLog(int employeeId, int transactionTypeCode)
        {
            try
            {
                
                var employeeTrack = _unitOfWork.Repository<AcEmployeeTrack>().GetAllQueryable()
                    .Where(w => w.EmployeeCode == employeeId && w.TransactionTypeCode == transactionTypeCode)
                    .SingleOrDefault();
                return  _mapper.Map<AcEmployeeTrack, EmployeeTrackDto>(employeeTrack);
            }
            catch (Exception)
            {

                throw;
            }
           
        }


        #endregion
        #region Insert/Update/Delete
        public int Save(AcEmployeeTrackSaveDto saveDto)
        {
            _unitOfWork.LogData = LogData;
            // A TrackCode of -1 marks an entry with no track. An empty entry list also throws
            // here, because All is true for an empty sequence, so later steps never see an empty
            // list.
            if (saveDto.EmployeeTrack.All(c => c.TrackCode == -1))
            {
                throw new CustomException(AdminCommRes.EnterTrack);
            }
            else
            {
                // Section mode applies when a section code is given and no single employee is
                // chosen. The employee search is built from saveDto.EmployeeSearch.
                if (!String.IsNullOrEmpty(saveDto.SectionCode) && saveDto.EmployeeId == null)
                {
                    var employeeSearch = new EmployeeSearch()
                    {
                        SectionCode = new List<string>() { saveDto.EmployeeSearch.SectionCode },
                        UserEmployees = saveDto.EmployeeSearch.UserEmployees,
                        LocationCode = saveDto.EmployeeSearch.LocationCode,
                        SrchUserLocations = saveDto.EmployeeSearch.SrchUserLocations
                    };
                    var empIdList = _unitOfWork.EmployeeRepo.GetEmployeesCodeList(employeeSearch, saveDto.CurrentCountry);

                    // A section that resolves to no employees is rejected instead of committing
                    // nothing.
                    if (empIdList == null || empIdList.Count == 0)
                    {
                        throw new CustomException(AdminCommRes.NoEmployeesInSection);
                    }

                    // Every employee is paired with every entry. Three employees and two
                    // transaction types give six staged rows.
                    foreach (var id in empIdList)
                    {
                        foreach (var item in saveDto.EmployeeTrack)
                        {
                            var wfEmployeeTrackDto = new EmployeeTrackDto()
                            {
                                EmployeeCode = id,
                                TransactionTypeCode = item.TransactionTypeCode,
                                TrackCode = (item.TrackCode == -1) ? null : item.TrackCode,
                            };

                            // StatusId 0 adds without checking for an existing row. StatusId 1 and
                            // 2 behave the same way and update the row if it exists, else add it.
                            // Any other StatusId stages nothing for that employee.
                            if (saveDto.StatusId == 0)
                            {
                                Add(wfEmployeeTrackDto);
                            }
                            else if (saveDto.StatusId == 1)
                            {
                                var empTrackLog = GetEmployeeTrackForLog(id, item.TransactionTypeCode);
                                if (empTrackLog == null)
                                {
                                    Add(wfEmployeeTrackDto);
                                }
                                else
                                {
                                    Edit(wfEmployeeTrackDto);
                                }
                            }
                            else if (saveDto.StatusId == 2)
                            {
                                var empTrackLog = GetEmployeeTrackForLog(id, item.TransactionTypeCode);
                                if (empTrackLog == null)
                                {
                                    Add(wfEmployeeTrackDto);
                                }
                                else
                                {
                                    Edit(wfEmployeeTrackDto);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // In single-employee mode the employee comes from the first entry only, and a
                    // null code becomes 0. The EmployeeCode values of later entries are ignored.
                    var empId = saveDto.EmployeeTrack.Select(s => s.EmployeeCode.GetValueOrDefault()).First();
                    // When adding, an employee who already has any track row is rejected before
                    // anything is staged.
                    if (saveDto.IsAdd)
                    {
                        if (AreSectionEmployeesAssignedToTrack(new List<int> { empId }))
                        {
                            throw new CustomException(AdminCommRes.EmployeeHasTrack);
                        }
                    }

                    foreach (var item in saveDto.EmployeeTrack)
                    {
                        var wfEmployeeTrackDto = new EmployeeTrackDto()
                        {
                            EmployeeCode = empId,
                            TransactionTypeCode = item.TransactionTypeCode,
                            TrackCode = (item.TrackCode == -1) ? null : item.TrackCode,
                        };

                        if (saveDto.IsAdd)
                        {
                            Add(wfEmployeeTrackDto);
                        }
                        else
                        {
                            // In edit mode each transaction type is upserted, so types that are
                            // new for this employee are added alongside edits to existing ones.
                            var empTrackLog = GetEmployeeTrackForLog(empId, item.TransactionTypeCode);
                            if (empTrackLog == null)
                            {
                                Add(wfEmployeeTrackDto);
                            }
                            else
                            {
                                Edit(wfEmployeeTrackDto);
                            }
                        }
                    }
                }
            }

            // All Add and Edit calls above are staged first and then committed together here.
            return _unitOfWork.Commit();
        }

        public void Add(EmployeeTrackDto model)
        {
            var employeeTrack = _mapper.Map<EmployeeTrackDto, AcEmployeeTrack>(model);
            _unitOfWork.Repository<AcEmployeeTrack>().Add(employeeTrack);
        }

        /// <summary>
        /// Only TrackCode is copied onto the stored row. If no row matches the employee and type,
        /// nothing is staged and nothing is reported.
        /// </summary>
        public void Edit(EmployeeTrackDto model)
        {
            var employeeTrack = _unitOfWork.Repository<AcEmployeeTrack>().GetAllQueryable().SingleOrDefault(p => (p.EmployeeCode == model.EmployeeCode) && (p.TransactionTypeCode == model.TransactionTypeCode));
            if (employeeTrack != null)
            {
                employeeTrack.TrackCode = model.TrackCode;
                _unitOfWork.Repository<AcEmployeeTrack>().Edit(employeeTrack.EmployeeTrackCode, employeeTrack);
            }
        }
        /// <summary>
        /// When the employee has more than one row with a track, only this row's track is cleared
        /// and the row is kept. Otherwise all of the employee's rows are removed, including rows
        /// with no track. For example, with tracks on types 1 and 2, deleting type 1 nulls its
        /// track. Deleting type 2 afterwards counts only one tracked row and removes both rows.
        /// </summary>
        public int Delete(int id)
        {
            _unitOfWork.LogData = LogData;
            // Single throws if the id does not exist.
            var wfEmployeeTrack = _unitOfWork.Repository<AcEmployeeTrack>().GetAllQueryable().Single(p => p.EmployeeTrackCode == id);
            // The count includes the row being deleted when that row still has a track.
            if (_unitOfWork.Repository<AcEmployeeTrack>().GetAllQueryable().Count(w => w.EmployeeCode == wfEmployeeTrack.EmployeeCode && w.TrackCode != null) > 1)
            {
                wfEmployeeTrack.TrackCode = null;
                _unitOfWork.Repository<AcEmployeeTrack>().Edit(id, wfEmployeeTrack);
                return _unitOfWork.Commit();
            }
            else
            {
                var empMTransList =
                    _unitOfWork.Repository<AcEmployeeTrack>().GetAllQueryable().Where(p => p.EmployeeCode == wfEmployeeTrack.EmployeeCode).ToList();

                _unitOfWork.Repository<AcEmployeeTrack>().RemoveRange(empMTransList);
                return _unitOfWork.Commit();
            }
        }
        /// <summary>
        /// Resolves one section, limited by location and user filters, to employee codes, then
        /// reports whether any of them has any track row. A null track still counts.
        /// </summary>
        public bool CheckEmployeesHaveTrack(CheckEmployeesHaveTrackSearchDto searchDto)
        {
            EmployeeSearch search = new EmployeeSearch
            {
                SectionCode = new List<string>() { searchDto.SectionCode },
                LocationCode = searchDto.LocationCode,
                UserEmployees = searchDto.UserEmployees,
                SrchUserLocations = searchDto.SrchUserLocations
            };

            var empList = _unitOfWork.EmployeeRepo.GetEmployeesCodeList(search, searchDto.Country);

            if (empList != null && empList.Count() > 0)
            {
                return _unitOfWork.Repository<AcEmployeeTrack>().GetAllQueryable().Any(p => empList.Contains(p.EmployeeCode));
            }

            // A section that resolves to no employees reports false.
            return false;
        }
        #endregion
    }
}
