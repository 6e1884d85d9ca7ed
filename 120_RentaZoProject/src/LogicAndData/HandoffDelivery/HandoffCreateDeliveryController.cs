using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using Bridarix.Utils;
using ICSharpCode.SharpZipLib.Zip;
using RentaZo.Common;
using RentaZo.Common.Activation;
using RentaZo.Common.Job;
using RentaZo.Controls.Job;
using RentaZo.CoreStructures;
using RentaZo.Project.HandoffDelivery;
using RentaZo.Project.LogicAndData.Package;
using RentaZo.Translation;
using RentaZo.TranslationEnvironment;

namespace RentaZo.Project.LogicAndData.HandoffDelivery
{
	/// <summary>
	/// (In no part of the first commit; written from its callers: ServerHandoffCreateDeliveryController,
	/// which derives from it, LocalDeliveryController and LocalTrackingProjectDeliveryJob.) Writes the
	/// return package (.mqback) of a project received in a handoff package: DeliveryPackageInfo.xml
	/// (the project, role, user and handoff version that HandoffRecieveDeliveryController checks) and
	/// each selected document as a bilingual .mqxliff entry, its rows in the state of the returning role.
	/// </summary>
	public class HandoffCreateDeliveryController : JobBaseWithExecutionContext<IGuiContextProgressForm>
	{
		private const string returnPackageExtension = ".mqback";

		protected readonly IList<ProjectTranslationDocumentInfo> documents;
		protected readonly ProjectDocument projectDocument;
		/// <summary>
		/// The handoff package the selected documents came in; null for a project whose documents
		/// name no package (the project's own handoff data count then).
		/// </summary>
		protected readonly ProjectHandoffPackageDetails packageToDeliver;
		protected string targetFilePath;
		protected bool returnToPreviousActor;

		public HandoffCreateDeliveryController(IList<ProjectTranslationDocumentInfo> documents, ProjectDocument projectDoc)
		{
			this.documents = documents;
			this.projectDocument = projectDoc;
			var packageIds = new HashSet<Guid>(documents.Where(d => d.DocumentInfo.StaticInfo.PackageId != null).Select(d => d.DocumentInfo.StaticInfo.PackageId.Value));
			this.packageToDeliver = projectDoc.PackageDetails.OfType<ProjectHandoffPackageDetails>().FirstOrDefault(p => packageIds.Contains(p.PackageId));
			JobInfo.Description = RentaZoResourceManager.Instance.GetString("DeliverDocuments.Handoff.Description");
		}

		/// <summary>
		/// The return package to write. Callers that know it set it; otherwise Prepare asks for it.
		/// </summary>
		public string TargetFilePath
		{
			get { return targetFilePath; }
			set { targetFilePath = value; }
		}

		/// <summary>
		/// Asks where to save the return package, offering the path set so far (or the master
		/// project's name) as default. False when the user cancels.
		/// </summary>
		public virtual bool Prepare(IWin32Window ownerForm)
		{
			using (var saveDialog = new SaveFileDialog())
			{
				saveDialog.AddExtension = true;
				saveDialog.DefaultExt = returnPackageExtension;
				saveDialog.Filter = string.Format("{0} (*{1})|*{1}", RentaZoResourceManager.Instance.GetString("DeliverDocuments.Handoff.FileTypeString"), returnPackageExtension);
				saveDialog.OverwritePrompt = true;
				if (string.IsNullOrEmpty(targetFilePath))
				{
					saveDialog.InitialDirectory = RentaZo.Common.Application.UserApplicationData.Instance.DocumentPath;
					saveDialog.FileName = (packageToDeliver?.MasterProjectName ?? projectDocument.ProjectInfo.CoreInfo.MasterProjectName) + returnPackageExtension;
				}
				else
				{
					saveDialog.InitialDirectory = Path.GetDirectoryName(targetFilePath);
					saveDialog.FileName = Path.GetFileName(targetFilePath);
				}

				if (saveDialog.ShowDialog(ownerForm) != DialogResult.OK)
				{
					return false;
				}

				RentaZo.Common.Application.UserApplicationData.Instance.DocumentPath = Path.GetDirectoryName(saveDialog.FileName);
				targetFilePath = saveDialog.FileName;
				return true;
			}
		}

		public override void DoJob()
		{
			var coreInfo = projectDocument.ProjectInfo.CoreInfo;
			ushort handoffRole = packageToDeliver?.HandoffRole ?? coreInfo.HandoffRole;
			ushort translationState = DocumentAssignmentRoles.GetTranslationStateForAssignmentRole(handoffRole);

			var deliveryInfo = new RentaZo.Project.HandoffDelivery.HandoffDeliveryPackageInfo
			{
				HandoffVersion = packageToDeliver?.HandoffVersion ?? coreInfo.HandoffVersion,
				User = packageToDeliver?.AssignedTo ?? coreInfo.CreatedBy,
				HandoffRole = handoffRole,
				MasterProjectGuid = packageToDeliver?.MasterProjectGuid ?? coreInfo.MasterProjectGuid,
				MasterProjectName = packageToDeliver?.MasterProjectName ?? coreInfo.MasterProjectName,
				ReturnToPreviousActor = returnToPreviousActor,
				DeliverySequence = packageToDeliver?.DeliverySequence ?? projectDocument.ProjectInfo.ServerHandoffInfo?.DeliverySequence ?? 1,
				HandoffStoryId = packageToDeliver?.HandoffStoryId ?? projectDocument.ProjectInfo.ServerHandoffInfo?.HandoffStoryId ?? Guid.Empty,
				HUID = packageToDeliver?.HandoffUserId ?? projectDocument.ProjectInfo.ServerHandoffInfo?.UserIdentifier,
				SourceLangCode = projectDocument.SourceLangCode,
				TargetLangCodes = documents.Select(d => d.DocumentInfo.TargetLangCode).Distinct().ToList(),
				NumberOfDocuments = documents.Count,
				NumberOfSegments = documents.Sum(d => d.DocumentInfo.SegmentStatistics.SegmentsAll),
				NumberOfWords = documents.Sum(d => d.DocumentInfo.SegmentStatistics.WordsAll),
				CreatorRentaZoVersion = ActivationHandler.GetMainProductVersion().ToString()
			};

			JobInfo.MaxGlobalProgress = JobInfo.MaxProgress = documents.Count + 1;
			string tempFilePath;
			using (TempPathHelper.GetTempFileForScope(out tempFilePath))
			{
				using (var packageStream = new FileStream(tempFilePath, FileMode.Create, FileAccess.Write))
				using (var packageZip = new ZipOutputStream(packageStream))
				{
					packageZip.PutNextEntry(new ZipEntry("DeliveryPackageInfo.xml"));
					new XmlSerializer(typeof(RentaZo.Project.HandoffDelivery.HandoffDeliveryPackageInfo)).Serialize(new NonClosingStream(packageZip), deliveryInfo);
					JobInfo.CurrentProgress = JobInfo.CurrentGlobalProgress = 1;

					var usedNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
					foreach (var document in documents)
					{
						if (JobInfo.IsCancelled)
						{
							return;
						}

						JobInfo.LogInfo(document.DocumentInfo.Name);
						packageZip.PutNextEntry(new ZipEntry(getEntryName(document, usedNames)));
						using (var scope = new TranslationDocumentScope(document, projectDocument, false))
						{
							var xliffPolicy = new HandoffXliffExportPolicy(translationState,
								scope.Document.AsReadonlyDocument(true),
								projectDocument.SourceLangCode,
								scope.Document.DocumentInfo.GetPreviewDirectoryPath(projectDocument.ProjectDirectory),
								scope.Document.DocumentInfo.GetDocumentStorageDirectoryPath(projectDocument.ProjectDirectory),
								null, null, projectDocument.ProjectGuid);
							using (var exporter = new BilingualXliffExporter(new NonClosingStream(packageZip), xliffPolicy,
								new BilingualXliffExportOptions { Compressed = false }, JobInfo))
							{
								exporter.Export();
							}
						}
						JobInfo.CurrentProgress++;
						JobInfo.CurrentGlobalProgress++;
					}
				}

				Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(targetFilePath)));
				File.Copy(tempFilePath, targetFilePath, true);
			}
		}

		/// <summary>
		/// The document's name with the .mqxliff extension, numbered when two documents share it.
		/// </summary>
		private static string getEntryName(ProjectTranslationDocumentInfo document, HashSet<string> usedNames)
		{
			string baseName = string.Format("{0} ({1})", Path.GetFileNameWithoutExtension(document.DocumentInfo.Name), document.DocumentInfo.TargetLangCode);
			string name = baseName + ".mqxliff";
			for (int i = 2; !usedNames.Add(name); i++)
			{
				name = string.Format("{0} {1}.mqxliff", baseName, i);
			}
			return name;
		}
	}
}
