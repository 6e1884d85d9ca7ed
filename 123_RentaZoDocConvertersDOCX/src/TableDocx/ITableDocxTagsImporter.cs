using Aspose.Words;
using RentaZo.Activator.Common;
using RentaZo.CoreStructures;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace RentaZo.DocConverters.DOCX.TableDocx
{
    /// <summary>
    /// interface for importing formatted tags in a table cell string
    /// </summary>
    public interface ITableDocxTagsImporter
    {
        /// <summary>
        /// Get the matches from the content. The content should be a concatenation of the runCandidates, so there is no limitation to the beginning of the content.
        /// </summary>
        MatchCollection GetTagMatches(string content);

        /// <summary>
        /// Appends the content with its tags to the builder and returns one bidi flag per appended
        /// element.
        /// </summary>
        IReadOnlyCollection<bool> HandleTags(string content, SegmentBuilder segmentBuilder, MatchCollection matches, Font font, RentaZoVersion creatorMQVersion);
    }
}
