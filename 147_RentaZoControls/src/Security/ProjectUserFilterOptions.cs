using System.Collections.Generic;

namespace RentaZo.Controls.Security
{
    public class ProjectUserFilterOptions
    {
        public bool AlwaysShowMembers;

        // Filtering by origin
        public bool ShowLTUsers;
        public bool ShowServerUsers;

        // Filtering by language pairs
        public bool FilterByProjectLanguagePairs;
        public string SrcLangCode;
        public List<string> TrgLangCodes;

        // Filtering by text
        public bool FilterByText;
        /// <summary>
        /// Searched for in the lowercased name and description exactly as given, so pass it in
        /// lowercase.
        /// </summary>
        public string FilterText;
    }
}
