/*
 * Wraps one diagram shape and pulls out what can be translated: its text as a SectionText, its
 * screen tip, the name of a foreign shape, and the page annotations tied to its ID. For a group it
 * builds the same wrapper for each kept sub-shape, and it records whether the shape lies on a
 * hidden, locked or non-printable layer. The section number fields start at int.MinValue and are
 * set by the section collection step or by UpdateFromXml, which matches Shape elements to existing
 * wrappers by ID. UpdateVisioShapeTextsBasedOnContent pushes the current values back into the
 * wrapped shape.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Aspose.Diagram;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.Visio
{
    /// <summary>
    /// This class holds all the actual translatable information in a shape. 
    /// Inside this class there may be nested ReadableShapes for the sub-shapes.
    /// </summary>
    public class ReadableShape
    {
        /// <summary>
        /// The diagram shape's ID. It keys this wrapper in its parent's dictionary and is written
        /// as ShapeID.
        /// </summary>
        private long shapeID;

        /// <summary>
        /// Holds the same kept sub-shapes as NestedShapes, keyed by ID for UpdateFromXml. Add
        /// throws on a repeated ID.
        /// </summary>
        private Dictionary<long, ReadableShape> dNestedShapes;

        /// <summary>
        /// The wrapped diagram shape, kept so translated values can be written back and so Comments
        /// can reach its page.
        /// </summary>
        private Shape shape;

        internal List<ReadableShape> NestedShapes { get; private set; }

        /// <summary>
        /// Null when the shape text is empty; otherwise built by ShapeProcessingScope.
        /// </summary>
        public SectionText RawText;
        
        public string ScreenTip;
        
        public string ImageShapeName;

        public bool IsPartOfLockedLayer { get; private set; }

        public bool IsPartOfHiddenLayer { get; private set; }

        public bool IsPartOfNonPrintableLayer { get; private set; }

        /// <summary>
        /// Builds a new list on every read by scanning all annotations on the page sheet and
        /// keeping those whose ShapeID equals this shape's ID, in page order. Changes to the
        /// returned list are not kept, and callers index it by position, in step with
        /// CommentSectionNumbers.
        /// </summary>
        public List<Annotation> Comments
        {
            get
            {
                List<Annotation> commentsOfShape = new List<Annotation>();
                foreach (Annotation comment in this.shape.Page.PageSheet.Annotations)
                {
                    if (comment.ShapeID == shapeID)
                    {
                        commentsOfShape.Add(comment);
                    }
                }
                return commentsOfShape;
            }
        }

        /// <summary>
        /// Has one entry per comment, aligned by position with Comments; int.MinValue marks a
        /// comment with no section.
        /// </summary>
        public List<int> CommentSectionNumbers { get; private set; }

        /// <summary>
        /// int.MinValue means no section. Any negative number is skipped when translations are
        /// written back.
        /// </summary>
        public int TextSectionNumber = int.MinValue;
        public int ScreenTipSectionNumber = int.MinValue;
        public int ImageShapeNameSectionNumber = int.MinValue;

        /// <summary>
        /// Loads and processes all the information of a Shape
        /// </summary>
        public ReadableShape(Shape shape, FormatHandler fHandler)
        {
            shapeID = shape.ID;
            this.shape = shape;

            if (shape.Text.Value.Text != "")
            {
                RawText = ShapeProcessingScope.CreateRawSectionTextFromShape(shape, fHandler);
            }
            // Retrieve Screentips (.Comment of a shape) also.
            if (shape.Misc.Comment.Value != "")
            {
                ScreenTip = shape.Misc.Comment.Value;
            }

            // Check if the shape is an image icon.
            // Then store the name in non interpreted to preserve name and target name.
            if ((shape.Type == TypeValue.Foreign) && !string.IsNullOrEmpty(shape.Name))
            {
                ImageShapeName = shape.Name;
            }
            
            CommentSectionNumbers = new List<int>();

            loadNestedShapes(shape, fHandler);

            updateLayerDependentSettings(shape);
        }

        private void updateLayerDependentSettings(Shape shape)
        {
            // LayerMember lists layer indices separated by semicolons, compared as text with each
            // page layer's IX. For example, 0;2 matches the layers whose IX is 0 and 2.
            var layers = shape.LayerMem.LayerMember.Value.Split(';');
            if (layers.Length != 0)
            {
                var shapeLayers = new List<Layer>();
                // Without a page, no layers match, so all three flags end up false.
                if (shape.Page != null)
                {
                    foreach (Layer layer in shape.Page?.PageSheet.Layers)
                    {
                        if (layers.Contains(layer.IX.ToString()))
                        {
                            shapeLayers.Add(layer);
                        }
                    }
                }
                // A shape counts as hidden, locked or non-printable if any one of its layers is.
                // For locking, any Lock value other than False counts, Undefined included.
                IsPartOfHiddenLayer = shapeLayers.Any(x => x.Visible.Value == BOOL.False);
                IsPartOfLockedLayer = shapeLayers.Any(x => !(x.Lock.Value == BOOL.False));
                IsPartOfNonPrintableLayer = shapeLayers.Any(x => x.Print.Value == BOOL.False);
            }
            else
            {
                IsPartOfHiddenLayer = false;
                IsPartOfLockedLayer = false;
                IsPartOfNonPrintableLayer = false;
            }
        }

        /// <summary>
        /// Loads the sub-shapes.
        /// </summary>
        private void loadNestedShapes(Shape shape, FormatHandler fHandler)
        {
            dNestedShapes = new Dictionary<long, ReadableShape>();
            NestedShapes = new List<ReadableShape>();

            // Only group shapes have sub-shapes; any other type leaves both collections empty.
            if (shape.Type == TypeValue.Group)
            {
                foreach (Shape subShape in shape.Shapes)
                {
                    ReadableShape readablesubShape = new ReadableShape(subShape, fHandler);

                    // A sub-shape whose Del cell is Undefined is kept only if it has text, a
                    // screen tip, kept sub-shapes of its own, or comments. An empty child is
                    // dropped after its wrapper has been built.
                    if (subShape.Del == BOOL.Undefined)
                    {
                        // Keep skipping elements that have no readable Text, no Comment AND no ScreenTip
                        if (readablesubShape.RawText != null || readablesubShape.ScreenTip != null ||
                            readablesubShape.NestedShapes.Count > 0 || readablesubShape.Comments.Count > 0)
                        {
                            dNestedShapes.Add(readablesubShape.shapeID, readablesubShape);
                            NestedShapes.Add(readablesubShape);
                        }
                    }
                    else
                    {
                        // When Del is set, a shape with a real ID is kept even with nothing to
                        // translate. Only a shape whose ID is long.MinValue goes through the
                        // content test.
                        if (subShape.ID != long.MinValue)
                        {
                            dNestedShapes.Add(readablesubShape.shapeID, readablesubShape);
                            NestedShapes.Add(readablesubShape);
                        }
                        else
                        {
                            if (readablesubShape.RawText != null || readablesubShape.ScreenTip != null ||
                                readablesubShape.NestedShapes.Count > 0 || readablesubShape.Comments.Count > 0)
                            {
                                dNestedShapes.Add(readablesubShape.shapeID, readablesubShape);
                                NestedShapes.Add(readablesubShape);
                            }
                        }
                    }
                }
            }
        }

        #region XML Serialization

        public long GetID { get { return shapeID; } }

        private const string Tag_Shape = "Shape";
        private const string Att_ShapeId = "ShapeID";
        private const string Att_ScreenSectionNumber = "ScreenTipSectionNumber";
        private const string Att_TextSectionNumber = "TextSectionNumber";
        private const string Att_ImageShapeNameSectionNumber = "ImageShapeNameSectionNumber";
        private const string Tag_SubShapes = "SubShapes";
        private const string Tag_CommentSectionNumbers = "CommentSectionNumbers";
        private const string Tag_CommentSectionNumber = "CommentSectionNumber";
        private const string Att_Value = "val";

        /// <summary>
        /// Writes a Shape element with the ID and the three section numbers as attributes. A
        /// SubShapes element follows with each kept sub-shape written recursively, then a
        /// CommentSectionNumbers element with one val attribute per entry. Unset numbers are
        /// written as int.MinValue.
        /// </summary>
        public void WriteToXml(XmlWriter writer)
        {
            writer.WriteStartElement(Tag_Shape);
            writer.WriteAttributeString(Att_ShapeId, shapeID.ToString());
            writer.WriteAttributeString(Att_ScreenSectionNumber, ScreenTipSectionNumber.ToString());
            writer.WriteAttributeString(Att_TextSectionNumber, TextSectionNumber.ToString());
            writer.WriteAttributeString(Att_ImageShapeNameSectionNumber, ImageShapeNameSectionNumber.ToString());
            writer.WriteStartElement(Tag_SubShapes);
            foreach (ReadableShape subShape in this.NestedShapes)
            {
                subShape.WriteToXml(writer);
            }
            writer.WriteEndElement(); // end SubShapes

            writer.WriteStartElement(Tag_CommentSectionNumbers);
            foreach (int commentSectionNumber in CommentSectionNumbers)
            {
                writer.WriteStartElement(Tag_CommentSectionNumber);
                writer.WriteAttributeString(Att_Value, commentSectionNumber.ToString());
                writer.WriteEndElement(); // end CommentSectionNumber
            }
            writer.WriteEndElement(); // end CommentSectionNumbers

            writer.WriteEndElement(); // end Shape
        }

        /// <summary>
        /// Finds the wrapper whose ID matches ShapeID in the given dictionary, which throws if none
        /// exists. Only section numbers whose attributes are present are overwritten. Sub-shape
        /// elements are looked up in this wrapper's own dictionary, so IDs are matched only among
        /// siblings.
        /// </summary>
        public static ReadableShape UpdateFromXml(XmlNode shapeNode, Dictionary<long, ReadableShape> readableShapesToUpdate)
        {
            if (shapeNode.Name != Tag_Shape)
            {
                throw new System.ArgumentException("");
            }

            ReadableShape rShape = readableShapesToUpdate[System.Convert.ToInt64(shapeNode.Attributes[Att_ShapeId].Value)];
            foreach (XmlAttribute attribute in shapeNode.Attributes)
            {
                switch (attribute.Name)
                {
                    case Att_ScreenSectionNumber:
                        rShape.ScreenTipSectionNumber = Convert.ToInt32(attribute.Value);
                        break;
                    case Att_TextSectionNumber:
                        rShape.TextSectionNumber = System.Convert.ToInt32(attribute.Value);
                        break;
                    case Att_ImageShapeNameSectionNumber:
                        rShape.ImageShapeNameSectionNumber = Convert.ToInt32(attribute.Value);
                        break;
                }
            }
            foreach (XmlNode shapesElement in shapeNode.ChildNodes)
            {
                if (shapesElement.Name == Tag_SubShapes)
                {
                    foreach (XmlNode subShapeNode in shapesElement.ChildNodes)
                    {
                        UpdateFromXml(subShapeNode, rShape.dNestedShapes);
                    }
                }
            }

            // Update comment number references also
            rShape.CommentSectionNumbers.Clear();
            // The list was cleared and is rebuilt in XML order, so its positions must follow the
            // order of Comments. If the element is missing, the list stays empty.
            foreach (XmlNode shapesElement in shapeNode.ChildNodes)
            {
                if (shapesElement.Name == Tag_CommentSectionNumbers)
                {
                    foreach (XmlNode commentsElement in shapesElement.ChildNodes)
                    {
                        // int.Parse throws if val is not an integer.
                        rShape.CommentSectionNumbers.Add(int.Parse(commentsElement.Attributes[Att_Value].Value));
                    }
                }
            }

            return rShape;
        }

        /// <summary>
        /// Copies the current values into the wrapped shape. Text goes through ShapeProcessingScope
        /// when RawText is set. The screen tip and image name are copied only when non-empty, so an
        /// empty value leaves the shape's existing one in place.
        /// </summary>
        public void UpdateVisioShapeTextsBasedOnContent(FormatHandler fHandler)
        {
            if (RawText != null)
            {
                ShapeProcessingScope.UpdateShapeWithRawSectionText(RawText, shape, fHandler);
            }

            if (!string.IsNullOrEmpty(ScreenTip))
            {
                shape.Misc.Comment.Value = ScreenTip;
            }

            // Update image icon target filename.
            if (!string.IsNullOrEmpty(ImageShapeName))
            {
                shape.Name = ImageShapeName;
            }
        }

        #endregion
    }
}
