/*
 * Loads and saves two per-project XML files through one static ProjectDataFileHelper per file:
 * LT-DocumentInfo.xml for document info and LTLocalCopyData.xml for local copy data. Each method
 * forwards only the project directory, and for saves the data, to the matching helper, so the file
 * names live in the two static fields.
 */
using RentaZo.Common.LanguageTerminal.Data;
using RentaZo.Controls.LanguageTerminal.PersistedData;
using RentaZo.Controls.Utils;

namespace RentaZo.Controls.LanguageTerminal.Preferences
{
  public class ProjectDataHelper
  {
    private readonly static ProjectDataFileHelper<LTDocumentInfo> documentInfoHelper = new ProjectDataFileHelper<LTDocumentInfo>("LT-DocumentInfo.xml");
    private readonly static ProjectDataFileHelper<LTLocalCopyData> localCopyDataHelper = new ProjectDataFileHelper<LTLocalCopyData>("LTLocalCopyData.xml");


    public static LTDocumentInfo LoadDocumentInfoForProject(string projectDirectory)
    {
      return documentInfoHelper.LoadData(projectDirectory);
    }


    public static void SaveDocumentInfoForProject(LTDocumentInfo documentInfo, string projectDirectory)
    {
      documentInfoHelper.SaveData(documentInfo, projectDirectory);
    }


    public static LTLocalCopyData LoadLocalCopyData(string projectDirectory)
    {
      return localCopyDataHelper.LoadData(projectDirectory);
    }


    public static void SaveLocalCopyData(LTLocalCopyData documentInfo, string projectDirectory)
    {
      localCopyDataHelper.SaveData(documentInfo, projectDirectory);
    }
  }
}
