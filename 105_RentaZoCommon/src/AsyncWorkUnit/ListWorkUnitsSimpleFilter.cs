using System;

namespace RentaZo.Common.AsyncWorkUnit
{
	/// <summary>
	/// A filter that matches on equality of given fields only.
	/// </summary>
	[Serializable]
	public class ListWorkUnitsSimpleFilter : IListWorkUnitsFilter
	{
		/// <summary>
		/// Gets or sets the type of the work unit.
		/// </summary>
		/// <value>The work unit's type.</value>
		public string WorkUnitType { get; set; }

		/// <summary>
		/// Gets or sets the connected object ID.
		/// </summary>
		/// <value>The connected object ID.</value>
		public Guid? ConnectedObjectId { get; set; }

		/// <summary>
		/// Gets or sets the current status.
		/// </summary>
		/// <value>The current status.</value>
		public PersistentWorkUnitMeta.Statuses? Status { get; set; }

		/// <summary>
		/// Works unit submitted after this time will match.
		/// </summary>
		public DateTime? SubmittedAfter;

		/// <summary>
		/// Works unit submitted before this time will match.
		/// </summary>
		public DateTime? SubmittedBefore;

		/// <summary>
		/// Works unit finished after this time will match.
		/// </summary>
		public DateTime? FinishedAfter;

		/// <summary>
		/// Works unit finished before this time will match.
		/// </summary>
		public DateTime? FinishedBefore;

		/// <summary>
		/// Initializes a new instance of the <see cref="ListWorkUnitsSimpleFilter" /> class.
		/// </summary>
		public ListWorkUnitsSimpleFilter()
		{
		}

		/// <summary>
		/// Determines whether a given workunit information full matches this filter policy.
		/// </summary>
		/// <param name="wuinfo">The workunit information.</param>
		/// <returns>
		///   <see langword="true" /> if the given work unit matches, <see langword="false" /> otherwise.</returns>
		public virtual bool IsMatch(PersistentWorkUnitInfo wuinfo)
		{
			// A null criterion means "any value". Only criteria that are set must match exactly.
			if (WorkUnitType != null && wuinfo.WorkUnitTypeId != WorkUnitType)
				return false;
			if (ConnectedObjectId != null && wuinfo.ConnectedObjectId != ConnectedObjectId)
				return false;

			// The time bounds are checked on the unit's meta properties by the overload below.
			return IsMatch(wuinfo.Properties);

		}

		/// <summary>
		/// Determines whether a given workunit information full matches this filter policy.
		/// </summary>
		/// <param name="wuinfo">The work unit object.</param>
		/// <returns>
		///   <see langword="true" /> if the given work unit matches, <see langword="false" /> otherwise.</returns>
		public virtual bool IsMatch(PersistentWorkUnitMeta wuinfo)
		{
			if (Status != null && wuinfo.Status != Status)
				return false;

			// All bounds are exclusive. A unit submitted exactly at SubmittedAfter does not match.
			if (SubmittedAfter.HasValue && wuinfo.Submitted <= SubmittedAfter)
				return false;
			if (SubmittedBefore.HasValue && wuinfo.Submitted >= SubmittedBefore)
				return false;
			// A unit that has not finished (Finished is null) never fails a finish bound, because
			// comparisons with null are false.
			if (FinishedAfter.HasValue && wuinfo.Finished <= FinishedAfter)
				return false;
			if (FinishedBefore.HasValue && wuinfo.Finished >= FinishedBefore)
				return false;

			return true;
		}
	}
}
