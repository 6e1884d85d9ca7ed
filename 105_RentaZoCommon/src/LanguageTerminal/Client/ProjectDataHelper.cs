/*
 * Reads and writes the LT-DocumentInfo.xml file in a given project directory. Loading never
 * returns null: a missing file or a null deserialization result gives a fresh LTDocumentInfo with
 * an empty document list. Saving overwrites that file with the given object, and unlike the
 * preferences manager, nothing is cached in memory.
 */
using System.IO;
using Bridarix.Utils;
using RentaZo.Common.LanguageTerminal.Data;

namespace RentaZo.Common.LanguageTerminal.Client
{
    public class ProjectDataHelper
    {
        private static readonly string documentInfoFile = "LT-DocumentInfo.xml";

        public static LTDocumentInfo LoadDocumentInfoForProject(string projectDirectory)
        {
            string file = Path.Combine(projectDirectory, ProjectDataHelper.documentInfoFile);
            LTDocumentInfo documentInfo = null;
            if (SafeSaveLoadFileStream.FileExists(file))
            {
                documentInfo = SerializationHelper.DeserializeXMLFallbackToNullOnError <LTDocumentInfo>(file);
            }

            if (documentInfo == null)
            {
                documentInfo = new LTDocumentInfo();
            }

            return documentInfo;
        }

        public static void SaveDocumentInfoForProject(LTDocumentInfo documentInfo, string projectDirectory)
        {
            SerializationHelper.SerializeXML(documentInfo, Path.Combine(projectDirectory, ProjectDataHelper.documentInfoFile));
        }
    }
}
