/*
 * Saves a server project's change set as one job. DoJob checks rights, the project name and each
 * document's role assignments. It then writes the project, users, document deletions and edits,
 * TM, TB and reference-document lists, default TM meta values and light resources inside one
 * transaction. Next it applies permission changes, hands over to the document manager and
 * completes the transaction. The job's cancel flag is polled between stages, and a set flag
 * returns before completion. Document files left without a target language are removed after the
 * transaction; applyPermissionChanges can also run alone through the static
 * ApplyPermissionChanges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Transactions;

using RentaZo.Common;
using RentaZo.Common.Data;
using RentaZo.Common.Diagnostics;
using RentaZo.Common.Interfaces;
using RentaZo.Common.Job;
// The namespace RentaZo.Common.Repository it named is in no part (it held nothing this job uses).
using RentaZo.Common.ResFx;
using RentaZo.Networking.Common.Security;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.DAL;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.Security;
using RentaZo.Security.Server;
using RentaZo.TranslationMemory.Common;
using RentaZo.Networking.Common; // InfoState and HeavyResourceInfo
using Language = RentaZo.Languages.Language;

namespace RentaZo.Networking.BLL.JobManagement
{
	/// <summary>
	/// Job that persists one ServerProjectDetailedInfo, using the given manager for project
	/// directory and list lookups.
	/// </summary>
	internal class ServerProjectModificationJob : JobBase
	{
		/// <summary>
		/// Change set being saved. DoJob and applyPermissionChanges both modify it, for example by
		/// adding the creator as a member, filling in TM language codes and reloading the user, TM
		/// and TB lists.
		/// </summary>
		private ServerProjectDetailedInfo spdi;
		/// <summary>
		/// Supplies the project directory and reloads project users, TMs and TBs when the change
		/// set did not carry them.
		/// </summary>
		private ServerProject.ServerProjectManager spManager;
		private static readonly String sourceForLog = "ServerProjectModificationJob";


		/// <summary>
		/// Leaves jobSessionKey unset, so this form suits ApplyPermissionChanges, which never calls
		/// DoJob.
		/// </summary>
		public ServerProjectModificationJob(ServerProjectDetailedInfo spdi, ServerProject.ServerProjectManager spManager)
		{
			this.spdi = spdi;
			this.spManager = spManager;
		}

		public ServerProjectModificationJob(ServerProjectDetailedInfo spdi, ServerProject.ServerProjectManager spManager, Session session)
			: this(spdi, spManager)
		{
			// Kept so DoJob can fetch this session again through GetSession(jobSessionKey, true).
			jobSessionKey = (ISessionKey)session.SessionKey;
		}

		/// <summary>
		/// Progress is one step: 0 of 1 at the start and 1 of 1 only after the file cleanup, so a
		/// return on cancellation leaves it at 0.
		/// </summary>
		public override void DoJob()
		{
			string userName = SessionManager.Instance.CurrentUserName;

			DTrace.Write("ServerProjectSave",
						 "DoJob started",
						 sourceForLog,
						 userName);

			this.jobInfo.CurrentProgress = this.jobInfo.CurrentGlobalProgress = 0;
			this.jobInfo.MaxProgress = this.jobInfo.MaxGlobalProgress = 1;

			Session session = SessionManager.Instance.GetSession(jobSessionKey, true);

            // Only Admin or ProjectManager may create a project; changes to an existing project
            // are checked later by AssertRight with the project Admin permission.
            if (spdi.ServerProjectInfo.InfoState == InfoState.New
                && !RolePermissionValidator.IsInRole(Role.Admin)
                && !RolePermissionValidator.IsInRole(Role.ProjectManager))
            {
                throw new UserException(RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.NotEnoughRights"));
            }

			if (spdi.ServerProjectInfo.InfoState == InfoState.New)
			{
				// The name is validated only when the project is new; an existing project's name
				// is not checked again here.
				if (String.IsNullOrEmpty(spdi.ServerProjectInfo.Name) ||
					Bridarix.Utils.TextTools.HasInvalidCharsOrReservedNames(spdi.ServerProjectInfo.Name))
				{
					throw new UserException(ExceptionMessageSources.Project, "Project.InvalidName");
				}
			}

            foreach (ServerProjectTranslationDocInfo serverProjectDoc in spdi.ServerProjectTranslationDocs)
            {
                // Translator, first reviewer and second reviewer must be distinct users, while
                // null ids may repeat. Example: translator A, reviewer1 null, reviewer2 A fails
                // the second test; translator null, reviewer1 null, reviewer2 B passes, because
                // each test needs its left id non-null.
                if (
                       (serverProjectDoc.Reviewer1Id != null && serverProjectDoc.Reviewer1Id == serverProjectDoc.Reviewer2Id)
                    || (serverProjectDoc.Reviewer2Id != null && serverProjectDoc.Reviewer2Id == serverProjectDoc.TranslatorId)
                    || (serverProjectDoc.TranslatorId != null && serverProjectDoc.TranslatorId == serverProjectDoc.Reviewer1Id)
                   )
                {
                    throw new ApplicationException(String.Format("A user is assigned to document {0} ({1}) in more than one role.", serverProjectDoc.Name, serverProjectDoc.TargetLangCode));
                }
            }

			// Searches for the current session user among the sent members; a null member list
			// leaves the flag false.
			bool userIsInProject = false;
			if (spdi.ServerProjectUsers != null)
			{
				foreach (ServerProjectUserInfo info in spdi.ServerProjectUsers)
				{
					if (info.UserSid.Guid.Equals(Session.Current.UserSid))
					{
						userIsInProject = true;
						break;
					}
				}
			}

			// A new project gets its creator added as a ProjectManager member unless the sent list
			// already holds that user.
			if (spdi.ServerProjectInfo.InfoState == InfoState.New && !userIsInProject)
			{
				spdi.ServerProjectUsers.Add(new ServerProjectUserInfo(new RentaZo.Networking.Common.Security.Sid(Session.Current.UserSid), ServerProjectRoles.ProjectManager, true));
			}

			if (spdi.ServerProjectInfo.InfoState != InfoState.New)
			{
				ServerProject.ServerProjectManager.AssertRight(spdi.ServerProjectInfo.Guid, ServerProjectPCR.Permissions.Admin);
			}
			else
			{
				// CreatorUser is recorded only on creation, from the job's session rather than
				// from Session.Current.
				spdi.ServerProjectInfo.CreatorUser = session.UserSid.ToString();
			}

			// Communication cannot remain enabled without a forum, so EnableComm is saved as false
			// when ForumGuid is Guid.Empty.
			if (spdi.ServerProjectInfo.EnableComm && spdi.ServerProjectInfo.ForumGuid == Guid.Empty)
			{
				spdi.ServerProjectInfo.EnableComm = false;
			}

		    string projectDir = "";

			List<ServerProjectTranslationDocInfo> spdiNew = new List<ServerProjectTranslationDocInfo>(spdi.ServerProjectTranslationDocs.NewList);

			// Every write below shares one transaction with a 30-minute timeout. Only CompleteTran
			// at the end completes it, so an exception or a cancellation return leaves it
			// uncompleted.
			using (
				TransactionAndConnectionScope scope =
					new TransactionAndConnectionScope(
						new TransactionScope(
							TransactionScopeOption.Required,
							TimeSpan.FromMinutes(30))
					)
				)
			{
				// When the diagnostic setting is on, a StackTraceDumper is attached to this thread
				// with a three-minute TimeSpan and writes through traceStackTrace. Otherwise using
				// receives null and disposes nothing.
				using (
					StackTraceDumper stackTraceDumper = DiagConfig.Instance.CaptureServerProjectSaveStack_Effective
						? new StackTraceDumper(Thread.CurrentThread, traceStackTrace, TimeSpan.FromMinutes(3), userName)
						: null
					)
				{
					DTrace.Write("ServerProjectSave", "Transaction started",
						sourceForLog, userName);

					Guid serverProjectGuid = spdi.ServerProjectInfo.Guid;

					// Resolved from the project name and later passed to
					// ApplyServerProjectChanges.
					projectDir = spManager.GetProjectDir(spdi.ServerProjectInfo.Name);

                    // Compute the new deadline
                    var deadline = TimeStampHelper.MinTimeStamp;
                    // The project deadline is the latest non-null translator or reviewer deadline
                    // over all documents. Example: one document with day 3 and day 10 and another
                    // with day 7 gives day 10. With none set it stays MinTimeStamp.
                    foreach (var tdi in spdi.ServerProjectTranslationDocs)
                    {
                        if (tdi.TranslatorDeadline != null && tdi.TranslatorDeadline.Value > deadline)
                        {
                            deadline = tdi.TranslatorDeadline.Value;
                        }
                        if (tdi.Reviewer1Deadline != null && tdi.Reviewer1Deadline.Value > deadline)
                        {
                            deadline = tdi.Reviewer1Deadline.Value;
                        }
                        if (tdi.Reviewer2Deadline != null && tdi.Reviewer2Deadline.Value > deadline)
                        {
                            deadline = tdi.Reviewer2Deadline.Value;
                        }
                    }
                    spdi.ServerProjectInfo.Deadline = deadline;

					DTrace.Write("ServerProjectSave", "ApplyServerProjectChange, InfoState: " + spdi.ServerProjectInfo.InfoState,
						sourceForLog, userName);

					// The project row is written first; the user, document and resource writes
					// after it all use serverProjectGuid.
					ServerProjectDAL.ApplyServerProjectChange(spdi.ServerProjectInfo);

					if (spdi.ServerProjectUsers != null)
					{
						DTrace.Write("ServerProjectSave", "ApplyServerProjectUserChanges",
							sourceForLog, userName);

						// A null user list means no membership change; otherwise the whole
						// collection is handed to the DAL.
						ServerProjectDAL.ApplyServerProjectUserChanges(spdi.ServerProjectUsers, serverProjectGuid);
					}
					else
					{
						DTrace.Write("ServerProjectSave", "No user changes",
							sourceForLog, userName);
					}

					// Returning here or at any later check skips CompleteTran and the file cleanup
					// after the transaction.
					if (JobInfo.IsCancelled)
					{
						return;
					}

					// Documents are deleted one at a time, with a cancellation check after each.
					foreach (var documentToDelete in spdi.ServerProjectTranslationDocs.DeleteList)
					{
						DTrace.Write("ServerProjectSave", "Deleting document " + documentToDelete.DocumentGuid,
									 sourceForLog, userName);

                        BLL.ServerDocument.ServerDocumentManager.Instance.DeleteDocument(serverProjectGuid, documentToDelete.DocumentGuid);

						if (JobInfo.IsCancelled)
						{
							return;
						}
					}

					DTrace.Write("ServerProjectSave", "Processing e-mail notifications for AssignmentChange",
						sourceForLog, userName);

					// Assignment and deadline notifications and the history entry are started from
					// the sent collection before ApplyServerProjectTranslationDocChanges writes
					// it.
					new BLL.EMailNotification.AssignmentChange(spdi.ServerProjectTranslationDocs, spdi.ServerProjectInfo.Guid).Start();
                    new BLL.EMailNotification.DeadlineChange(spdi.ServerProjectTranslationDocs, spdi.ServerProjectInfo.Guid).Start();

					DTrace.Write("ServerProjectSave", "ServerDocumentHistoryManager.AssignmentChange",
						sourceForLog, userName);

					ServerDocument.ServerDocumentHistoryManager.AssignmentOrDeadlineChange(spdi);

					DTrace.Write("ServerProjectSave", String.Format("ApplyServerProjectTranslationDocChanges (new: {0}, updated: {1})", spdi.ServerProjectTranslationDocs.NewList.Count(), spdi.ServerProjectTranslationDocs.UpdateList.Count()),
						sourceForLog, userName);

					// Writes the new and updated translation documents counted in the trace above.
					ServerProjectDAL.ApplyServerProjectTranslationDocChanges(spdi.ServerProjectTranslationDocs, serverProjectGuid);

					if (JobInfo.IsCancelled)
					{
						return;
					}

					// A null TM list leaves TM assignment untouched; a non-null list is passed
					// whole to SetProjectTMs.
					if (spdi.ServerProjectTMs != null)
					{
						DTrace.Write("ServerProjectSave", "New TMs " + spdi.ServerProjectTMs.Count,
							sourceForLog, userName);

						// The global TM list is fetched lazily, at most once, and only when some
						// TM lacks a language code.
						TMGlobalInfoCollection tmGlobalInfoList = null;

						foreach (HeavyResourceInfo tmInfo in spdi.ServerProjectTMs)
						{
							// A missing code is filled with the TM's target language. If the
							// project targets lack that exact code, the first target with the same
							// major language is used instead. Example: TM target X with major M
							// and project target Y with major M gives Y.
							if (String.IsNullOrEmpty(tmInfo.LanguageCode))
							{
								if (tmGlobalInfoList == null)
								{
									tmGlobalInfoList = TranslationMemory.TranslationMemoryManager.getGlobalList();
								}

								// A TM absent from the global list returns null, and its
								// LanguageCode stays empty.
								TMGlobalInfo info = tmGlobalInfoList[tmInfo.Guid, ResourceType.TM];

								if (info != null)
								{
									tmInfo.LanguageCode = info.LanguagePair.Target.LangCode;

									if (!spdi.ServerProjectInfo.TargetLangCodes.Contains(tmInfo.LanguageCode))
									{
										foreach (string langCode in spdi.ServerProjectInfo.TargetLangCodes)
										{
											if (Language.GetMajorLang(langCode) == Language.GetMajorLang(info.LanguagePair.Target.LangCode))
											{
												tmInfo.LanguageCode = langCode;
												break;
											}
										}
									}
								}
							}

						}

						// Primary TMs are passed separately as code and GUID pairs, alongside the
						// full GUID-to-code list.
						List<KeyValuePair<string, Guid>> primaryLangCodeTMGuidsPair = new List<KeyValuePair<string, Guid>>();

						foreach (HeavyResourceInfo hri in spdi.ServerProjectTMs)
						{
							if (hri.IsPrimary)
							{
								primaryLangCodeTMGuidsPair.Add(new KeyValuePair<string, Guid>(hri.LanguageCode, hri.Guid));
							}
						}

						ServerProjectDAL.SetProjectTMs(serverProjectGuid, spdi.ServerProjectTMs.Select(o => new KeyValuePair<Guid, string>(o.Guid, o.LanguageCode)), primaryLangCodeTMGuidsPair);
					}
					else
					{
						DTrace.Write("ServerProjectSave", "No TM changes",
							sourceForLog, userName);
					}

					if (JobInfo.IsCancelled)
					{
						return;
					}

					// TBs follow the TM pattern: null means unchanged, and a non-null list is
					// written whole.
					if (spdi.ServerProjectTBs != null)
					{
						DTrace.Write("ServerProjectSave", "New TBs " + spdi.ServerProjectTBs.Count,
							sourceForLog, userName);

						List<Guid> guidsOfMainTBs = new List<Guid>();

						// Maps each TB GUID to its filter GUID; Dictionary.Add throws
						// ArgumentException if a TB GUID appears twice.
						Dictionary<Guid, Guid> guidsplus_filterTB = new Dictionary<Guid, Guid>();

						foreach (HeavyResourceInfo hri in spdi.ServerProjectTBs)
						{
							if (hri.IsPrimary)
							{
								guidsOfMainTBs.Add(hri.Guid);
							}
							guidsplus_filterTB.Add(hri.Guid, hri.FilterGuid);
						}

						ServerProjectDAL.SetProjectTBs(
							serverProjectGuid,
							spdi.ServerProjectTBs.Select(o => o.Guid),
							guidsplus_filterTB,
							guidsOfMainTBs
						);

					}
					else
					{
						DTrace.Write("ServerProjectSave", "No TB changes",
							sourceForLog, userName);
					}

					if (JobInfo.IsCancelled)
					{
						return;
					}

					if (spdi.ServerProjectRDs != null)
					{
						DTrace.Write("ServerProjectSave", "New RDs " + spdi.ServerProjectRDs.Count,
							sourceForLog, userName);

						// Only GUIDs are stored for reference documents.
						ServerProjectDAL.SetProjectRDs(serverProjectGuid, spdi.ServerProjectRDs.Select(o => o.Guid));
					}
					else
					{
						DTrace.Write("ServerProjectSave", "No RD changes",
							sourceForLog, userName);
					}

					if (JobInfo.IsCancelled)
					{
						return;
					}

					if (spdi.TMDefaultMetaValues != null)
					{
						DTrace.Write("ServerProjectSave", "New TMMetaDefProps",
							sourceForLog, userName);

						// Default TM meta values are written only when sent.
						ServerProjectDAL.SetProjectTMMetaDefaultProperties(serverProjectGuid, spdi.TMDefaultMetaValues);
					}
					else
					{
						DTrace.Write("ServerProjectSave", "No TMMetaDefProps changes",
							sourceForLog, userName);
					}

					if (JobInfo.IsCancelled)
					{
						return;
					}

					// Light resource changes are written only when ChangedResources has entries,
					// together with the full ServerProjectResources collection.
					if (spdi.ServerProjectInfo.InfoState != InfoState.New ||
						(spdi.ChangedResources != null && spdi.ChangedResources.Count > 0))
					{
						if (spdi.ChangedResources != null && spdi.ChangedResources.Count > 0)
						{
							DTrace.Write("ServerProjectSave", "ApplyServerProjectLightResourceChanges",
								sourceForLog, userName);

							ServerProjectDAL.ApplyServerProjectLightResourceChanges(new ServerProjectResourceInfoCollection(spdi.ServerProjectResources), spdi.ChangedResources, serverProjectGuid);
						}
					}

					DTrace.Write("ServerProjectSave", "VerifyServerProjectLightResources",
						sourceForLog, userName);

					// Verification runs on every save, new or existing.
					ServerProject.ServerProjectManager.Instance.VerifyServerProjectLightResources(spdi.ServerProjectInfo);

					if (JobInfo.IsCancelled)
					{
						return;
					}

					DTrace.Write("ServerProjectSave", "applyPermissionChanges",
						sourceForLog, userName);

					// Permissions are applied after all lists are written, because the on-demand
					// branch reads GetResourcesAssignedToProject from within this transaction.
					applyPermissionChanges(spdi);

					DTrace.Write("ServerProjectSave", "ServerDocumentManager.ApplyServerProjectChanges",
						sourceForLog, userName);

					// The document manager receives the scope and is the last step before
					// CompleteTran.
					BLL.ServerDocument.ServerDocumentManager.Instance.ApplyServerProjectChanges(spdi, projectDir, scope);

					scope.CompleteTran();

					DTrace.Write("ServerProjectSave", "Transaction completed",
						sourceForLog, userName);

				}	// Diagnostic trace
			}	// Transaction


			// This update would deadlock if the transaction starts earlier
			BLL.ServerDocument.ServerDocumentManager.Instance.DeleteDocFilesForWhichNoTargetLangExists(
				spdi.ServerProjectInfo.Guid, 
				spdi.ServerProjectInfo.Name,
			    spdi.ServerProjectTranslationDocs.DeleteList.Select(d => d.Name).ToArray()
			);

			jobInfo.CurrentProgress = jobInfo.CurrentGlobalProgress = 1;
		
			DTrace.Write("ServerProjectSave", "Done",
				sourceForLog, userName);
		}

		/// <summary>
		/// Callback given to StackTraceDumper; it writes each captured trace under this job's
		/// source name.
		/// </summary>
		private static void traceStackTrace(string message, string userName)
		{
			DTrace.Write("ServerProjectSave", "DoJob stack trace:" + message,
				sourceForLog, userName);
		}

		/// <summary>
		/// Uses one of two strategies chosen by ProjectPermissionMode. On demand, connected
		/// sessions are patched in place. In advance, permissions are recomputed on users, TMs, TBs
		/// and the forum, and the authorization manager is notified.
		/// </summary>
		private void applyPermissionChanges( ServerProjectDetailedInfo spdi)
		{
			Guid serverProjectGuid = spdi.ServerProjectInfo.Guid;

			bool usersChanged = false;

			// In this mode a non-null user list counts as a user change and any non-null resource
			// list as a resource change; the lists are not inspected for actual edits.
			if (BLL.Security.CachingAuthorizationModule.ProjectPermissionMode == BLL.Security.ProjectPermissionMode.GetConnectedProjectPermsOnDemand)
			{
				usersChanged = isAnyUserChanged(spdi);

				if (usersChanged)
				{
					RentaZo.Networking.BLL.ServerProject.ServerProjectManager.Instance.UpdateGlobalPermissions_OnProject(
						spdi.ServerProjectInfo.Guid,
						spdi.ServerProjectUsers
					);
				}

				if (isAnyResourceChanged(spdi) || isAnyUserChanged(spdi))
				{
					Guid[] resourcesAssignedToProject = null;

					// Only sessions connected to this project are touched. Assigned resources are
					// loaded on the first matching session and shared by the rest.
					SessionManager.Instance.ExecuteForAllSessions((session) => {

						var eventSessionInfo = session.ConnectedServerProjectSessionInfo;

						if (eventSessionInfo == null)
							return;

						if (eventSessionInfo.ServerProjectGuid != serverProjectGuid)
							return;

						if (isAnyResourceChanged(spdi))
						{
							if (resourcesAssignedToProject == null)
							{
								resourcesAssignedToProject = ServerProjectDAL.GetResourcesAssignedToProject(serverProjectGuid);
								// Sorted once, as the sorted setter's name requires, before being
								// handed to every matching session.
								Array.Sort(resourcesAssignedToProject);
							}

							eventSessionInfo.SetSortedProjectResources(resourcesAssignedToProject);

						}

						if (isAnyUserChanged(spdi))
						{
							// A removed user's session loses all project roles. A later changed
							// entry for the same user sets its roles again, because the loop below
							// assigns from each non-Unchanged entry.
							if (spdi.ServerProjectUsers.DeleteList.Any(u => u.UserSid.GetGuid() == session.UserSid))
							{
								eventSessionInfo.ServerProjectRoles = (int) ServerProjectRoles.None;
							}

							foreach (ServerProjectUserInfo info in spdi.ServerProjectUsers)
							{
								if (info.InfoState == InfoState.Unchanged)
									continue;

								if (info.UserSid.GetGuid() == session.UserSid)
								{
									eventSessionInfo.ServerProjectRoles = (int) info.ProjectRoles;
								}
							}
						}
					
					});

					return;
				}
			}
			else // all is GetAllConnectedProjectPermsInAdvance
			{
				// For an existing project with no user list sent, members are reloaded and
				// ResetChanges is called, so IsChanged and usersChanged come out false.
				if (spdi.ServerProjectInfo.InfoState != InfoState.New &&
				    !spdi.ServerProjectUsersIsSet)
				{
					spdi.ServerProjectUsers = this.spManager.ListServerProjectUsers(serverProjectGuid);
					spdi.ServerProjectUsers.ResetChanges();
				}

				usersChanged = spdi.ServerProjectUsers.IsChanged;

				if (usersChanged)
				{
					RentaZo.Networking.BLL.ServerProject.ServerProjectManager.Instance.UpdateGlobalPermissions_OnProject(
						spdi.ServerProjectInfo.Guid,
						spdi.ServerProjectUsers
					);
				}

				// Stays empty: Clear runs before each removal loop, so removed TMs and TBs get the
				// same empty details.
				ObjectPermissionDetailsCollection objectUpdList = new ObjectPermissionDetailsCollection();

				if (spdi.ServerProjectInfo.InfoState != InfoState.New &&
					!spdi.ServerProjectTMsIsSet)
				{
					// TMs are reloaded when users changed, so every project TM gets permissions
					// for the new user set, or when no TM list was sent. Otherwise only TMs with
					// their own changes are updated.
					if (usersChanged || spdi.ServerProjectTMs == null)
					{
						spdi.ServerProjectTMs = this.spManager.ListServerProjectTMs(serverProjectGuid);
						spdi.ServerProjectTMs.ResetChanges();
					}
				}

				// A TM gets permissions when it is new, updated, or when users changed, in which
				// case every project TM does.
				foreach (HeavyResourceInfo hri in spdi.ServerProjectTMs)
				{
					if (spdi.ServerProjectTMs.NewList.Contains(hri) || spdi.ServerProjectTMs.UpdateList.Contains(hri) || usersChanged)
					{
						RentaZo.Networking.BLL.ServerProject.ServerProjectManager.Instance.UpdatePermissions_OnProjectTM(
							spdi.ServerProjectInfo.Guid,
							spdi.ServerProjectUsers,
							hri.Guid
						);
					}
				}

				objectUpdList.Clear();

				foreach (HeavyResourceInfo hri in spdi.ServerProjectTMs.DeleteList)
				{
					RentaZo.Networking.BLL.Security.SecurityManager.Instance.UpdateObjectPermissionsNoCallerPermsCheck(
						hri.Guid,
						spdi.ServerProjectInfo.Guid,
						objectUpdList
					);
				}

				if (spdi.ServerProjectInfo.InfoState != InfoState.New &&
					!spdi.ServerProjectTBsIsSet)
				{
					// Same reload rule as for TMs.
					if (usersChanged || spdi.ServerProjectTBs == null)
					{
						spdi.ServerProjectTBs = this.spManager.ListServerProjectTBs(serverProjectGuid);
						spdi.ServerProjectTBs.ResetChanges();
					}
				}

				foreach (HeavyResourceInfo hri in spdi.ServerProjectTBs)
				{
					if (spdi.ServerProjectTBs.NewList.Contains(hri) || spdi.ServerProjectTBs.UpdateList.Contains(hri) || usersChanged)
					{
						RentaZo.Networking.BLL.ServerProject.ServerProjectManager.Instance.UpdatePermissions_OnProjectTB(
							spdi.ServerProjectInfo.Guid,
							spdi.ServerProjectUsers,
							hri.Guid
						);
					}

				}

				objectUpdList.Clear();

				foreach (HeavyResourceInfo hri in spdi.ServerProjectTBs.DeleteList)
				{
					RentaZo.Networking.BLL.Security.SecurityManager.Instance.UpdateObjectPermissionsNoCallerPermsCheck(hri.Guid, spdi.ServerProjectInfo.Guid, objectUpdList);
				}

				// Forum permissions are recomputed on creation, on any user change or when the
				// forum changed.
				if ((spdi.ServerProjectInfo.InfoState == InfoState.New) || usersChanged || spdi.ServerProjectInfo.IsForumChanged)
				{
					RentaZo.Networking.BLL.ServerProject.ServerProjectManager.Instance.UpdatePermissions_OnProjectForum(
						spdi.ServerProjectInfo.Guid,
						spdi.ServerProjectUsers,
						spdi.ServerProjectInfo.ForumGuid
					);
				}

				#region Notify and refresh session when something has been removed

				// Removed and updated members are reported to the authorization manager; added
				// members are not in these loops.
				foreach (ServerProjectUserInfo user in spdi.ServerProjectUsers.DeleteList)
				{
					Sid userSid = user.UserSid;
					RentaZo.Security.Server.AuthorizationManager.HandleUserDataChanged(userSid.GetGuid());
				}

				foreach (ServerProjectUserInfo user in spdi.ServerProjectUsers.UpdateList)
				{
					RentaZo.Security.Server.AuthorizationManager.HandleUserDataChanged(user.UserSid.GetGuid());
				}

				// Removed and updated TMs and TBs are reported as object permission changes.
				foreach (HeavyResourceInfo hri in spdi.ServerProjectTMs.DeleteList)
				{
					RentaZo.Security.Server.AuthorizationManager.HandleObjectPermissionChange(hri.Guid);
				}

				foreach (HeavyResourceInfo hri in spdi.ServerProjectTMs.UpdateList)
				{
					RentaZo.Security.Server.AuthorizationManager.HandleObjectPermissionChange(hri.Guid);
				}

				foreach (HeavyResourceInfo hri in spdi.ServerProjectTBs.DeleteList)
				{
					RentaZo.Security.Server.AuthorizationManager.HandleObjectPermissionChange(hri.Guid);
				}

				foreach (HeavyResourceInfo hri in spdi.ServerProjectTBs.UpdateList)
				{
					RentaZo.Security.Server.AuthorizationManager.HandleObjectPermissionChange(hri.Guid);
				}

				// A changed forum is reported under its current ForumGuid.
				if (spdi.ServerProjectInfo.IsForumChanged)
				{
					RentaZo.Security.Server.AuthorizationManager.HandleObjectPermissionChange(spdi.ServerProjectInfo.ForumGuid);
				}

				#endregion
			}
		}

		/// <summary>
		/// True when any resource list was sent, even an unchanged one.
		/// </summary>
		private static bool isAnyResourceChanged(ServerProjectDetailedInfo spdi)
		{
			return (spdi.ServerProjectTMs      != null ||
					spdi.ServerProjectTBs      != null ||
					spdi.ServerProjectRDs      != null ||
					spdi.ServerProjectResources != null);
		}

		/// <summary>
		/// True whenever a user list was sent, even an unchanged one.
		/// </summary>
		private static bool isAnyUserChanged(ServerProjectDetailedInfo spdi)
		{
			return (spdi.ServerProjectUsers != null);
		}

		/// <summary>
		/// Empty override; this job updates no resource last-used time.
		/// </summary>
		public override void UpdateResourceLastUsedTime()
		{
		}

		/// <summary>
		/// Applies only the permission step, using a job built without a session and without
		/// running DoJob.
		/// </summary>
		public static void ApplyPermissionChanges(ServerProjectDetailedInfo spdi, ServerProject.ServerProjectManager spManager)
		{
			new ServerProjectModificationJob(spdi, spManager).applyPermissionChanges(spdi);
		}
	}
}
