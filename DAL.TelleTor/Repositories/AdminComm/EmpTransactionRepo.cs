/*
 * Stages the creation, editing, deletion and workflow changes of employee transactions, with their
 * attached files and history rows, on a shared context; no method saves, so the caller commits the
 * work. The status methods that take a transaction code load that row with Single, set its status
 * code, mark it modified and append a history row. Edit and UpdateTransaction replace the whole
 * file set but only ever add history. The history rows also feed the reads: who sent the earliest
 * row, how many transactions involve a user, and receipt and visibility flags.
 */
using DAL.TelleTor.ApplicationContext;
using DAL.TelleTor.Entities.AdminComm;
using DAL.TelleTor.IRepositories.AdminComm;
using Microsoft.EntityFrameworkCore;
using SharedKernel.Global.Helper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DAL.TelleTor.Repositories.AdminComm
{
    public class EmpTransactionRepo : IEmpTransactionRepo<AcEmpTransaction>
    {
        /// <summary>
        /// Dispose disposes this context and sets the field to null, so a second Dispose returns
        /// early.
        /// </summary>
        private TelleTorContext _context;
        public EmpTransactionRepo (TelleTorContext context)
        {
            _context = context;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
                return;

            if (_context == null)
                return;

            _context.Dispose();
            _context = null;
        }

        public void Add(AcEmpTransaction entity)
        {
            _context.ACEmpTransactions.Add(entity);
        }

        public void Edit(AcEmpTransaction entity)
        {
            // The stored row is loaded with its files and histories so the old files are tracked
            // and can be removed below.
            var OldEmpTransaction = _context.ACEmpTransactions.Include(p=>p.TransactionFiles).Include(p=>p.TransactionHistories)
                .SingleOrDefault(p => p.EmpTransactionCode == entity.EmpTransactionCode);

            // Creation fields come from the stored row, so the SetValues call below cannot
            // overwrite who created the transaction and when. That call copies the incoming
            // entity's scalar values.
            entity.CreatedBy = OldEmpTransaction.CreatedBy;
            entity.CreationDate = OldEmpTransaction.CreationDate;
            entity.CreationDateHijri = OldEmpTransaction.CreationDateHijri;
            _context.Entry(OldEmpTransaction).CurrentValues.SetValues(entity);

            // Files are replaced as a set: every stored file is removed and the incoming ones are
            // added. Histories are only appended, so earlier history rows survive an edit.
            if (OldEmpTransaction.TransactionFiles != null && OldEmpTransaction.TransactionFiles.Any())
                _context.AcEmpTransactionFiles.RemoveRange(OldEmpTransaction.TransactionFiles);
            _context.AcEmpTransactionFiles.AddRange(entity.TransactionFiles);

            _context.AcEmpTransactionHistories.AddRange(entity.TransactionHistories);
        }

        public IQueryable<AcEmpTransaction> GetAllQueryable()
        {
            return _context.ACEmpTransactions.AsQueryable();
        }

        public IEnumerable<AcEmpTransaction> GetAll()
        {
            return _context.ACEmpTransactions.ToList();
        }

        public AcEmpTransaction GetById(int id)
        {
            // Returns null when no transaction has that code. Files and histories are loaded so
            // the result can be passed straight to Remove.
            return _context.ACEmpTransactions.Include(p => p.TransactionFiles).Include(p => p.TransactionHistories)
             .SingleOrDefault(p => p.EmpTransactionCode == id);
        }

        public void Remove(AcEmpTransaction entity)
        {
            // Children are removed before the parent. The entity's files and histories must
            // already be loaded, as GetById does.
            _context.AcEmpTransactionFiles.RemoveRange(entity.TransactionFiles);
            _context.AcEmpTransactionHistories.RemoveRange(entity.TransactionHistories);
            _context.ACEmpTransactions.Remove(entity);
        }

        public void CloseTransaction(AcEmpTransaction entity, AcEmpTransactionHistory transHistory)
        {
            // Marking the entity modified writes every column of the passed entity on save,
            // including any status the caller set on it.
            _context.Entry(entity).State=EntityState.Modified ;
            _context.AcEmpTransactionHistories.Add(transHistory);
        }

        public void RequestUpdateTransaction(int empTransactionCode, AcEmpTransactionHistory transHistory)
        {
            // Single throws when no transaction has this code.
            var empTrans = _context.ACEmpTransactions.Single(p => p.EmpTransactionCode == empTransactionCode);
            empTrans.EmpTransactionStatusCode = 2;//Req
            _context.Entry(empTrans).State = EntityState.Modified;
            _context.AcEmpTransactionHistories.Add(transHistory);

        }
        public void UpdateTransaction(int empTransactionCode,string body,AcEmpTransactionHistory history,List<AcEmpTransactionFile> files)
        {
            var empTrans = _context.ACEmpTransactions.Include(p => p.TransactionFiles).Include(p => p.TransactionHistories)
                .Single(p => p.EmpTransactionCode == empTransactionCode);
            empTrans.EmpTransactionStatusCode = 4; //need To Be Close
            empTrans.Body = body;
            _context.Entry(empTrans).State = EntityState.Modified;

            // The history is added through the navigation, so it is linked to this transaction
            // when the caller saves.
            empTrans.TransactionHistories.Add(history);

            // Every stored file is removed and the given list takes its place.
            _context.AcEmpTransactionFiles.RemoveRange(empTrans.TransactionFiles);
            empTrans.TransactionFiles.AddRange(files);
            
        }

        public int GetFirstHistoryOfTransaction(int empTransactionCode)
        {
            // Returns the sender of the earliest history row by ChangeDate, or 0 when the
            // transaction has no history. For example, rows at 09:00 from user 7 and at 10:00 from
            // user 9 give 7.
            return _context.AcEmpTransactionHistories.Where(p => p.EmpTransactionCode == empTransactionCode).OrderBy(p=>p.ChangeDate).Select(p=>p.FromUserCode).FirstOrDefault();
        }

        public void UpdateTransactionHistoryReceiving(AcEmpTransactionHistory transHistory)
        {
            // IsRecieved != true matches both false and null, so every unreceived history sent to
            // this user on this transaction takes the same receipt values. Rows already received
            // keep theirs.
            var transactionHistories = _context.AcEmpTransactionHistories.Where(p => p.EmpTransactionCode == transHistory.EmpTransactionCode && p.ToUserCode == transHistory.ToUserCode && p.IsRecieved != true).ToList();
            foreach(var item in transactionHistories)
            {
                item.IsRecieved =transHistory.IsRecieved;
                item.ReceivingDate = transHistory.ReceivingDate;
                item.ReceivingDateHijri = transHistory.ReceivingDateHijri;
                _context.Entry(item).State = EntityState.Modified;   
            }
        }

        public int GetEmpTransactionsCount (byte? locationCode,int srchUserCode)
        {
            // Counts transactions at the location that the user either created or received through
            // any history row. Each transaction counts once, however many rows name the user.
            return _context.ACEmpTransactions
              .Where(p =>p.LocationCode==locationCode).Where(p => p.CreatedBy == srchUserCode || p.TransactionHistories.Select(s => s.ToUserCode).Contains(srchUserCode)).Count();
        }

        public void UpdateEmpTransactionStatus(int empTransactionCode ,AcEmpTransactionHistory history)
        {
            var trans = _context.ACEmpTransactions.Single(p => p.EmpTransactionCode == empTransactionCode);
            trans.EmpTransactionStatusCode = 3; //send To Admins
            trans.IsTransferredToAdmins = true;
            _context.Entry(trans).State = EntityState.Modified;
            _context.AcEmpTransactionHistories.Add(history);
        }

        public void UpdateVisibleTransactionHistory(List<int> ids)
        {
            // Ids with no matching row are ignored, and an empty list changes nothing.
            var transactionHistories = _context.AcEmpTransactionHistories.Where(p => ids.Contains(p.EmpTransactionHistoryCode)).ToList();
            foreach (var item in transactionHistories)
            {
                item.IsVisible = true;
                _context.Entry(item).State = EntityState.Modified;
            }
        }
    }
}
