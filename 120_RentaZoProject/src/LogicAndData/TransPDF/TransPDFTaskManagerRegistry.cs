/*
 * Keeps one TransPDFTaskManager per project guid in a process-wide concurrent dictionary.
 * GetManager returns null for a project that has no manager.
 */
using System;
using System.Collections.Concurrent;

namespace RentaZo.Project.LogicAndData.TransPDF
{
	class TransPDFTaskManagerRegistry
	{
		private static ConcurrentDictionary<Guid, TransPDFTaskManager> cache = new ConcurrentDictionary<Guid, TransPDFTaskManager>();

		public static void CreateManager(ProjectDocument projectDocument)
		{
			setData(projectDocument.ProjectGuid, new TransPDFTaskManager(projectDocument));
		}

		public static TransPDFTaskManager GetManager(Guid projectId)
		{
			TransPDFTaskManager entry = null;
			if (cache.TryGetValue(projectId, out entry))
				return entry;

			return null;
		}

		public static void RemoveManager(Guid projectId)
		{
			TransPDFTaskManager removedEntry = null;
			cache.TryRemove(projectId, out removedEntry);
		}

		private static void setData(Guid projectId, TransPDFTaskManager item)
		{
			// The update delegate returns the new item, so a repeated CreateManager replaces the
			// old manager and its loaded store.
			cache.AddOrUpdate(projectId, item, (oldKey, oldItem) => item);
		}
	}
}
