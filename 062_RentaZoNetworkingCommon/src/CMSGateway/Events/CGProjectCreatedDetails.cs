/*
 * Event details for a created project. Both arguments go unchanged to the base constructor, and no
 * fields are added.
 */
using System;
namespace RentaZo.Networking.Common.CMSGateway.Events
{
	[Serializable]
	public class CGProjectCreatedDetails : CGEventDetailsBase
	{
		public CGProjectCreatedDetails(CGJobDetails[] affectedJobs, string siteRootUrl)
			: base(affectedJobs, siteRootUrl)
		{
		}
	}
}
