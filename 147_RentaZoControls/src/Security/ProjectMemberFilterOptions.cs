/*
 * Holds settings for filtering a project member list: which member kinds to show, a source and
 * target language filter, and a text filter.
 */
using System.Collections.Generic;
using RentaZo.Security;

namespace RentaZo.Controls.Security
{
    public class ProjectMemberFilterOptions
    {
        public bool AlwaysShowMembers;
        public bool ShowServerUsers;
        public bool ShowSubvendors;
        public bool FilterByProjectLanguagePairs;
        public string SrcLangCode;
        public List<string> TrgLangCodes;
        public bool FilterByText;
        public string FilterText;        
    }
}
