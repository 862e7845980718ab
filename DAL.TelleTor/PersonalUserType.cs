/*
 * Roles a user can hold, each with a fixed number. The numbers are explicit, so stored values keep
 * their meaning if members are reordered. No member has 3 through 9 or 14, so new members must
 * avoid reusing any existing number.
 */
namespace DAL.TelleTor
{
    public enum PersonalUserType
    {
        Employee = 0,
        SectionManager = 1,
        DirectManager = 2,

        HRManager = 10,
        FCManager = 11,
        GM = 12,
        CEO = 13,
        SpecifiedUser = 15,
        DepartmentManager = 16,
        DivisionManager = 17,
        LocationManager = 18,
        OtherSectionManager = 19,
        OtherDepartmentManager = 20,
        OtherDivisionManager = 21,
        StoreKeeper = 22,
        DivisionPersonalManager = 23,
        DivisionHRManager = 24,
        DivisionChiefAccountant = 25,
        DivisionFinancialControler = 26,
        DivisionGeneralManager = 27,
        GovernmentRelationsOfficer = 28,
        DirectorOfHumanResources = 29,
        Org4 = 30,
        Org5 = 31,
        Org6 = 32,
        Org7 = 33,
        Org8 = 34,
        Org9 = 35,
        GeneralType = 36,
        ProjectManager = 37,
        Accountant = 38,
        PayrollDivisionManager = 39,
        EmployeeRequest = 40,
        /// <summary>
        /// SectionManager2 and DirectManager2 have their own values, 41 and 42, distinct from
        /// SectionManager 1 and DirectManager 2.
        /// </summary>
        SectionManager2 = 41,
        DirectManager2 = 42

    }
}
