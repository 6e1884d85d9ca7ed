/*
 * Returns the sets of guids of the TMs, TBs, corpora and Muses that projects use.
 */
using System.Collections.Generic;

namespace RentaZo.Controls._AppFx_.AppSerives_
{
    public interface IHeavyResourceUsageProvider
    {
        HashSet<System.Guid> GetTMsUsedInProjects();
   
        HashSet<System.Guid> GetTBsUsedInProjects();
   
        HashSet<System.Guid> GetCorporaUsedInProjects();
        HashSet<System.Guid> GetMusesUsedInProjects();
    }
}
