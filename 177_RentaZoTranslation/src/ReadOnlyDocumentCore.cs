/*
 * Gives a read-only facade over a TranslationDocumentCore whose properties forward to the wrapped
 * core at call time, so later changes to the core show through. The tag definition, preview info,
 * LQA model and project directory are fixed at construction. Version history and the minimum
 * required content version are read from the core on each call.
 */
using System;
using System.Collections.Generic;
using Bridarix.Utils;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.Versioning;
using RentaZo.Common;

namespace RentaZo.Translation
{
	public sealed class ReadOnlyDocumentCore : IReadOnlyDocumentCore
	{
		/// <summary>
		/// A shared reference to the caller's core; every forwarding member reads it live.
		/// </summary>
		private readonly TranslationDocumentCore docCore;
		public readonly TagDefinition TagDefinition;
		public readonly ExternalPreviewInfo ExternalPreviewInfo;
		public readonly LQAModel LQAModel;
		public readonly string ProjectDirectory;

		public DocumentInfo DocumentInfo { get { return docCore.DocumentInfo; } }

		public string TargetLangCode { get { return docCore.TargetLangCode; } }

		public Guid DocumentGuid { get { return docCore.DocumentGuid; } }

		public string DocumentName { get { return docCore.DocumentName; } }

		public ViewSource ViewInfo { get { return docCore.ViewInfo; } }

		public bool IsView { get { return docCore.IsView; } }

		internal TranslationDocumentCore.DocumentSlices SlicesOfDocument { get { return docCore.SlicesOfDocument; } }

		public MajorVersionInfo DocVersion { get { return docCore.DocVersion; } }

		public DocumentDynamicInfo DynamicInfo { get { return docCore.DynamicInfo; } }

		public SegmentCounts SegmentStatistics { get { return docCore.SegmentStatistics; } }

		public bool NoSplitJoin { get { return docCore.NoSplitJoin; } }

		public bool SynchronizationInProgress { get { return docCore.SynchronizationInProgress; } }

		public int MajorVersion { get { return docCore.MajorVersion; } }

		public int MinorVersion { get { return docCore.MinorVersion; } }

		/// <summary>
		/// Read through DocumentInfo, not through a property of the core itself.
		/// </summary>
		public TimeStamp LastChanged { get { return docCore.DocumentInfo.LastChanged; } }

		public byte TranslationStatus { get { return docCore.TranslationStatus; } }

		public ReadOnlyRowCollection Rows { get { return docCore.Rows; } }

		/// <summary>
		/// Use this to access a row at any index.
		/// </summary>
		public TranslationRow this[int idx] { get { return docCore[idx]; } }

		/// <summary>
		/// Use this to get the number of the segments in this document.
		/// </summary>
		public int Length { get { return docCore.Length; } }

		/// <summary>
		/// Only the core and the tag definition are checked for null; the other arguments are
		/// stored as given.
		/// </summary>
		public ReadOnlyDocumentCore(TranslationDocumentCore docCore, string projectDirectory, TagDefinition tagDef, ExternalPreviewInfo externalPreviewInfo,
			 MajorVersionInfo docVerison, LQAModel lqaModel)
		{
			if (docCore == null) throw new ArgumentNullException("docCore");
			if (tagDef == null) throw new ArgumentNullException("tagDef");

			this.docCore = docCore;
			// Writes the version into the shared core, so constructing this wrapper changes
			// DocVersion for every holder of that core.
			this.docCore.DocVersion = docVerison;
			this.ProjectDirectory = projectDirectory;
			this.TagDefinition = tagDef;
			this.ExternalPreviewInfo = externalPreviewInfo;
			this.LQAModel = lqaModel;
		}

		/// <summary>
		/// Used in old UI (L2 adapter)
		/// </summary>
		internal List<TranslationRow> GetRowVersionHistory(Guid rowId)
		{
			return Versioning.LocalVersionHandler.GetRowVersionHistory(this.ProjectDirectory, this.docCore, rowId);
		}

		/// <summary>
		/// Explicit interface members: BirthId is reachable only through IReadOnlyDocumentCore, and
		/// the interface's Rows returns the same collection as the public Rows property.
		/// </summary>
		Guid IReadOnlyDocumentCore.BirthId { get { return this.docCore.DocumentInfo.StaticInfo.BirthId; } }

		IReadOnlyCollection<TranslationRow> IReadOnlyDocumentCore.Rows { get { return this.Rows; } }

		public void GetDocumentErrorWarningCount(out Int32 errors, out Int32 warnings, out Int32 unconfirmed, out Int32 empty)
		{
			docCore.GetDocumentErrorWarningCount(out errors, out warnings, out unconfirmed, out empty);
		}

		public MinRequiredVersion GetMinimumRequiredContentVersion()
		{
			// Returns the version only; the dirty flag is not exposed here.
			return this.docCore.MinRequiredContentVersion.Version;
		}
	}
}
