using RentaZo.DocConverters.OpenXML.Common;
using System.Collections.Generic;

namespace RentaZo.DocConverters
{
    /// <summary>
    /// Modern comment range processing options.
    /// </summary>
    public class ModernCommentRangeOptions
    {
        /// <summary>
        /// Unique id.
        /// </summary>
        public long ID;
        /// <summary>
        /// Last seen textbox (SpMkId) id.
        /// </summary>
        public int LastSeenTextBoxIdentifier;
        /// <summary>
        /// Actual processed file.
        /// </summary>
        public string ActualProcessedFile;
        /// <summary>
        /// List of modern comment-slide relation informations.
        /// </summary>
        public List<ModernCommentSlideRelationshipInformation> ModernCommentSlideMappings;
        /// <summary>
        /// List of modern comment informations.
        /// </summary>
        public List<ModernCommentInformation> ModernCommentInformationList;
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
        /// Creates plain comment range options.
        /// </summary>
        /// <param name="id">Unique id.</param>
        /// <param name="lastSeenTextBoxIdentifier">Last seen textbox (SpMkId) id.</param>
        /// <param name="actualProcessedFile">Actual processed file.</param>
        /// <param name="modernCommentSlideMappings">List of modern comment-slide relation informations.</param>
        /// <param name="modernCommentInformationList">List of modern comment informations.</param>
        /// <param name="transUnitObjects">Parsed objects.</param>
        /// <param name="relationBetweenTextBoxAndTransUnits">Dictionary of spmkid-trans unit relations.</param>
        /// <param name="processedParagraphTextLength">Processed paragraph text length.</param>
        public ModernCommentRangeOptions(long id, int lastSeenTextBoxIdentifier,string actualProcessedFile, List<ModernCommentSlideRelationshipInformation> modernCommentSlideMappings, List<ModernCommentInformation> modernCommentInformationList,
            List<ITransUnitObject> transUnitObjects, Dictionary<string, List<string>> relationBetweenTextBoxAndTransUnits, int processedParagraphTextLength)
        {
            // Fields are stored as given; the lists and dictionary are shared with the caller and
            // changed in place by the helper.
            ID = id;
            LastSeenTextBoxIdentifier = lastSeenTextBoxIdentifier;
            ActualProcessedFile = actualProcessedFile;
            ModernCommentSlideMappings = modernCommentSlideMappings;
            ModernCommentInformationList = modernCommentInformationList;
            TransUnitObjects = transUnitObjects;
            RelationBetweenTextBoxAndTransUnits = relationBetweenTextBoxAndTransUnits;
            // Running character offset within the current text box, counting earlier paragraphs
            // plus one break each; pass back the value from the previous result to keep positions
            // aligned.
            ProcessedParagraphTextLength = processedParagraphTextLength;
        }
    }
}
