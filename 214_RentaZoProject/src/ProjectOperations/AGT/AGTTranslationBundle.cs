using RentaZo.CoreStructures;
using RentaZo.MTInterfaces;

namespace RentaZo.Project.ProjectOperations.AGT
{
    /// <summary>
    /// A <see cref="TranslationBundle"/> that also holds the document row index.
    /// </summary>
    public class AGTTranslationBundle : RentaZo.MTInterfaces.TranslationBundle
    {
        /// <summary>
        /// Creates and instance of the class.
        /// </summary>
        /// <param name="documentRowIndex">Document row index</param>
        public AGTTranslationBundle(int documentRowIndex)
        {
            // Kept so results can be matched back to the document row.
            this.DocumentRowIndex = documentRowIndex;
        }

        /// <summary>
        /// Document row index
        /// </summary>
        public int DocumentRowIndex { get; }
    }
}
