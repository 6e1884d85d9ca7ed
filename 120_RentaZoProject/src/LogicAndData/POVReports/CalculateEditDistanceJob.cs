/*
 * Computes edit-distance results for a project in one of three modes chosen by the constructor:
 * over a scope, over a given document array, or between two prepared diff items. DoJob picks the
 * path. A nonzero VersionsToCompare compares two stored versions per document through
 * CalculateDiffEditDistanceForDocument, which finds the pair with GetMatchingMinors or
 * getMatchingMinorsLastDeliveryVsCurrent. Otherwise the documents or the scope go through a
 * ScopeManager, or the two items are diffed directly. The version lookups scan minor versions
 * newest first with getLastMinorWithLabel, and -2 marks a document with no translator delivery.
 */
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.CoreStructures;
using RentaZo.Controls.Job;
using RentaZo.Project;
using RentaZo.Project.POVReports;
using RentaZo.Translation;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Project.LogicAndData.POVReports
{
	internal class CalculateEditDistanceJob : CalculateEditDistanceJobBase<IGuiContextOwnerForm>
	{
		private readonly ProjectDocument projectDocument;

		private readonly Scope scope;

		/// <summary>
		/// Set only by the document-array constructor and null otherwise; the version-comparison
		/// paths look documents up by GUID in this array.
		/// </summary>
		private readonly ProjectTranslationDocumentInfo[] documents;

		/// <summary>
		/// doc1 and doc2 are set only by the third constructor; DoJob diffs them directly when
		/// either is non-null and VersionsToCompare is zero.
		/// </summary>
		private readonly EditDistanceDocumentDiffItem doc1;

		private readonly EditDistanceDocumentDiffItem doc2;

		private readonly CalculateEditDistanceJobParams parameters;

		/// <summary>
		/// Cleared only by the document-array constructor, so jobs built from a document array send
		/// no telemetry event.
		/// </summary>
		private bool sendTelemetry = true;

		public CalculateEditDistanceJob(ProjectDocument projectDocument, Scope scope, CalculateEditDistanceJobParams editDistanceParameters)
			: base(editDistanceParameters)
		{
			this.projectDocument = projectDocument;
			this.scope = scope;
			parameters = editDistanceParameters;
		}

		public CalculateEditDistanceJob(ProjectDocument projectDocument, ProjectTranslationDocumentInfo[] documents, CalculateEditDistanceJobParams editDistanceParameters)
			: base(editDistanceParameters)
		{
			this.projectDocument = projectDocument;
			this.documents = documents;
			parameters = editDistanceParameters;
			sendTelemetry = false;
		}

		public CalculateEditDistanceJob(EditDistanceDocumentDiffItem doc1, EditDistanceDocumentDiffItem doc2, CalculateEditDistanceJobParams editDistanceParameters)
			: base(editDistanceParameters)
		{
			this.doc1 = doc1;
			this.doc2 = doc2;
			parameters = editDistanceParameters;
		}

		/// <summary>
		/// The branch order matters: VersionsToCompare is checked first, so a nonzero value takes
		/// the per-document comparison path even when doc1 or doc2 is set.
		/// </summary>
		public override void DoJob()
		{
			if (editDistanceParameters.VersionsToCompare != 0)
			{
				base.Result = CalculateDiffEditDistance(documents.Select((ProjectTranslationDocumentInfo d) => d.DocumentGuid));
			}
			else if (doc1 == null && doc2 == null)
			{
				// An empty, non-null document array yields an empty result and returns before the
				// telemetry step; a null array falls through to the scope.
				if (documents != null && documents.Length == 0)
				{
					base.Result = new EditDistanceProjectResults();
					return;
				}
				bool calculateForSlices = editDistanceParameters.CalculateForSlices;
				List<IDocumentInfo> list = null;
				if (documents != null)
				{
					list = new List<IDocumentInfo>();
					ProjectTranslationDocumentInfo[] array = documents;
					foreach (ProjectTranslationDocumentInfo document in array)
					{
						// A document with assigned divisions is replaced by one
						// DivisionForScopeOperations entry per division, and the document itself
						// is not added to the list.
						if (document.HasAssignedDivisions)
						{
							list.AddRange(document.AssignedDivisions.Select((DocDivisionInfo div) => new DivisionForScopeOperations(document, div)));
						}
						else
						{
							list.Add(document);
						}
					}
				}
				// onDocumentProcessingEnded is handed to the options as the per-document callback,
				// and it advances the job's global progress.
				ScopeManagerOptions options = new ScopeManagerOptions(null, onDocumentProcessingEnded, projectDocument, null, false, true);
				using ScopeManager scopeManager = ((list == null) ? new ScopeManager(scope, options) : new ScopeManager(list.ToArray(), options));
				scopeManager.SuppressUndo(false);
				base.Result = CalculateEditDistance(scopeManager);
			}
			else
			{
				base.Result = CalculateDiffEditDistance(doc1, doc2);
			}
			if (sendTelemetry)
			{
				// GetService returns null when no logger is registered, and the null-conditional
				// call then skips the event.
				RentaZo.Common.Telemetry.AppInsights.IRentazoTelemetryLogger service = MSDependencyContainer.Instance.ServiceProvider.GetService<RentaZo.Common.Telemetry.AppInsights.IRentazoTelemetryLogger>();
				// DistMeasurement 1 is reported as Levenshtein and every other value as Fuzzy; the
				// word-count options are reported by whether they are the RentaZo options.
				service?.TrackEvent(new RentaZo.Project.Telemetry.CreateEditDistanceReportEvent
				{
					Versions = editDistanceParameters.VersionsToCompare.ToString(),
					ShowFileDetails = editDistanceParameters.ShowFileDetails.ToString(),
					WordCountOptions = (editDistanceParameters.WordCountOptions.IsRentaZoOptions ? "rentaZo" : "TRADOS 2007 - like"),
					DistanceMeasurement = ((editDistanceParameters.DistMeasurement == 1) ? "Levenshtein" : "Fuzzy"),
					Source = "rentaZo"
				});
			}
		}

		private void onDocumentProcessingEnded(TranslationDocument document, int segmentIndexes, IDocumentInfo documentInfo)
		{
			base.JobInfo.CurrentGlobalProgress++;
		}

		/// <summary>
		/// Maps each comparison kind to a pair of versions; the role comparisons pass the codes
		/// 1000, 2000 and 3000, which WasDeliveredInRole checks with IsTr, IsR1 and IsR2. Any other
		/// value, including zero, throws.
		/// </summary>
		protected override void CalculateDiffEditDistanceForDocument(Guid documentGuid, EditDistanceProjectResults report)
		{
			switch (editDistanceParameters.VersionsToCompare)
			{
			case EditDistanceVersionsToCompare.TranslatorVSReviewer1:
				GetMatchingMinors(documentGuid, 1000, 2000, out var fileName2, out var lang2, out var path2, out var minor7, out var minor8);
				CalculateProjectLevelEditDistance(documentGuid, fileName2, lang2, path2, minor7, minor8, report);
				break;
			case EditDistanceVersionsToCompare.TranslatorVSReviewer2:
				GetMatchingMinors(documentGuid, 1000, 3000, out var fileName3, out var lang3, out var path3, out var minor9, out var minor10);
				CalculateProjectLevelEditDistance(documentGuid, fileName3, lang3, path3, minor9, minor10, report);
				break;
			case EditDistanceVersionsToCompare.Reviewer1VSReviewer2:
				GetMatchingMinors(documentGuid, 2000, 3000, out var fileName4, out var lang4, out var path4, out var minor11, out var minor12);
				CalculateProjectLevelEditDistance(documentGuid, fileName4, lang4, path4, minor11, minor12, report);
				break;
			case EditDistanceVersionsToCompare.LastDeliveryVSCurrentText:
				getMatchingMinorsLastDeliveryVsCurrent(documentGuid, out var fileName, out var lang, out var path, out var minor5, out var minor6);
				CalculateProjectLevelEditDistance(documentGuid, fileName, lang, path, minor5, minor6, report);
				break;
			default:
				throw new Exception("Unexpected case.");
			}
		}

		/// <summary>
		/// Pairs the document's last translator-delivery minor version with its current text.
		/// Single throws unless exactly one entry in documents has the GUID.
		/// </summary>
		private void getMatchingMinorsLastDeliveryVsCurrent(Guid docGuid, out string fileName, out string lang, out string path, out EditDistanceDocumentDiffItem minor1, out EditDistanceDocumentDiffItem minor2)
		{
			ProjectTranslationDocumentInfo projectTranslationDocumentInfo = documents.Single((ProjectTranslationDocumentInfo d) => d.DocumentGuid == docGuid);
			fileName = projectTranslationDocumentInfo.Name;
			lang = projectTranslationDocumentInfo.TargetLangCode;
			path = projectTranslationDocumentInfo.SourceFilePath;
			TranslationDocument translationDocument = null;
			if (projectTranslationDocumentInfo.Document == null)
			{
				translationDocument = projectDocument.GetDocumentOrViewById(projectTranslationDocumentInfo.DocumentGuid);
			}
			// When Document is null, the document fetched by GUID is used instead. A result of -2
			// means no translator delivery exists, and minor1 then stays null.
			int lastDeliveryVersion = GetLastDeliveryVersion((projectTranslationDocumentInfo.Document == null) ? translationDocument : projectTranslationDocumentInfo.Document);
			TranslationDocumentCore translationDocumentCore = null;
			TranslationDocumentCore translationDocumentCore2 = null;
			List<RentaZo.CoreStructures.Versioning.MajorVersionInfo> list = projectDocument.VersionController.ListMajorVersions(projectTranslationDocumentInfo.DocumentInfo);
			if (lastDeliveryVersion != -2)
			{
				translationDocumentCore = projectDocument.VersionController.LoadMinorVersion(projectTranslationDocumentInfo.DocumentInfo, projectTranslationDocumentInfo.MajorVersion, lastDeliveryVersion);
				// The list is indexed with MajorVersion - 1, so major version 1 maps to the first
				// entry.
				translationDocumentCore.DocVersion = list[projectTranslationDocumentInfo.MajorVersion - 1];
			}
			// The current side copies all FullRowCount rows out of the live document into a new
			// core, so the comparison uses the text as it stands rather than a stored minor
			// version.
			TranslationDocument documentOrViewById = projectDocument.GetDocumentOrViewById(projectTranslationDocumentInfo.DocumentGuid);
			List<RentaZo.CoreStructures.TranslationRowImpl> list2 = new List<RentaZo.CoreStructures.TranslationRowImpl>();
			for (int i = 0; i < documentOrViewById.FullRowCount; i++)
			{
				list2.Add((RentaZo.CoreStructures.TranslationRowImpl)documentOrViewById[i]);
			}
			translationDocumentCore2 = new TranslationDocumentCore(projectTranslationDocumentInfo.DocumentInfo, list2, null);
			projectDocument.VersionController.LoadMinorVersion(projectTranslationDocumentInfo.DocumentInfo, projectTranslationDocumentInfo.MajorVersion, projectTranslationDocumentInfo.MinorVersion);
			translationDocumentCore2.DocVersion = list[projectTranslationDocumentInfo.MajorVersion - 1];
			// minor1 is labelled with the info of the delivered minor version, and minor2 with the
			// current minor version info of the same major version.
			minor1 = ((translationDocumentCore == null) ? null : new EditDistanceDocumentDiffItem(translationDocumentCore, (lastDeliveryVersion != -1) ? translationDocumentCore.DocVersion.GetMinorVersionInfo(lastDeliveryVersion) : translationDocumentCore.DocVersion.CurrentMinorVersionInfo));
			minor2 = ((translationDocumentCore2 == null) ? null : new EditDistanceDocumentDiffItem(translationDocumentCore2, translationDocumentCore2.DocVersion.CurrentMinorVersionInfo));
		}

		/// <summary>
		/// Finds the latest delivery in each of two roles within the document's major version and
		/// wraps each one as a diff item.
		/// </summary>
		private void GetMatchingMinors(Guid docGuid, ushort role1, ushort role2, out string fileName, out string lang, out string path, out EditDistanceDocumentDiffItem minor1, out EditDistanceDocumentDiffItem minor2)
		{
			ProjectTranslationDocumentInfo projectTranslationDocumentInfo = documents.Single((ProjectTranslationDocumentInfo d) => d.DocumentGuid == docGuid);
			fileName = projectTranslationDocumentInfo.Name;
			lang = projectTranslationDocumentInfo.TargetLangCode;
			path = projectTranslationDocumentInfo.SourceFilePath;
			TranslationDocument translationDocument = null;
			if (projectTranslationDocumentInfo.Document == null)
			{
				translationDocument = projectDocument.GetDocumentOrViewById(projectTranslationDocumentInfo.DocumentGuid);
			}
			// Both lookups return -2 when the document has no translator delivery at all, and both
			// items are then null. A -1 means deliveries exist but none of them is in that role.
			int lastDeliveryVersion = GetLastDeliveryVersion(projectTranslationDocumentInfo.Document ?? translationDocument, role1);
			int lastDeliveryVersion2 = GetLastDeliveryVersion(projectTranslationDocumentInfo.Document ?? translationDocument, role2);
			TranslationDocumentCore translationDocumentCore = null;
			TranslationDocumentCore translationDocumentCore2 = null;
			List<RentaZo.CoreStructures.Versioning.MajorVersionInfo> list = projectDocument.VersionController.ListMajorVersions(projectTranslationDocumentInfo.DocumentInfo);
			if (lastDeliveryVersion != -2)
			{
				translationDocumentCore = projectDocument.VersionController.LoadMinorVersion(projectTranslationDocumentInfo.DocumentInfo, projectTranslationDocumentInfo.MajorVersion, lastDeliveryVersion);
				translationDocumentCore.DocVersion = list[projectTranslationDocumentInfo.MajorVersion - 1];
			}
			if (lastDeliveryVersion2 != -2)
			{
				translationDocumentCore2 = projectDocument.VersionController.LoadMinorVersion(projectTranslationDocumentInfo.DocumentInfo, projectTranslationDocumentInfo.MajorVersion, lastDeliveryVersion2);
				translationDocumentCore2.DocVersion = list[projectTranslationDocumentInfo.MajorVersion - 1];
			}
			// A -1 index is still passed to LoadMinorVersion, and the item is then labelled with
			// the current minor version info instead of a specific minor.
			minor1 = ((translationDocumentCore == null) ? null : new EditDistanceDocumentDiffItem(translationDocumentCore, (lastDeliveryVersion != -1) ? translationDocumentCore.DocVersion.GetMinorVersionInfo(lastDeliveryVersion) : translationDocumentCore.DocVersion.CurrentMinorVersionInfo));
			minor2 = ((translationDocumentCore2 == null) ? null : new EditDistanceDocumentDiffItem(translationDocumentCore2, (lastDeliveryVersion2 != -1) ? translationDocumentCore2.DocVersion.GetMinorVersionInfo(lastDeliveryVersion2) : translationDocumentCore2.DocVersion.CurrentMinorVersionInfo));
		}

		/// <summary>
		/// Example: if the newest translator delivery is minor 4, this returns 4; if none exists,
		/// getLastMinorWithLabel gives -1 and this maps it to -2.
		/// </summary>
		private int GetLastDeliveryVersion(TranslationDocument doc)
		{
			int lastMinorWithLabel = getLastMinorWithLabel(doc, null, RentaZo.CoreStructures.Versioning.MinorCreationReason.TranslatorDelivery);
			if (lastMinorWithLabel <= -1)
			{
				return -2;
			}
			return lastMinorWithLabel;
		}

		/// <summary>
		/// First checks that any translator delivery exists and returns -2 if not, then repeats the
		/// scan with a role filter and returns its -1 as is. Example: with minor 5 passing IsR1 and
		/// minor 2 passing IsTr, role 1000 returns 2.
		/// </summary>
		private int GetLastDeliveryVersion(TranslationDocument doc, ushort role)
		{
			int lastMinorWithLabel = getLastMinorWithLabel(doc, null, RentaZo.CoreStructures.Versioning.MinorCreationReason.TranslatorDelivery);
			if (lastMinorWithLabel == -1)
			{
				return -2;
			}
			// The cast expects each translator-delivery minor to carry
			// MinorVersionDetailsServerDelivery details; a Details object of another type makes it
			// throw InvalidCastException.
			lastMinorWithLabel = getLastMinorWithLabel(doc, (RentaZo.CoreStructures.Versioning.MinorVersionInfo mvi) => WasDeliveredInRole((RentaZo.CoreStructures.Versioning.MinorVersionDetailsServerDelivery)mvi.Details, role), RentaZo.CoreStructures.Versioning.MinorCreationReason.TranslatorDelivery);
			return lastMinorWithLabel;
		}

		/// <summary>
		/// Roles are tested against details.OldWorkflowStatus; an unknown role code throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		internal static bool WasDeliveredInRole(RentaZo.CoreStructures.Versioning.MinorVersionDetailsServerDelivery details, ushort role)
		{
			return role switch
			{
				1000 => RentaZo.CoreStructures.WorkflowStatuses.IsTr(details.OldWorkflowStatus), 
				2000 => RentaZo.CoreStructures.WorkflowStatuses.IsR1(details.OldWorkflowStatus), 
				3000 => RentaZo.CoreStructures.WorkflowStatuses.IsR2(details.OldWorkflowStatus), 
				_ => throw new ArgumentOutOfRangeException("role", role, null), 
			};
		}

		/// <summary>
		/// Walks from the current minor version down to 0 and returns the newest one that passes
		/// both tests, or -1. Its creation reason must be among labels (any reason when labels is
		/// null), and it must pass checkPredicate (no check when null). Example: current minor 6
		/// with deliveries at 5 and 2 returns 5.
		/// </summary>
		private int getLastMinorWithLabel(TranslationDocument doc, Predicate<RentaZo.CoreStructures.Versioning.MinorVersionInfo> checkPredicate, params RentaZo.CoreStructures.Versioning.MinorCreationReason[] labels)
		{
			for (int num = doc.DocVersion.CurrentMinorVersion; num >= 0; num--)
			{
				RentaZo.CoreStructures.Versioning.MinorVersionInfo minorVersionInfo = doc.DocVersion.GetMinorVersionInfo(num);
				if ((labels == null || Array.IndexOf(labels, minorVersionInfo.CreateReason) != -1) && (checkPredicate == null || checkPredicate(minorVersionInfo)))
				{
					return num;
				}
			}
			return -1;
		}
	}
}
