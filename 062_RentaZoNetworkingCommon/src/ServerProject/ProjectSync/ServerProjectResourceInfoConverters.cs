/*
 * Turns project resource descriptions into the sync records held by ServerProjectResourceSyncInfo.
 * Light resources map one to one. Term bases and translation memories are matched by GUID against
 * the server's global infos, and project entries with no global match are dropped, so the result
 * can be shorter than the input.
 */
using System.Collections.Generic;

namespace RentaZo.Networking.Common.ServerProject.ProjectSync
{
	public static class ServerProjectResourceInfoConverters
	{
		/// <summary>
		/// Copies the GUID, primary marker, object id and type name of each entry. Input order is
		/// kept, and an empty input gives an empty list.
		/// </summary>
		public static List<ServerProjectLightResourceSyncInfo> ConvertLightResourceInfo(IEnumerable<ServerProjectResourceInfo> lightResourceInfos)
		{
			List<ServerProjectLightResourceSyncInfo> list = new List<ServerProjectLightResourceSyncInfo>();
			foreach (ServerProjectResourceInfo lightResourceInfo in lightResourceInfos)
			{
				list.Add(new ServerProjectLightResourceSyncInfo
				{
					Id = lightResourceInfo.ResourceGuid,
					IsPrimary = lightResourceInfo.Primary,
					ObjectId = lightResourceInfo.ObjectId,
					ResourceTypeName = lightResourceInfo.ResourceTypeName
				});
			}
			return list;
		}

		public static List<ServerProjectTermBaseSyncInfo> ConvertTermBaseInfo(RentaZo.Termbase.Common.TBServerInfos tbGlobalInfos, IEnumerable<HeavyResourceInfo> tbProjectInfos)
		{
			// The capacity comes from the global info count rather than the project count; it only
			// presizes the list.
			List<ServerProjectTermBaseSyncInfo> list = new List<ServerProjectTermBaseSyncInfo>(tbGlobalInfos.GlobalInfos.Count);
			foreach (HeavyResourceInfo tbProjectInfo in tbProjectInfos)
			{
				// A null result means the term base is not among the global infos, and the entry
				// is skipped.
				RentaZo.Termbase.Common.TBGlobalInfo tBGlobalInfo = tbGlobalInfos.GlobalInfos.FindByGuid(tbProjectInfo.Guid);
				if (tBGlobalInfo != null)
				{
					// IsPublished is true when the matched global GUID is in the server's
					// published set. Filter, rank, target language and the QA flag come from the
					// project entry.
					list.Add(new ServerProjectTermBaseSyncInfo
					{
						FilterId = tbProjectInfo.FilterGuid,
						GlobalInfo = tBGlobalInfo,
						IsPrimary = tbProjectInfo.IsPrimary,
						IsPublished = tbGlobalInfos.Published.Contains(tBGlobalInfo.Guid),
						Rank = tbProjectInfo.Rank,
						TargetLanguage = tbProjectInfo.LanguageCode,
						ExcludeFromQA = tbProjectInfo.ExcludeFromQA
					});
				}
			}
			return list;
		}

		public static List<ServerProjectTranslationMemorySyncInfo> ConvertTranslationMemoryInfo(RentaZo.TranslationMemory.Common.TMServerInfos tmGlobalInfos, IEnumerable<HeavyResourceInfo> tmProjectInfos)
		{
			List<ServerProjectTranslationMemorySyncInfo> list = new List<ServerProjectTranslationMemorySyncInfo>(tmGlobalInfos.GlobalInfos.Count);
			foreach (HeavyResourceInfo tmProjectInfo in tmProjectInfos)
			{
				RentaZo.TranslationMemory.Common.TMGlobalInfo tMGlobalInfo = tmGlobalInfos.GlobalInfos.FindByGuid(tmProjectInfo.Guid);
				if (tMGlobalInfo != null)
				{
					// Unlike term bases, no filter, rank or QA flag is carried. IsMaster comes
					// from the project entry, and IsPublished tests the project entry's GUID
					// against the published set.
					list.Add(new ServerProjectTranslationMemorySyncInfo
					{
						GlobalInfo = tMGlobalInfo,
						LanguageCode = tmProjectInfo.LanguageCode,
						IsMaster = tmProjectInfo.IsMaster,
						IsPrimary = tmProjectInfo.IsPrimary,
						IsPublished = tmGlobalInfos.Published.Contains(tmProjectInfo.Guid)
					});
				}
			}
			return list;
		}
	}
}
