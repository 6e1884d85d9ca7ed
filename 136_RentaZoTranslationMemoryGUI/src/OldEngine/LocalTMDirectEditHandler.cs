/*
 * Gives an editor direct access to a local translation memory through a query session, a window of
 * entries over it and, for edits, a build session. Callers create the session and then a window,
 * and page and edit through that window. They switch to a build session to commit queued
 * operations and switch back to a query session to browse again. Only the sessions for the current
 * mode are held; the others are set to null. Most members throw ObjectDisposedException after
 * disposal, and disposal releases the memory and every session still held.
 */
using System;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.CoreStructures;
using RentaZo.TMEngineWrapper;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.TranslationMemory.GUI.OldEngine
{
	public class LocalTMDirectEditHandler : LocalHeavyResourceHandlerBase, ITMDirectEditHandler {
		const string objectName = "LocalTMDirectEditHandler";

		IQuerySession qs = null;
		IQueryWindow qw = null;
		IBuildSession bs = null;
		int queryWindowBeginIndex;
		/// <summary>
		/// Cached entry count; -1 means it has not yet been read from the window.
		/// </summary>
		int allCountStoredOnClient = -1;

		readonly TMEngineType tmType;
		readonly string tmName;
		readonly RentaZo.TMEngineWrapper.TranslationMemory translationMemory;
		readonly bool isOffline;
		readonly string userName;

		/// <summary>
		/// This default is replaced by the constructor argument.
		/// </summary>
		ulong maskRolesToDisplay = 0x7F00000000000000ul;
		Roles roleToUse;

		public LocalTMDirectEditHandler(
			TMEngineType tmType,
			string tmName,
			RentaZo.TMEngineWrapper.TranslationMemory translationMemory,
			bool isOffline,
			Guid guid,
			string userName,
			ulong maskRolesToDisplay,
			Roles roleToUse
			)
			: base(guid)
		{
			this.isOffline = isOffline;
			this.tmType = tmType;
			this.tmName = tmName;
			this.translationMemory = translationMemory;
			this.userName = userName;
			this.maskRolesToDisplay = maskRolesToDisplay;
			this.roleToUse = roleToUse;
		}

		#region ITMDirectEditHandler Members
		public Guid TMGuid { get { return ResourceGuid; } }

		/// <summary>
		/// Releases the window before the query session it came from, then the build session, and
		/// nulls each field so that a repeated call finds nothing left to release.
		/// </summary>
		protected override void dispose(bool disposing)
		{
			Log.WriteVerbose("Disposing TM direct edit handler.");
			if (disposed) return;
			if (disposing)
			{
				if (translationMemory != null) translationMemory.TryDispose();

				if (qw != null)
				{
					qw.TryDispose();
					qw = null;
				}

				if (qs != null)
				{
					qs.TryDispose();
					qs = null;
				}

				if (bs != null)
				{
					bs.TryDispose();
					bs = null;
				}
			}
			base.dispose(disposing);
		}

		~LocalTMDirectEditHandler()
		{
			Log.WriteVerbose("LocalTMDirectEditHandler finalized.");
		}

		public void CreateQuerySession(ulong maskRolesToDisplay)
		{
			if (disposed) throw new ObjectDisposedException(objectName);
			// Uses the mask stored in MaskRolesToDisplay.
			qs = translationMemory.GetQuerySession(
				true
				, false
				, null
				, false
				, MaskRolesToDisplay // validRolesToDisplay;
				, LifecycleManagedResourceTag.UserInitiated
			);
		}

		/// <summary>
		/// Needs a query session from CreateQuerySession or SwitchToQuerySession. Any previous
		/// window is released first, and paging restarts at index 0.
		/// </summary>
		public void CreateQueryWindow(int windowSize, QueryWindowSortDimension sortDimension, QueryWindowSortOrder sortOrder,
			QueryFilter queryFilter, uint duplicateRemovalOptions)
		{
			if (disposed) throw new ObjectDisposedException(objectName);
			// dispose old QueryWindow
			if (qw != null) { qw.TryDispose(); qw = null; }
			qw = qs.GetWindow(windowSize,
				sortDimension, sortOrder,
				queryFilter,
				duplicateRemovalOptions);
			queryWindowBeginIndex = 0;

			// Reads the total through the new window so the cached count matches this window.
			allCountStoredOnClient = AllCount;
		}

		public IQueryWindowItem GetCurrentQueryWindowItem(int pos)
		{
			if (disposed) throw new ObjectDisposedException(objectName);
			return qw[pos];
		}

		public IQueryWindow QueryWindow
		{
			get
			{
				if (disposed) throw new ObjectDisposedException(objectName);
				return qw;
			}
		}

		public int AllCount
		{
			get
			{
				if (disposed) throw new ObjectDisposedException(objectName);
				return qw.AllCount;
			}
		}

		/// <summary>
		/// Reads from the window only when nothing is cached. Later calls return the stored value
		/// until an update, a flag filter or a new window refreshes it.
		/// </summary>
		public int GetAllCountStoredOnClient()
		{
			if (allCountStoredOnClient == -1)
			{
				allCountStoredOnClient = AllCount;
			}
			return allCountStoredOnClient;
		}

		public void Touch()
		{
			if (disposed) throw new ObjectDisposedException(objectName);
			if (qw != null) qw.Touch();
		}

		public uint GetFirstNewEntryIDFromQueryWindow()
		{
			return qw.FirstNewEntryID;
		}

		public uint GetFirstNewEntryIDFromBuildSession()
		{
			return bs.GetFirstEntryID();
		}

		public int WindowSize
		{
			get
			{
				if (disposed) throw new ObjectDisposedException(objectName);
				return qw.WindowSize;
			}
		}

		public int QueryWindowBeginIndex
		{
			get
			{
				if (disposed) throw new ObjectDisposedException(objectName);
				return queryWindowBeginIndex;
			}
			// Setting the index also moves the window, so later item reads come from the new
			// position.
			set
			{
				if (disposed) throw new ObjectDisposedException(objectName);
				queryWindowBeginIndex = value;
				qw.MoveTo(queryWindowBeginIndex);
			}
		}

		public Roles RoleToUse { get { return roleToUse; } }

		public ulong MaskRolesToDisplay
		{
			get
			{
				if (disposed) throw new ObjectDisposedException(objectName);
				return maskRolesToDisplay;
			}
			set
			{
				if (disposed) throw new ObjectDisposedException(objectName);
				maskRolesToDisplay = value;
			}
		}

		/// <summary>
		/// The build session is created from the current query session and window, which are then
		/// released, so members that use the window have none until a query session and window are
		/// created again.
		/// </summary>
		public void SwitchToBuildSession()
		{
			if (disposed) throw new ObjectDisposedException(objectName);
			bs = TMOperationsHelper.SwitchToBuild(tmType, tmName, translationMemory, qs, qw);
			if (qw != null) qw.TryDispose();
			qw = null;
			qs.TryDispose();
			qs = null;
		}

		public uint CommitOperations(TMOperation.CommitDupeMode dupeMode)
		{
			if (disposed) throw new ObjectDisposedException(objectName);
			return bs.CommitOperations(dupeMode);
		}

		/// <summary>
		/// Builds the new query session from the build session before releasing it; a window must
		/// then be created again with CreateQueryWindow.
		/// </summary>
		public void SwitchToQuerySession(ulong maskRolesToDisplay)
		{
			if (disposed) throw new ObjectDisposedException(objectName);
			qs = TMOperationsHelper.SwitchToQuery(tmType, TMGuid, tmName, translationMemory, bs, MaskRolesToDisplay, LifecycleManagedResourceTag.UserInitiated);
			bs.TryDispose();
			bs = null;
		}

		public string UserName
		{
			get
			{
				if (disposed) throw new ObjectDisposedException(objectName);
				return userName;
			}
		}

		public void AddOperation(TMOperation operation)
		{
			if (disposed) throw new ObjectDisposedException(objectName);
			qw.AddOperation(operation);
			// Update operations can change the entry total, so the cached count is refreshed for
			// those only.
			if (operation.opType == TMOperation.OpTypes.UpdateAttrs || operation.opType == TMOperation.OpTypes.Update)
				allCountStoredOnClient = AllCount;
		}

		public void SetFlags(TMOperation operation)
		{
			if (disposed) throw new ObjectDisposedException(objectName);
			if (operation.opType == TMOperation.OpTypes.SetFlag)
				qw.SetFlags(operation);
		}

		public void FilterFlags(bool on)
		{
			if (disposed) throw new ObjectDisposedException(objectName);
			qw.FilterFlags(on);
			// Filtering changes how many entries the window holds, so the cached count is
			// refreshed.
			allCountStoredOnClient = AllCount;
		}

		public void LoadFlags(string user)
		{
			if (disposed) throw new ObjectDisposedException(objectName);
			qw.LoadFlags(user);
		}

		public SearchResult Search(SearchSettingsTM searchSettings, string whatToSearch, int lastSegmentPos)
		{
			return qw.FindNext(searchSettings, whatToSearch, lastSegmentPos);
		}

		public void MapPosIXsToKey(TMOperation operation)
		{
			// Missing entries are tolerated only for Reg-scoped operations; for every other scope
			// the flag passed to GetLegacyIDsToDelete is false.
			bool ignoreMissingEntries = operation.ScopeType == TMOperation.ScopeTypes.Reg;
			operation.LegacyIDsToDelete = qw.GetLegacyIDsToDelete(operation.PosIXs, ignoreMissingEntries);
		}
		#endregion
	}
}
