/*
 * Holds two optional settings; each stays null until a value is assigned.
 */
using RentaZo.Project.ProjectOperations.AGT;

namespace RentaZo.Project.TabDocuments
{
    public class AGTGeneralSettings
    {
        public bool? PreferTBHits { get; set; }

        public AGTFormalityParameter? Formality { get; set; }
    }
}
