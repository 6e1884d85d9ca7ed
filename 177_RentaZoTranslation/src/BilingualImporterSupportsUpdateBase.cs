using System;
using RentaZo.Common;
using RentaZo.Common.Interfaces;
using IDocumentInfo = RentaZo.CoreStructures.IDocumentInfo;
using TranslationDocInfo = RentaZo.Project.ProjectTranslationDocumentInfo; // the project's document record of the current model, as 120's built importer interface (177's older TranslationDocInfo is out, see 022's csproj)

namespace RentaZo.Translation.Legacy
{
	/// <summary>
	/// This base class is useful for derived classes that are only interested partly 
	/// in the interface features that allow updating an existing document from a 
	/// bilingual.
	/// </summary>
	public class BilingualImporterSupportsUpdateBase : IBilingualImporterSupportsUpdate
	{
		#region IBilingualImporterSupportsUpdate methods

		/// <summary>
		/// Whether there are further files to import from. Returns false by default. 
		/// </summary>
		public virtual bool HasMoreFiles
		{
			get { return false; }
		}

		/// <summary>
		/// Document info about the last imported document. Returns null by default. 
		/// </summary>
		public virtual TranslationDocInfo TranslationDocInfo
		{
			get { return null; }
		}

		/// <summary>
		/// Does nothing.
		/// </summary>
		public virtual void PrepareImport()
		{
		}

		/// <summary>
		/// Does nothing.
		/// </summary>
		/// <param name="tdi">Found document info.</param>
		public virtual void FoundMatchingDocument(IDocumentInfo tdi)
		{
		}

		/// <summary>
		/// Does nothing.
		/// </summary>
		public virtual void BeginImport()
		{
		}

		/// <summary>
		/// Does nothing.
		/// </summary>
		public virtual void FinishImportAfterUpdatedDoc()
		{
		}

		/// <summary>
		/// Does nothing.
		/// </summary>
		public virtual void FinishImportAfterNewDoc()
		{
		}

		/// <summary>
		/// True by default.
		/// </summary>
		public virtual bool PreferUpdateDocumentSegmentBySegment
		{
			get { return true; }
		}

		/// <summary>
		/// False by default.
		/// </summary>
		public virtual bool StrictUpdate
		{
			get { return false; }
		}

		/// <summary>
		/// False by default.
		/// </summary>
		public virtual bool SilentUpdate
		{
			get { return false; }
		}

		#endregion

		#region IDisposable methods

		/// <summary>
		/// Does nothing by default. 
		/// </summary>
		public virtual void  Dispose()
		{
		}

		#endregion
	}
}
