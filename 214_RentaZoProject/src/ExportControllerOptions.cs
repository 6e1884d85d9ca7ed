/*
 * Holds export settings as public fields that callers set directly. Most fields start at their
 * type default, while embedded-object export starts on and unfinished-document handling, font
 * substitution and comment export start from library-provided defaults.
 */
using RentaZo.Activator.Common;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.Project
{
	public class ExportControllerOptions 
	{
		public string UserName;
		public RentaZoVersion CurrentVersion;
		public bool IncludeTranslatedEmbeddedObjects = true;
		public DocumentExportInfo.TrackChangesExport TrackChangesExport;
		public ExportUnfinishedDocumentOptions UnfinishedOptions = ExportUnfinishedDocumentOptions.DefaultFix();
		public BilingualExportOption BilingOptions;
		/// <summary>
		/// Starts as empty substitution data rather than null.
		/// </summary>
		public RentaZo.DocConverterFramework.Sdk.FontSubstitution.FontSubstitutionData FontSubstitution = RentaZo.DocConverterFramework.Sdk.FontSubstitution.FontSubstitutionData.CreateEmptyData();
		public RentaZo.DocConverterFramework.Sdk.XmlUtils.LeverageExportOptions XmlLeverage;
		public bool SourceExport;
		public DocumentExportInfo.CommentExportBehaviourInfo CommentExport = DocumentExportInfo.CommentExportBehaviourInfo.DefaultCommentExportBehaviour;
	}
}
