using System;
namespace RentaZo.Networking.Common.CMSGateway.Events
{
	/// <summary>
	/// One job was delivered back from the named project, wrapped as a one-element array for the base class.
	/// </summary>
	[Serializable]
	public class CGJobDeliveredDetails : CGEventDetailsBase
	{
		public readonly string ProjectName;

		public CGJobDeliveredDetails(CGJobDetails affectedJob, string siteRootUrl, string projectName)
			: base(new CGJobDetails[1] { affectedJob }, siteRootUrl)
		{
			ProjectName = projectName;
		}
	}
}
