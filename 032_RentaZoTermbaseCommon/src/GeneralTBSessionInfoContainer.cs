/*
 * Holds one termbase session's project info and one disposable resource, and disposes that
 * resource at most once. It tells whether it belongs to a given data object by comparing the
 * project's global GUID.
 */
using System;
using RentaZo.Common;

namespace RentaZo.Termbase.Common
{
	public class GeneralTBSessionInfoContainer : IDataObjectRelated, IBatchSessionState, IDisposable
	{
		public IDisposable DisposableObject;

		public TBProjectInfo TBProjectInfo;

		private bool disposed = false;

		#region IDisposable Members

		public void Dispose()
		{
			if (!disposed)
			{
				disposed = true;
				if (DisposableObject != null)
				{
					DisposableObject.Dispose();
				}
			}
		}

		#endregion

		#region IDataObjectRelated Members

		public bool IsRelatedToDataOject(Guid guid)
		{
			return TBProjectInfo != null && TBProjectInfo.GlobalInfo.Guid == guid;
		}

		public void UpdateResourceLastUsedTime()
		{
			TBProjectInfo.UpdateTimeOfLastAccess();
		}

		#endregion
	}
}
