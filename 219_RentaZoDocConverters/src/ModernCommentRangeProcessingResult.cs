using RentaZo.DocConverters.OpenXML.Common;
using System.Collections.Generic;

namespace RentaZo.DocConverters
{
    /// <summary>
    /// Modern comment range processing result.
    /// </summary>
    public class ModernCommentRangeProcessingResult
    {
        /// <summary>
        /// Parsed objects.
        /// </summary>
        public List<ITransUnitObject> TransUnitObjects;
        /// <summary>
        /// Dictionary of spmkid-trans unit relations.
        /// </summary>
        public Dictionary<string, List<string>> RelationBetweenTextBoxAndTransUnits;
        /// <summary>
        /// Processed paragraph text length.
        /// </summary>
        public int ProcessedParagraphTextLength;
        /// <summary>
        /// Creates a processing result object.
        /// </summary>
        /// <param name="transUnitObjects">Parsed objects.</param>
        /// <param name="relationBetweenTextBoxAndTransUnits">Dictionary of spmkid-trans unit relations.</param>
        /// <param name="processedParagraphTextLength">Processed paragraph text length.</param>
        public ModernCommentRangeProcessingResult( List<ITransUnitObject> transUnitObjects, Dictionary<string, List<string>> relationBetweenTextBoxAndTransUnits, int processedParagraphTextLength)
        {
            // Holds the same list and dictionary instances the options carried, now holding the
            // inserted markers and the new relation.
            TransUnitObjects = transUnitObjects;
            RelationBetweenTextBoxAndTransUnits = relationBetweenTextBoxAndTransUnits;
            // Feed this value into the next paragraph's options for the same text box.
            ProcessedParagraphTextLength = processedParagraphTextLength;
        }
    }
}
