/*
 * Takes a read-only snapshot of a work unit's identity, owner, project, status, connected object
 * and timestamps, all copied once in the constructor into get-only properties, so later changes to
 * the source info do not show here.
 */
using System;

namespace RentaZo.Common.AsyncWorkUnit
{
	public class PersistentWorkUnitDiagnosticInfo
	{
		/// <summary>
		/// A null workUnitInfo throws NullReferenceException on the first property read.
		/// </summary>
		public PersistentWorkUnitDiagnosticInfo(PersistentWorkUnitInfo workUnitInfo)
		{
			WorkUnitTypeId = workUnitInfo.WorkUnitTypeId;
			WorkUnitId = workUnitInfo.WorkUnitId;
			OwnerUser = workUnitInfo.OwnerUser;
			ProjectName = workUnitInfo.ProjectName;
			Status = workUnitInfo.Status;
			Submitted = workUnitInfo.Submitted;
			Finished = workUnitInfo.Finished;
			ConnectedObjectId = workUnitInfo.ConnectedObjectId;
		}

		public string WorkUnitTypeId { get; }

		public Guid WorkUnitId { get; }

		public string OwnerUser { get; }

		public string ProjectName { get; }

		public PersistentWorkUnitMeta.Statuses Status { get; }

		public DateTime Submitted { get; }

		public DateTime? Finished { get; }

		public Guid? ConnectedObjectId { get; }
	}
}
