using System;
using System.IO.Abstractions;
using System.Runtime.Serialization;
using RentaZo.CoreStructures;

namespace RentaZo.DocConverterFramework.Sdk
{

	public class ExportTask
	{
		#region public enum ExportStatus { Successful, Error }
		public enum ExportStatus
		{
			Successful,
			Error
		}
		#endregion
		#region public readonly ReadOnlyRowCollection Rows
		/// <summary>
		/// Segmented rows of the source document; the Target of each row holds the translation.
		/// </summary>
		public readonly ReadOnlyRowCollection Rows;
		#endregion
		#region public readonly string FilterName
		public readonly string FilterName;
		#endregion
		#region public readonly string SkeletonDir
		public readonly string SkeletonDir;
		#endregion
		#region public readonly string TargetPath
		public readonly string TargetPath;
		#endregion
		#region public DocumentExportInfo DocumentExportInfo
		public readonly DocumentExportInfo DocumentExportInfo;
		#endregion
		#region public enum SourceExportModes { Target, Source }
		public enum SourceExportModes
		{
			Target, Source
		}
		public readonly SourceExportModes SourceExportMode;
		#endregion
		#region public ExportStatus Status
		public ExportStatus Status;
		#endregion
		#region public Exception ExportError
		public Exception ExportError;
		#endregion
		#region public TagDefinition TagDefinition
		public TagDefinition TagDefinition;
		#endregion
		#region public ExportUnfinishedDocumentOptions UnfinishedDocumentOptions
		public ExportUnfinishedDocumentOptions UnfinishedDocumentOptions;
		#endregion
		/// <summary>
		/// The file system is not serialized; after deserialization it must be set again.
		/// </summary>
		[IgnoreDataMember]
		public IFileSystem FileSystem { get; set; } = DocConverterFileSystem.Default;
		#region public ExportTask(ReadOnlyRowCollection rows, string filterName, string targetPath, string skeletonDir, DocumentExportInfo documentExportInfo, TagDefinition tagDefinition, ExportUnfinishedDocumentOptions unfinishedDocumentOptions, SourceExportModes sourceExportMode = SourceExportModes.Target)
		/// <summary>
		/// Initializes a new instance of ExportTask.
		/// </summary>
		/// <param name="rows">
		/// Segmented rows of the source document. The Target property
		/// represents the translation.
		/// </param>
		/// <param name="filterName">
		/// RentaZo-internal file type name; for example, Microsoft Office
		/// Word or plain text.
		/// </param>
		/// <param name="targetPath">
		/// File system path for the target document.
		/// </param>
		/// <param name="skeletonDir">
		/// File system path to a directory containing skeleton files
		/// associated with the exported document. Can be null or empty
		/// string.
		/// </param>
		/// <param name="documentExportInfo">
		/// Information about the document being exported.
		/// </param>
		/// <param name="tagDefinition">
		/// The tag definition associated with the exported document.
		/// </param>
		public ExportTask(
			ReadOnlyRowCollection rows,
			string filterName,
			string targetPath,
			string skeletonDir,
			DocumentExportInfo documentExportInfo,
			TagDefinition tagDefinition,
			ExportUnfinishedDocumentOptions unfinishedDocumentOptions,
			SourceExportModes sourceExportMode = SourceExportModes.Target)
		{
			this.Rows = rows;
			this.TargetPath = targetPath;
			this.SkeletonDir = skeletonDir;
			this.DocumentExportInfo = documentExportInfo;
			this.FilterName = filterName;
			this.TagDefinition = tagDefinition;
			this.UnfinishedDocumentOptions = unfinishedDocumentOptions;
			SourceExportMode = sourceExportMode;
		}
		#endregion
	}

	/// <summary>
	/// The options that say how unfinished or faulty rows are filled in on export.
	/// </summary>
	public class ExportUnfinishedDocumentOptions
	{
		public readonly bool CopySourceToEmptyTarget;
		public readonly bool FixFaultyTargetsByAddingMissingTags;
		public readonly bool RevertFaultyTargetsToSource;
		public readonly bool CopySourceToUnconfirmedRows;

		public ExportUnfinishedDocumentOptions(bool copySourceToEmptyTarget, bool fixFaultyTargetsByAddingMissingTags, bool revertFaultyTargetsToSource, bool copySourceToUnconfirmedRows)
		{
			// Adding the missing tags and reverting to source are two ways of handling the same
			// faulty targets, so at most one of them may be chosen; asking for both throws.
			if (fixFaultyTargetsByAddingMissingTags & revertFaultyTargetsToSource)
			{
				throw new ArgumentException("Either fixFaultyTargetsByAddingMissingTags or revertFaultyTargetsToSource.");
			}
			CopySourceToEmptyTarget = copySourceToEmptyTarget;
			FixFaultyTargetsByAddingMissingTags = fixFaultyTargetsByAddingMissingTags;
			RevertFaultyTargetsToSource = revertFaultyTargetsToSource;
			CopySourceToUnconfirmedRows = copySourceToUnconfirmedRows;
		}

		public static ExportUnfinishedDocumentOptions NoChange()
		{
			return new ExportUnfinishedDocumentOptions(false, false, false, false);
		}

		public static ExportUnfinishedDocumentOptions DefaultFix()
		{
            // Copies the source into empty targets and reverts faulty targets to the source;
            // unconfirmed rows are left unchanged.
            return new ExportUnfinishedDocumentOptions(true, false, true, false);

		}
	}
}
