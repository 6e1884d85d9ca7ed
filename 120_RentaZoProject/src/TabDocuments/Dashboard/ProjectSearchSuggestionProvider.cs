/*
 * Collects domain, client, project and subject values from project items and offers them back as
 * value suggestions for the matching search property. The sets drop duplicates as values are
 * added, and null or empty values are filtered out only when suggestions are produced.
 */
using RentaZo.Controls.WPF.Common.FreeTextSearchControl;
using RentaZo.Project.ProjectList;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Project.TabDocuments.Dashboard
{
    public class ProjectSearchSuggestionProvider : ISuggestionProvider
    {
        private HashSet<string> domainMetaValues = new HashSet<string>();
        private HashSet<string> clientMetaValues = new HashSet<string>();
        private HashSet<string> projectMetaValues = new HashSet<string>();
        private HashSet<string> subjectMetaValues = new HashSet<string>();

        public IEnumerable<Suggestion> GetSuggestions(string propertyId)
        {
            HashSet<string> valuesToSuggestFrom;
            switch (propertyId)
            {
                case "Client":
                    valuesToSuggestFrom = clientMetaValues; break;
                case "Domain":
                    valuesToSuggestFrom = domainMetaValues; break;
                case "Project":
                    valuesToSuggestFrom = projectMetaValues; break;
                case "Subject":
                    valuesToSuggestFrom = subjectMetaValues; break;
                // An unrecognized property id returns null rather than an empty list.
                default: return null;
            }

            List<Suggestion> result = new List<Suggestion>();
            result.AddRange(valuesToSuggestFrom.Where(s => !(string.IsNullOrEmpty(s))).Select(c => new Suggestion(SuggestionTypes.Value, c, 5)));
            return result;
        }

        /// <summary>
        /// Values accumulate across calls and are never cleared, so suggestions cover every item
        /// passed in so far.
        /// </summary>
        public void AddMetaValues(IEnumerable<ProjectItemViewModel> items)
        {
            foreach (ProjectItemViewModel item in items)
            {
                domainMetaValues.Add(item.MetaDomain);
                clientMetaValues.Add(item.MetaClient);
                projectMetaValues.Add(item.MetaProject);
                subjectMetaValues.Add(item.MetaSubject);
            }
        }
    }

}
