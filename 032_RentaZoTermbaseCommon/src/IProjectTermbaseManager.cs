using System;
using RentaZo.CoreStructures;
using RentaZo.Common;
using System.Xml.Serialization;
using RentaZo.Common.Model;
using System.ServiceModel;
using RentaZo.Common.Job;
using RentaZo.Security;
using RentaZo.Termbase.Common;
using RentaZo.Common.Security;
namespace RentaZo.Termbase.Common
{
	/// <summary>
	/// When doing simple TB lookups from a translation environment, this interface
	/// MUST be implemented by the client. (It is waiting!) Later functions passed as delegates.
	/// </summary>
	public interface IProjectTermbaseManager
	{
        /// <summary>
        /// Batch variant: primaryTbGuids marks which of tbGuids are primary, whereas LookupSegment
        /// carries that flag per Guid in a tuple.
        /// </summary>
        CollectStatus LookupSegments(Guid[] tbGuids, Guid[] primaryTbGuids, TBBatchLookupItem[] itemsToLookup, TBInline.TBInline.LookupOptions options, GuidSet tmPlugins);
        CollectStatus LookupSegment(Tuple<Guid, bool>[] tbGuids, FormattedText[] srcs, FormattedText[] trgs, TBInline.TBInline.LookupOptions options, GuidSet tmPlugins);

        /// <returns>CollectStatus.OK if successful.</returns>
        CollectStatus WriteSegmentToCurrentTB(FormattedText source, FormattedText target, TBInline.TBInline.LookupOptions options, GuidSet tmPlugins);
        
        /// <summary>
        /// Both values are out parameters; callers should read them only when the returned status
        /// is OK.
        /// </summary>
        CollectStatus GetNewEntryValues(out string subjectField, out string metaFieldHandler);
	    CollectStatus GetFillingInProgress(Guid currentTBGuid, Guid currenTBEntryGuid, out bool fillingInProgress);

        /// <summary>
        /// Call this function to check whether the client allows the user to edit segments of
        /// the current project (if there is only one project open).
        /// </summary>
        CollectStatus ProjectEditingAllowed();

		/// <summary>
		/// Paired with UpdateMultitermLookupFlags; the client stores the merged info between calls.
		/// </summary>
		CollectStatus GetMultitermLookupFlags(out DateTime lastLookupDateTime, out TBLookupMergedInfo lookupMergedInfo);

		CollectStatus UpdateMultitermLookupFlags(TBLookupMergedInfo lookupMegerInfo);

        CollectStatus GetCurrentDisplayCulture(out string displayCultureName);

		/// <summary>
		/// When the user clicks on a the name of a team user (in the Local User section of the user name column)
		/// the client must open the user properties dialog for the requested user.
		/// </summary>
		CollectStatus OpenTeamUserProperties(Guid userID);

        CollectStatus ProjectTermbases(out ServerProjectTBProperties[] values);

		CollectStatus GetProjectDefaultEncoding(Guid projectGuid, out string defaultEncoding);

        /// <summary>
        /// When true, the client is expected to suppress user-facing dialogs.
        /// </summary>
        bool Silent { get; }
	}
}
