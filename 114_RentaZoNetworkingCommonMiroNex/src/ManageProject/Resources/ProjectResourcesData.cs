/*
 * Bundles every listed TB and TM with the resources added per language into one serializable
 * result. The constructor takes the per-language array first, unlike the property order, and keeps
 * all three arrays by reference, so later changes made by the caller show through.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Resources
{
    [DataContract]
    public class ProjectResourcesData
    {
        [DataMember]
        public TBInfo[] TBs { get; private set; }
        [DataMember]
        public TMInfo[] TMs { get; private set; }
        [DataMember]
        public AddedResourcesForLang[] AddedResourcesForLangs { get; private set; }

        public ProjectResourcesData(AddedResourcesForLang[] addedResourcesForLangs, TBInfo[] tbs, TMInfo[] tms)
        {
            TBs = tbs;
            TMs = tms;
            AddedResourcesForLangs = addedResourcesForLangs;
        }
    }
}
