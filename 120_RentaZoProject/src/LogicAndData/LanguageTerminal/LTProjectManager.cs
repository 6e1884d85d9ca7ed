/*
 * Static entry points that tie a local ProjectDocument to its Language Terminal counterpart:
 * creating it, deleting or disconnecting it, synchronizing, pulling its status and pushing edits.
 * The link is the document's ProjectInfo.LTConnectedProjectInfo. After a remote call, each method
 * clears or updates that record, persists it with AutoSave and raises a static event carrying the
 * project Guid. A ProjectNotFoundException fault means the remote project is already gone, so the
 * link is cleared and LTProjectDeleted is raised. Status pulls and update pushes log other
 * failures and post a MailBox message instead of throwing.
 */
using System;
using System.ServiceModel;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.LanguageTerminal.Data;
using RentaZo.Controls;
using RentaZo.Controls.LanguageTerminal.ProxyWrappers;
using RentaZo.Controls.LanguageTerminal.Proxies.ProjectServiceV3;
using RentaZo.Controls.MailBox;
using RentaZo.Project.Dialogs.LanguageTerminal;
using RentaZo.TranslationEnvironment;

namespace RentaZo.Project.LogicAndData.LanguageTerminal
{
	public class LTProjectManager
	{
		// ========================================================================

		public delegate void LTProjectCreatedDelegate(Guid rentazoProjectId);
		public delegate void LTProjectDeletedDelegate(Guid rentazoProjectId);
		public delegate void LTProjectDisconnectedDelegate(Guid rentazoProjectId);

		// ========================================================================

		public static event LTProjectCreatedDelegate LTProjectCreated;
		public static event LTProjectDeletedDelegate LTProjectDeleted;
		public static event LTProjectDisconnectedDelegate LTProjectDisconnected;

		// ========================================================================

		public static void CreateLTCounterpart(ProjectDocument projectDocument, LTProjectCreateInfo createProjectInfo)
		{
			var projectCreator = new LTTrackingProjectCreator(projectDocument, createProjectInfo);
			projectCreator.CreateLTProjectConnection();

			// Raised once CreateLTProjectConnection returns, including the case where the user
			// cancelled the rename dialog and no link was saved.
			LTProjectCreated?.Invoke(projectDocument.ProjectGuid);
		}

		public static void CreateLTCounterpartAsync(ProjectDocument projectDocument, LTProjectCreateInfo createProjectInfo)
		{
			var projectCreator = new LTTrackingProjectCreator(projectDocument, createProjectInfo);
			// The creator method is async void, so it returns at its first await and this event
			// fires before the remote project exists or the link is saved.
			projectCreator.CreateLTProjectConnectionAsync();

			LTProjectCreated?.Invoke(projectDocument.ProjectGuid);
		}

		public static void DeleteOrDisconnectLTProject(ProjectDocument projectDocument)
		{
			var ltConnectedProjectInfo = projectDocument.ProjectInfo.LTConnectedProjectInfo;
			// A project with no link has nothing to delete or disconnect, so the dialog is not
			// shown.
			if (ltConnectedProjectInfo == null) return;

			using (var deleteProjectFromLTForm = new DeleteProjectFromLTForm())
			{
				// Yes deletes the remote project, No only disconnects it; any other result, such
				// as closing the dialog, changes nothing.
				var answer = deleteProjectFromLTForm.ShowDialog();

				try
				{
					if (answer == DialogResult.Yes)
					{
						ProjectServiceWrapper.Delete(ltConnectedProjectInfo.ProjectId);

						// The link is cleared only after the remote call succeeds; any failure
						// other than not-found propagates and leaves the link in place.
						projectDocument.ProjectInfo.LTConnectedProjectInfo = null;
						projectDocument.AutoSave();

						LTProjectDeleted?.Invoke(projectDocument.ProjectGuid);
					}
					else if (answer == DialogResult.No)
					{
						ProjectServiceWrapper.Disconnect(ltConnectedProjectInfo.ProjectId);

						projectDocument.ProjectInfo.LTConnectedProjectInfo = null;
						projectDocument.AutoSave();

						LTProjectDisconnected?.Invoke(projectDocument.ProjectGuid);
					}
				}
				catch (FaultException<ProjectNotFoundException>)
				{
					// Whichever choice was made, a missing remote project is treated as deleted.
					projectDocument.ProjectInfo.LTConnectedProjectInfo = null;
					projectDocument.AutoSave();

					LTProjectDeleted?.Invoke(projectDocument.ProjectGuid);
				}
			}
		}

		public static void Synchronize(ProjectDocument projectDocument)
		{
			// A Guid.Empty project id is treated the same as having no link.
			if (projectDocument.ProjectInfo.LTConnectedProjectInfo == null || projectDocument.ProjectInfo.LTConnectedProjectInfo.ProjectId == Guid.Empty) return;

			var projectSynchronizer = new LTTrackingProjectSynchronizer(projectDocument);
			projectSynchronizer.Synchronize();
		}

		public static void SynchronizeProjectStatusFromLT(ProjectDocument projectDocument)
		{
			var ltConnectedProjectInfo = projectDocument.ProjectInfo.LTConnectedProjectInfo;
			if (ltConnectedProjectInfo == null) return;

			try
			{
				// On success only the status field changes; the rest of the link stays as it was.
				ltConnectedProjectInfo.Status = ProjectServiceWrapper.DownloadStatus(ltConnectedProjectInfo.ProjectId);
				projectDocument.AutoSave();
			}
			catch (FaultException<ProjectNotFoundException> exc)
			{
				Bridarix.Utils.Log.WriteWarning($"The Language Terminal counterpart (\"{ltConnectedProjectInfo.ProjectId}\") of the rentaZo project (\"{projectDocument.ProjectGuid}\") is not fond.", exc);
				// The stale link is dropped and saved so that later calls return early instead of
				// hitting the service again.
				projectDocument.ProjectInfo.LTConnectedProjectInfo = null;
				projectDocument.AutoSave();
				LTProjectDeleted?.Invoke(projectDocument.ProjectGuid);

				MailBox.Instance.AddNewMessage(RentaZoResourceManager.Instance.GetString("Project.LanguageTerminal.LTProjectHasBeenDisconnected"));
			}
			catch (Exception exc)
			{
				Bridarix.Utils.Log.WriteWarning("Synchronization with Language Terminal failed.", exc);
				MailBox.Instance.AddNewMessage(RentaZoResourceManager.Instance.GetString("Project.LanguageTerminal.SyncFailedText"));
			}
		}

		public static void UpdateLTCounterpart(ProjectDocument projectDocument)
		{
			var ltConnectedProjectInfo = projectDocument.ProjectInfo.LTConnectedProjectInfo;
			if (ltConnectedProjectInfo == null) return;

			// A missing client or subject is sent as Guid.Empty. The name comes from the stored
			// ProjectName, whereas the synchronizer sends the document's current name.
			var updateInfo = new LTProjectUpdateInfo()
			{
				ClientProjectId = ltConnectedProjectInfo.ClientProjectId,
				ClientId = (ltConnectedProjectInfo.Client == null) ? Guid.Empty : ltConnectedProjectInfo.Client.Id,
				Name = ltConnectedProjectInfo.ProjectName,
				SubjectId = (ltConnectedProjectInfo.Subject == null) ? Guid.Empty : ltConnectedProjectInfo.Subject.Id
			};
			// The deadline is sent only when the document has one, converted to UTC.
			if (projectDocument.Deadline != null)
			{
				updateInfo.Deadline = projectDocument.Deadline.Value.ToUniversalTime();
			}

			updateProject(ltConnectedProjectInfo.ProjectId, updateInfo);
		}

		/// <summary>
		/// Failures are logged and reported through MailBox; nothing reaches the caller, and the
		/// local link is not changed.
		/// </summary>
		private static void updateProject(Guid projectId, LTProjectUpdateInfo updateInfo)
		{
			try
			{
				ProjectServiceWrapper.Update(projectId, updateInfo);
			}
			catch (Exception exc)
			{
				Bridarix.Utils.Log.WriteWarning("Synchronization with Language Terminal failed.", exc);
				MailBox.Instance.AddNewMessage(RentaZoResourceManager.Instance.GetString("Project.LanguageTerminal.SyncFailedText"));
			}
		}
	}
}
