/*
 * Event details for jobs that became completed. Both arguments go unchanged to the base
 * constructor, and no fields are added.
 */
using System;
namespace RentaZo.Networking.Common.CMSGateway.Events
{
	[Serializable]
	public class CGJobsBecameCompletedDetails : CGEventDetailsBase
	{
		public CGJobsBecameCompletedDetails(CGJobDetails[] affectedJobs, string siteRootUrl)
			: base(affectedJobs, siteRootUrl)
		{
		}
	}
}
