using System;

namespace RentaZo.Project
{
	/// <summary>
	/// Analysis infos for each translation memory.
	/// </summary>
	[Serializable]
	public class AnalysisInfoByTM
	{
		public AnalysisInfo[] AnalysisInfos;

		/// <summary>
		/// guids and names are indexed in parallel up to num, so both must hold at least num
		/// entries or an IndexOutOfRangeException is thrown.
		/// </summary>
		public AnalysisInfoByTM(int num, Guid[] guids, string[] names)
		{
			this.AnalysisInfos = new AnalysisInfo[num];
			for (int i=0; i<num; i++)
			{
				this.AnalysisInfos[i] = new AnalysisInfo()
				{
					TMCorpusGuid = guids[i],
					Name = names[i]
				};
			}
		}

		AnalysisInfoByTM(int size)
		{
			AnalysisInfos = new AnalysisInfo[size];
		}

		/// <summary>
		/// Make a deep copy of the object.
		/// </summary>
		/// <returns></returns>
		public AnalysisInfoByTM Clone()
		{
			AnalysisInfoByTM cloned = new AnalysisInfoByTM(AnalysisInfos.Length);
			for (int i=0; i<AnalysisInfos.Length; i++)
			{
				// Each entry is cloned individually, so a null slot in AnalysisInfos makes Clone
				// throw a NullReferenceException.
				cloned.AnalysisInfos[i] = AnalysisInfos[i].Clone();
			}
			return cloned;
		}
	}

	/// <summary>
	/// Type that stores the analysis infos for each file.
	/// 1st dimension: file index.
	/// 2nd dimension: TM index.
	/// </summary>
	[Serializable]
	public class AnalysisInfoByTMByFile
	{
		public AnalysisInfoByTM[] AnalysisInfoByTMs;

		public AnalysisInfoByTMByFile(int fileNum, int tmNum, Guid[] guids, string[] names)
		{
			AnalysisInfoByTMs = new AnalysisInfoByTM[fileNum];
			for (int i=0; i<fileNum; ++i)
			{
				// Every file gets its own AnalysisInfoByTM built from the same guids and names, so
				// TM index i means the same memory in every file.
				AnalysisInfoByTMs[i] = new AnalysisInfoByTM(tmNum, guids, names);
			}
		}
	}
}
