/*
 * Holds the content of one spreadsheet shared-string item as a list of objects and converts it
 * between raw runs (r holding rPr and t) and a tagged form, then back again. On import,
 * CreateSharedString moves the r and t children out of the source item, and
 * ConvertStringsToImportableForm turns bold, italic, underline and sub/superscript into nested
 * tags, replaces what remains of each rPr with a tag from the passed StructureCatalog, drops the
 * run and t wrappers, and can turn line breaks into mq-ch tags. On export,
 * ConvertStringsToExportableFormForm undoes these steps: it flattens the tags into open and close
 * markers and rebuilds runs from them. Every pass rewrites the private element list in place, so
 * each pass expects the form the previous one left.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using RentaZo.DocConverters.OpenXML.Common;

namespace RentaZo.DocConverters.XLSX
{
    /// <summary>
    /// An instance is made only by CreateSharedString. Its content kinds change from pass to pass,
    /// so each private method assumes the shape left by the method called before it.
    /// </summary>
    internal class SharedString
    {
        // Shared String contains many elements. Elements are either TransUnitElement or TransUnitText.
        // TransUnitElement contains either <r> or <t>
        // <r> child elements contain rPr and t
        private readonly List<ITransUnitObject> elements = new List<ITransUnitObject>();

        /// <summary>
        /// On import this is false when the source item had no r or t child, because nothing else
        /// is copied into the list.
        /// </summary>
        internal bool HasRelevantContent => elements.Count > 0;
        internal bool Translated { get; set; } = false;

        /// <summary>
        /// Result of reading vertAlign. None covers a missing element, a missing val, and any val
        /// other than subscript or superscript.
        /// </summary>
        private enum VerticalAlignment {Subscript, Superscript, None};

        private SharedString()
        { }

        /// <summary>
        /// With isImport set, the r and t children are cloned into the new instance and removed
        /// from si. Otherwise every child is cloned and si is left as it was, so it can be rebuilt
        /// later.
        /// </summary>
        internal static SharedString CreateSharedString(TransUnitElement si, bool isImport)
        {
            if (isImport)
            { // Split up the package for easier handlin of formatting
                SharedString ret = new SharedString();
                // The walk runs backwards so that RemoveAt(i) never shifts a child not yet
                // visited, and Insert(0) keeps the original order. Once the first r or t from the
                // end has been taken, every earlier child is removed from si whatever its kind.
                // For [t1, x, r1], the result is [t1, r1] and si is left empty. For [r1, p], p is
                // visited while nothing has been collected yet, so p stays in si and only r1
                // moves.
                for (int i = si.Childs.Count - 1; i >= 0; i--) 
                { // All childs are either t or r.
                    if ((si.Childs[i] is TransUnitElement) 
                        && (((si.Childs[i] as TransUnitElement).LocalName == "r")
                         || ((si.Childs[i] as TransUnitElement).LocalName == "t")))
                    {
                        // The clone goes into the new instance. The original is dropped from si by
                        // the check below.
                        ret.elements.Insert(0, si.Childs[i].Clone() as TransUnitElement);
                    }
                  
                    if (ret.elements.Count > 0)
                    {
                        si.Childs.RemoveAt(i);
                    }
                }
                
                return ret;
            }
            else 
            { // Keep the package as is, so that we can rebuild it later
              // Export keeps every child, including ones that are not r or t, in its original
              // order.
              SharedString ret = new SharedString();
              foreach (ITransUnitObject tuo in si.Childs)
              {
                  ret.elements.Add(tuo.Clone());
              }
              return ret;
            }
        }

        /// <summary>
        /// The order matters. Unescaping runs on the raw text. Interpreted formatting must read rPr
        /// while it is still inside its run, and it removes b, i and the plain u and vertAlign
        /// values first, so the structure catalogued next holds only the remaining properties. Runs
        /// that differ only in bold therefore share one catalog entry. Content clearing then drops
        /// the r and t wrappers, and uniting merges neighbours that got the same catalog id.
        /// </summary>
        internal void ConvertStringsToImportableForm(StructureCatalog rprCatalog, bool processBreakingWs, bool importNewlineInline)
        {
            UnescapeUSEscapedChars();
            InsertInterpretedFormating();
            CatalogizeRPrs(rprCatalog);
            ClearContent();
            UniteAndStructuralizeFormating();
            if (importNewlineInline)
            {
                // Newline tags are made last, on the flattened content, and the list is swapped
                // for the newly built one.
                List<ITransUnitObject> newElements = ChangeNewlinesToTags(elements);
                elements.Clear();
                elements.AddRange(newElements);
            }
        }

        /// <summary>
        /// Splits each text into pieces of ordinary text and mq-ch elements whose val holds the
        /// break characters. For "a\r\nb" this gives text "a", mq-ch val "\r\n", then text "b". A
        /// run of \r characters is collected up to and including the next \n, so "a\n\nb" gives two
        /// separate tags with val "\n" each, and "a\r\rb" gives one tag with val "\r\r". Element
        /// nodes are kept; only their child lists are replaced, recursively.
        /// </summary>
        private static List<ITransUnitObject> ChangeNewlinesToTags(List<ITransUnitObject> elements)
        {
            List<ITransUnitObject> ret = new List<ITransUnitObject>();
            for (int i = 0; i < elements.Count; i++)
            {
                if (elements[i] is TransUnitText tut)
                {
                    StringBuilder charBuffer = new StringBuilder();
                    StringBuilder newlineBuffer = new StringBuilder();

                    int j = 0;
                    // Each pass of the outer loop emits at most one text piece and then at most
                    // one newline tag.
                    while (j < tut.Value.Length)
                    {
                        for (; j < tut.Value.Length; j++)
                        {
                            if (tut.Value[j] != '\r' && tut.Value[j] != '\n')
                            {
                                charBuffer.Append(tut.Value[j]);
                            }
                            else
                            {
                                break;
                            }
                        }
                        for (; j < tut.Value.Length; j++)
                        {
                            if (tut.Value[j] == '\r' || tut.Value[j] == '\n')
                            {
                                if (tut.Value[j] == '\n')
                                {
                                    newlineBuffer.Append(tut.Value[j]);
                                    // The break skips the for-loop increment, so j is advanced
                                    // here. Without it, the \n would be read again and the loop
                                    // would not move on.
                                    j++;
                                    break;
                                }
                                else
                                {
                                    newlineBuffer.Append(tut.Value[j]);
                                }
                            }
                            else
                            {
                                break;
                            }
                        }
                        if( charBuffer.Length > 0 )
                        {
                            ret.Add(new TransUnitText(charBuffer.ToString()));
                            charBuffer.Remove(0, charBuffer.Length);
                        }
                        if( newlineBuffer.Length > 0 )
                        {
                            TransUnitElement mqch = new TransUnitElement("mq-ch", null, true, false, 
                                                                         true, null);
                            mqch.AddAttribute(new TransUnitAttribute("val", null, newlineBuffer.ToString()));
                            ret.Add(mqch);
                            newlineBuffer.Remove(0, newlineBuffer.Length);
                        }
                    }
                }
                else
                {
                    // Anything that is not text is treated as an element, and its children are
                    // converted recursively.
                    TransUnitElement tue = elements[i] as TransUnitElement;
                    List<ITransUnitObject> alist = ChangeNewlinesToTags(tue.Childs);
                    tue.Childs.Clear();
                    tue.Childs.AddRange(alist);
                    ret.Add(tue);
                }
            }
            return ret;
        }

        /// <summary>
        /// Applies the text-level unescaping to every text in the tree, depth first.
        /// </summary>
        private void UnescapeUSEscapedChars()
        {
            for (int i = 0; i < elements.Count; i++)
            {
                UnescapeUSEscapedChars(elements[i]);
            }
        }

        private void UnescapeUSEscapedChars(ITransUnitObject iTransUnitObject)
        {
            if( iTransUnitObject is TransUnitText )
            {
                (iTransUnitObject as TransUnitText).UnescapeUSEscapedChars();
            }
            else if (iTransUnitObject is TransUnitElement tue)
            {
                foreach (ITransUnitObject child in tue.Childs)
                {
                    UnescapeUSEscapedChars(child);
                }
            }
            else
            {
                // Only text and element objects are expected in the tree. Any other object kind
                // raises here.
                throw new System.ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Walks pairs from the end and merges element i+1 into element i when both are elements
        /// with the same id. This makes a chain collapse fully: with three neighbours sharing an
        /// id, i=1 merges the third into the second, then i=0 merges that combined element into the
        /// first. Texts break a chain.
        /// </summary>
        private void UniteAndStructuralizeFormating()
        {
            // changing the implicit structure to explicit structure, and changing 
            // the name of the structure into rpr
            for (int i = elements.Count - 2; i >= 0; i--)
            {
                if (!(elements[i] is TransUnitText) && !(elements[i + 1] is TransUnitText))
                {
                    TransUnitElement left = elements[i] as TransUnitElement;
                    TransUnitElement right = elements[i + 1] as TransUnitElement;

                    if (left.GetAttributeValue("id") == right.GetAttributeValue("id"))
                    {
                        left.Childs.AddRange(right.Childs);
                        elements.RemoveAt(i + 1);
                    }
                }
            }
            // When the whole string ended up as a single rpr, that element is given its structural
            // name.
            if (elements.Count == 1 && (elements[0] is TransUnitElement)
                && (elements[0] as TransUnitElement).Name == "rpr")
            {
                (elements[0] as TransUnitElement).ChangeNameToStructural();
            }
        }


        /// <summary>
        /// Expects every element to be a TransUnitElement, which holds on import because only r and
        /// t were kept. The first loop replaces each r by its children in place. After
        /// CatalogizeRPrs, those children are either the catalog tag alone or, for runs with no
        /// rPr, the original children. The inserted items sit above i, so the backward walk does
        /// not revisit them.
        /// </summary>
        private void ClearContent()
        {
            // Remove the run level.
            for (int i = elements.Count - 1; i >= 0; i--)
            {
                if ((elements[i] as TransUnitElement).Name == "r")
                {
                    elements.InsertRange(i + 1, (elements[i] as TransUnitElement).Childs);
                    elements.RemoveAt(i);
                }
            }

            // replace t
            for (int i = elements.Count - 1; i >= 0; i--)
            {
                // A catalog tag gets the t inside it unwrapped. A top-level t is then replaced by
                // its own children, which are the text or the formatting tags placed there
                // earlier.
                if ((elements[i] as TransUnitElement).Name == "rpr")
                {
                    ClearContent(elements[i] as TransUnitElement);
                }
                if ((elements[i] as TransUnitElement).Name == "t")
                {
                    elements.InsertRange(i + 1, (elements[i] as TransUnitElement).Childs);
                    elements.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Unwraps only direct t children of the tag, one level deep, and keeps their position.
        /// </summary>
        private void ClearContent(TransUnitElement rpr)
        {
            for (int i = rpr.Childs.Count - 1; i >= 0; i--)
            {
                if ((rpr.Childs[i] as TransUnitElement).Name == "t")
                {
                    rpr.Childs.InsertRange(i + 1, (rpr.Childs[i] as TransUnitElement).Childs);
                    rpr.Childs.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Only runs are processed. A top-level t has no rPr to catalogue.
        /// </summary>
        private void CatalogizeRPrs(StructureCatalog rprCatalog)
        {
            foreach (TransUnitElement tue in elements)
            {
                if (tue.LocalName == "r")
                {
                    CatalogizeRPrs(rprCatalog, tue);
                }
            }
        }

        /// <summary>
        /// A run without rPr is left unchanged. Otherwise the structure is added to the catalog the
        /// first time it is seen, and every non-rPr child moves under the catalog's replacement
        /// tag. The run is left with that tag as its only child, and rPr is dropped.
        /// </summary>
        private void CatalogizeRPrs(StructureCatalog rprCatalog, TransUnitElement r)
        {
            TransUnitElement structure = r.GetChildReference("rPr");
            if (structure == null)
            {
                return;
            }

            if (!rprCatalog.ContainsStructure(structure))
            {
                rprCatalog.CatalogizeStructure(structure);
            }

            TransUnitElement replacement = rprCatalog.GetReplacementTagForStructure(structure, false, false);
            foreach (ITransUnitObject tuo in r.Childs)
            {
                if (!(tuo is TransUnitElement) || !((tuo as TransUnitElement).LocalName == "rPr"))
                {
                    replacement.Childs.Add(tuo);
                }
            }

            r.Childs.Clear();
            r.Childs.Add(replacement);
        }

        private void InsertInterpretedFormating()
        {
            foreach (TransUnitElement tue in elements)
            {
                if (tue.LocalName == "r")
                {
                    InsertInterpretedFormating(tue);
                }
            }
        }

        /// <summary>
        /// The properties are read, and for the handled values removed, from rPr before the
        /// presence of t is checked. The text content is then wrapped in nested tags: b innermost,
        /// then i, u, sub and super outermost. first tracks the outermost tag and last the
        /// innermost one, which receives the text. For bold and italic this gives t → i → b → text.
        /// Sub and super come from one enum value, so at most one of them is added.
        /// </summary>
        private void InsertInterpretedFormating(TransUnitElement r)
        {
            TransUnitElement structure = r.GetChildReference("rPr");
            if (structure == null)
            {
                return;
            }

            bool hasBold = GetBoolFormatingProperty(structure, "b");
            bool hasItalic = GetBoolFormatingProperty(structure, "i");
            bool hasUnderline = GetUnderlinedProperty(structure);
            VerticalAlignment vertAlig = GetSubOrSuperscriptProperty(structure);
            bool hasSub = vertAlig == VerticalAlignment.Subscript;
            bool hasSuper = vertAlig == VerticalAlignment.Superscript;

            TransUnitElement text = r.GetChildReference("t");
            if (text == null)
            {
                return;
            }

            TransUnitElement first = null;
            TransUnitElement last = null;

            if (hasBold)
            {
                first = new TransUnitElement("b", null, false, false, false, null);
                last = first;
            }
            if (hasItalic)
            {
                TransUnitElement italic = new TransUnitElement("i", null, false, false, false, null);
                if (first != null)
                {
                    italic.Childs.Add(first);
                }
                else
                {
                    last = italic;
                }
                first = italic;
            }
            if (hasUnderline)
            {
                TransUnitElement under = new TransUnitElement("u", null, false, false, false, null);
                if (first != null)
                {
                    under.Childs.Add(first);
                }
                else
                {
                    last = under;
                }
                first = under;
            }
            if (hasSub)
            {
                TransUnitElement sub = new TransUnitElement("sub", null, false, false, false, null);
                if (first != null)
                {
                    sub.Childs.Add(first);
                }
                else
                {
                    last = sub;
                }
                first = sub;
            }
            if (hasSuper)
            {
                TransUnitElement super = new TransUnitElement("super", null, false, false, false, null);
                if (first != null)
                {
                    super.Childs.Add(first);
                }
                else
                {
                    last = super;
                }
                first = super;
            }

            // last stays null only when no property was set, so the t is left unchanged.
            if (last == null)
            {
                return; // Nothing to do if no interpreted formatting is found (no first and last means no formatting)
            }

            // The original t children move into the innermost tag, and t keeps only the outermost
            // tag.
            last.Childs.AddRange(text.Childs);
            text.Childs.Clear();
            text.Childs.Add(first);
        }

        /// <summary>
        /// A missing u gives false. A u without val counts as single: it is removed and gives true.
        /// A val of single or none in any case is removed, and only single gives true. Other
        /// values, such as double, stay in rPr and give false, so they are kept by the catalogued
        /// structure instead.
        /// </summary>
        private bool GetUnderlinedProperty(TransUnitElement r)
        {
            TransUnitElement u = r.GetChildReference("u");
            if (u == null)
            {
                return false;
            }

            if (!u.HasAttribute("val", false))
            {
                r.Childs.Remove(u);
                return true;
            }
            string underlineVal = u.GetAttributeValue("val");

            if (underlineVal.ToLowerInvariant() == "single" 
             || underlineVal.ToLowerInvariant() == "none")
            {
                r.Childs.Remove(u);
            }

            return underlineVal.ToLowerInvariant() == "single";
        }

        /// <summary>
        /// Same pattern as underline. A vertAlign with subscript, superscript or none in any case,
        /// or with no val, is removed from rPr. Any other value stays in rPr and is reported as
        /// None.
        /// </summary>
        private VerticalAlignment GetSubOrSuperscriptProperty(TransUnitElement r)
        {
            TransUnitElement vertAlign = r.GetChildReference("vertAlign");
            if (vertAlign == null)
            {
                return VerticalAlignment.None;
            }

            if (!vertAlign.HasAttribute("val", false))
            {
                r.Childs.Remove(vertAlign);
                return VerticalAlignment.None;
            }

            string superOrSub = vertAlign.GetAttributeValue("val");
            if (superOrSub.ToLowerInvariant() == "subscript"
             || superOrSub.ToLowerInvariant() == "superscript"
             || superOrSub.ToLowerInvariant() == "none")
            {
                r.Childs.Remove(vertAlign);
            }

            return (superOrSub.ToLowerInvariant() == "subscript")
                        ? VerticalAlignment.Subscript
                        : (superOrSub.ToLowerInvariant() == "superscript"
                              ? VerticalAlignment.Superscript
                              : VerticalAlignment.None
                          );
        }

        /// <summary>
        /// The element is always removed, so a value such as "0" or "false" drops the property
        /// entirely. A missing val means on; "yes", "true" or "on" in any case, or "1", count as on.
        /// </summary>
        private bool GetBoolFormatingProperty(TransUnitElement r, string tagname)
        {
            TransUnitElement bold = r.GetChildReference(tagname);
            if (bold == null)
            {
                return false;
            }
            r.Childs.Remove(bold);
            if (!bold.HasAttribute("val", false))
            {
                return true;
            }
            string boldValue = bold.GetAttributeValue("val");
            string lowerValue = boldValue.ToLowerInvariant();
            // Only an exact "1" counts here, while the word values are compared in lower case. Any
            // other value, such as "off", gives false.
            return lowerValue == "yes" || lowerValue == "true" || lowerValue == "on" || boldValue == "1";
        }

        /// <summary>
        /// Concatenates text values depth first and skips tags. Only TransUnitText values are
        /// appended; attribute values, such as an mq-ch val, are not.
        /// </summary>
        internal string GetUnifiedString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (ITransUnitObject iTransUnitObject in elements)
            {
                GetUnifiedString(iTransUnitObject, sb);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Anything that is not text is cast to an element and walked for its children.
        /// </summary>
        private void GetUnifiedString(ITransUnitObject o, StringBuilder ret)
        {
            if (o is TransUnitText)
            {
                ret.Append((o as TransUnitText).Value);
                return;
            }

            // recurse for containers
            TransUnitElement ce = o as TransUnitElement;
            foreach (ITransUnitObject iTransUnitObject in ce.Childs)
            {
                GetUnifiedString(iTransUnitObject, ret);
            }
        }

        /// <summary>
        /// Returns clones, so the caller can change the result without touching this instance's
        /// list.
        /// </summary>
        internal IEnumerable<ITransUnitObject> Content()
        {
            List<ITransUnitObject> ret = new List<ITransUnitObject>();
            foreach (ITransUnitObject ituo in elements)
            {
                ret.Add(ituo.Clone());
            }
            return ret;
        }

        /// <summary>
        /// Export reverses import. mq-ch tags become text again before anything else, top-level
        /// structural names are reverted, and text and run markers are rebuilt. Escaping runs last
        /// so it covers the final text, including restored line breaks.
        /// </summary>
        internal void ConvertStringsToExportableFormForm(StructureCatalog rprCatalog)
        {
            List<ITransUnitObject> newElements = ChangeTagsToNewlines(elements);
            elements.Clear();
            elements.AddRange(newElements);

            foreach (ITransUnitObject ituo in elements)
            {
                if (ituo is TransUnitElement tue)
                {
                    tue.RevertNameFromStructural();
                }
            }

            ReintroduceMarkers(rprCatalog);
            EscapeUSEscapedChars();
        }

        /// <summary>
        /// Each mq-ch becomes a text with its val, or an empty text when val is missing. Other
        /// elements are rebuilt with converted children. A restored break stays a separate text
        /// next to its neighbours, so each ends up in its own t and run.
        /// </summary>
        private static List<ITransUnitObject> ChangeTagsToNewlines(List<ITransUnitObject> elements)
        {
            List<ITransUnitObject> ret = new List<ITransUnitObject>();
            for (int i = 0; i < elements.Count; i++)
            {
                if (elements[i] is TransUnitText)
                {
                    ret.Add(elements[i]);
                }
                else if (elements[i] is TransUnitElement tue)
                {
                    if (tue.Name != "mq-ch")
                    {
                        List<ITransUnitObject> alist = ChangeTagsToNewlines(tue.Childs);
                        tue.Childs.Clear();
                        tue.Childs.AddRange(alist);
                        ret.Add(tue);
                    }
                    else
                    {
                        ret.Add(new TransUnitText(tue.HasAttribute("val", false) ? tue.GetAttributeValue("val") : ""));
                    }
                }
                else
                {
                    ret.Add(elements[i]);
                }
            }
            return ret;
        }

        private void EscapeUSEscapedChars()
        {
            for (int i = 0; i < elements.Count; i++)
            {
                EscapeUSEscapedChars(elements[i]);
            }
        }

        private void EscapeUSEscapedChars(ITransUnitObject iTransUnitObject)
        {
            if (iTransUnitObject is TransUnitText)
            {
                (iTransUnitObject as TransUnitText).EscapeUSEscapedChars();
            }
            else if (iTransUnitObject is TransUnitElement tue)
            {
                foreach (ITransUnitObject child in tue.Childs)
                {
                    EscapeUSEscapedChars(child);
                }
            }
            else
            {
                throw new System.ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Wraps each text in a t with xml:space="preserve" so that leading and trailing whitespace
        /// survives in XML. Top-level texts are wrapped here and nested ones by
        /// ReintroduceTextMarkers. The tree is then flattened and runs are rebuilt.
        /// </summary>
        private void ReintroduceMarkers(StructureCatalog rprCatalog)
        {
            for (int i = 0; i < elements.Count; i++)
            {
                if (elements[i] is TransUnitText)
                {
                    TransUnitElement t = new TransUnitElement("t", null, false, null);
                    t.AddAttribute(new TransUnitAttribute("xml:space", null, "preserve"));
                    t.Childs.Add(elements[i]);
                    elements[i] = t;
                }
                else
                {
                    ReintroduceTextMarkers(elements[i] as TransUnitElement);
                }
            }

            FlattenStructureTillTexts();
            ReintroduceRuns(rprCatalog);
        }

        /// <summary>
        /// Walks the flat sequence of open markers (tagtype "o"), close markers (tagtype "c") and t
        /// elements. It keeps one flag per formatting kind plus the current rPr. Each t becomes a
        /// run holding a copy of the current rPr, with b, i, u and vertAlign added from the flags.
        /// For [rpr o id=5, b o, t x, b c, t y, rpr c], this gives r(rPr of 5 plus b, t x) and
        /// r(rPr of 5, t y). Any other name raises.
        /// </summary>
        private void ReintroduceRuns(StructureCatalog rprCatalog)
        {
            TransUnitElement prpr = new TransUnitElement("rPr", null, false, null);
            bool b = false, i = false, u = false, sub = false, super = false;
            List<ITransUnitObject> newList = new List<ITransUnitObject>();
            for (int j = 0; j < elements.Count; j++)
            {
                TransUnitElement tue = elements[j] as TransUnitElement;
                switch (tue.Name)
                {
                    case "b":
                        if (tue.GetAttributeValue("tagtype") == "o")
                        {
                            b = true;
                        }
                        else
                        {
                            b = false;
                        }
                        break;
                    case "i":
                        if (tue.GetAttributeValue("tagtype") == "o")
                        {
                            i = true;
                        }
                        else
                        {
                            i = false;
                        }
                        break;
                    case "u":
                        if (tue.GetAttributeValue("tagtype") == "o")
                        {
                            u = true;
                        }
                        else
                        {
                            u = false;
                        }
                        break;
                    case "sub":
                        if (tue.GetAttributeValue("tagtype") == "o")
                        {
                            sub = true;
                        }
                        else
                        {
                            sub = false;
                        }
                        break;
                    case "super":
                        if (tue.GetAttributeValue("tagtype") == "o")
                        {
                            super = true;
                        }
                        else
                        {
                            super = false;
                        }
                        break;
                    // A vertAlign marker sets a flag only for the exact lowercase values subscript
                    // or superscript. Its close marker clears both flags.
                    case "vertAlign":
                        if (tue.GetAttributeValue("tagtype") == "o")
                        {
                            if (tue.GetAttributeValue("val") == "subscript")
                            {
                                sub = true;
                            }
                            else if (tue.GetAttributeValue("val") == "superscript")
                            {
                                super = true;
                            }
                        }
                        else
                        {
                            super = sub = false;
                        }
                        break;
                    case "t":
                        TransUnitElement run = new TransUnitElement("r", null, false, null);
                        // A fresh copy per run, so the flags added below do not build up in prpr.
                        TransUnitElement guideRpr = prpr.Clone() as TransUnitElement;
                        if (b)
                        {
                            TransUnitElement bold = new TransUnitElement("b", null, true, null);
                            guideRpr.Childs.Add(bold);
                        }
                        if (i)
                        {
                            TransUnitElement italic = new TransUnitElement("i", null, true, null);
                            guideRpr.Childs.Add(italic);
                        }
                        if (u)
                        {
                            // u is added only when the structure has none, so an underline kept in
                            // the catalogued rPr, such as a non-single value, is not duplicated.
                            TransUnitElement underline = guideRpr.GetChildReference("u");
                            if (underline == null)
                            {
                                TransUnitElement under = new TransUnitElement("u", null, true, null);
                                guideRpr.Childs.Add(under);
                            }
                        }
                        if (sub)
                        {
                            TransUnitElement vertAlign = new TransUnitElement("vertAlign", null, true, null);
                            vertAlign.AddAttribute(new TransUnitAttribute("val", null, "subscript"));
                            guideRpr.Childs.Add(vertAlign);
                        }
                        if (super)
                        {
                            TransUnitElement vertAlign = new TransUnitElement("vertAlign", null, true, null);
                            vertAlign.AddAttribute(new TransUnitAttribute("val", null, "superscript"));
                            guideRpr.Childs.Add(vertAlign);
                        }
                        run.Childs.Add(guideRpr);
                        run.Childs.Add(elements[j]);
                        newList.Add(run);
                        break;
                    case "rpr":
                        if (tue.GetAttributeValue("tagtype") == "o")
                        {
                            // The id copied onto the open marker selects the catalogued structure.
                            // It is cloned so that later runs do not change the catalog entry.
                            prpr = rprCatalog.GetStructure(tue.GetAttributeValue("id")).Clone() as TransUnitElement;
                        }
                        else
                        {
                            // Closing the structure falls back to an empty rPr for the runs that
                            // follow.
                            prpr = new TransUnitElement("rPr", null, false, null);
                        }
                        break;
                    default:
                        throw new System.ApplicationException("unecpeceted stuff");
                }
            }

            elements.Clear();
            elements.AddRange(newList);
        }

        /// <summary>
        /// Replaces each top-level element by its flattened sequence. Walking backwards keeps
        /// indices not yet visited stable while the list grows.
        /// </summary>
        private void FlattenStructureTillTexts()
        {
            for (var i = elements.Count - 1; i >= 0; i--)
            {
                List<ITransUnitObject> li = FlattenStructureTillTexts(elements[i] as TransUnitElement);
                elements.RemoveAt(i);
                elements.InsertRange(i, li);
            }
        }

        /// <summary>
        /// A t, or an rpr that already carries tagtype, is kept as it is. Any other element is
        /// replaced by an open marker, its flattened children and a close marker. For u → i → t,
        /// this gives u(o), i(o), t, i(c), u(c). Children are cast to elements, which holds because
        /// ReintroduceTextMarkers has already wrapped every text in t.
        /// </summary>
        private List<ITransUnitObject> FlattenStructureTillTexts(TransUnitElement tue)
        {
            List<ITransUnitObject> li = new List<ITransUnitObject>();
            bool isText = tue.Name == "t";
            bool isStructure = tue.Name == "rpr" && tue.HasAttribute("tagtype", false);
            if (isText || isStructure)
            {
                li.Add(tue);
            }
            else
            {
                for( int i = tue.Childs.Count - 1; i >= 0; --i)
                {
                    List<ITransUnitObject> newList = FlattenStructureTillTexts(tue.Childs[i] as TransUnitElement);
                    tue.Childs.RemoveAt(i);
                    tue.Childs.InsertRange(i, newList);
                }

                // Only the open marker carries the original attributes, such as the rpr id that
                // ReintroduceRuns looks up. The close marker carries only tagtype.
                TransUnitElement start = new TransUnitElement(tue.Name, null, true, null);
                start.AddAttribute(new TransUnitAttribute("tagtype", null, "o"));
                foreach (TransUnitAttribute tua in tue.Attributes)
                {
                    start.AddAttribute(new TransUnitAttribute(tua.Name, null, tua.Value));
                }
                TransUnitElement end = new TransUnitElement(tue.Name, null, true, null);
                end.AddAttribute(new TransUnitAttribute("tagtype", null, "c"));

                li.Add(start);
                li.AddRange(tue.Childs);
                li.Add(end);
            }
            return li;
        }

        /// <summary>
        /// Wraps each nested text in its own preserved t, recursing into child elements.
        /// </summary>
        private void ReintroduceTextMarkers(TransUnitElement tue)
        {
            for (int i = 0; i < tue.Childs.Count; i++)
            {
                if (tue.Childs[i] is TransUnitText)
                {
                    TransUnitElement t = new TransUnitElement("t", null, false, null);
                    t.AddAttribute(new TransUnitAttribute("xml:space", null, "preserve"));
                    t.Childs.Add(tue.Childs[i]);
                    tue.Childs[i] = t;
                }
                else
                {
                    ReintroduceTextMarkers(tue.Childs[i] as TransUnitElement);
                }
            }
        }

        /// <summary>
        /// Walks backwards, so replacing the item at i does not move any item still to be visited.
        /// Texts are skipped. A non-run element is wrapped in the style's run. A run without rPr
        /// has clones of its children moved into the style's run. When the style gives no run, the
        /// method returns at once, and lower-index elements stay unchanged.
        /// </summary>
        internal void AddCellStyleFormat(CellStyles cellStyles, int styleId)
        {
            for (int i = elements.Count - 1; i >= 0; i--)
            {
                ITransUnitObject o = elements[i];

                if (!(o is TransUnitElement))
                {
                    continue;
                }

                bool isR = (o as TransUnitElement).LocalName == "r";

                if (!isR) // Unprocessed RPRs are the result of inline strings
                {
                    // The clone of the element goes into the style's run, and that run takes the
                    // element's place in the list.
                    TransUnitElement r = cellStyles.GetrForStyle(styleId);
                    if (r == null)
                    {
                        return;
                    }

                    r.AddElement(o.Clone() as TransUnitElement);
                    elements.RemoveAt(i);
                    elements.Insert(i, r);
                    continue;
                }

                // We add the rPr as childs if there is no rPr
                // if there is no rPr as child then the content is a text.
                bool hasNoRpr = (o as TransUnitElement).Childs.FindAll(delegate (ITransUnitObject x)
                {
                    TransUnitElement te = x as TransUnitElement;
                    return te != null && te.Name == "rPr";
                }).Count == 0;

                // A run that already has its own rPr keeps it, and the cell style is not applied.
                if (!hasNoRpr)
                {
                    continue;
                }
                   
                TransUnitElement rFromStyle = cellStyles.GetrForStyle(styleId);
                if (rFromStyle == null)
                {
                    return;
                }

                // The children are cloned into the style's run, and the run replaces the original
                // one at the same index.
                foreach (TransUnitElement child in (o as TransUnitElement).Childs)
                {
                    rFromStyle.AddElement(child.Clone() as TransUnitElement);
                }

                elements.RemoveAt(i);
                elements.Insert(i, rFromStyle);               
            }
        }
    }
}
