using System;

namespace RentaZo.CP.Common.ContentInterface
{
	/// <summary>
	/// Identifies the project and connection when content information is requested, and carries
	/// the callback URL.
	/// </summary>
	public class GetConnectionContentInfoRequest
	{
		public Guid ConnectionGuid;
		public Guid ProjectGuid;
		public string ProjectName;
		public string CallbackUrl;
	}
}
