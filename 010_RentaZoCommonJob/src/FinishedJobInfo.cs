/*
 * Serializable outcome of a finished job: its ID and an error message, where a null or empty
 * message means no error.
 */
using System;

namespace RentaZo.Common.Job
{
	[Serializable]
	public class FinishedJobInfo
	{
		public readonly Guid JobID;
		public readonly string ErrorMessage;

		public bool HadError => !string.IsNullOrEmpty(ErrorMessage);

		public FinishedJobInfo(Guid workUnitId, string errorMessage)
		{
			JobID = workUnitId;
			ErrorMessage = errorMessage;
		}
	}
}
