/*
 * Stages changes to decisions and their authority, file and location child rows on a shared
 * context, and answers read queries about them. Add, Edit and Remove only mark entities in the
 * context, and nothing is written until the caller saves it. Edit and Remove load the decision
 * with its children first, because the child rows are removed explicitly alongside the parent. The
 * next serial is computed from the stored serials for the same type, year and location.
 */
using DAL.TelleTor.ApplicationContext;
using DAL.TelleTor.Entities.AdminComm;
using DAL.TelleTor.Entities.AdminComm.BasicData;
using DAL.TelleTor.IRepositories.AdminComm;
using Microsoft.EntityFrameworkCore;
using SharedKernel.Global;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Linq;
using DAL.TelleTor.Entities;

namespace DAL.TelleTor.Repositories.AdminComm
{
    public class DecisionRepo : IDecisionRepo<AcDecision>, IDisposable
    {
        TelleTorContext _context;
        public DecisionRepo(TelleTorContext context)
        {
            _context = context;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the shared context once, and clearing the field makes later calls return early.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
                return;

            if (_context == null)
                return;

            _context.Dispose();
            _context = null;
        }

        public void Add(AcDecision entity)
        {
            _context.AcDecisions.Add(entity);
        }

        /// <summary>
        /// Replaces a decision wholesale: its scalar values are copied onto the tracked row, then
        /// every existing authority, file and location child is removed and the incoming ones are
        /// added, so any child left out of the entity is deleted. The decision must already exist,
        /// since Single throws otherwise.
        /// </summary>
        public void Edit(AcDecision entity)
        {
            AcDecision oldData = _context.AcDecisions.Include(p => p.AuthorityCodeNavigation).Include(p => p.DecisionFiles)
                .Include(p => p.DecisionLocations)
                .Include(p => p.DecisionAuthorities)
                .Single(p => p.DecisionCode == entity.DecisionCode);


            _context.Entry(oldData).CurrentValues.SetValues(entity);
            _context.AC_DecisionAuthority.RemoveRange(oldData.DecisionAuthorities);
            _context.Ac_DecisionFile.RemoveRange(oldData.DecisionFiles);
            _context.Ac_DecisionLocations.RemoveRange(oldData.DecisionLocations);
            _context.AC_DecisionAuthority.AddRange(entity.DecisionAuthorities);
            _context.Ac_DecisionFile.AddRange(entity.DecisionFiles);
            _context.Ac_DecisionLocations.AddRange(entity.DecisionLocations);
        }

        public IQueryable<AcDecision> GetAllQueryable()
        {
            return _context.AcDecisions.AsQueryable();
        }

        /// <summary>
        /// Counts the decisions GetDecisions would list: issued by one of the authorities, or final
        /// and sent to one of them; at the location, or anywhere when it is null.
        /// </summary>
        public int GetDecisionsCount(List<int?> myAuthoritiesIdz, byte? locationCode)
        {
            // A draft is counted only through its own issuing authority, and recipient authorities
            // see it once it is no longer a draft.
            return _context.AcDecisions
                .Where(p => myAuthoritiesIdz.Contains(p.AuthorityCode)
                    || (p.IsDraft == false && p.DecisionAuthorities.Any(a => myAuthoritiesIdz.Contains(a.AuthorityCode))))
                .Where(p => locationCode == null || p.LocationCode == locationCode || p.DecisionLocations.Any(l => l.LocationCode == locationCode))
                .Count();
        }
        /// <summary>
        /// Loads only the file children, and Single throws when the code is unknown.
        /// </summary>
        public AcDecision GetById(int id)
        {
            return _context.AcDecisions.Include(p => p.DecisionFiles)
               .Single(p => p.DecisionCode == id);
        }
        /// <summary>
        /// Ordering by length before text sorts digit strings numerically, so "99" comes before
        /// "100" and the last item is the highest serial. All matching serials are loaded into
        /// memory to pick that last one.
        /// </summary>
        public string GetNextDecisionSerial(int decisionTypeCode, byte decisionYear,int locationCode)
        {
            // Takes the highest non-null serial for this type, year and location, adds one
            // and pads to three digits. For example, "041" becomes "042". With no prior serial it
            // yields "001". Values past 999 print with more digits, and a stored serial above
            // 32767 or one that is not numeric makes Convert.ToInt16 throw.
            string result = (Convert.ToInt16(_context.AcDecisions.Where(x => x.DecisionTypeCode == decisionTypeCode)
                .Where(x => x.DecisionYear == decisionYear).Where(x=>x.LocationCode== locationCode).Where(x => x.DecisionSerial != null).OrderBy(x => x.DecisionSerial.Length).ThenBy(x => x.DecisionSerial).Select(p=>p.DecisionSerial).ToList().LastOrDefault())+1).ToString("000");
            return result;
        }

        public void Remove(int id)
        {
            AcDecision oldData = _context.AcDecisions.Include(p => p.DecisionAuthorities)
                .Include(p => p.DecisionLocations)
                .Include(p => p.DecisionFiles)
                .SingleOrDefault(p => p.DecisionCode == id);

            // The children are removed before the decision itself so that all the deletes are
            // staged together in the context.
            _context.AC_DecisionAuthority.RemoveRange(oldData.DecisionAuthorities);
            _context.Ac_DecisionFile.RemoveRange(oldData.DecisionFiles);
            _context.Ac_DecisionLocations.RemoveRange(oldData.DecisionLocations);
            _context.AcDecisions.Remove(oldData);
        }
    }
}
