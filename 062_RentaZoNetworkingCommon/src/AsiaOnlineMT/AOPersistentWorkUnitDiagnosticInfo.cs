/*
 * Exposes the asynchronous translation fields of a persistent work unit, alongside the base
 * diagnostic data, as read-only properties.
 */
using RentaZo.Common.AsyncWorkUnit;
using System;
namespace RentaZo.Networking.Common.AsiaOnlineMT
{
	public class AOPersistentWorkUnitDiagnosticInfo : PersistentWorkUnitDiagnosticInfo
	{
		public string Domain { get; }

		public string AOProjectName { get; }

		public string SourceLangCode { get; }

		public string TargetLangCode { get; }

		public string UserName { get; }

		public DateTime Deadline { get; }

		/// <summary>
		/// Copies every value once at construction, so later changes to workUnitInfo are not
		/// reflected here. Its ProjectName surfaces as AOProjectName.
		/// </summary>
		public AOPersistentWorkUnitDiagnosticInfo(AOPersistentWorkUnitInfo workUnitInfo)
			: base(workUnitInfo)
		{
			Domain = workUnitInfo.Domain;
			AOProjectName = workUnitInfo.ProjectName;
			SourceLangCode = workUnitInfo.SourceLangCode;
			TargetLangCode = workUnitInfo.TargetLangCode;
			UserName = workUnitInfo.UserName;
			Deadline = workUnitInfo.Deadline;
		}
	}
}
