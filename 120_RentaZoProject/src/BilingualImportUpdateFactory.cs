using System;
using System.Globalization;
using RentaZo.Common;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.LogicAndData.BilingualImportExport;
using RentaZo.Translation;

namespace RentaZo.Project
{
	/// <summary>
	/// Chooses the bilingual importer for a file extension; each public overload sets only the
	/// context object its caller has.
	/// </summary>
	public static class BilingualImportUpdateFactory
	{
		private static IBilingualImporterSupportsUpdate CreateImporter(
			string fileName, 
			string fileExt, 
			string projectDirectory,
			IProgressListener progressListener,
			ProgressForm progressForm,
			ProjectDocument projectDocument,
			ServerProjectDocument serverProjectDocument,
			ServerProjectDetailedInfo serverProjectDetailedInfo,
			ServerProjectInfo serverProjectInfo)
		{
			// Invariant lowering makes the extension match culture-independent, so ".XLIFF" still
			// matches ".xliff".
			fileExt = fileExt.ToLower(CultureInfo.InvariantCulture);
			if (fileExt == ".mbd")
			{
				return new BiLingImporter(fileName, projectDirectory, progressListener);
			}
			else if (Array.IndexOf(BilingualImportUpdateFactory.xliffExts, fileExt) != -1)
			{
				return new BiLingXliffImporter(fileName, fileExt, projectDirectory, progressListener);
			}
			else if (Array.IndexOf(rtfExts, fileExt) != -1)
			{
				return new RtfImportUpdaterWrapper(fileName, projectDirectory, progressForm, progressListener, projectDocument,
					serverProjectDocument, serverProjectDetailedInfo, serverProjectInfo);
			}
			
			// Throws for any other extension, so the null return is never reached.
			AsyncProcessingBase.ProcessingNoncriticalException.Throw("Unexpected extension, cannot import bilingual document from this file type.");
			// This statement will not be executed. Just to please ReSharper.
			return null;
		}
		
		/// <summary>
		/// Create a new importer(of 2 column RTF or MBD) that supports updating an existing document.
		/// </summary>
		public static IBilingualImporterSupportsUpdate CreateImporter(
			string fileName, 
			string fileExt, 
			IProgressListener progressListener,
			ProgressForm progressForm,
			ProjectDocument projectDoc)
		{
			return BilingualImportUpdateFactory.CreateImporter(fileName, fileExt, projectDoc.ProjectDirectory, 
				progressListener, progressForm, projectDoc, null, null, null);
		}

		/// <summary>
		/// Create a new importer(of 2 column RTF or MBD) that supports updating an existing document.
		/// </summary>
		public static IBilingualImporterSupportsUpdate CreateImporter(
			string fileName, 
			string fileExt, 
			IProgressListener progressListener,
			ProgressForm progressForm,
			ServerProjectDocument serverProjectDocument,
			ServerProjectDetailedInfo serverProjectDetailedInfo)
		{
			return BilingualImportUpdateFactory.CreateImporter(fileName, fileExt, serverProjectDetailedInfo.ServerProjectInfo.ProjectDirectory,
				progressListener, progressForm, null, serverProjectDocument, serverProjectDetailedInfo, null);
		}

		/// <summary>
		/// Create a new importer(of 2 column RTF or MBD) that supports updating an existing SP document and it's not yet sent to the server SP.
		/// </summary>
		public static IBilingualImporterSupportsUpdate CreateImporter(
			string fileName, 
			string fileExt, 
			IProgressListener progressListener,
			ProgressForm progressForm,
			ServerProjectDetailedInfo serverProjectDetailedInfo,
			string projectDirectory )
		{
			return BilingualImportUpdateFactory.CreateImporter(fileName, fileExt, projectDirectory,
				progressListener, progressForm, null, null, serverProjectDetailedInfo, null);
		}

		/// <summary>
		/// Create a new importer(of 2 column RTF or MBD) that supports updating an existing SP document and it's not yet sent to the server AC.
		/// </summary>
		public static IBilingualImporterSupportsUpdate CreateImporter(
			string fileName, 
			string fileExt, 
			IProgressListener progressListener,
			ProgressForm progressForm,
			ServerProjectInfo serverProjectInfo,
			string projectDirectory  )
		{
			return BilingualImportUpdateFactory.CreateImporter(fileName, fileExt, projectDirectory,
				progressListener, progressForm, null, null,  null, serverProjectInfo);
		}
		
		/// <summary>
		/// These are public and changeable, so adding or removing an entry changes which importer
		/// is picked.
		/// </summary>
		public static string[] xliffExts = new string[] { ".xlf", ".xlif", ".xliff", ".xlz" };

		public static string[] rtfExts = new string[] { ".rtf", ".doc", ".bak" };
	}
}
