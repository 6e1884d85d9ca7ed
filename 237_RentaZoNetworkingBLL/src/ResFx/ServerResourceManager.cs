using System;
using RentaZo.Common;
using RentaZo.Common.ResFx;

namespace RentaZo.Networking.BLL.ResFx
{
	/// <summary>
	/// In no part of the first commit: the server's own resource manager, written from its caller GetLatestServerJob
	/// (ServerProjectManager, out, names it in this namespace too). It serves the resources that the server keeps in
	/// RentaZo.Common's resource registry: the newest copy of a resource's data, or null when the caller's copy is
	/// not older and the lookup is not forced.
	/// </summary>
	public class ServerResourceManager
	{
		private static readonly ServerResourceManager instance = new ServerResourceManager();

		public static ServerResourceManager Instance
		{
			get { return instance; }
		}

		public IDataWithTimestamp GetLatest(string resourceTypeName, GuidWithTimestamp resourceGuidWithTs, bool isForced)
		{
			IDataWithTimestamp data = ResourceManager.Instance.ResourceDataManager.GetCachedDataDirect(resourceTypeName, resourceGuidWithTs.Guid);
			if (!isForced && data != null && data.Timestamp <= resourceGuidWithTs.TimeStamp)
				return null;
			return data;
		}

		/// <summary>
		/// (Written from ServerProjectManager, which reads a project's segmentation rules and TM settings.) The resource's data
		/// to read, from the registry's cache (loaded into it when not yet there), without holding its lock.
		/// </summary>
		public object GetAtomicDataForRead(string resourceTypeName, Guid resourceGuid)
		{
			return ResourceManager.Instance.ResourceDataManager.GetCachedData_ReleaseLock(resourceTypeName, resourceGuid);
		}
	}
}
