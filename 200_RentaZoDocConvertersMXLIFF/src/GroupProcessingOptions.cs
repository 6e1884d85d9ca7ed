/*
 * Carries an XML reader, two XML writers, a preview creator, the MXLIFF configuration and five
 * integer values (mark and label numbers, group id, part label and level) as a single object.
 * Every property has a private setter and is assigned only in the constructor, so these values
 * cannot be changed through this class after it is created.
 */
using System.Xml;

namespace RentaZo.DocConverters.MXLIFF
{
    public class GroupProcessingOptions
    {
		public XmlTextReader XmlReader { get; private set; }
        public XmlTextWriter Writer { get; private set; }
		public XmlTextWriter TuWriter { get; private set; }
		public PreviewCreator PreviewCreator { get; private set; }
        public MXLIFFConfiguration Configuration { get; private set; }
		public int MarkNumber { get; private set; }
		public int LabelNumber { get; private set; }
		public int GroupId { get; private set; }
		public int PartLabel { get; private set; }
		public int Level { get; private set; }

		public GroupProcessingOptions(XmlTextReader xmlReader, XmlTextWriter writer, XmlTextWriter tuWriter, PreviewCreator previewCreator, MXLIFFConfiguration configuration, int markNumber, int labelNumber, int groupId, int partLabel, int level)
        {
            XmlReader = xmlReader;
            Writer = writer;
			TuWriter = tuWriter;
			PreviewCreator = previewCreator;
			Configuration = configuration;
		    MarkNumber = markNumber;
		    LabelNumber = labelNumber;
		    GroupId = groupId;
		    PartLabel = partLabel;
		    Level = level;
		}
    }
}
