/*
 * Event details for new waiting jobs. Both arguments go unchanged to the base constructor, and no
 * fields are added.
 */
using System;
namespace RentaZo.Networking.Common.CMSGateway.Events
{
	[Serializable]
	public class CGNewJobsWaitingDetails : CGEventDetailsBase
	{
		public CGNewJobsWaitingDetails(CGJobDetails[] affectedJobs, string siteRootUrl)
			: base(affectedJobs, siteRootUrl)
		{
		}
	}
}
