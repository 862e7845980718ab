/*
 * Declares storage for image copies of a transaction addressed to authorities. Callers can read
 * them per transaction filtered by location codes, save a set sent from the current location, mark
 * receipt by date and user for given authority codes, or check whether a transaction has any.
 */
using DAL.TelleTor.Entities.AdminComm;
using DAL.TelleTor.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DAL.TelleTor.IRepositories.AdminComm
{
    public interface ITransactionAuthorityImageRepo<TransactionAuthorityImage> : IDisposable
    {
        IQueryable<TransactionAuthorityImage> GetAllQueryable();
        /// <summary>
        /// Authority codes are nullable, matching the List&lt;int?&gt; authority id lists used by
        /// other repositories.
        /// </summary>
        void ReceivingTransactionAuthorityImage(int transactionCode, DateTime receivingDate, int userCode, List<int?> authorityCodes);
        bool CheckTransHaveImage(int transactionCode);
        List<TransactionAuthorityImage> GetImageTransactionAuthorities(int transactionCode, List<byte?> locationCodez);
        void SaveSendTransactionImageAuthorities(List<TransactionAuthorityImage> transactionAuthorities, byte currentLocationCode, List<byte?> locationCodez);
        void UpdateTransactionAuthorityImage(TransactionAuthorityImage entity);

    }
}
