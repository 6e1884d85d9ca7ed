/*
 * Serializable set of public fields describing one project for the dashboard: identity, creation
 * and creator, launch state, deadline, template origin, workflow phases, document count, languages
 * and segment progress.
 */
using System;
using System.Collections.Generic;
using RentaZo.CoreStructures;
using RentaZo.Security;

namespace RentaZo.Networking.Common.ServerProject
{
	[Serializable]
	public class DashboardProjectGeneralInfo
	{
		public Guid ProjectGuid;
		public string ProjectName;

		public DateTime Created;
		public UserHeaderInfo Creator;
		
		public bool Launched;

		public DateTime Deadline;

		public bool PackageProject;
		public string ParentTemplateName;

		public WorkflowPhaseDetailedInfoCollection WorkflowPhaseDetails;

		public int ProjectDocumentCount;
		public string SourceLangCode;
		public List<string> TargetLangCodes;
		public SegmentCounts ProjectProgress;
	}
}
