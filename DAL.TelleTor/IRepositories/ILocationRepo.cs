/*
 * Adds to the generic location reads a batch lookup returning locations for a list of codes.
 */
using SharedKernel.Global.Entities;
using System.Collections.Generic;

namespace DAL.TelleTor.IRepositories
{
    public interface ILocationRepo : IGenericReadRepository<Location>
    {
        public List<Location> GetListLocationsByIds(List<int> listlocationCode);



    }
}
