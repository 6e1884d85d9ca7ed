/*
 * Shows an open-file dialog for importable document types and returns the chosen paths, or null if
 * the user cancels or picks nothing. It opens in the remembered document folder when that folder
 * exists. On success it stores the first file's folder as the new remembered folder.
 */
using System.IO;
using System.Windows.Forms;
using RentaZo.Common.Activation;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.DocConverterFramework;

namespace RentaZo.Controls
{
	public static class GetImportableFileNames
	{
		public static string[] ShowOpenFileDialogAndGetFileNames(IWin32Window owner, bool multiSelect = true)
		{
			string[] array;
			using (OpenFileDialog openFileDialog = new OpenFileDialog())
			{
				if (Directory.Exists(UserApplicationData.Instance.DocumentPath))
				{
					openFileDialog.InitialDirectory = UserApplicationData.Instance.DocumentPath;
				}
				// When this activation check returns 202, only one file can be picked, whatever
				// multiSelect asks for.
				if (ActivationHandler.GetAuthCode(27) == 202)
				{
					openFileDialog.Multiselect = false;
				}
				else
				{
					openFileDialog.Multiselect = multiSelect;
				}
				openFileDialog.CheckFileExists = true;
				openFileDialog.CheckPathExists = true;
				openFileDialog.RestoreDirectory = true;
				openFileDialog.ShowHelp = false;
				openFileDialog.DereferenceLinks = true;
				int filterIndex;
				// The converter factory supplies both the filter string and the index of the entry
				// to preselect.
				openFileDialog.Filter = DocumentConverterFactory.GetFileFilters(true, true, out filterIndex);
				openFileDialog.FilterIndex = filterIndex;
				if (openFileDialog.ShowDialog(owner) != DialogResult.OK || openFileDialog.FileNames.Length == 0)
				{
					array = null;
				}
				else
				{
					if (openFileDialog.FileNames.Length != 0)
					{
						UserApplicationData.Instance.DocumentPath = Path.GetDirectoryName(openFileDialog.FileNames[0]);
					}
					array = openFileDialog.FileNames;
				}
			}
			return array;
		}
	}
}
