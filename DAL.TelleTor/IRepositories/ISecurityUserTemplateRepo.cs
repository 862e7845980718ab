/*
 * Declares one lookup of security-user template rows by transaction template and email template
 * type, with the type parameter limited to reference types.
 */
namespace DAL.TelleTor.IRepositories
{
    public interface ISecurityUserTemplateRepo<AcSecurityUserTemplate> : IDisposable where AcSecurityUserTemplate : class
    {
        List<AcSecurityUserTemplate> GetSecurityUserListByTemplateCode(int transactionTemplateCode,int emailTemplateTypeCode);
    }
}
