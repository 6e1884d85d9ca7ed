/*
 * Describes which handoff packages to prepare for a project, and returns the GUIDs of the prepared
 * packages. Requests come only from the factory methods, each of which sets a fixed mix of story
 * id, version and the all-packages flag. Guid.Empty and -1 stand for "not given".
 */
using System;
using RentaZo.Common.Job;

namespace RentaZo.Networking.Common.PackageHub
{
	[Serializable]
	public class PrepareHandoffPackagesRequest
	{
		public Guid ProjectGuid;
		//used to create handoff package for a story
		//used to create handoff package for the whole project
		//the other fields indicate the desired behavior
		public Guid HandoffStoryId;
		public Boolean AllPackagesInProject;
		public Guid UserGuid;
		public Int32 LatestPackageVersion;

		/// <summary>
		/// Private, so requests must come from the factories below.
		/// </summary>
		private PrepareHandoffPackagesRequest()
		{
		}

		/// <summary>
		/// A missing user becomes Guid.Empty, and the version -1 marks that no package is held yet.
		/// </summary>
		public static PrepareHandoffPackagesRequest CreateForNewCheckout(Guid projectGuid, Guid? userGuid = null)
		{
			return new PrepareHandoffPackagesRequest
			{
				ProjectGuid = projectGuid,
				UserGuid = userGuid ?? Guid.Empty,
				HandoffStoryId = Guid.Empty,
				LatestPackageVersion = -1,
				AllPackagesInProject = false
			};
		}

		public static PrepareHandoffPackagesRequest CreateForUpdate(
			Guid projectGuid,
			Guid handoffStoryId,
			Int32 latestPackageVersion,
			Guid? userGuid = null)
		{
			return new PrepareHandoffPackagesRequest
			{
				ProjectGuid = projectGuid,
				UserGuid = userGuid ?? Guid.Empty,
				HandoffStoryId = handoffStoryId,
				LatestPackageVersion = latestPackageVersion,
				AllPackagesInProject = false
			};
		}

		/// <summary>
		/// The only factory that sets AllPackagesInProject to true.
		/// </summary>
		public static PrepareHandoffPackagesRequest CreateForDownloadAll(
			Guid projectGuid)
		{
			return new PrepareHandoffPackagesRequest
			{
				ProjectGuid = projectGuid,
				UserGuid = Guid.Empty,
				HandoffStoryId = Guid.Empty,
				LatestPackageVersion = -1,
				AllPackagesInProject = true
			};
		}
	}

	[Serializable]
	[JobResultType]
	public class PrepareHandoffPackagesResult
	{
		public Guid[] PackageGuids;
	}
}
