/*
 * Bundles the sessions a batch opens against translation memory projects so they can be released,
 * matched to a project and kept alive together. Each of the three containers disposes what it
 * holds at most once. Each answers IsRelatedToDataOject by comparing a project's GlobalInfo.Guid
 * and forwards UpdateResourceLastUsedTime to that project's UpdateTimeOfLastAccess.
 */
using System;
using RentaZo.Common;

namespace RentaZo.TranslationMemory.Common
{
	/// <summary>
	/// For lookup best.
	/// </summary>
	public class BatchLookupBestSessionInfoContainer : IDataObjectRelated, IBatchSessionState, IDisposable
	{
		/// <summary>
		/// Dispose and IsRelatedToDataOject treat a null array as empty, but
		/// UpdateResourceLastUsedTime loops over it directly and so needs it set.
		/// </summary>
		public BatchLookupBestSessionInfo[] Items;

		private bool disposed = false;

		#region IDisposable Members

		public void Dispose()
		{
			if (!disposed && this.Items != null)
			{
				foreach (BatchLookupBestSessionInfo itemToDispose in this.Items)
				{
					if (itemToDispose.QuerySession != null)
					{
						itemToDispose.QuerySession.TryDispose();
					}
				}				
			}

			// Set even when Items is null, so a later Dispose does nothing even if Items is
			// assigned afterwards.
			this.disposed = true;
		}
		#endregion

		#region IDataObjectRelated Members

		public bool IsRelatedToDataOject(Guid guid)
		{
			if (this.Items != null)
			{
				foreach (BatchLookupBestSessionInfo i in this.Items)
				{
					// Returns on the first item whose project matches, and each item checked must
					// have a non-null TMProjectInfo and GlobalInfo.
					if (i.TMProjectInfo.GlobalInfo.Guid == guid)
					{
						return true;
					}
				}
			}

			return false;
		}
		#endregion

		public void UpdateResourceLastUsedTime()
		{
			foreach (BatchLookupBestSessionInfo i in this.Items)
				i.TMProjectInfo.UpdateTimeOfLastAccess();
		}
	}

	public class BatchAddEntrySessionInfo : IDataObjectRelated, IBatchSessionState, IDisposable
	{
		public IBuildSession BuildSession;

		public TMProjectInfo TMProjectInfo;

		private bool disposed = false;
		#region IDisposable Members

		public void Dispose()
		{
			if (!disposed)
			{
				// Marked before the build session is disposed, so a repeated call does nothing
				// even if that dispose throws.
				disposed = true;
				if (this.BuildSession != null)
					this.BuildSession.TryDispose();
			}
		}
		#endregion

		#region IDataObjectRelated Members

		public bool IsRelatedToDataOject(Guid guid)
		{
			return (this.TMProjectInfo != null) && (this.TMProjectInfo.GlobalInfo.Guid == guid);
		}
		#endregion

		#region IBatchSessionState Members

		public void UpdateResourceLastUsedTime()
		{
			// Needs TMProjectInfo set, while IsRelatedToDataOject treats a null project as
			// unrelated.
			this.TMProjectInfo.UpdateTimeOfLastAccess();
		}

		#endregion
	}

	public class GeneralTMSessionInfoContainer : IDataObjectRelated, IBatchSessionState, IDisposable
	{
		public IDisposable DisposableObject;

		public TMProjectInfo TMProjectInfo;

		private bool disposed = false;
		#region IDisposable Members

		public void Dispose()
		{
			if (!disposed)
			{
				this.disposed = true;
				if (this.DisposableObject != null)
					this.DisposableObject.Dispose();
			}
		}
		#endregion

		#region IDataObjectRelated Members

		public bool IsRelatedToDataOject(Guid guid)
		{
			return (this.TMProjectInfo != null) && (this.TMProjectInfo.GlobalInfo.Guid == guid);
		}
		#endregion

		#region IBatchSessionState Members

		public void UpdateResourceLastUsedTime()
		{
			this.TMProjectInfo.UpdateTimeOfLastAccess();
		}

		#endregion
	}
}
