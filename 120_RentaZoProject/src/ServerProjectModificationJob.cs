/*
 * Sends a user's edits to a server project and waits for the server to apply them. The caller
 * fills the public fields with the edited state and then runs DoJob. DoJob copies those fields
 * into a ServerProjectModificationRequest. It then compares each document in DocumentsAll, and
 * each of its divisions, with the copy in DocumentsOriginal, role by role, and adds only the
 * differences. The request starts a server job that is registered with ClientJobManager. The
 * method blocks until that job finishes or the user cancels, and then either cancels the server
 * job or collects its result.
 */
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.ModifyProject;
using RentaZo.Security;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using static RentaZo.Networking.Common.ServerProject.ModifyProject.DocumentChange;

namespace RentaZo.Project
{
	/// <summary>
	/// Every public field is optional input that must be set before DoJob. A field left null goes
	/// into the request as null, and DocumentsAll being null skips the per-document comparison.
	/// </summary>
	public class ServerProjectModificationJob : JobWithProgressFormBaseOld
	{
		public Guid ServerProjectGuid { get; private set; }

		private readonly ServerProjectInfo projectInfo;
		private readonly string serverUrl;

		public ServerHeavyResourceInfoCollection TMChanges;
		public ServerHeavyResourceInfoCollection TBChanges;
		public ServerHeavyResourceInfoCollection LiveDocsChanges;
		public ServerHeavyResourceInfoCollection MuseChanges;
		public ServerProjectUserInfoCollection UserChanges;
		public Guid[] OriginalUserList;
		public ServerProjectAutoAssignInfoCollection AutoAssignChanges;
		public ServerProjectResourceInfo[] LightResChanges;
		public TranslationMemory.Common.TMEntryMetadata TMMetaChanges;
		public Networking.Common.EMailNotification.NotificationSettings NotificationSettingsChanges;
		public Networking.Common.PackageHub.ServerPackageOptions PackageHubSettingsChanges;
		public List<string> ChangedLightResources;
		public ServerProjectContentSourceConnectionInfo SourceConnectionChanges;

		/// <summary>
		/// Must hold an entry keyed by DocumentGuid for every document in DocumentsAll, because
		/// DoJob reads it with the dictionary indexer, which throws KeyNotFoundException for a
		/// missing key.
		/// </summary>
		public Dictionary<Guid, ServerProjectTranslationDocInfo2> DocumentsOriginal;
		public ServerProjectTranslationDocInfoCollection2 DocumentsAll;

		public CoreStructures.ChangeTrackingDocumentSettings ChangeTrackingSettings;

		// for telemetry
		private readonly ProjectCreationType creationType;

		/// <summary>
		/// Only this overload stores creationType. A job built through the IParentForm overload
		/// leaves the field at the enum's zero value, and that value is what goes to servers that
		/// accept telemetry.
		/// </summary>
		public ServerProjectModificationJob(System.Windows.Forms.Form ownerForm, ServerProjectInfo projectInfo, string serverUrl, ProjectCreationType creationType = ProjectCreationType.FromScratch)
			: this((IParentForm)ParentForm.CreateParentForm(ownerForm), projectInfo, serverUrl)
		{
			this.creationType = creationType;
		}

		public ServerProjectModificationJob(IParentForm ownerForm, ServerProjectInfo projectInfo, string serverUrl)
			: base(ownerForm, null)
		{
			this.projectInfo = projectInfo;
			this.ServerProjectGuid = projectInfo.Guid;
			this.serverUrl = serverUrl;
			this.JobInfo.Description = RentaZoResourceManager.Instance.GetString("ManagerServerProjectJob.Description");
			// Progress is reported on a 0 to 100 scale and is marked as non-gradual.
			this.JobInfo.MaxGlobalProgress = 100;
			this.JobInfo.HasNonGradualGlobalProgress = true;
		}

		public override void DoJob()
		{
			this.JobInfo.LogInfoLocalized(ExceptionMessageSources.ServerInternalError, "ManagerServerProjectJob.Steps.ServerApply");

			var request = new ServerProjectModificationRequest()
			{
				ChangedLightResources = this.ChangedLightResources,

				ProjectInfo = this.projectInfo,
				TMChanges = this.TMChanges == null ? null : this.TMChanges.ToArray(),
				TBChanges = this.TBChanges == null ? null : this.TBChanges.ToArray(),
				LiveDocsChanges = this.LiveDocsChanges == null ? null : this.LiveDocsChanges.ToArray(),
				MuseChanges = this.MuseChanges == null ? null : this.MuseChanges.ToArray(),
				UserChanges = this.UserChanges == null ? null : this.UserChanges.GetAsUpdateInfoArray(),
				OriginalUserList = this.OriginalUserList,
				AutoAssignChanges = this.AutoAssignChanges,
				LightResChanges = this.LightResChanges,
				TMMetaChanges = this.TMMetaChanges,
				DocumentChanges = new List<DocumentChange>(),
				DivisionChanges = new List<DivisionChange>(),
				ContentSourceConnectionChanges = this.SourceConnectionChanges,
				NotificationSettingsChanges = this.NotificationSettingsChanges,
				PackageSettingsChanges = this.PackageHubSettingsChanges,
				TimeZoneInfo = TimeZoneInfo.Local,
				ChangeTrackingSettings = this.ChangeTrackingSettings
			};

			if (this.DocumentsAll != null)
			{
				foreach (var doc in this.DocumentsAll)
				{
					var docOriginal = this.DocumentsOriginal[doc.DocumentGuid];
					List<DocAssignment> assignmentChanges = new List<DocAssignment>();
					// Roles whose assignment equals the original produce nothing. A changed role
					// is turned into exactly one DocAssignment, or into none if its type matches
					// no branch below.
					foreach (ushort role in DocumentUserRoles.RoleIds)
					{
						if (!docOriginal.Assignments[role].AssignmentEquals(doc.Assignments[role]))
						{
							// The false-keyed variant is checked for cleared, single, bidding and
							// chaotsourcing types. The true-keyed variant is consulted only for
							// subvendor. A role counts as cleared only when both variants are
							// NoUserAssignmentInfo.
							if (doc.Assignments[role, false] is NoUserAssignmentInfo && doc.Assignments[role, true] is NoUserAssignmentInfo)
							{
								assignmentChanges.Add(new NoUserAssignment(role));
							}
							else if (doc.Assignments[role, false] is SingleUserRoleAssignmentDetailsInfo)
							{
								assignmentChanges.Add(new SingleUserAssignment(doc.Assignments[role, false] as SingleUserRoleAssignmentDetailsInfo));
							}
							else if (doc.Assignments[role, false] is BiddingDocumentAssignmentDetailsInfo)
							{
								assignmentChanges.Add(new BiddingAssignment(doc.Assignments[role, false] as BiddingDocumentAssignmentDetailsInfo));
							}
							else if (doc.Assignments[role, false] is ChaotsourcingDocumentAssignmentDetailsInfo)
							{
								assignmentChanges.Add(new ChaotsourcingAssignment(doc.Assignments[role, false] as ChaotsourcingDocumentAssignmentDetailsInfo));
							}
							else if (doc.Assignments[role, true] is SubvendorAssignmentDetailsInfo)
							{
								assignmentChanges.Add(new SubvendorAssignment(doc.Assignments[role, true] as SubvendorAssignmentDetailsInfo));
							}
						}
					}

					// A DocumentChange is added only for real differences, and the parts that did
					// not change are sent as null. For example, a changed export path with
					// identical roles gives ExportPath set and AssignmentChanges null.
					if (assignmentChanges.Count > 0 || docOriginal.ExportPath != doc.ExportPath)
					{
						request.DocumentChanges.Add(new DocumentChange
						{
							DocumentGuid = doc.DocumentGuid,
							Task = ChangeOperations.Change,
							ExportPath = docOriginal.ExportPath != doc.ExportPath ? doc.ExportPath : null,
							AssignmentChanges = assignmentChanges.Count > 0 ? assignmentChanges.ToArray() : null
						});
					}

					if (doc.Divisions != null)
					{
						foreach (var division in doc.Divisions)
						{
							// Each current division is looked up in the original by DivisionGuid.
							// The comparison below reads origDivision.WorkflowInfo, so every
							// division is expected to exist in the original document.
							var origDivision = docOriginal.Divisions.FirstOrDefault(x => x.DivisionGuid == division.DivisionGuid);

							List<DocAssignment> divAssignmentChanges = new List<DocAssignment>();
							foreach (ushort role in DocumentUserRoles.RoleIds)
							{
								if (!origDivision.WorkflowInfo.Assignments[role].AssignmentEquals(division.WorkflowInfo.Assignments[role]))
								{
									// A changed division role may only be cleared or given a
									// single user. Any other type throws, and this aborts DoJob
									// before anything reaches the server.
									if (division.WorkflowInfo.Assignments[role] is NoUserAssignmentInfo)
									{
										divAssignmentChanges.Add(new NoUserAssignment(role));
									}
									else if (division.WorkflowInfo.Assignments[role] is SingleUserRoleAssignmentDetailsInfo)
									{
										divAssignmentChanges.Add(new SingleUserAssignment(division.WorkflowInfo.Assignments[role] as SingleUserRoleAssignmentDetailsInfo));
									}
									else
									{
										throw new NotImplementedException("invalid assignment type for division");
									}
								}
							}

							if (divAssignmentChanges.Count > 0)
							{
								request.DivisionChanges.Add(new DivisionChange
								{
									DocumentGuid = doc.DocumentGuid,
									DivisionGuid = division.DivisionGuid,
									AssignmentChanges = divAssignmentChanges.Count > 0 ? divAssignmentChanges.ToArray() : null
								});
							}
						}
					}
				}
			}

			var serverProjectManager = RemotingObjectFactory.GetServerProjectManager(serverUrl);
			Guid jobId;
			// Servers older than the telemetry minimum get the overload without creationType.
			if (ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.CreateProjectTelemetry, serverUrl))
			{
				jobId = serverProjectManager.BeginModifyServerProject(projectInfo.Guid, request, creationType);
			}
			else
			{
				jobId = serverProjectManager.BeginModifyServerProject(projectInfo.Guid, request);
			}

			// Registration happens before waiting, so the job manager knows the job that it is
			// then asked to wait for, cancel or end.
			ClientJobManager.Instance.RegisterServerJob(serverUrl, jobId, false);

			try
			{
				// The lambda lets the wait stop as soon as the user cancels this client job.
				ClientJobManager.Instance.WaitForJobToFinish(jobId, false, false, () => this.JobInfo.IsCancelled);
			}
			finally
			{
				// This runs even when the wait throws. Cancellation cancels the server job and
				// leaves Result untouched. Otherwise EndJob is called, and a result that is not a
				// DocumentImportResult becomes null.
				if (this.JobInfo.IsCancelled)
				{
					ClientJobManager.Instance.CancelJob(jobId);
				}
				else
				{
					this.Result = ClientJobManager.Instance.EndJob(jobId) as DocumentImportResult;
					if (this.Result != null)
					{
						// ServerProjectGuid keeps the constructor's value unless a result arrives.
						this.ServerProjectGuid = ((DocumentImportResult)this.Result).ServerProjectGuid;
					}
				}
			}
		}
	}
}
