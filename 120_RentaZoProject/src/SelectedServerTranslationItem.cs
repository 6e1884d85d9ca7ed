/*
 * Holds one selected server translation entry: a display name, its document info and an optional
 * division. Only the second constructor can set a division.
 */
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.ProjectOperations.Assignment;

namespace RentaZo.Project
{
    internal class SelectedServerTranslationItem
    {
        public readonly string Name;
        public readonly ServerProjectTranslationDocInfo2 DocInfo;
        public readonly DocDivisionInfo2 DivisionInfo;
        
        /// <summary>
        /// True only when a non-null division was supplied, so passing null to the second
        /// constructor yields a whole-document item.
        /// </summary>
        public bool IsDocumentDivision => DivisionInfo != null;

        public SelectedServerTranslationItem(string name, ServerProjectTranslationDocInfo2 docInfo)
        {
            Name = name;
            DocInfo = docInfo;
            DivisionInfo = null;
        }

        public SelectedServerTranslationItem(string name, ServerProjectTranslationDocInfo2 docInfo,
            DocDivisionInfo2 divisionInfo, bool isLocked)
        {
            Name = name;
            DocInfo = docInfo;
            DivisionInfo = divisionInfo;
        }
    }
}
