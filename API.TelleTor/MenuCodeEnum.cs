namespace API.TelleTor
{
    /// <summary>
    /// Privilege codes that the employee-request and incoming-transaction controllers ask
    /// [DALTATOPermissionAction] for.
    /// </summary>
    public enum MenuCodeEnum
    {
        IncomingTransactions = 2050,
        ProcessingTransactions = 2051,
        ReferTransactions = 2052,
        SendTransactionEnquiry = 2053,
        ChangeTransPriority = 2054,
        AssignTransaction = 2055,
        EmpTransaction = 2080,
        EmpTransactions = 2081,
        AddEditEmpTransaction = 2082,
        AmendEmpTransaction = 2083,
        DeleteEmpTransaction = 2084,
    }
}
