/*
 * Passes a server project document import, in one of four modes, on to ServerProjectDocOperations,
 * and can remove the shared temporary import folder.
 */
using System.IO;

using RentaZo.Activator.Common;
using RentaZo.Networking.Common.ServerProject;

using System.Windows.Forms;

namespace RentaZo.Networking.Client.ServerProject
{
	public class SPTranslationDocImportController
	{
		public enum ImportModeEnumSP 
		{
			Normal, ImportAs, Bilingual, ImportFolder
		}

		/// <summary>
		/// Fixed folder under the system temp path, shared by all imports; CleanupTempDirs removes
		/// it with all its contents.
		/// </summary>
		public static readonly string importDirectory = System.IO.Path.Combine(System.IO.Path.GetTempPath(), @"RentaZoServerProjectImports\");

		public static void Execute(Form ownerForm, ImportModeEnumSP importMode, ServerProjectDetailedInfo projectDetailedInfo)
		{
            ServerProjectDocOperations.Instance.raiseServerProjectImportDocument(ownerForm, importMode, projectDetailedInfo);
		}

		// Deletes the temporary source file directory.
		// This doesn't guarantee deletion (concurrent use of the directory may prohibit it).
		public static void CleanupTempDirs()
		{
			if (Directory.Exists(importDirectory))
			{
				try { Directory.Delete(importDirectory, true); }
				catch { }
			}
		}
	}
}
