using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace RentaZo.DocConverters.MIF2
{
    /// <summary>
    /// Represent a "Page" element in the MIF format
    /// </summary>
    public class MifPage : MifElement, IMifPageOrFrame, IHaveGuid
    {
        private List<MifFrame> frames = new List<MifFrame>();
        private List<MifTextRect> textRects = new List<MifTextRect>();
        private List<MifTextLine> textLines = new List<MifTextLine>();
        private List<MifMath> maths = new List<MifMath>();
        public MifPageType Type;

        /// <summary>
        /// information about its guid for the mutation of translation folder
        /// </summary>
        public Guid Guid { get; private set; }

        /// <summary>
        /// Get the list of frames resist in this page
        /// </summary>
        public List<MifFrame> Frames
        {
            get
            {
                return this.frames;
            }
        }

        /// <summary>
        /// Get the list of text rects resist in this page
        /// </summary>
        public List<MifTextRect> TextRects
        {
            get
            {
                return this.textRects;
            }
        }

        /// <summary>
        /// Get the list of text lines resist in this page
        /// </summary>
        public List<MifTextLine> TextLines
        {
            get
            {
                return this.textLines;
            }
        }

        public List<MifMath> Maths { get { return this.maths; } }

        /// <summary>
        /// Add new frame object to the list of frames
        /// </summary>
        /// <param name="fr">The new frame object</param>
        public void AddFrame(MifFrame fr)
        {
            this.frames.Add(fr);
        }

        /// <summary>
        /// Add new TextRect object to the list 
        /// </summary>
        /// <param name="tr">The new TextRect object</param>
        public void AddTextRect(MifTextRect tr)
        {
            this.textRects.Add(tr);
        }

        /// <summary>
        /// Add new TextLine object to the list of text lines
        /// </summary>
        /// <param name="tl">The new TextLine object</param>
        public void AddTextLine(MifTextLine tl)
        {
            this.textLines.Add(tl);
        }

        public void AddMath(MifMath math)
        {
            maths.Add(math);
        }

        /// <summary>
        /// Read Page from XML file
        /// </summary>
        /// <param name="orig">the connection to the open file</param>
        /// <returns></returns>
        public static MifPage ReadElement(XmlReader orig)
        {
            MifElement el = MifElement.ReadElement(orig);
            // Every read assigns a fresh Guid. It is replaced below when a serialized one exists,
            // so pages from older data still get an identifier.
            MifPage ret = new MifPage()
            {
                Name = el.Name,
                IsEmpty = el.IsEmpty,
                Attributes = el.Attributes,
                Children = el.Children,
                Guid = Guid.NewGuid()
            };

            string pageTypeVal = ret.GetChildsValueWhenExists("PageType", "val", "").First();
            if (!string.IsNullOrEmpty(pageTypeVal))
            {
                // Enum.Parse is case-sensitive here and throws on a PageType value that is not a
                // MifPageType member.
                ret.Type = (MifPageType)Enum.Parse(typeof(MifPageType), pageTypeVal);
            }

            // read or create (legacy) the translation folder information
            if (ret.GetChildsValueWhenExists("mmqGeneratedGuid", "val", "mmqDummyValue").First() != "mmqDummyValue")
            {
                // The Guid constructor throws if the stored text is not a valid Guid format.
                ret.Guid = new Guid(ret.GetChildsValueWhenExists("mmqGeneratedGuid", "val", "").First());
            }

            //Create the frames list...

            if (ret.Children.Find(x => x.Name == "mmqSerializationFramesList") != null)
            {
                // Each serialized frame is reloaded through its own XmlDocument, so
                // MifFrame.ReadElement sees a standalone element. The cast assumes every child of
                // the list is a MifElement.
                foreach (MifElement frameEl in (ret.Children.Find(x => x.Name == "mmqSerializationFramesList") as MifElement).Children)
                {
                    XmlDocument docVal;
                    frameEl.ConvertMifElementToXmlDocument(out docVal);

                    MifFrame frameFromElement = null;
                    using (XmlNodeReader reader = new XmlNodeReader(docVal))
                    {
                        // The first Read moves the reader onto the root element, which is where
                        // ReadElement expects to start.
                        reader.Read(); //before the first node
                        frameFromElement = MifFrame.ReadElement(reader);
                    }

                    if (frameFromElement != null)
                    {
                        ret.frames.Add(frameFromElement);
                    }
                }
            }

            //Create the TextRect list...
            if (ret.Children.Find(x => x.Name == "mmqSerializationTextRectsList") != null)
            {
                // This uses the same reload pattern as frames, for text rects.
                foreach (MifElement frameEl in (ret.Children.Find(x => x.Name == "mmqSerializationTextRectsList") as MifElement).Children)
                {
                    XmlDocument docVal;
                    frameEl.ConvertMifElementToXmlDocument(out docVal);

                    MifTextRect frameFromElement = null;
                    using (XmlNodeReader reader = new XmlNodeReader(docVal))
                    {
                        reader.Read(); //before the first node
                        frameFromElement = MifTextRect.ReadElement(reader);
                    }

                    if (frameFromElement != null)
                    {
                        ret.textRects.Add(frameFromElement);
                    }
                }
            }

            //Create the TextLines...

            if (ret.Children.Find(x => x.Name == "mmqSerializationTextLinesList") != null)
            {
                // This uses the same reload pattern as frames, for text lines.
                foreach (MifElement frameEl in (ret.Children.Find(x => x.Name == "mmqSerializationTextLinesList") as MifElement).Children)
                {
                    XmlDocument docVal;
                    frameEl.ConvertMifElementToXmlDocument(out docVal);

                    MifTextLine frameFromElement = null;
                    using (XmlNodeReader reader = new XmlNodeReader(docVal))
                    {
                        reader.Read(); //before the first node
                        frameFromElement = MifTextLine.ReadElement(reader);
                    }

                    if (frameFromElement != null)
                    {
                        ret.textLines.Add(frameFromElement);
                    }
                }
            }

            // The serialization wrappers are removed after their contents have been parsed into
            // typed lists; otherwise a second write would nest them twice.
            ret.Children.RemoveAll(x => x.Name == "mmqGeneratedGuid" || x.Name == "mmqSerializationFramesList" || x.Name == "mmqSerializationTextRectsList" || x.Name=="mmqSerializationTextLinesList");
            return ret;
        }

        protected override void addExtraChildElements(XmlTextWriter dest)
        {
            // The Guid is written on every serialization so it survives a round trip through
            // ReadElement.
            mifImportHelper.WriteElementWithAttribute(dest, "mmqGeneratedGuid", "val", Guid.ToString());

            // The list wrappers are always written, even when empty, which ReadElement treats the
            // same as a missing list.
            dest.WriteStartElement("mmqSerializationFramesList");
            foreach (MifFrame fr in this.frames)
            {
                fr.WriteToXml(dest);
            }
            dest.WriteEndElement();


            dest.WriteStartElement("mmqSerializationTextRectsList");
            foreach (MifTextRect fr in this.textRects)
            {
                fr.WriteToXml(dest);
            }
            dest.WriteEndElement();

            dest.WriteStartElement("mmqSerializationTextLinesList");
            foreach (MifTextLine fr in this.textLines)
            {
                fr.WriteToXml(dest);
            }
            dest.WriteEndElement();
        }
    }
}
