/*
 * Moves text between the TTX source, the .mrd file and the converter's import lists. During
 * import, ImportRead splits a text node at line breaks into Text objects, Write stores one as a
 * Text element with counts of the internal ut elements before and after it, and
 * FindTextsForSentences cuts collected Text objects to sentence lengths, leaving the rest in
 * TTXConverter.ImportRemTextList. During export, ExportRead reads such a Text element back and
 * WriteExport writes its content with internal ut elements turned back into ut elements. The
 * reader and writer are shared with the other managers, so each call moves the common position.
 */
namespace RentaZo.DocConverters.TTX
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    using System.Xml;

    using RentaZo.Common;

    // Text = <Text></Text> ~ same as text collection full text
    public class TextManager
    {

        /// <summary>
        /// The reader, writer and xmlHelper are assigned by TTXConverter before each import or
        /// export.
        /// </summary>
        private UTManager utManager;
        public XmlHelper xmlHelper;
        public XmlWriter writer;
        public XmlReader reader;

        public UTManager UTManager
        {
            get { return utManager; }
            set { utManager = value; }
        }

        /// <summary>
        /// Inverse of Write: reads the ws flag and the ut_before and ut_after counts, then that
        /// many internal ut elements, the text, that many more, and finally consumes the closing
        /// Text. ws is true only for the exact string True, which is what bool.ToString writes. A
        /// missing or empty count means zero; a non-numeric count makes Int32.Parse throw.
        /// </summary>
        public Text ExportRead()
        {
            Text t = new Text();
            t.wsText = ((reader.GetAttribute("ws") == "True") ? true : false);

            int utBeforeCount = 0;
            int utAfterCount = 0;
            string tmpAttr = reader.GetAttribute("ut_before");
            if (!String.IsNullOrEmpty(tmpAttr))
            {
                utBeforeCount = Int32.Parse(tmpAttr);
            }
            tmpAttr = reader.GetAttribute("ut_after");
            if (!String.IsNullOrEmpty(tmpAttr))
            {
                utAfterCount = Int32.Parse(tmpAttr);
            }
            for (int i = 0; i < utBeforeCount; i++)
            {
                // When the reader is not on an internal_ut, such as on the Text start tag itself,
                // ReadStartElement first moves past the current start tag.
                if (reader.Name != "internal_ut")
                {
                    reader.ReadStartElement();
                }
                t.utBeforeList.Add(utManager.ExportReadInternalUT());
            }

            // ReadString collects text up to the next markup, here the first internal_ut after the
            // text or the closing Text.
            t.text = reader.ReadString();
            
            for (int i = 0; i < utAfterCount; i++)
            {
                if (reader.Name != "internal_ut")
                {
                    reader.ReadStartElement();
                }
                t.utAfterList.Add(utManager.ExportReadInternalUT());
            }

            // We have to get rid of the end element. After this the reader will point to 
            // nodes directly after </Text>, so if it points to an empty tag (which is very 
            // unlikely in this situation...) we will have to read.
            if (reader.Name == "Text")
            {
                if (reader.NodeType == XmlNodeType.EndElement)
                {
                    reader.ReadEndElement();
                }
                else if (reader.IsEmptyElement)
                {
                    reader.Read();
                }
            }
            return t;
        }

        /// <summary>
        /// Writes the form that import stores in the .mrd file: attributes first, then the internal
        /// ut elements before the text, the text, and those after it, so ExportRead can take them
        /// back by count.
        /// </summary>
        public void Write(Text t)
        {
            writer.WriteStartElement("Text");

            writer.WriteStartAttribute("ws", reader.NamespaceURI);
            writer.WriteString(t.wsText.ToString());
            writer.WriteEndAttribute();

            writer.WriteStartAttribute("ut_before", reader.NamespaceURI);
            writer.WriteString(t.utBeforeList.Count.ToString());
            writer.WriteEndAttribute();

            writer.WriteStartAttribute("ut_after", reader.NamespaceURI);
            writer.WriteString(t.utAfterList.Count.ToString());
            writer.WriteEndAttribute();

            for (int i = 0; i < t.utBeforeList.Count; i++)
            {
                utManager.Write(t.utBeforeList[i]);
            }

            writer.WriteString(t.text);
            
            for (int i = 0; i < t.utAfterList.Count; i++)
            {
                utManager.Write(t.utAfterList[i]);
            }

            writer.WriteEndElement();
        }

        /*
         * The same as Write will do but here we are writing a <ut> not a <internal_ut>
         */
        public void WriteExport(Text t)
        {
            for (int i = 0; i < t.utBeforeList.Count; i++)
            {
                utManager.WriteInternalUtAsUt(t.utBeforeList[i]);
            }

            writer.WriteString(t.text);
            
            for (int i = 0; i < t.utAfterList.Count; i++)
            {
                utManager.WriteInternalUtAsUt(t.utAfterList[i]);
            }
        }

        /*
         * function used in import, determines whether a character splits
         * the text in the <Text> tag to WS/NOT WS parts
         */
        private bool isCharSplitWS(char ch)
        {
            // Only CR and LF split; spaces and tabs stay inside the non-whitespace parts.
            return ((ch == '\n') || (ch == '\r'));
        }

        // splits the current node's value into WS and not WS Text objects
        public void ImportRead(TextCollection tc)
        {
            // only optimizing for speed here:
            // two index counters to avoid object creation/destruction
            // on every character
            string originStr = reader.Value;
            int first = 0, first_sp = 0;
            bool sp_string = false;
            Text t = null;
            int i;
            char ch;

            for (i = 0; i <= originStr.Length - 1; i++)
            {
                ch = originStr[i];

                if (isCharSplitWS(ch) && !sp_string)
                {
                    sp_string = true;
                    t = new Text();
                    t.text = originStr.Substring(first, i - first);
                    t.wsText = false;
                    if (t.text != String.Empty)
                    {
                        tc.Add(t);
                    }
                    first_sp = i;
                }
                else if (!isCharSplitWS(ch))
                {
                    if (sp_string)
                    {
                        sp_string = false;
                        t = new Text();
                        t.text = originStr.Substring(first_sp, i - first_sp);
                        t.wsText = true;
                        if (t.text != String.Empty)
                        {
                            tc.Add(t);
                        }
                        first = i;
                    }
                }
            }
            // this is not necessarily empty
            t = new Text();

            if (!sp_string)
            {
                t.text = originStr.Substring(first, originStr.Length - first);
                t.wsText = false;
            }
            else
            {
                t.text = originStr.Substring(first_sp, originStr.Length - first_sp);
                t.wsText = true;
            }
            if (t.text != String.Empty)
            {
                tc.Add(t);
            }
            reader.Read();
        }
        /// <summary>
        /// Pending remainder comes before new text, so the joined collection keeps document order
        /// before it is handed to TextCollection.ToList.
        /// </summary>
        public TextCollection[] JoinedCollectionsSplitByWS
        {
            get
            {
                TextCollection joinedTextsList = TextCollection.Join(TTXConverter.ImportRemTextList, TTXConverter.ImportTextList);
                return TextCollection.ToList(joinedTextsList);
            }
        }

        /// <summary>
        /// Walks texts once, filling one collection per sentence until its FullText reaches the
        /// sentence length. Whitespace Texts are taken whole; a non-whitespace Text that would
        /// overshoot is split, with its head cloned into the sentence and its tail left in place
        /// for the next one. Whitespace right after a sentence joins that sentence. Example: texts
        /// [Hello world. Bye] with sentences of length 13 and 3 give [Hello world. ] and [Bye]. The
        /// passed Text objects are modified in place.
        /// </summary>
        public TextCollection[] FindTextsForSentences(string[] sentences, int sentenceCount, TextCollection texts)
        {
            int textsPoz = 0;
            ArrayList references = new ArrayList();

            for (int i = 0; i < sentenceCount; i++)
            {
                TextCollection reference = new TextCollection();

                while ((reference.FullText.Length < sentences[i].Length) && (textsPoz < texts.Count))
                {
                    // collect the whole words (if there are any)
                    if (texts[textsPoz].wsText)
                    {
                        reference.Add(texts[textsPoz]);
                        textsPoz++;
                    }
                    // ahh collect the missing letters from the word
                    else
                    {
                        if (reference.FullText.Length + texts[textsPoz].text.Length <= sentences[i].Length)
                        {
                            reference.Add(texts[textsPoz]);
                            textsPoz++;
                        }
                        else
                        {
                            int n = sentences[i].Length - reference.FullText.Length;
                            Text t = texts[textsPoz].Clone();
                            t.text = t.text.Substring(0, n);
                            reference.Add(t);
                            texts[textsPoz].text = texts[textsPoz].text.Substring(n);
                        }
                    }
                }

                // take the WS-s in the end of current sentence too 
                while ((textsPoz < texts.Count) && texts[textsPoz].wsText)
                {
                    reference.Add(texts[textsPoz]);
                    textsPoz++;
                }

                references.Add(reference);
            }

            // Whatever follows the last sentence replaces the previous contents of
            // ImportRemTextList as the new pending remainder.
            TTXConverter.ImportRemTextList.Clear();
            for (; textsPoz < texts.Count; textsPoz++)
            {
                TTXConverter.ImportRemTextList.Add(texts[textsPoz]);
            }

            TextCollection[] ret = new TextCollection[references.Count];
            references.CopyTo(ret);
            return ret;
        }
    }
}
