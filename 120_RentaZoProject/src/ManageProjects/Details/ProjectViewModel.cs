/*
 * Fills a WPF project-details panel with one project's metadata, creation and deadline info, type,
 * workflow phases, progress and size counts, all as display strings and Visibility flags. The
 * constructor shows a localized loading text. Apply then clears every string, fills details and
 * creation, and branches. Server projects with dashboard info take type, phases and progress from
 * that info. Other projects read a project.mprx file from the project folder. Counts and languages
 * always come from the project's admin model last, and the private fill helpers run only from
 * Apply.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.WPF.Common;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.ProjectList;
using RentaZo.TranslationEnvironment;
using RentaZo.Utils.Gui;

namespace RentaZo.Project.ManageProjects.Details
{
	/// <summary>
	/// Every public property raises change notifications through Set, so the bound view updates as
	/// Apply writes values in sequence.
	/// </summary>
	internal class ProjectViewModel : ViewModelBase, IProjectViewModel
	{
		private int numOfSegments;
		private int numOfWords;
		private int numOfChars;
		private int numOfDocs;
		private string targetLanguage;
		private string sourceLanguage;
		private string created;
		private string lastModified;
		private string launched;
		private string deadline;
		private Visibility creationVisibility;
		private string type;
		private string phases;
		private string phasesInDetails;
		private Visibility typeVisibility;
		private Visibility typeDetailsVisibility;
		private TrioProgressValues progress;
		private Visibility progressVisibility;
		private Visibility progressNotAvailableVisibility;
		private Visibility deadlineVisibility;
		private Visibility lastModifiedVisibility;
		private string project;
		private string domain;
		private string client;
		private string subject;
		public int NumOfSegments { get { return numOfSegments; } set { Set(() => NumOfSegments, ref numOfSegments, value); } }
		public int NumOfWords { get { return numOfWords; } set { Set(() => NumOfWords, ref numOfWords, value); } }
		public int NumOfChars { get { return numOfChars; } set { Set(() => NumOfChars, ref numOfChars, value); } }
		public int NumOfDocs { get { return numOfDocs; } set { Set(() => NumOfDocs, ref numOfDocs, value); } }
		public string TargetLanguage { get { return targetLanguage; } set { Set(() => TargetLanguage, ref targetLanguage, value); } }
		public string SourceLanguage { get { return sourceLanguage; } set { Set(() => SourceLanguage, ref sourceLanguage, value); } }
		public string Created { get { return created; } set { Set(() => Created, ref created, value); } }
		public string LastModified { get { return lastModified; } set { Set(() => LastModified, ref lastModified, value); } }
		public string Launched { get { return launched; } set { Set(() => Launched, ref launched, value); } }
		public string Deadline { get { return deadline; } set { Set(() => Deadline, ref deadline, value); } }
		public Visibility CreationVisibility { get { return creationVisibility; } set { Set(() => CreationVisibility, ref creationVisibility, value); } }
		public string Type { get { return type; } set { Set(() => Type, ref type, value); } }
		public string Phases { get { return phases; } set { Set(() => Phases, ref phases, value); } }
		public string PhasesInDetails { get { return phasesInDetails; } set { Set(() => PhasesInDetails, ref phasesInDetails, value); } }
		public Visibility TypeVisibility { get { return typeVisibility; } set { Set(() => TypeVisibility, ref typeVisibility, value); } }
		public Visibility TypeDetailsVisibility { get { return typeDetailsVisibility; } set { Set(() => TypeDetailsVisibility, ref typeDetailsVisibility, value); } }
		public TrioProgressValues Progress { get { return progress; } set { Set(() => Progress, ref progress, value); } }
		public Visibility ProgressVisibility { get { return progressVisibility; } set { Set(() => ProgressVisibility, ref progressVisibility, value); } }
		public Visibility ProgressNotAvailableVisibility { get { return progressNotAvailableVisibility; } set { Set(() => ProgressNotAvailableVisibility, ref progressNotAvailableVisibility, value); } }
		public Visibility DeadlineVisibility { get { return deadlineVisibility; } set { Set(() => DeadlineVisibility, ref deadlineVisibility, value); } }
		public Visibility LastModifiedVisibility { get { return lastModifiedVisibility; } set { Set(() => LastModifiedVisibility, ref lastModifiedVisibility, value); } }
		public string Project { get { return project; } set { Set(() => Project, ref project, value); } }
		public string Domain { get { return domain; } set { Set(() => Domain, ref domain, value); } }
		public string Client { get { return client; } set { Set(() => Client, ref client, value); } }
		public string Subject { get { return subject; } set { Set(() => Subject, ref subject, value); } }

		/// <summary>
		/// Outside the designer, starts every text field at the same localized loading string, with
		/// zero progress and the "not available" progress text shown until Apply runs.
		/// </summary>
		public ProjectViewModel()
		{
			if (WPFDesignHelper.IsDesigning())
				return;

			TargetLanguage = SourceLanguage = Created = Launched = Deadline = LastModified = Type
				= Phases = PhasesInDetails = Project = Client = Domain = Subject = RentaZoResourceManager.Instance.GetString("ManageProjects.Details.Project.Loading");

			Progress = new TrioProgressValues
			{
				TranslatorProgressValue = 0,
				Reviewer1ProgressValue = 0,
				Reviewer2ProgressValue = 0
			};
			// These assign the backing fields directly rather than going through the
			// ProgressVisibility and ProgressNotAvailableVisibility setters.
			this.progressVisibility = Visibility.Collapsed;
			this.progressNotAvailableVisibility = Visibility.Visible;
		}

		/// <summary>
		/// Passing no dashboard info sends every project, server projects included, through the
		/// project-file branch.
		/// </summary>
		public void Apply(ProjectItemViewModel project)
		{
			Apply(project, null);
		}

		public void Apply(ProjectItemViewModel project, DashboardProjectDetailedInfo projectDetailedInfo)
		{
			// The reset to "" is required, not cosmetic: TargetLanguage, Type, Phases and
			// PhasesInDetails are built later with +=, so leftovers from an earlier Apply would be
			// appended to. Fields a branch never sets, such as Launched for non-server projects,
			// stay empty.
			TargetLanguage = SourceLanguage = Created = Launched = Deadline = LastModified = Type
				= Phases = PhasesInDetails = Project = Client = Domain = Subject = "";

			fillDetails(project);
			// fillCreation must run before the branch only for its own fields; it sets
			// visibilities that fillType and fillProgress do not touch.
			fillCreation(project, projectDetailedInfo);

			ProjectAdminInfoBlock model = project.Model;
			// Both a server type and non-null dashboard info are needed; a server project without
			// dashboard info falls to the else branch and gets its Type from the project file.
			if (model.CoreInfo.Type == ProjectType.ServerProject && projectDetailedInfo != null)
			{
				fillType(project, projectDetailedInfo);
				fillProgress(project, projectDetailedInfo);
				NumOfDocs = projectDetailedInfo.GeneralInfo.ProjectDocumentCount;
			}
			else
			{
				// LoadProjectInfo is checked for null below, so an unreadable or missing file does
				// not stop the remaining fields from filling.
				ProjectInfo info = ProjectDocument.LoadProjectInfo(System.IO.Path.Combine(project.Location, "project.mprx"));
				// When the project file cannot be read, Type stays empty and the document count
				// is reset. The other counts and languages are still filled from the model below.
				if (info == null)
					NumOfDocs = 0;
				else
				{
					fillType(project, info);

					NumOfDocs = info.NumOfDocuments;
				}

				// Progress is shown only for server projects with dashboard info, so both the
				// progress bars and the "not available" text are hidden here.
				ProgressVisibility = Visibility.Collapsed;
				ProgressNotAvailableVisibility = Visibility.Collapsed;
			}

			// These come from the admin model in both branches and so override nothing set above.
			NumOfSegments = model.TotalNumberOfSegments;
			NumOfWords = model.TotalNumberOfWords;
			NumOfChars = model.TotalNumberOfChars;
			SourceLanguage = model.CoreInfo.SourceLangCode;
			// Joins the target codes with ", " and then trims the trailing separator. For example,
			// "de" and "fr" give "de, fr, ", which becomes "de, fr". With no targets the string
			// stays empty and the length check skips the trim.
			foreach (var target in model.CoreInfo.TargetLangCodes)
				TargetLanguage += target + ", ";
			if (TargetLanguage.Length >= 2)
				TargetLanguage = TargetLanguage.Remove(TargetLanguage.Length - 2);
		}

		/// <summary>
		/// Copies the four metadata strings unchanged, so null metadata yields null text.
		/// </summary>
		private void fillDetails(ProjectItemViewModel project)
		{
			Project = project.MetaProject;
			Client = project.MetaClient;
			Domain = project.MetaDomain;
			Subject = project.MetaSubject;
		}

		/// <summary>
		/// Created is first built from the model's creation date and creator. For server projects
		/// with dashboard info, it is then overwritten with the dashboard's creation date and
		/// creator user name.
		/// </summary>
		private void fillCreation(ProjectItemViewModel project, DashboardProjectDetailedInfo projectDetailedInfo)
		{
			ProjectAdminInfoBlock model = project.Model;
			System.DateTime date = model.CoreInfo.CreationDate.ToLocalTime();
			Created = date.ToString() + " | " + model.CoreInfo.CreatedBy;
			DeadlineVisibility = Visibility.Visible;
			if (model.CoreInfo.Type == ProjectType.ServerProject)
			{
				CreationVisibility = Visibility.Visible;
				LastModifiedVisibility = Visibility.Visible;
				// A null deadline or one at the minimum timestamp both count as no deadline and
				// show the localized "no deadline" text. The same rule is repeated in the
				// non-server branch.
				if (model.Deadline != null && !model.Deadline.IsMinTimeStamp)
				{
					date = model.Deadline.AsLocalDateTime();
					Deadline = date.ToString();
				}
				else
					Deadline = RentaZoResourceManager.Instance.GetString("ManageProjectsControl.SpecialValues.NoDeadline");

				if (projectDetailedInfo != null)
				{
					date = projectDetailedInfo.GeneralInfo.Created.ToLocalTime();
					Created = date.ToString() + " | " + projectDetailedInfo.GeneralInfo.Creator.UserName;
					if (projectDetailedInfo.GeneralInfo.Launched)
						Launched = RentaZoResourceManager.Instance.GetString("ManageProjects.Details.Project.ProjectLaunched");
					else
						Launched = RentaZoResourceManager.Instance.GetString("ManageProjects.Details.Project.ProjectNotLaunched");
				}
				// LastModified is filled only for server projects. Other types leave it empty and
				// set its row to Hidden, which keeps the layout space, unlike Collapsed.
				date = project.LastModified;
				date = date.ToLocalTime();
				LastModified = date.ToString();
			}
			else
			{
				CreationVisibility = Visibility.Collapsed;
				DeadlineVisibility = Visibility.Visible;
				LastModifiedVisibility = Visibility.Hidden;
				if (model.Deadline != null && !model.Deadline.IsMinTimeStamp)
				{
					date = model.Deadline.AsLocalDateTime();
					Deadline = date.ToString();
				}
				else
					Deadline = RentaZoResourceManager.Instance.GetString("ManageProjectsControl.SpecialValues.NoDeadline");
			}
		}

		/// <summary>
		/// Builds Type from the connection state plus package and template suffixes. It then
		/// derives Phases and PhasesInDetails from the workflow phases, matching role ids 1000,
		/// 2000 and 3000 to translator, reviewer 1 and reviewer 2.
		/// </summary>
		private void fillType(ProjectItemViewModel project, DashboardProjectDetailedInfo projectDetailedInfo)
		{
			TypeVisibility = Visibility.Visible;
			TypeDetailsVisibility = Visibility.Visible;
			// Content connection takes precedence over CG connection; only one base label is
			// chosen before the suffixes are appended.
			if (project.Model.RemoteProjectInfo.IsContentConnected)
				Type = RentaZoResourceManager.Instance.GetString("ManageProjects.Details.Project.OnlineProjectConnected");
			else if (project.Model.RemoteProjectInfo.IsCGConnected)
				Type = RentaZoResourceManager.Instance.GetString("ManageProjects.Details.Project.OnlineProjectCMS");
			else
				Type = RentaZoResourceManager.Instance.GetString("ManageProjects.Details.Project.OnlineProject");

			if (projectDetailedInfo.GeneralInfo.PackageProject)
				Type += RentaZoResourceManager.Instance.GetString("ManageProjects.Details.Project.WithPackages");

			if (projectDetailedInfo.GeneralInfo.ParentTemplateName != null)
				Type += String.Format(RentaZoResourceManager.Instance.GetString("ManageProjects.Details.Project.Template"), projectDetailedInfo.GeneralInfo.ParentTemplateName);

			WorkflowPhaseDetailedInfoCollection wfPhaseDetails = projectDetailedInfo.GeneralInfo.WorkflowPhaseDetails;

			WorkflowPhaseDetailedInfo wfPhase;
			// Flags which of the three known role ids occur among the phases; phases with any
			// other RoleId are ignored here and below.
			bool[] roleIds = new bool[3];
			for (int i = 0; i < wfPhaseDetails.Count; i++)
			{
				wfPhase = wfPhaseDetails[i];
				if (wfPhase.RoleId == 1000)
					roleIds[0] = true;
				if (wfPhase.RoleId == 2000)
					roleIds[1] = true;
				if (wfPhase.RoleId == 3000)
					roleIds[2] = true;
			}

			// Each present role adds its header plus " | ". For example, translator and reviewer 2
			// give "Translator | Reviewer2 | ", and the length check trims that to "Translator |
			// Reviewer2".
			if (roleIds[0])
				Phases += RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.Headers.Translator") + " | ";
			if (roleIds[1])
				Phases += RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.Headers.Reviewer1") + " | ";
			if (roleIds[2])
				Phases += RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.Headers.Reviewer2") + " | ";

			if(Phases.Length>3)
				Phases = Phases.Substring(0, Phases.Length - 3);

			// With no phases at all, the empty Phases string is replaced by the unassigned text.
			if (wfPhaseDetails.Count == 0)
				Phases = RentaZoResourceManager.Instance.GetString("ManageProjects.Details.Project.Unassigned");

			// Roles without a matching phase keep this unassigned text in the detailed listing.
			string[] phaseDatas = { RentaZoResourceManager.Instance.GetString("ManageProjects.Details.Project.Unassigned"),
				RentaZoResourceManager.Instance.GetString("ManageProjects.Details.Project.Unassigned"),
				RentaZoResourceManager.Instance.GetString("ManageProjects.Details.Project.Unassigned")};

			for (int i = 0; i < wfPhaseDetails.Count; i++)
			{
				string phaseDetails = "";
				wfPhase = wfPhaseDetails[i];
				// A phase with no assignments of the four kinds gets only the unassigned text.
				// Unassigned document counts are reported only when at least one assignment kind
				// is positive.
				if (wfPhase.FirstAcceptDocumentAssignments <= 0 &&
					wfPhase.DirectDocumentAssignments <= 0 &&
					wfPhase.GroupSourcingDocumentAssignments <= 0 &&
					wfPhase.SubvendorDocumentAssignments <= 0)
				{
					phaseDetails += RentaZoResourceManager.Instance.GetString("ManageProjects.Details.Project.Unassigned") + ", ";
				}
				else
				{

					if (wfPhase.FirstAcceptDocumentAssignments > 0)
						phaseDetails += String.Format(RentaZoResourceManager.Instance.GetString("ManageProjects.Details.Project.FirstAccept") + ", ", wfPhase.FirstAcceptDocumentAssignments);

					if (wfPhase.DirectDocumentAssignments > 0)
					{
						// Slice assignments take precedence: when slices exist, the slice format
						// string receives four values: slices, slice users, documents and document
						// users.
						if (wfPhase.DirectSliceAssignments > 0)
							phaseDetails += String.Format(RentaZoResourceManager.Instance.GetString("ManageProjects.Details.Project.DirectAssignmentSlices") + ", ", wfPhase.DirectSliceAssignments, wfPhase.DirectSliceAssignmentUsers, wfPhase.DirectDocumentAssignments, wfPhase.DirectDocumentAssignmentUsers);
						else
							phaseDetails += String.Format(RentaZoResourceManager.Instance.GetString("ManageProjects.Details.Project.DirectAssignmentDocs") + ", ", wfPhase.DirectDocumentAssignments, wfPhase.DirectDocumentAssignmentUsers);
					}

					if (wfPhase.GroupSourcingDocumentAssignments > 0)
						phaseDetails += String.Format(RentaZoResourceManager.Instance.GetString("ManageProjects.Details.Project.GroupSourcing") + ", ", wfPhase.GroupSourcingDocumentAssignments, wfPhase.GroupSourcingDocumentAssignmentUsers);

					if (wfPhase.SubvendorDocumentAssignments > 0)
						phaseDetails += String.Format(RentaZoResourceManager.Instance.GetString("ManageProjects.Details.Project.Subvendor") + ", ", wfPhase.SubvendorDocumentAssignments, wfPhase.SubvendorGroups);

					if (wfPhase.UnassignedDocuments > 0)
					{
						if (wfPhase.UnassignedSlices > 0)
							phaseDetails += String.Format(RentaZoResourceManager.Instance.GetString("ManageProjects.Details.Project.UnassignedSlices") + ", ", wfPhase.UnassignedSlices, wfPhase.UnassignedDocuments);
						else
							phaseDetails += String.Format(RentaZoResourceManager.Instance.GetString("ManageProjects.Details.Project.UnassignedDocs") + ", ", wfPhase.UnassignedDocuments);
					}
				}

				// Every piece appended above ends with ", ", and even the unassigned case adds
				// one, so removing the last two characters always leaves a clean list.
				phaseDetails = phaseDetails.Substring(0, phaseDetails.Length - 2);

				// If two phases share a role id, the later one overwrites the earlier entry.
				if (wfPhase.RoleId == 1000)
					phaseDatas[0] = phaseDetails;
				if (wfPhase.RoleId == 2000)
					phaseDatas[1] = phaseDetails;
				if (wfPhase.RoleId == 3000)
					phaseDatas[2] = phaseDetails;
			}
			// Always lists all three roles in fixed order on separate lines, whether or not each
			// role has a phase.
			PhasesInDetails += RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.Headers.Translator") + ": " + phaseDatas[0] + "\n";
			PhasesInDetails += RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.Headers.Reviewer1") + ": " + phaseDatas[1] + "\n";
			PhasesInDetails += RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.Headers.Reviewer2") + ": " + phaseDatas[2];
		}

		/// <summary>
		/// Non-server overload: chooses the Type label from the project type only, so Phases and
		/// PhasesInDetails stay empty. A type matching none of the four cases leaves only the
		/// template suffix, if any.
		/// </summary>
		private void fillType(ProjectItemViewModel project, ProjectInfo info)
		{
			var model = project.Model;
			// Type rows are collapsed for these projects, so the text set here is not shown
			// through those rows.
			TypeVisibility = Visibility.Collapsed;
			TypeDetailsVisibility = Visibility.Collapsed;
			if (project.Model.CoreInfo.Type == ProjectType.Local)
				Type = RentaZoResourceManager.Instance.GetString("ManageProjects.Details.Project.LocalProject");
			if (project.Model.CoreInfo.Type == ProjectType.ServerHandoff)
				Type = RentaZoResourceManager.Instance.GetString("ManageProjects.Details.Project.HandoffProject");
			if (project.Model.CoreInfo.Type == ProjectType.Handoff)
				Type = RentaZoResourceManager.Instance.GetString("ManageProjects.Details.Project.ServerPackageProject");
			if (project.Model.CoreInfo.Type == ProjectType.LocalCopy)
				Type = RentaZoResourceManager.Instance.GetString("ManageProjects.Details.Project.LocalCopyProject");
			// The template suffix is read from the project file rather than from the admin model.
			if (info.CoreInfo.ParentTemplateName != null)
				Type += String.Format(RentaZoResourceManager.Instance.GetString("ManageProjects.Details.Project.Template"), info.CoreInfo.ParentTemplateName);
		}

		/// <summary>
		/// Shows the progress bars and hides the "not available" text, the reverse of the
		/// constructor's defaults.
		/// </summary>
		private void fillProgress(ProjectItemViewModel project, DashboardProjectDetailedInfo projectDetailedInfo)
		{
			ProgressVisibility = Visibility.Visible;
			ProgressNotAvailableVisibility = Visibility.Collapsed;

			// Each role's progress is divided by 100.0, so a value of 45 becomes 0.45. The
			// dashboard argument is not read here.
			Progress = new TrioProgressValues
			{
				TranslatorProgressValue = project.ProgressTranslator / 100.0,
				Reviewer1ProgressValue = project.ProgressReviewer1 / 100.0,
				Reviewer2ProgressValue = project.ProgressReviewer2 / 100.0
			};
		}
	}
}
