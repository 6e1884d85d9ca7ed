/*
 * Applies a pending move of the local resource folder and, once the move finishes, commits the new
 * folder and saves it.
 */
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.GUI;

namespace RentaZo.Controls.ResFx
{
  public class LightResourcePathChanger
  {
    /// <summary>
    /// Static so the finish callback sees the folder chosen here.
    /// </summary>
    private static string newFolder;

    public static void CheckIfPathChangeIsPendingAndExecute()
    {
      newFolder = LightResourcePath.Instance.PendingLocalResourcePath;

      string oldFolder = LightResourcePath.Instance.GetLocalResourcePathOrDefault();

      // If the target holds files, only a warning is shown and the pending entry stays set.
      if (ResourcePathChanger.IsDirectoryEmpty(newFolder))
      {
        ResourcePathChanger.CheckIfPathChangeIsPendingAndExecute(newFolder, oldFolder, OnPathChangeFinished);
      }
      else
      {
        string message = RentaZoResourceManager.Instance.GetString("ResourcePathChanger.NewFolderNotEmpty.LightResources");
        Splash.ShowMessageBox(message, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
      }
    }

    private static void OnPathChangeFinished()
    {
      LightResourcePath.Instance.LocalResourcePath = newFolder;
      LightResourcePath.Instance.PendingLocalResourcePath = null;
      LightResourcePath.Save();
    }
  }
}
