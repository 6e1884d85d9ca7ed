using System;

namespace RentaZo.Networking.Common.CMSGateway.Events
{
    /// <summary>
    /// Details of a content-gateway event: the jobs it touched and the root address of the site they came from.
    /// </summary>
    [Serializable]
    public abstract class CGEventDetailsBase
    {
        public CGJobDetails[] AffectedJobs { get; private set; }
        public string SiteRootUrl { get; private set; }

        protected CGEventDetailsBase(CGJobDetails[] affectedJobs, string siteRootUrl)
        {
            AffectedJobs = affectedJobs;
            SiteRootUrl = siteRootUrl;
        }
    }
}
