using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Aspose.Diagram;

namespace RentaZo.DocConverters.Visio
{
    /// <summary>
    /// This class holds all the actual translatable information in a Page. 
    /// </summary>
    public class ReadablePage
    {
        private Dictionary<long, ReadableShape> dReadableShapes;

        internal List<ReadableShape> ReadableShapes { get; private set; }

        private long pageID = long.MinValue;

        public ReadablePage(Page page, FormatHandler fHandler)
        {
            pageID = page.ID;

            // The shape list is built while the Aspose page is loaded. Translated text is later
            // written back through the shape references kept in each ReadableShape.
            processShapesOnPage(page, fHandler);
        }

        private ReadablePage() {}

        public long ID { get { return pageID; } }

        /// <summary>
        /// Gets all the shapes of the page including sub-shapes.
        /// Each shape is stored as a ReadableShape in the list of ReadableShapes, all the ReadablesShapes 
        /// will also contain their subshapes as ReadableShapes. We ignore some shapes if they are
        /// adding no extra information. e.g. if the exact same shape is repeated consecutively, in some 
        /// cases this indicates an annotated comment instead of an actual shape. 
        /// </summary>
        private void processShapesOnPage(Page page, FormatHandler fHandler)
        {
            ReadableShapes = new List<ReadableShape>();
            dReadableShapes = new Dictionary<long, ReadableShape>();

            // Store first instances of shapes to ensure ignoring immediately
            // repeated shapes with same guid (wrongly used annotations?).
            Guid previousUniqueID = Guid.Empty;

            foreach (Shape shape in page.Shapes)
            {
                // The ReadableShape is built before the duplicate check so its text, nested
                // shapes, screen tip and comments can be inspected.
                ReadableShape rShape = new ReadableShape(shape, fHandler);

                // Applying this logic only to unsuitable annotations! Other twin shapes that are fine need to be detected as such too!
                if (previousUniqueID != Guid.Empty && previousUniqueID == shape.UniqueID &&
                    rShape.RawText == null)
                {
                    // Skipped only when the repeat carries nothing to translate. A repeat with any
                    // content is kept, and then the dictionary Add below throws if it shares an ID
                    // with a shape already stored.
                    if (!rShape.NestedShapes.Any(s => s.RawText != null) && rShape.ScreenTip == null && rShape.Comments.Count == 0)
                    {
                        // Ignore this shape, no need to add it redundantly once again as it has no translatable content
                        // and it can be considered as unnecessary duplication.
                        continue;
                    }
                }
                
                dReadableShapes.Add(rShape.GetID, rShape);
                ReadableShapes.Add(rShape);

                // Updated only for kept shapes. A run of empty repeats is therefore compared
                // against the last shape that was kept.
                previousUniqueID = shape.UniqueID;
            }
        }

        # region XML Serialization

        private const string Tag_ReadablePage = "ReadablePage";
        private const string Att_PageID = "PageID";
        private const string Tag_ReadableShapes = "ReadableShapes";

        public void WriteToXml(XmlWriter writer)
        {
            writer.WriteStartElement(Tag_ReadablePage);
            writer.WriteAttributeString(Att_PageID, pageID.ToString());
            writer.WriteStartElement(Tag_ReadableShapes);
            // Saves from the dictionary, not the list. UpdateFromXml finds shapes by ID, so
            // element order does not matter on reading.
            foreach (ReadableShape shape in this.dReadableShapes.Values)
            {
                shape.WriteToXml(writer);
            }
            writer.WriteEndElement(); // end ReadableShapes
            writer.WriteEndElement(); // end ReadablePage
        }

        /// <summary>
        /// Applies saved section numbers to a page that was already built from the same document.
        /// The page ID must be a key of the given dictionary, or a KeyNotFoundException is thrown.
        /// </summary>
        public static ReadablePage UpdateFromXml(XmlReader reader, Dictionary<long, ReadablePage> readablePagesToUpdate)
        {
            if (reader.Name != Tag_ReadablePage)
            {
                throw new ArgumentException("Not correct xml position.");
            }

            ReadablePage rPage = readablePagesToUpdate[Convert.ToInt64(reader.GetAttribute(Att_PageID))];

            // Moves forward to the ReadableShapes child of this page element.
            reader.ReadToFollowing(Tag_ReadableShapes);

            if (!reader.IsEmptyElement)
            {
                // Steps into the first child. ReadNode moves the reader past each whole Shape
                // element, which is what lets this loop progress.
                reader.Read();

                // Each Shape element includes all sub-shapes, no need to read subshapes out of main hierarchy at top level.
                while (reader.NodeType != XmlNodeType.EndElement && reader.Name != Tag_ReadableShapes)
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        XmlDocument xdoc = new XmlDocument();
                        XmlNode shapeNode = xdoc.ReadNode(reader);
                        // Top-level shapes are looked up only among this page's own shapes. Each
                        // nested shape is resolved inside its parent's dictionary.
                        ReadableShape.UpdateFromXml(shapeNode, rPage.dReadableShapes);
                    }
                }
            }

            return rPage;
        }

        #endregion
    }
}
