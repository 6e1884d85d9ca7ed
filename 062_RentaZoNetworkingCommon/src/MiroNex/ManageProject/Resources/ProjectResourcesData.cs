/*
 * Bundles a project's TBInfo and TMInfo arrays with its per-language AddedResourcesForLang
 * entries; the constructor stores each array reference as given, and the readonly fields cannot be
 * reassigned afterwards.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Resources
{
    [DataContract]
    public class ProjectResourcesData
    {
        [DataMember] public readonly TBInfo[] TBs;
        [DataMember] public readonly TMInfo[] TMs;
        [DataMember] public readonly AddedResourcesForLang[] AddedResourcesForLangs;

        public ProjectResourcesData(AddedResourcesForLang[] addedResourcesForLangs, TBInfo[] tbs, TMInfo[] tms)
        {
            TBs = tbs;
            TMs = tms;
            AddedResourcesForLangs = addedResourcesForLangs;
        }
    }
}
