/*
 * Extends the generic read repository for departments with a lookup of a department's manager
 * code, returned as a nullable int, and a list filtered by location and optionally by division.
 */
using SharedKernel.Global.Dto;
using SharedKernel.Global.Entities;
using System.Collections.Generic;
using SharedKernel.Global;

namespace DAL.TelleTor.IRepositories
{
    public interface IDepartmentRepo: IGenericReadRepository<Department>
    {
        public int? GetDepartmentMangetCode(string departmentCode);
        public List<DepartmentListDto> GetDepartments(byte locationCode, DropDownTextKinds textKind, string divisionCode = null);


     }
}
