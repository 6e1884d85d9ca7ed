using System.IO;
using Bridarix.Utils;

namespace RentaZo.Controls.Utils
{
    /// <summary>
    /// Written from its callers (no part holds it): loads and saves one XML data file of a fixed name in a project directory
    /// (147 ProjectDataHelper, 120 TransPDFTaskManager), as 105's older LanguageTerminal ProjectDataHelper does for LT-DocumentInfo.xml.
    /// </summary>
    public class ProjectDataFileHelper<T> where T : class, new()
    {
        private readonly string fileName;

        public ProjectDataFileHelper(string fileName)
        {
            this.fileName = fileName;
        }

        /// <summary>
        /// Never returns null: a missing or unreadable file yields a new T.
        /// </summary>
        public T LoadData(string projectDirectory)
        {
            string file = Path.Combine(projectDirectory, fileName);
            T data = null;
            if (SafeSaveLoadFileStream.FileExists(file))
            {
                data = SerializationHelper.DeserializeXMLFallbackToNullOnError<T>(file);
            }

            if (data == null)
            {
                data = new T();
            }

            return data;
        }

        public void SaveData(T data, string projectDirectory)
        {
            SerializationHelper.SerializeXML(data, Path.Combine(projectDirectory, fileName));
        }
    }
}
