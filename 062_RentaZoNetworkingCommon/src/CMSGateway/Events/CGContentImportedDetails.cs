/*
 * Event details for imported content. It passes the affected jobs and the site root URL straight
 * to the base constructor and adds no state.
 */
using System;
namespace RentaZo.Networking.Common.CMSGateway.Events
{
	[Serializable]
	public class CGContentImportedDetails : CGEventDetailsBase
	{
		public CGContentImportedDetails(CGJobDetails[] affectedJobs, string siteRootUrl)
			: base(affectedJobs, siteRootUrl)
		{
		}
	}
}
