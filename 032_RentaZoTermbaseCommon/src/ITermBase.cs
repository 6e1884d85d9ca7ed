using System;
using Bridarix.Utils;
using RentaZo.Common.ResFx.Heavy;

namespace RentaZo.Termbase.Common;

/// <summary>
/// Generic interface for a termbase (TB). Actual implementation can implement it trivially. API comments
/// are in the implementation classes.
/// </summary>
public interface ITermBase : ITryDisposable, ILifecycleManaged
{
	/// <summary>
	/// Folder or file path the termbase was opened from; the factory's path-based members take the
	/// same kind of string.
	/// </summary>
	string BasePath { get; }
	TBGlobalInfo Info { get; }
	TBMetaDefinitionData MetaDefinitions { get; }
	TBMetaData CustomMetas { get; }
	bool Intact { get; }
	DateTime LastModified { get; }
	IQuerySession GetQuerySession(bool batchQuery = false);
	IModifSession GetModifSession();
	/// <summary>
	/// Build, view and lifecycle tags tie a session to a managed resource so it can be tracked with
	/// the termbase's own lifecycle.
	/// </summary>
	IBuildSession GetBuildSession(LifecycleManagedResourceTag tag = LifecycleManagedResourceTag.Unknown);
	IViewSession GetViewSession(string user, bool userIsModerator);
	IViewSession GetViewSession(string user, bool userIsModerator, LifecycleManagedResourceTag tag);
	/// <summary>
	/// The two shorter overloads omit the tag or the read-only override.
	/// </summary>
	IViewSession GetViewSession(string user, bool userIsModerator, LifecycleManagedResourceTag tag, bool ignoreReadOnly);
	IMaintenanceSession GetMaintenanceSession();
}
