using System;
using System.Runtime.Serialization;

namespace RentaZo.Common.PerformanceCounters
{
	[Serializable]
	public class TMBatchLookupDiagnosticCounterDetails : DiagnosticCounterDetailsBase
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
		public int RowIndex { get; private set; }

		[DataMember]
		public int NumberOfHits { get; private set; }

		[DataMember]
		public double LookupTime { get; private set; }

		[DataMember]
		public string SegmentContent { get; private set; }

		public TMBatchLookupDiagnosticCounterDetails(string tmName, Guid projectGuid, string projectName, string documentName,
			string documentTargetLang, int rowIndex, int numberOfHits, double lookupTime, string segmentContent)
			: base(tmName)
		{
			ProjectGuid = projectGuid;
			ProjectName = projectName;
			DocumentName = documentName;
			DocumentTargetLang = documentTargetLang;
			RowIndex = rowIndex;
			NumberOfHits = numberOfHits;
			LookupTime = lookupTime;
			SegmentContent = segmentContent;
		}
	}
}
