/*
 * Disposable contract whose type parameter is named Employee but stands for any class type;
 * GetEmployeeByUserId returns that type, and userId may be null.
 */
using SharedKernel.TelleTor.Helper;
using System;
using System.Collections.Generic;

namespace DAL.TelleTor.IRepositories
{
    public interface IEmployeeRepo<Employee> : IDisposable where Employee : class
    {
        public List<int> GetEmployeesCodeList(EmployeeSearch employeeSearch, string country);

        public int GetUserIdByUserType(int employeeId, int userType, int? userId=null);
        public Employee GetEmployeeByUserId(int? userId);



    }
}
