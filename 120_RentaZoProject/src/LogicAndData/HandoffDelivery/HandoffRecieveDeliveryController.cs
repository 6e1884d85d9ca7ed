/*
 * Imports a hand-off delivery package chosen by the user into the project. Execute runs on the UI
 * thread: it may rerun the hand-off checks after asking, lets the user pick a .mqback file, then
 * runs DoJob under a progress form. DoJob opens the package as a zip, reads
 * DeliveryPackageInfo.xml into deliveryInfo, checks it against the project, then imports every
 * .mqxliff entry into a DocumentTask and records a problem or a skip for each. Problems are shown
 * in a dialog, and the remaining tasks are written into the project documents between two minor
 * versions, with their hand-off statuses updated.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Linq;
using System.Xml.Serialization;
using Bridarix.Utils;

using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Controls;
using RentaZo.Controls.Application;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.Job;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.Versioning;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.HandoffDelivery;
using RentaZo.Project.LogicAndData;
using RentaZo.Translation;
using RentaZo.Translation.Data;
using RentaZo.TranslationEnvironment;
using ICSharpCode.SharpZipLib.Zip;

namespace RentaZo.Project.LogicAndData.HandoffDelivery {

	/// <summary>
	///Controller of hand-off delivery recieving
	/// </summary>
	public class HandoffRecieveDeliveryController : JobBaseWithExecutionContext<IGuiContextProgressForm> {

		/// <summary>
		/// Package path, set only by Execute; DoJob opens it, so Execute has to pick a file before
		/// DoJob runs.
		/// </summary>
		private string filePath;
		private ProjectDocument projectDoc;
		/// <summary>
		/// Filled by DoJob from the package's DeliveryPackageInfo.xml; every later check in DoJob
		/// compares against its project guid, hand-off version, role and user.
		/// </summary>
		private HandoffDeliveryPackageInfo deliveryInfo;
		
		/// <summary>
		/// Per-document state gathered while reading the package and used when applying it. A task
		/// with Skip set is never applied, but it still counts toward progress and its problem is
		/// still reported.
		/// </summary>
		private class DocumentTask {
			public ReadOnlyRowCollection DeliveredRows;
			public ProjectTranslationDocumentInfo DocInfoInProject;
			public bool Skip;
			public HandoffHistoryDocumentInfo HandoffHistoryDocumentInfo;
			public HandoffDocumentInfo HandoffDocumentInfo;
			public HandoffDeliveryProblems.DocumentInDelivery ProblemWithDocument;
			public ImageDocumentInfo ImageData;
			public byte[] ImageTranslatedFile;
            public ExternalPreviewInfo ExternalPreviewInfo;
		}

		/// <summary>
		/// Only stores the project; the package path is chosen later in Execute.
		/// </summary>
		public HandoffRecieveDeliveryController(ProjectDocument projectDoc) {
			this.projectDoc = projectDoc;
			JobInfo.Description = RentaZoResourceManager.Instance.GetString("Project.Handoff.ReceiveDelivery.ImportingDeliveryPackage");
		}

		/// <summary>
		/// Executes the job method
		/// </summary>
		public void Execute(IParentForm ownerForm) {
			// When the last hand-off check is stale, the user must agree to rerun it, and any
			// answer but Yes aborts before the file dialog. DoJob throws on a stale state, so this
			// step must come first.
			if (projectDoc.HandoffInfo.LastHandoffCheckOutOfDate) {
				if (System.Windows.Forms.MessageBox.Show(ownerForm, RentaZoResourceManager.Instance.GetString("Project.Handoff.Delivery.HandoffCheckOutOfDate"), AppDefines.AppName,	System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) != System.Windows.Forms.DialogResult.Yes) {
					return;
				}
				HandoffController.ExecuteHandoffChecks(projectDoc);
			}
			using (var ofd = new System.Windows.Forms.OpenFileDialog()) {
				ofd.CheckFileExists = true;
				// The format string becomes the localized type name followed by
				// "(*.mqback)|*.mqback", so only package files are listed.
				ofd.Filter = string.Format("{0} (*{1})|*{1}", RentaZoResourceManager.Instance.GetString("DeliverDocuments.Handoff.FileTypeString"), ".mqback");
				ofd.InitialDirectory = UserApplicationData.Instance.DocumentPath;

				// Cancelling the dialog leaves filePath unset and runs no job.
				if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
					filePath = ofd.FileName;
					// Runs DoJob under a progress form and blocks until that form closes.
					ClientJobExecuter.ExecuteWithProgressForm_WaitForProgressFormClose(this, ownerForm);
				}
			}
		}

		/// <summary>
		/// DoJob
		/// </summary>
		public override void DoJob() {
			// Second guard for the stale state, in case the job is started without going through
			// Execute's rerun of the checks.
			if (projectDoc.HandoffInfo.LastHandoffCheckOutOfDate) {
				throw new ApplicationException("The projects handoff state is no up to date. Before delivey, the state must be updated.");
			}
			var docTaskList = new List<DocumentTask>();

			ushort handoffRole;
			ushort translationState;

			// FileShare.None keeps other processes from opening the package while its entries are
			// read.
			using (FileStream zipFileStream = new FileStream(this.filePath, FileMode.Open, FileAccess.Read, FileShare.None)) {
				ZipFile zippedProject = new ZipFile(zipFileStream);
				//Look for delivery info
				int deliveryXmlSerializedFileIndex = zippedProject.FindEntry("DeliveryPackageInfo.xml", true);
				// FindEntry returns -1 when the entry is missing (case is ignored); a package
				// without the info file is rejected.
				if (deliveryXmlSerializedFileIndex == -1)
					throw new ApplicationException("Cannot find delivery package information file in package.");
				//Read delivery info
				var deliveryInfoSer = new XmlSerializer(typeof(HandoffDeliveryPackageInfo));
				this.deliveryInfo = (HandoffDeliveryPackageInfo)deliveryInfoSer.Deserialize(zippedProject.GetInputStream(deliveryXmlSerializedFileIndex));

				JobInfo.LogInfo(String.Format(RentaZoResourceManager.Instance.GetString("Project.Handoff.Delivery.PackageInfo"),
					deliveryInfo.MasterProjectName, deliveryInfo.User, RentaZo.Networking.Common.ServerProject.DocumentUserRoles.RoleToString(deliveryInfo.HandoffRole)));

				// A package from another master project is reported and the job ends without
				// changing anything.
				if (deliveryInfo.MasterProjectGuid != this.projectDoc.ProjectInfo.CoreInfo.ID) {
					GuiContextHelper.ShowMessageBoxFromBackgroundThread(GuiContext,
						String.Format(RentaZoResourceManager.Instance.GetString("Project.Handoff.Delivery.MasterProjectMismatch"), deliveryInfo.MasterProjectName),
						AppDefines.AppName,
						System.Windows.Forms.MessageBoxButtons.OK,
						System.Windows.Forms.MessageBoxIcon.Error);
					return;
				} else {
					// Conflicts found by the last hand-off check for the delivering role also stop
					// the import before any document is read.
					if (this.projectDoc.HandoffInfo.LastCheckHasConficts(deliveryInfo.HandoffRole)) {
						GuiContextHelper.ShowMessageBoxFromBackgroundThread(GuiContext, RentaZoResourceManager.Instance.GetString("Project.Handoff.Delivery.HandoffCheckConflicts"), AppDefines.AppName,
							System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
						return;
					}
				}

				//Find correct handoff history entry
				HandoffHistoryEntry handoffHistoryEntry = null;
				// Only proves that the delivered hand-off version is known to the project; the
				// first entry with that version is taken.
				foreach (HandoffHistoryEntry hh in this.projectDoc.HandoffInfo.History) {
					if (hh.HandoffVersion == deliveryInfo.HandoffVersion) {
						handoffHistoryEntry = hh;
						break;
					}
				}

				if (handoffHistoryEntry == null) {
					GuiContextHelper.ShowMessageBoxFromBackgroundThread(GuiContext, RentaZoResourceManager.Instance.GetString("Project.Handoff.Delivery.HandoffVersionUnknown"), AppDefines.AppName,
						System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
					return;
				}
				handoffRole = deliveryInfo.HandoffRole;
				// State the delivered rows are reset to, derived from the role; the updater reuses
				// it when the documents are applied.
				translationState = DocumentAssignmentRoles.GetTranslationStateForAssignmentRole(handoffRole);
				//Extract documents
				this.JobInfo.MaxGlobalProgress = this.JobInfo.MaxProgress = 0;
				foreach (ZipEntry entry in zippedProject) {
					// The extension is compared lower-cased, so an entry such as DOC.MQXLIFF is
					// imported too.
					if (entry.Name != "DeliveryPackageInfo.xml" && System.IO.Path.GetExtension(entry.Name).ToLower(CultureInfo.InvariantCulture) == ".mqxliff") {
						//This is a translated file. Deliver it
						JobInfo.LogInfo(string.Format(RentaZoResourceManager.Instance.GetString("Project.Handoff.Delivery.ProcessingDoc"), entry.Name));
						JobInfo.MaxGlobalProgress++;
						JobInfo.MaxProgress++;
						using (Stream entryc = zippedProject.GetInputStream(entry)) {
							string tempFolderPath;
							// The entry is copied to doc.mqxliff in a temp folder because the
							// importer reads from a file path. A continue below still disposes
							// these using blocks.
							using(TempPathHelper.GetTempFolderForScope(out tempFolderPath)) {
								Directory.CreateDirectory(tempFolderPath);
								string mqxliffFileName = Path.Combine(tempFolderPath, "doc.mqxliff");
								using (FileStream fileOut = new FileStream(mqxliffFileName,
									FileMode.Create,
									System.IO.FileAccess.Write)) {
									IOHelper.CopyStreamToStream(entryc, fileOut);
								}
								using (ImportTask ip = new ImportTask(
										this.projectDoc.SourceLangCode, new ImportOptions(mqxliffFileName, ""))) {
									new BilingualXliffImporter(ip, null).ImportDocument();
									// A failed import stops the whole job by rethrowing the
									// importer's error.
									if (ip.Status == ImportTask.ImportStatus.Error)
										throw ip.ImportError;
									//Reset trans state for the role, also remove commit info if present for the role
									HandoffHelper.ResetTranslationStateAndCommitInfo(ip, handoffRole, translationState, deliveryInfo.User);
									// The task is added before its checks run, so skipped
									// documents still reach the problems list. Its problem record
									// holds the birth id, name and first target language.
									var dt = new DocumentTask {
										DeliveredRows = ip.Content.RowsAsReadOnly(), Skip = false,
										ProblemWithDocument = new HandoffDeliveryProblems.DocumentInDelivery(ip.ImportOptions.ParsedDocumentBirthId.Value, ip.ImportOptions.DocumentName,
											ip.ImportOptions.TargetLangCodes[0]),
										ExternalPreviewInfo = ip.ExternalPreviewInfo
									};
									docTaskList.Add(dt);
									//Is the document in the project?
									dt.DocInfoInProject = this.projectDoc.TranslationInfos.FirstOrDefault(
										x => x.DocumentInfo.StaticInfo.BirthId == ip.ImportOptions.ParsedDocumentBirthId.Value);
									if (dt.DocInfoInProject == null) {
										//This is the translated preview doc. We want to deliver it to the project document
										dt.DocInfoInProject = this.projectDoc.ViewInfos.FirstOrDefault(
											x => x.DocumentInfo.StaticInfo.BirthId == ip.ImportOptions.ParsedDocumentBirthId.Value);
									}

									// A document found neither among translation nor among view
									// documents has been removed from the project; it is reported
									// and skipped.
									if (dt.DocInfoInProject == null) {
										dt.ProblemWithDocument.DocumentProblem = HandoffDeliveryProblems.DocumentProblems.RemovedFromProject;
										dt.Skip = true;
										continue;
									}
									//Is the document assigned to the correct user in this handoff state according to handoff history? (maybe unassigned since then)
									if (dt.HandoffHistoryDocumentInfo == null) {	//find handoff history document
										// Searches every history entry of the delivering role, the
										// one matched by version first, for this document
										// assigned to the delivering user.
										foreach (HandoffHistoryEntry hhe in this.projectDoc.HandoffInfo.History.OrderBy(h => h.HandoffVersion != deliveryInfo.HandoffVersion)) {
											// Entries with the delivered version sort first,
											// because false orders before true, and the first
											// match stops the search, so the versioned entry wins
											// over older entries of the same role.
											if (dt.HandoffHistoryDocumentInfo != null) break;
											if (hhe.Role == deliveryInfo.HandoffRole) {
												foreach (HandoffHistoryDocumentInfo hhd in hhe.Documents) {
													if (hhd.DocumentGuid == dt.DocInfoInProject.DocumentGuid && hhd.CurrentAssignmentUserName == deliveryInfo.User) {
														dt.HandoffHistoryDocumentInfo = hhd;
														break;
													}
												}
											}
										}
									}
									// A missing history record for this document and user aborts
									// the whole job, unlike the skip cases around it.
									if (dt.HandoffHistoryDocumentInfo == null) {
										throw new ApplicationException("The handoff history entry corresponding to the handoff version of the delivery does not contain the particular document.");
									}

									dt.HandoffDocumentInfo = projectDoc.HandoffInfo.GetDocumentInfoByDocGuid(dt.DocInfoInProject.DocumentGuid);
									// The current assignment for the role must still be the
									// delivering user. If the document was reassigned after the
									// hand-off, it is skipped, and the current user is reported,
									// or null when there is no record.
									if (dt.HandoffDocumentInfo == null
										|| dt.HandoffDocumentInfo.GetInfoForRole(deliveryInfo.HandoffRole) == null
										|| dt.HandoffDocumentInfo.GetInfoForRole(deliveryInfo.HandoffRole).CurrentAssignmentUserName != this.deliveryInfo.User) {
										dt.ProblemWithDocument.DocumentProblem = HandoffDeliveryProblems.DocumentProblems.AssignedToDifferentUser;
										dt.ProblemWithDocument.CurrentAssignedUserName = dt.HandoffDocumentInfo == null || dt.HandoffDocumentInfo.GetInfoForRole(deliveryInfo.HandoffRole) == null ? null :
											dt.HandoffDocumentInfo.GetInfoForRole(deliveryInfo.HandoffRole).CurrentAssignmentUserName;
										dt.Skip = true;
										continue;
									}
									//Are all segments proofread and confirmed?
									int nConfirmedOrProofread = 0;
									int nRowWithValidReasons = 0;
									// Counts rows that still need work and ignores rows with any
									// read-only reason. For roles other than 3000, a row counts
									// unless its state is 3000, 3200 or 5000; for role 3000, it
									// counts unless its state is 5000. For example, role 3000 with
									// states 5000, 3200, 5000 gives 1.
									for (int k = 0; k < dt.DeliveredRows.Count; k++) {
										if (dt.DeliveredRows[k].Decoration.ReadOnlyReasons.Any())
											continue;
										if (deliveryInfo.HandoffRole != 3000
											&& dt.DeliveredRows[k].Decoration.TranslationState != 3000
											&& dt.DeliveredRows[k].Decoration.TranslationState != 3200
											&& dt.DeliveredRows[k].Decoration.TranslationState != 5000)
											nConfirmedOrProofread++;
										if (deliveryInfo.HandoffRole == 3000
											&& dt.DeliveredRows[k].Decoration.TranslationState != 5000)
											nRowWithValidReasons++;
									}
									// A nonzero count marks the document but does not skip it yet;
									// the problems dialog decides. AllSegmentCount includes
									// read-only rows, so for example 2 of 10 may be reported.
									if (deliveryInfo.HandoffRole != 3000 && nConfirmedOrProofread != 0) {
										dt.ProblemWithDocument.DocumentProblem = HandoffDeliveryProblems.DocumentProblems.NotAllConfirmed;
										dt.ProblemWithDocument.NonConfirmedProofreadSegmentCount = nConfirmedOrProofread;
										dt.ProblemWithDocument.AllSegmentCount = dt.DeliveredRows.Count;
									}
									if (deliveryInfo.HandoffRole == 3000 && nRowWithValidReasons != 0) {
										dt.ProblemWithDocument.DocumentProblem = HandoffDeliveryProblems.DocumentProblems.NotAllProofread;
										dt.ProblemWithDocument.NonConfirmedProofreadSegmentCount = nRowWithValidReasons;
										dt.ProblemWithDocument.AllSegmentCount = dt.DeliveredRows.Count;
									}
									// Image data comes from the importer's xliff aspect; the
									// translated image file is kept only when image data is
									// present as well.
									var xliffAspect = ip.ImportOptions.GetAspect<XliffImportAspect>();
									if (xliffAspect != null) {
										dt.ImageData = xliffAspect.ImageData;
										if (xliffAspect.ImageTranslatedFile != null && xliffAspect.ImageData != null)
											dt.ImageTranslatedFile = xliffAspect.ImageTranslatedFile;
									}

								}
							}
						}
					}
				}
			}
			//Process the already gathered problems
			if (docTaskList.Exists(x => x.ProblemWithDocument.DocumentProblem != HandoffDeliveryProblems.DocumentProblems.None)) {
				var problems = new HandoffDeliveryProblems(deliveryInfo);
				foreach (var docTask in docTaskList) {
					if (docTask.ProblemWithDocument.DocumentProblem != HandoffDeliveryProblems.DocumentProblems.None)
						problems.Documents.Add(docTask.ProblemWithDocument);
				}
				HandoffDeliveryProblemsForm form = null;
				// The form is created on the progress form's thread, then shown modally from this
				// background thread. Any result but OK ends the job before any document is
				// changed.
				GuiContext.InvokeOnProgressForm((System.Windows.Forms.MethodInvoker)(() => form = new HandoffDeliveryProblemsForm(problems)));
				if (GuiContextHelper.ShowDialogFromBackgroundThread(GuiContext, form) != System.Windows.Forms.DialogResult.OK) {
					return;
				}
				//Skip documents that are not fully confirmed or proofread
				if (!form.ImportEvenIfNotAllConfirmedOrProofread) {
					foreach (var docTask in docTaskList) {
						if (docTask.ProblemWithDocument.DocumentProblem == HandoffDeliveryProblems.DocumentProblems.NotAllConfirmed ||
							docTask.ProblemWithDocument.DocumentProblem == HandoffDeliveryProblems.DocumentProblems.NotAllProofread) {
							docTask.Skip = true;
						}
					}
				}
			}
			//Apply changes for documents
			foreach (var docTask in docTaskList) {
				// Progress advances for skipped tasks too, so it reaches the maxima set during
				// extraction.
				this.JobInfo.CurrentGlobalProgress++;
				this.JobInfo.CurrentProgress++;
				if (!docTask.Skip) {
					base.JobInfo.LogInfo(String.Format(RentaZoResourceManager.Instance.GetString("Project.Handoff.Delivery.ImportingDoc"), docTask.DocInfoInProject.Name));
					// Image documents first get their image data and translated file updated, then
					// also go through the row update below.
					if (docTask.DocInfoInProject.IsImage) {
						var updater = new ImageDocumentUpdater(docTask.DocInfoInProject.DocumentInfo, docTask.ImageData, projectDoc.ProjectDirectory);
						updater.FullUpdate(docTask.ImageTranslatedFile);
					}
					// Join and split are allowed only if both the role's hand-off config and the
					// project permit them for this document.
					bool allowJoinSplit = projectDoc.HandoffInfo.GetGeneralHandoffConfigForRole(deliveryInfo.HandoffRole).AllowJoinSplitIfPossible;
					using (var scope = new TranslationDocumentScope(docTask.DocInfoInProject, this.projectDoc, false)) {
						// One minor version is made before the update under the project's creator
						// and another after saving under the delivering user, so the states before
						// and after the delivery are both kept.
						this.projectDoc.VersionController.CreateMinor(docTask.DocInfoInProject.DocumentInfo, new MinorVersionCreateParams(MinorCreationReason.BeforeReceivingDelivery,
							projectDoc.ProjectInfo.CoreInfo.CreatedBy, MinorVersionDetailsHelper.BeforeRecieveDelivery()));
						var updater = new HandoffDeliveryBilingXliffUpdater(translationState, allowJoinSplit && this.projectDoc.IsSplitJoinAllowedInDocument(scope.Document.DocumentGuid, true));
						updater.UpdateDocument(scope.Document.Accessor, docTask.DeliveredRows, docTask.ExternalPreviewInfo);
						// Marks the whole document for saving before SaveDocument writes it.
						scope.Document.SetFullSaveNeeded();
						this.projectDoc.SaveDocument(scope.Document);
						this.projectDoc.VersionController.CreateMinor(docTask.DocInfoInProject.DocumentInfo, new MinorVersionCreateParams(MinorCreationReason.AfterReceivingDelivery,
							deliveryInfo.User, MinorVersionDetailsHelper.AfterRecieveDelivery(docTask.ProblemWithDocument.DocumentProblem == HandoffDeliveryProblems.DocumentProblems.NotAllConfirmed ||
								docTask.ProblemWithDocument.DocumentProblem == HandoffDeliveryProblems.DocumentProblems.NotAllProofread, deliveryInfo.HandoffRole)));
					}
					// A document imported with unconfirmed or unproofread rows counts as partially
					// delivered. The status goes to the history record, to the current hand-off
					// record and to the project document, which gets 4 for partial and 8 for full.
					HandoffDeliveryStatus deliveryStatus = (docTask.ProblemWithDocument.DocumentProblem == HandoffDeliveryProblems.DocumentProblems.NotAllConfirmed ||
						docTask.ProblemWithDocument.DocumentProblem == HandoffDeliveryProblems.DocumentProblems.NotAllProofread) ? 
						HandoffDeliveryStatus.PartiallyDelivered : HandoffDeliveryStatus.Delivered;
					docTask.HandoffHistoryDocumentInfo.DeliveryStatus = deliveryStatus;
					docTask.HandoffDocumentInfo.GetInfoForRole(deliveryInfo.HandoffRole).DeliveryStatus = deliveryStatus;
					docTask.DocInfoInProject.SetHandoffStatusForRole(deliveryInfo.HandoffRole,
						(byte)(deliveryStatus == HandoffDeliveryStatus.PartiallyDelivered ? 4 : 8));
				}
			}
			// One autosave after all documents stores the changed hand-off statuses.
			projectDoc.AutoSave();
		}
	}
}
