using System.Collections.Generic;

namespace RentaZo.Translation
{
    /// <summary>
    /// IgnoreList representation
    /// </summary>
    public class IgnoreListInfo
    {
        public List<string>  words;
        public string fileName;
        public string listName;
        public string langAndCountry;
        
        /// <summary>
        /// Associates an IgnoreList with a FileName, a ListName and a language and Country descriptor
        /// </summary>
        /// <param name="words">The words of the list</param>
        /// <param name="fileName">The file name of the list</param>
        /// <param name="listName">The name of the list</param>
        /// <param name="langAndCountry">Language and Country descriptor</param>
        public IgnoreListInfo(string[] words, string fileName, string listName, string langAndCountry)
        {
            this.words = new List<string>();
            foreach (string s in words)
            {
                this.words.Add(s);
            }
            this.fileName         = fileName;
            this.listName         = listName;
            this.langAndCountry   = langAndCountry;
        }
        /// <summary>
        /// Used by the serializations procedure.
        /// </summary>
        public IgnoreListInfo()
        {
        }
    }
}
