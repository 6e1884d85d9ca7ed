/*
 * Serializable row types for the user tasks reply. UserCapacity gives a user's hours for one day.
 * UserName holds a user's Guid, name, language pairs and an internal-vendor flag.
 * UserTaskInProject ties a user to a project with role, target language, start and deadline times,
 * size, progress and two status flags. Capacity and task rows carry a user Guid, the same kind of
 * key that UserName holds in its Guid field.
 */
using System;

namespace RentaZo.Networking.Common.ServerProject
{
	[Serializable]
	public class UserCapacity
	{
		public readonly Guid UserId;
		public readonly DateTime Day;
		public readonly double Hours;

		public UserCapacity(
			Guid userId,
			DateTime day,
			double hours)
		{
			this.UserId = userId;
			this.Day = day;
			this.Hours = hours;
		}
	}
	[Serializable]
	public class UserName
	{
		public readonly Guid Guid;
		public readonly string Name;
		/// <summary>
		/// A single string, not a collection. Nothing here parses or checks its format.
		/// </summary>
		public readonly string LanguagePairs;
		public readonly bool IsInternalVendor;

		/// <summary>
		/// The parameters userGuid, userName and internalVendors set Guid, Name and
		/// IsInternalVendor.
		/// </summary>
		public UserName(
			Guid userGuid,
			string userName,
			string languagePairs,
			bool internalVendors)
		{
			this.Guid = userGuid;
			this.Name = userName;
			this.LanguagePairs = languagePairs;
			this.IsInternalVendor = internalVendors;
		}
	}
	[Serializable]
	public class UserTaskInProject
	{
		public readonly string ProjectName;
		public readonly Guid ProjectGuid;
		public readonly UInt16 Role;
		public readonly string TargetLang;
		public readonly DateTime Deadline;
		public readonly DateTime StartTime;
		public readonly Guid UserId;
		/// <summary>
		/// A plain name string carried on each task row. It is separate from the UserName class.
		/// </summary>
		public readonly string UserName;
		public readonly bool StatusDelivered;
		public readonly bool StatusNotStarted;
		public readonly float Size;
		public readonly int Progress;

		/// <summary>
		/// The constructor takes size and progress before the two status flags, which is not the
		/// order the fields are declared in. Callers must pass the arguments in the parameter
		/// order.
		/// </summary>
		public UserTaskInProject(
			string projectName,
			Guid projectGuid,
			UInt16 role,
			string targetLang,
			DateTime deadline,
			DateTime startTime,
			Guid userId,
			string userName,
			float size,
			int progress,
			bool statusDelivered,
			bool statusNotStarted)
		{
			this.ProjectName = projectName;
			this.ProjectGuid = projectGuid;
			this.Role = role;
			this.TargetLang = targetLang;
			this.Deadline = deadline;
			this.StartTime = startTime;
			this.UserId = userId;
			this.UserName = userName;
			this.Size = size;
			this.Progress = progress;
			this.StatusDelivered = statusDelivered;
			this.StatusNotStarted = statusNotStarted;
		}
	}
}
