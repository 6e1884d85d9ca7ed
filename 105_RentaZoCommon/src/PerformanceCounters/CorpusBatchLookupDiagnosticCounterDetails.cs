using System;
using System.Runtime.Serialization;

namespace RentaZo.Common.PerformanceCounters
{
	[Serializable]
	public class CorpusBatchLookupDiagnosticCounterDetails : DiagnosticCounterDetailsBase
	{
		[DataMember]
		public Guid ProjectGuid { get; private set; }

		/// <summary>
		/// Can be "" for translation memories (which is a legacy from a time when TMs where assigned to a project),
		/// otherwise it's the name of the project that was being served
		/// </summary>
		[DataMember]
		public string ProjectName { get; private set; }

		[DataMember]
		public string DocumentName { get; private set; }

		[DataMember]
		public string DocumentTargetLang { get; private set; }

		[DataMember]
		public int FirstRowIndex { get; private set; }

		[DataMember]
		public int LastRowIndex { get; private set; }

		[DataMember]
		public double AverageNumberOfHits { get; private set; }

		[DataMember]
		public double LookupTime { get; private set; }

		public CorpusBatchLookupDiagnosticCounterDetails(string corpusName, Guid projectGuid, string projectName, string documentName,
			string documentTargetLang, int firstRowIndex, int lastRowIndex, double averageNumberOfHits, double lookupTime)
			: base(corpusName)
		{
			ProjectGuid = projectGuid;
			ProjectName = projectName;
			DocumentName = documentName;
			DocumentTargetLang = documentTargetLang;
			FirstRowIndex = firstRowIndex;
			LastRowIndex = lastRowIndex;
			AverageNumberOfHits = averageNumberOfHits;
			LookupTime = lookupTime;
		}
	}
}
