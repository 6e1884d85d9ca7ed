/*
 * Extends the group processing options with per-trans-unit values: maps of mark open and close
 * metadata, a maximum length and a key note. The constructor sets each of these once, and it hands
 * all remaining arguments unchanged to the base constructor.
 */
using System.Collections.Generic;
using System.Xml;

namespace RentaZo.DocConverters.MXLIFF
{
    public class TransUnitProcessingOptions : GroupProcessingOptions
    {
        public Dictionary<string, string> MarkOpenMetadata { get; private set; }
        public Dictionary<string, string> MarkCloseMetadata { get; private set; }

        public int MaxLength { get; private set; }

        public string KeyNote { get; private set; }
        
        /// <summary>
        /// The dictionaries are stored by reference as passed, so later changes by the caller show
        /// through these properties.
        /// </summary>
        public TransUnitProcessingOptions(XmlTextReader xmlReader, XmlTextWriter writer, XmlTextWriter tuWriter, PreviewCreator previewCreator, MXLIFFConfiguration configuration, int markNumber, int labelNumber, int groupId, int partLabel, int level, Dictionary<string, string> markOpenMetadata, Dictionary<string, string> markCloseMetadata, int maxLength, string keyNote) :
            base(xmlReader, writer, tuWriter, previewCreator, configuration, markNumber, labelNumber, groupId, partLabel, level)
        {
            MarkOpenMetadata = markOpenMetadata;
            MarkCloseMetadata = markCloseMetadata;
            MaxLength = maxLength;
            KeyNote = keyNote;
        }
    }
}
