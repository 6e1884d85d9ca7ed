/*
 * Works out which documents to add, reimport, remove or skip by comparing the content on the
 * server with the documents on the client. GetDocActions expands each server item into one entry
 * per target language. getDocActions then sorts both sides and walks them together in a single
 * merge pass, grouping additions and changes by content id.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Project.ContentSource
{
	public class ContentSyncCompareHelper
	{
		public static CpSync.DocActions GetDocActions(IEnumerable<ContentLangInfo> contentOnServer, IEnumerable<VersionedDocLangWithGuidInfo> docsOnClient,
            List<Guid> documentsToSkipFromReimport)
		{
			var serverDocs = contentOnServer
				.SelectMany(c => getVersionedDocLangInfos(c.ContentId, c.Version, c.TargetLangCodes))
				.ToArray();
			return getDocActions(serverDocs, docsOnClient.ToArray(), documentsToSkipFromReimport);
		}

		private static CpSync.DocActions getDocActions(VersionedDocLangInfo[] serverDocs, VersionedDocLangWithGuidInfo[] clientDocs, List<Guid> documentsToSkipFromReimport)
		{
			var addedOrUpatedList = new List<VersionedDocLangWithGuidInfo>();
			var addedList = new List<VersionedDocLangInfo>();
			var removedList = new List<Guid>();
            var skippedList = new List<Guid>();

            // The merge below relies on both arrays being ordered by content id and then by target
            // language, matching the comparisons it makes; both arrays are sorted in place.
            Array.Sort(serverDocs);
            Array.Sort(clientDocs);
			int i = 0, j = 0;

			// Example: the server has A/de v2 and A/fr, and the client has A/de v1 and B/en. A/de
			// differs in version, so it is reimported unless skipped. A/fr sorts before B, so it
			// is added. B/en is left over, so it is removed.
			while ((i < serverDocs.Length) || (j < clientDocs.Length))
			{
				var serverDoc = i < serverDocs.Length ? serverDocs[i] : null;
				var clientDoc = j < clientDocs.Length ? clientDocs[j] : null;

				if (serverDoc != null && clientDoc != null)
				{
					if (serverDoc.ContentId == clientDoc.ContentId)
					{
						if (serverDoc.TargetLangCode == clientDoc.TargetLangCode)
						{
							// Equal versions need no action, but both indexes still advance.
							if (serverDoc.Version != clientDoc.Version)
                            {
                                // Documents on the skip list are reported as skipped instead of
                                // being reimported.
                                if (!documentsToSkipFromReimport.Contains(clientDoc.DocumentGuid))
                                {
                                    addedOrUpatedList.Add(clientDoc);
                                }
                                else
                                {
                                    skippedList.Add(clientDoc.DocumentGuid);
                                }
							}
							++i;
							++j;
						}
						else if (serverDoc.TargetLangCode.CompareTo(clientDoc.TargetLangCode) < 0)
						{
							// The server entry sorts first, so the client has no document for that
							// language and the document is added.
							addedList.Add(serverDoc);
							++i;
						}
						else
						{
							// The client entry sorts first, so the server no longer has that
							// language and the client document is removed.
							removedList.Add(clientDoc.DocumentGuid);
							++j;
						}
					}
					else
					{
						// Different content ids follow the same rule: the smaller id on the server
						// side means an addition, and on the client side a removal.
						if (serverDoc.ContentId.CompareTo(clientDoc.ContentId) < 0)
						{
							addedList.Add(serverDoc);
							++i;
						}
						else
						{
							removedList.Add(clientDoc.DocumentGuid);
							++j;
						}
					}
				}
				else if (serverDoc != null)
				{
					addedList.Add(serverDoc);
					++i;
				}
				else
				{
					if (clientDoc != null)
					{
						removedList.Add(clientDoc.DocumentGuid);
						++j;
					}
				}
			}

            // Additions become one NewContentInfo per content id listing all its added languages.
            // Changes become one ChangedContentInfo per content id, whose document Guid array and
            // language array are in matching order.
            var result = new CpSync.DocActions(
				removedList.ToArray(),
				addedList.GroupBy(co => co.ContentId).Select(g => new CpSync.NewContentInfo(g.Key, g.Select(nc => nc.TargetLangCode).ToArray())).ToArray(),
				addedOrUpatedList.GroupBy(co => co.ContentId).Select(g => new CpSync.ChangedContentInfo(
					g.Key,
					g.Select(cc => cc.DocumentGuid).ToArray(),
					g.Select(cc => cc.TargetLangCode).ToArray())).ToArray(),
                skippedList.ToArray());
			return result;
		}

		/// <summary>
		/// Yields lazily, one entry per target language; an item with no languages yields nothing.
		/// </summary>
		private static IEnumerable<VersionedDocLangInfo> getVersionedDocLangInfos(string contentId, string version, string[] targetLangCodes)
		{
			foreach(var targetLangCode in targetLangCodes)
			{
				yield return new VersionedDocLangInfo(contentId, version, targetLangCode);
			}
		}
	}
}
