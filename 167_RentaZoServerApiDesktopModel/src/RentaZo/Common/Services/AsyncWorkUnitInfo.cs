using System;
using RentaZo.Common.AsyncWorkUnit;

namespace RentaZo.Common.Services
{
	/// <summary>
	/// The desktop API's properties of an async work unit, base of RentaZo.DesktopApi.DataModel's
	/// PersistentWorkUnitInfo; RentaZo.Client.Api's ModelMapper fills them from the server's
	/// RentaZo.Common.AsyncWorkUnit.PersistentWorkUnitInfo.
	/// </summary>
	public abstract class AsyncWorkUnitInfo
	{
		public Guid WorkUnitId { get; set; }

		public string WorkUnitTypeId { get; set; }

		public PersistentWorkUnitMeta.Statuses Status { get; set; }

		public DateTime Submitted { get; set; }

		public DateTime? Finished { get; set; }

		public Guid? ConnectedObjectId { get; set; }

		public string OwnerUser { get; set; }
	}
}
