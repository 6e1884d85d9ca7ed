using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using RentaZo.Networking.Common.HandoffHub;
using System.Data.Linq;

namespace RentaZo.Networking.DAL
{
	/// <summary>
	/// This static class is used to handle the dat access routines for the handoffs.
	/// </summary>
	public static class HandoffHubDAL
	{
		/// <summary>
		/// Registers a handoff.
		/// </summary>
		/// <param name="handoffInfo">Information about the handoff.</param>
		public static void NewHandoff(HandoffOnServerInfo handoffInfo)
		{
			using (RentaZoServerDtx server = RentaZoServerDtx.CreateTracked())
			{
				// InsertOnSubmit only queues the row. Nothing reaches the database until
				// SubmitChanges below, and the context is disposed when this block ends.
				server.Handoffs.InsertOnSubmit(
					new Handoff()
					{
						Guid = handoffInfo.Guid,
						MasterProjectGuid = handoffInfo.MasterProjectGuid,
						UserID = handoffInfo.UserID,
						UserRole = handoffInfo.UserRole,
						CheckedOut = handoffInfo.CheckedOut,
						Deadline = handoffInfo.Deadline,
						Created = handoffInfo.Created,
						FileName = handoffInfo.FileName
					}
				);

				server.SubmitChanges();
			}
		}

		/// <summary>
		/// Registers a handback.
		/// </summary>
		/// <param name="handbackInfo">Information about the handback.</param>
		public static void NewHandback(HandbackOnServerInfo handbackInfo)
		{
			using (RentaZoServerDtx server = RentaZoServerDtx.CreateTracked())
			{
				// As in NewHandoff, the row is written only by the SubmitChanges call below.
				server.Handbacks.InsertOnSubmit(
					new Handback()
					{
						Guid = handbackInfo.Guid,
						MasterProjectGuid = handbackInfo.MasterProjectGuid,
						UserID = handbackInfo.UserID,
						UserRole = handbackInfo.UserRole,
						Approved = handbackInfo.Approved,
						Rejected = handbackInfo.Rejected,
						FileName = handbackInfo.FileName
					}
				);

				server.SubmitChanges();
			}
		}

		/// <summary>
		/// Returns with the list of the not downloaded handoffs.
		/// </summary>
		/// <param name="projectGuid">The guid of the project that the handoff belongs to.</param>
		/// <param name="userID">The userID of the users.</param>
		/// <param name="userRole">The role of the user.</param>
		/// <returns>The list of the not downloaded handoffs.</returns>
		public static List<HandoffOnServerInfo> ListNotDownloadedHandoffs(Guid projectGuid, Guid userID, byte userRole)
		{
			using (RentaZoServerDtx server = RentaZoServerDtx.CreateForSelect())
			{
				List<HandoffOnServerInfo> result = new List<HandoffOnServerInfo>();

				// The query runs while it is enumerated, so it has to finish inside the using
				// block. Each row is copied into a new info object. When nothing matches, the
				// result is an empty list.
				foreach (Handoff referencedHandoff in server.Handoffs
					.Where(h => h.CheckedOut == false
						&& h.MasterProjectGuid.Equals(projectGuid)
						&& h.UserID.Equals(userID)
						&& h.UserRole == userRole)
				)
				{
					result.Add(
						new HandoffOnServerInfo()
						{
							CheckedOut = referencedHandoff.CheckedOut,
							Created = referencedHandoff.Created,
							Deadline = referencedHandoff.Deadline,
							FileName = referencedHandoff.FileName,
							Guid = referencedHandoff.Guid,
							MasterProjectGuid = referencedHandoff.MasterProjectGuid,
							UserID = referencedHandoff.UserID,
							UserRole = referencedHandoff.UserRole
						}
					);
				}

				return result;
			}
		}

		/// <summary>
		/// This methos is used to get the list of every handoff package from a project.
		/// </summary>
		/// <param name="projectGuid">The guid of the project.</param>
		/// <param name="userID">The user's id.</param>
		/// <returns>The list of the handoff packages.</returns>
		public static List<BaseHandoffPackageInfo> ListBasePackages(Guid projectGuid, Guid userID)
		{
			using (RentaZoServerDtx server = RentaZoServerDtx.CreateForSelect())
			{
				// Single throws when no project, or more than one project, has this guid.
				string projectName = server.ServerProjects.Single(sp => sp.Guid.Equals(projectGuid)).Name;

				List<BaseHandoffPackageInfo> result = new List<BaseHandoffPackageInfo>();

				// There is one group per role this user holds in the project, so a user with two
				// roles gets two packages.
				foreach (var packagesByType in
					server.Handoffs.Where(h => h.MasterProjectGuid.Equals(projectGuid) && h.UserID.Equals(userID)).GroupBy(h => h.UserRole))
				{
					if (packagesByType.Count() != 0)
					{
						result.Add(
							new BaseHandoffPackageInfo()
							{
								MasterProjectGuid = projectGuid,
								PackageName = Path.GetFileNameWithoutExtension(packagesByType.First().FileName),
								ProjectName = projectName,
								ParticipantRole = packagesByType.First().UserRole,
								Deadline = packagesByType.First().Deadline
							}
						);
					}
				}

				return result;
			}
		}
	}
}
