/*
 * Holds an export path and filter name, set once in the constructor and exposed through read-only
 * properties, with no validation or null checks.
 */
using RentaZo.Project.Logic;

namespace RentaZo.Project.TranslationDocImportExport
{
    internal class DocExportUnitOptions
    {
        /// <summary>
        /// Neither field is reassigned after construction.
        /// </summary>
        private string path;
        private string filterName;

        public DocExportUnitOptions(string path, string filterName)
        {
            this.path = path;
            this.filterName = filterName;
        }

        public string Path
        {
            get
            {
                return path;
            }
        }

        public string FilterName
        {
            get
            {
                return filterName;
            }
        }
    }
}
