/*
 * Keeps a serializable list of corpus descriptions and finds entries by linear search. Lookups and
 * removal match on Guid and, where stated, resource type. AddOrModifyCorpus uses that same match
 * to replace an entry or append a new one.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace RentaZo.ReferenceDocuments.Common
{
	[Serializable]
	public class CorpusCollection
	{
		public List<CorpusInfo> CorpusList;

		public CorpusCollection()
		{
			CorpusList = new List<CorpusInfo>();
		}

		/// <summary>
		/// Returns the first entry with this Guid, whatever its resource type, or null.
		/// </summary>
		public CorpusInfo this[Guid index]
		{
			get
			{
				foreach (CorpusInfo corpus in CorpusList)
				{
					if (corpus.Guid == index)
					{
						return corpus;
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Returns the index of the first entry with the same Guid and resource type, or -1.
		/// </summary>
		public int Contains(CorpusInfo info)
		{
			for (int i = 0; i < CorpusList.Count; i++)
			{
				CorpusInfo corpusInfo = CorpusList[i];
				if (corpusInfo.Guid == info.Guid && corpusInfo.GetResourceType() == info.GetResourceType())
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Matches only local corpora whose FullPath equals the directory of path; e.g.
		/// "C:\\c\\a\\f.x" matches FullPath "C:\\c\\a".
		/// </summary>
		public int Contains(string path)
		{
			for (int i = 0; i < CorpusList.Count; i++)
			{
				CorpusInfo corpusInfo = CorpusList[i];
				if (corpusInfo.IsLocal() && corpusInfo.FullPath == Path.GetDirectoryName(path))
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Returns true when an existing entry was replaced and false when the info was appended.
		/// </summary>
		public bool AddOrModifyCorpus(CorpusInfo info)
		{
			int num = Contains(info);
			if (num >= 0)
			{
				CorpusList[num] = info;
				return true;
			}
			CorpusList.Add(info);
			return false;
		}

		public bool Remove(CorpusInfo info)
		{
			CorpusInfo corpusInfo = null;
			foreach (CorpusInfo corpus in CorpusList)
			{
				if (corpus.Guid == info.Guid && corpus.GetResourceType() == info.GetResourceType())
				{
					corpusInfo = corpus;
					break;
				}
			}
			if (corpusInfo != null)
			{
				CorpusList.Remove(corpusInfo);
				return true;
			}
			return false;
		}

		public Guid[] GetGuids()
		{
			Guid[] array = new Guid[CorpusList.Count];
			for (int i = 0; i < CorpusList.Count; i++)
			{
				array[i] = CorpusList[i].Guid;
			}
			return array;
		}

		public CorpusInfo GetCorpus(Guid guid)
		{
			for (int i = 0; i < CorpusList.Count; i++)
			{
				if (CorpusList[i].Guid.Equals(guid))
				{
					return CorpusList[i];
				}
			}
			return null;
		}
	}
}
