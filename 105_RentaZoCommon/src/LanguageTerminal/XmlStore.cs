/*
 * Keeps one object of type T in memory and moves it to and from an XML file at a given path. Load
 * reads the file only once, and Commit writes the current data back.
 */
using Bridarix.Utils;

namespace RentaZo.Common.LanguageTerminal
{
    public class XmlStore<T> where T : class
    {
        #region Construction

        public XmlStore(string filename)
        {
            this.filename = filename;
        }
        #endregion

        #region Fields

        private string filename;
        protected T data;

        /// <summary>
        /// Static, so it is shared by every store with the same T, even when their files differ.
        /// </summary>
        private static object classSyncRoot = new object();

        #endregion


        #region Methods

        public void Commit()
        {
            lock (classSyncRoot)
            {
                SerializationHelper.SerializeXML(data, filename);
            }
        }

        public void Load()
        {
            if (data == null)
            {
                lock (classSyncRoot)
                {
                    // Checked again under the lock so that concurrent first calls read the file
                    // only once; without a file, data stays null.
                    if (data == null && SafeSaveLoadFileStream.FileExists(filename))
                    {
                        data = SerializationHelper.DeserializeXMLFallbackToNullOnError<T>(filename);
                    }
                }
            }
        }

        #endregion

    }
}
