/*
 * Collapses an mrk element that has an attribute value of "protected" into a single self-closing
 * tag, which carries the element's whole inner content in a hidden attribute, and later writes
 * that content back out. InsideProtectedMrk is fed the elements of a segment one by one and
 * consumes every element from the protected open tag through its matching close tag. It escapes or
 * serializes each element into a buffer as it goes. When the close tag arrives, the buffer is
 * attached to the stored tag, and GetProtectedMrkTagToAdd hands that tag out once. On export,
 * IsProtectedMrkTag recognizes such tags, and WriteProtectedMrkTag restores the element with the
 * buffered markup as raw content.
 */
using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace RentaZo.DocConverters.XLIFF
{
    class ProtectedMarkTagHandler
    {
        /// <summary>
        /// Attribute name added to the tag to carry the captured inner markup. Its presence is also
        /// what marks a tag as a collapsed protected mrk.
        /// </summary>
        const string protectedTextAttributeName = "mmqprotectedmrkvalue";

        bool insideProtectedMrk; //true if we are inside a mrk="protected"
        int protectedMrkDepth; //if there are nested paralel mrk tags this is the depth of inline mrks where the protected text is stored
        ExITag protectedMrkTag; //this holds the exi tag of the mrk tag start protected
        StringBuilder protectedText; //holds the protected test inside the mrk

        public ProtectedMarkTagHandler()
        {
            protectedText = new StringBuilder();
            insideProtectedMrk = false;
            protectedMrkDepth = 0;
        }

        /// <summary>
        /// Returns true if we inside a mrk[mtype=protected] definition. Based on some state vars it handles the generation of the mmqprotectedmrkvalue attribute generation
        /// and flags the mrk[mtype=protected] inside the translatable part to translation uneditable.
        /// </summary>
        public bool InsideProtectedMrk(XLIFFElement e, string currentTransUnitID)
        {
            // While capturing, every element is consumed (the method returns true), so the caller
            // does not emit it separately.
            if (insideProtectedMrk)
            {
                if (e is XLIFFText)
                {
                    // Text is escaped here because WriteProtectedMrkTag later writes the buffer
                    // raw. Without escaping, a literal < in the text would produce broken XML.
                    protectedText.Append((e as XLIFFText).Value.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;"));
                }
                else if (e is XLIFFCompositeMarkup)
                {
                    using (StringWriter sw = new StringWriter())
                    {
                        using (CloseTagValidatingXmlTextWriter xm = new CloseTagValidatingXmlTextWriter(sw))
                        {
                            (e as XLIFFCompositeMarkup).WriteToXmlStream(xm);
                            protectedText.Append(sw.ToString());
                        }
                    }
                }
                else if (e is XLIFFTag)
                {
                    XLIFFTag xligTag = e as XLIFFTag;

                    if (xligTag.LocalName == "mrk")
                    {
                        if (xligTag.Type == ExITagType.Close)
                        {
                            // Depth 0 means this close tag matches the protected open tag itself.
                            // Close tags of nested mrks only decrement the depth and are kept as
                            // content.
                            if (protectedMrkDepth == 0)//we are the endtag of the mrk[mtype=protected]
                            {
                                if (protectedMrkTag is null) throw new Exception("Open tag of protected mrk element was not processed!");

                                // The stored open tag becomes self-closing, since the inner
                                // content now lives in its attribute. The close element itself is
                                // consumed and not buffered.
                                protectedMrkTag.Type = ExITagType.OpenClose;
                                finalizeProtectedMrkProtectedTextAtribure();
                                insideProtectedMrk = false;
                                return true;
                            }

                            protectedMrkDepth--;
                        }
                        else if (xligTag.Type == ExITagType.Open)
                        {
                            protectedMrkDepth++;
                        }
                    }

                    protectedText.Append((e as XLIFFTag).ToString());
                }
                else
                {
                    throw new Exception("Unexpected element!");
                }

                return true;
            }
            else
            {
                if (e is XLIFFTag)
                {
                    XLIFFTag xligTag = e as XLIFFTag;

                    if (xligTag.LocalName == "mrk")
                    {
                        if (xligTag.Type == ExITagType.Open || xligTag.Type == ExITagType.OpenClose)
                        {
                            // Capture is triggered by any attribute whose value is "protected",
                            // whatever that attribute's name.
                            foreach (XLIFFAtt att in xligTag.Attributes)
                            {
                                if (att.Value == "protected")
                                {
                                    if (xligTag.Type == ExITagType.Open)
                                    {
                                        insideProtectedMrk = true;
                                    }

                                    List<string> loggedSegments = new List<string>();
                                    protectedMrkTag = xligTag.GetITagForm(currentTransUnitID, loggedSegments);

                                    if (xligTag.Type == ExITagType.OpenClose)
                                    {
                                        // A self-closing protected mrk gets the attribute
                                        // immediately, with an empty value, since the buffer is
                                        // cleared after each capture.
                                        finalizeProtectedMrkProtectedTextAtribure();
                                    }

                                    return true;
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Adds the mmqprotectedmrkvalue attribute to the exi representition of the mrk[mtype=protected]
        /// </summary>
        private void finalizeProtectedMrkProtectedTextAtribure()
        {
            // Attributes is an array, so it is rebuilt with the extra entry appended. The buffer
            // is then cleared so the next protected mrk starts empty.
            List<ExAttr> attrs = protectedMrkTag.Attributes.ToList();
            attrs.Add(new ExAttr
            {
                Name = protectedTextAttributeName,
                Value = protectedText.ToString(),
                TextHolderSegment = -1,
                Filtered = false
            });
            protectedMrkTag.Attributes = attrs.ToArray();
            protectedText.Clear();
        }

        /// <summary>
        /// Returns the exi tag generated by the handler if we was in a mrk[mtype=protected]
        /// </summary>
        public ExITag GetProtectedMrkTagToAdd()
        {
            // Returns the tag only once its content attribute has been added, that is, after the
            // close tag or for a self-closing mrk. During a capture it returns null. The field is
            // cleared, so the same tag is returned at most once.
            if (!(protectedMrkTag is null))
            {
                if (protectedMrkTag.Attributes.Any(attr => attr.Name == protectedTextAttributeName))
                {
                    ExITag retVal = protectedMrkTag.Clone();
                    protectedMrkTag = null;
                    return retVal;
                }
            }

            return null;
        }

        public static bool IsProtectedMrkTag(ExITag tag)
        {
            if (tag.Name == "mrk")
            {
                if(tag.Attributes.Any(attr => attr.Name == protectedTextAttributeName))
                {
                    return true;
                }
            }

            return false;
        }

        public static void WriteProtectedMrkTag(ExITag tag, CloseTagValidatingXmlTextWriter writer)
        {
            string protectedText = string.Empty;

            writer.SetDefaultNameSpaceListValues();
            writer.WriteStartElement(tag.Name);

            // The hidden attribute is withheld from the output, and its value becomes the element
            // content. If the tag lacks that attribute, the element is written empty.
            foreach (ExAttr attr in tag.Attributes)
            {
                if(attr.Name != protectedTextAttributeName)
                {
                    ((XmlWriter)writer).WriteAttributeString(attr.Name, attr.Value);
                }
                else
                {
                    protectedText = attr.Value;
                }
            }

            ((XmlWriter)writer).WriteRaw(protectedText);
            writer.WriteEndElement(tag.Name); 
        }
    }
}
