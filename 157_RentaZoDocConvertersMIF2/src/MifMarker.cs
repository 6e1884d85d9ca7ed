using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.MIF2
{
    /// <summary>
    /// Marker element from a MIF file. Its type decides whether the text is handled as index
    /// entries, split on ':' and ';', or as plain marker text built from translated sections.
    /// </summary>
    public class MifMarker : MifElement
    {
        private string mText = string.Empty;
        private List<IndexEntry> indexEntries = new List<IndexEntry>();

        public Guid Guid { get; private set; }

        public string Unique { get; private set; }

        public MarkerType MType { get; private set; }

        /// <summary>
        /// The setter also writes the value into the "val" attribute of the MText child, so
        /// assigning MText changes what gets serialized. The backing field is updated even when
        /// that child or attribute is absent.
        /// </summary>
        public string MText
        {
            get { return this.mText; }
            private set {
                this.mText = value;
                if (Children.Find( x => x.Name == "MText") != null)
                {
                    if (((MifElement)Children.Find(x => x.Name == "MText")).Attributes.Find(y => y.Name == "val") != null)
                    {
                        ((MifElement)Children.Find(x => x.Name == "MText")).Attributes.Find(y => y.Name == "val").Value = this.mText;
                    }
                }
            }
        }

        /// <summary>
        /// Returns a copy, so callers cannot add entries through it; use AddIndexEntry. The order
        /// matches the order of the entries in MText, which TranslateIndexEntries relies on.
        /// </summary>
        public IndexEntry[] IndexEntries
        {
            get
            {
                return indexEntries.ToArray();
            }
        }

        public void AddIndexEntry(IndexEntry idxEntry)
        {
            indexEntries.Add(idxEntry);
        }

        /// <summary>
        /// Marker types that are not mapped here, including Hypertext and ConditionalText, fall
        /// back to the generic Marker source type.
        /// </summary>
        public override TextSourceType TextSourceType
        {
            get
            {
                if (MType == MarkerType.HeaderFooter1)
                    return TextSourceType.HeaderOrFooter1;
                else if (MType == MarkerType.HeaderFooter2)
                    return TextSourceType.HeaderOrFooter2;
                else if (MType == MarkerType.Index)
                    return TextSourceType.IndexMarker;
                else if (MType == MarkerType.IndxMainRef)
                    return TextSourceType.IndxMainRefMarker;
                return TextSourceType.Marker;
            }
        }

        /// <summary>
        /// Builds a marker from the generic element. It resolves the type, reads MText, links index
        /// entries to the shared collection, and restores the Guid written by
        /// addExtraChildElements. The collection is keyed by the full colon-joined hierarchy and is
        /// filled in by this method, so markers that share an entry get the same IndexEntry
        /// instance.
        /// </summary>
        public static MifMarker ReadElement(XmlReader orig, Dictionary<string, IndexEntry> indexEntryCollection)
        {
            MifElement result = MifElement.ReadElement(orig, null, null, null, null);
            var resultNode = new MifMarker() { Name = result.Name, IsEmpty = result.IsEmpty, Attributes = result.Attributes, Children = result.Children, Guid = Guid.NewGuid() };

            MifXmlManipulator xmlManipulator = new MifXmlManipulator(resultNode.mifImportHelper);

            MifContentExtractor contentExtractor = new MifContentExtractor(xmlManipulator, resultNode.mifImportHelper);

            // The numeric MType value wins. The MTypeName text is only consulted when MType is
            // missing or has no "val" attribute.
            MifElement definedMTypeNameElem = (MifElement)resultNode.Children.Find(child => child.Name == "MTypeName");
            MifElement mTypeElem = (MifElement)resultNode.Children.Find(child => child.Name == "MType");

            if (mTypeElem != null)
            {
                if (mTypeElem.Attributes.Find(attrib => attrib.Name == "val") != null)
                {
                    string mTypeVal = mTypeElem.Attributes.Find(attrib => attrib.Name == "val").Value;
                    switch (mTypeVal)
                    {
                        case "0": resultNode.MType = MarkerType.HeaderFooter1; break;
                        case "1": resultNode.MType = MarkerType.HeaderFooter2; break;
                        case "2": resultNode.MType = MarkerType.Index; break;
                        case "8": resultNode.MType = MarkerType.Hypertext; break;
                        case "10": resultNode.MType = MarkerType.ConditionalText; break;
                        case "11": resultNode.MType = MarkerType.IndxMainRef; break;
                        default: resultNode.MType = MarkerType.Other; break;
                    }
                }
                else
                {
                    // if mTypeElem doesn't have an attribute then check definedMTypeNameElem
                    if (definedMTypeNameElem != null)
                    {
                        // Adds a placeholder "val" so the switch below has something to read; the
                        // placeholder maps to Other.
                        if (definedMTypeNameElem.Attributes.Find(attrib => attrib.Name == "val") == null)
                        {
                            definedMTypeNameElem.Attributes.Add(new MifAttribute("val", "generatedMTypeName"));
                        }
                        switch (definedMTypeNameElem.Attributes.Find(attrib => attrib.Name == "val").Value)
                        {
                            case "Conditional Text": resultNode.MType = MarkerType.ConditionalText; break;
                            case "Header/Footer $1": resultNode.MType = MarkerType.HeaderFooter1; break;
                            case "Header/Footer $2": resultNode.MType = MarkerType.HeaderFooter2; break;
                            case "Index": resultNode.MType = MarkerType.Index; break;
                            case "IndxMainRef": resultNode.MType = MarkerType.IndxMainRef; break;
                            case "Hypertext": resultNode.MType = MarkerType.Hypertext; break;
                            default: resultNode.MType = MarkerType.Other; break;
                        }
                    }
                    else
                    {
                        resultNode.MType = MarkerType.Other;
                    }
                }
            }
            else
            {
                // element always has mTypeElem child but when mTypeElem doesn't have an attribute then check definedMTypeNameElem
                if (definedMTypeNameElem != null)
                {
                    if (definedMTypeNameElem.Attributes.Find(attrib => attrib.Name == "val") == null)
                    {
                        definedMTypeNameElem.Attributes.Add(new MifAttribute("val", "generatedMTypeName"));
                    }
                    switch (definedMTypeNameElem.Attributes.Find(attrib => attrib.Name == "val").Value)
                    {
                        case "Conditional Text": resultNode.MType = MarkerType.ConditionalText; break;
                        case "Header/Footer $1": resultNode.MType = MarkerType.HeaderFooter1; break;
                        case "Header/Footer $2": resultNode.MType = MarkerType.HeaderFooter2; break;
                        case "Index": resultNode.MType = MarkerType.Index; break;
                        case "IndxMainRef": resultNode.MType = MarkerType.IndxMainRef; break;
                        case "Hypertext": resultNode.MType = MarkerType.Hypertext; break;
                        default: resultNode.MType = MarkerType.Other; break;
                    }
                }
                else
                {
                    resultNode.MType = MarkerType.Other;
                }
            }

            MifElement mTextElem = (MifElement)resultNode.Children.Find(child => child.Name == "MText");
            if (mTextElem != null)
            {
                if (mTextElem.Attributes.Find(attrib => attrib.Name == "val") != null)
                {
                    resultNode.MText = mTextElem.Attributes.Find(attrib => attrib.Name == "val").Value;
                }
            }
            // The return value is discarded; the MText value was already taken from mTextElem
            // above.
            resultNode.GetChildsValueWhenExists("MText", "val", "");

            if (resultNode.MType == MarkerType.Index || resultNode.MType == MarkerType.IndxMainRef)
            {
                // handle indexEntries
                if (mTextElem != null)
                {
                    if (mTextElem.Attributes.Find(attrib => attrib.Name == "val") != null)
                    {

                        string origIdxEntries = mTextElem.Attributes.Find(attrib => attrib.Name == "val").Value;

                        // create list of indexentry definitions
                        string[] splitIndexEntries = Regex.Split(origIdxEntries, @"((?<!\\):)|((?<!\\);)");
                        // Rejoins pieces that a colon inside [..] split apart. A ';' inside
                        // brackets is rejoined with ':' instead.
                        splitIndexEntries = joinIndexEntries(splitIndexEntries.Where(val => !val.Equals(":") && !val.Equals(";")).ToList());

                        // Grows across the loop, so each entry is keyed by its full path. With
                        // "A:B" the keys are "A" and then "A:B". A ';' does not reset the path, so
                        // later entries are keyed under earlier ones as well; the keys stored with
                        // the package and the ones the export builds follow the same rule.
                        string parentIndexEntriesWithHierarchy = string.Empty;

                        foreach (var splitIndexEntry in splitIndexEntries)
                        {
                            string actualIndexEntry = splitIndexEntry.Trim();
                            actualIndexEntry = unescapeColonAndSemicolonInIndexEntry(actualIndexEntry);

                            // hierarchy: concatenating child index entries with separator colon ->
                            // E.g. "parent 1:parent 1.1: parent 1.1.1"
                            if (!String.IsNullOrEmpty(parentIndexEntriesWithHierarchy)) parentIndexEntriesWithHierarchy += ":";
                            parentIndexEntriesWithHierarchy += actualIndexEntry;

                            //first check for combined definition
                            if (indexEntryCollection.ContainsKey(parentIndexEntriesWithHierarchy))
                            {
                                resultNode.AddIndexEntry(indexEntryCollection[parentIndexEntriesWithHierarchy]);
                            }
                            else
                            {
                                // index with parent:
                                // - if a guid is defined, that overrules a combined definition check, since MIF2 files saved <rentaZo 5.2.9/5.3.1 
                                //   don't have the combined definitions
                                // - since MIF2 files exported from RentaZo simply don't contain a guid
                                //   and MIF2 files from FrameMaker don't contain a combined definition (with parent) and a guid 
                                string attributeValue = resultNode.GetChildsValueWhenExists("mmqGeneratedGuid", "val", "mmqDummyValue").First();
                                // A Guid child shows the file was written by this converter. Only
                                // then may an entry be matched by its bare text when no
                                // hierarchical key exists.
                                bool indexWithParent = attributeValue != "mmqDummyValue";
                                if (indexWithParent && indexEntryCollection.ContainsKey(actualIndexEntry))
                                {
                                    resultNode.AddIndexEntry(indexEntryCollection[actualIndexEntry]);
                                }
                                else
                                {
                                    // if we haven't found the definition(s),
                                    // then check if it already exists in our dict
                                    // --> if it does exist, then add it to the list of indexEntries
                                    //     that belong to that marker
                                    // --> otherwise it's a new index entry -> guid gets generated
                                    IndexEntry newIdxEntry = new IndexEntry()
                                    {
                                        AlreadyImported = false,
                                        Definition = actualIndexEntry,
                                        DefinitionWithParentValue = parentIndexEntriesWithHierarchy,
                                    };

                                    // Throws if the key already exists. That cannot happen here,
                                    // because the hierarchical key was checked just above.
                                    indexEntryCollection.Add(parentIndexEntriesWithHierarchy, newIdxEntry);
                                    resultNode.AddIndexEntry(newIdxEntry);
                                }
                            }
                        }
                    }
                }
            }

            resultNode.Unique = resultNode.GetChildsValueWhenExists("Unique", "val", "").First();
            // Keeps the Guid from an earlier export so section origins still find this marker;
            // otherwise the random Guid from construction stays.
            if (resultNode.GetChildsValueWhenExists("mmqGeneratedGuid", "val", "mmqDummyValue").First() != "mmqDummyValue")
            {
                // Throws FormatException if the stored value is not a valid Guid.
                resultNode.Guid = new Guid(resultNode.GetChildsValueWhenExists("mmqGeneratedGuid", "val", "").First());
            }

            // Removes the helper element so it is not written out as document content;
            // addExtraChildElements writes it again.
            resultNode.Children.RemoveAll(x => x.Name == "mmqGeneratedGuid");

            return resultNode;
        }

        /// <summary>
        /// This method removes escape char for ':' and ';' which are stored
        /// in index entries of an IDX marker.
        /// </summary>
        /// <param name="entry">single index entry</param>
        /// <returns>cleaned index entry (without escape char '\')</returns>
        private static string unescapeColonAndSemicolonInIndexEntry(string entry)
        {
            return entry.Replace(@"\:", ":").Replace(@"\;", ";");
        }

        /// <summary>
        /// Replacement is one literal string holding two backslashes, for example ":" becomes
        /// "\\:". Serialization escapes backslashes once more, so exactly one escaping backslash
        /// ends up in the .mif file.
        /// </summary>
        private string escapeColonAndSemicolonInIndexEntry(string entry)
        {
            // need 4 backslashes, we it will be serialized and the escape char in the .mif 
            // file is escaped with a backslash, so one escaped backslash equals the one in the 
            // original mif 
            // --> erg: need 2 escape chars
            return entry.Replace(":", @"\\:").Replace(";", @"\\;");
        }

        protected override void addExtraChildElements(XmlTextWriter dest)
        {
            mifImportHelper.WriteElementWithAttribute(dest, "mmqGeneratedGuid", "val", Guid.ToString());
        }

        /// <summary>
        /// Rebuilds MText from the entries, reusing the original separators in their original
        /// order. Entries beyond the separator count get no trailing separator. With separators ':'
        /// and ';' and entries X, Y, Z the result is "X:Y;Z". When the index markers were not
        /// imported, the source definitions are written back unchanged.
        /// </summary>
        public void TranslateIndexEntries(bool indexMarkersImported)
        {
            if (MType != MarkerType.Index && MType != MarkerType.IndxMainRef)
            {
                return;
            }

            string translatedMText = string.Empty;
            int idxEntryNr = 0;

            foreach (char separator in getIndexEntrySeparators())
            {
                if (idxEntryNr < IndexEntries.Length)
                {
                    translatedMText += escapeColonAndSemicolonInIndexEntry(indexMarkersImported ? IndexEntries[idxEntryNr].TranslatedDefinition
                        : new WrappedStringBuilder(IndexEntries[idxEntryNr].Definition, true).ToString());
                    translatedMText += separator.ToString();
                    idxEntryNr++;
                }
            }

            if (idxEntryNr < IndexEntries.Length)
            {
                translatedMText += escapeColonAndSemicolonInIndexEntry(indexMarkersImported ? IndexEntries[idxEntryNr].TranslatedDefinition
                        : new WrappedStringBuilder(IndexEntries[idxEntryNr].Definition, true).ToString());
            }

            MText = translatedMText;
        }

        /// <summary>
        /// Collects ':' and ';' characters, which are used as separators of index entries.
        /// Attention: Skips characters inside '[' and ']'-characters, which are used for available 
        /// delimiters.
        /// </summary>
        /// <returns>ordered list of characters used as separators for index entries</returns>
        private List<char> getIndexEntrySeparators()
        {
            List<char> separatorList = new List<char>();

            bool letterInsideBrackets = false;
            for (int i = 0; i < mText.Length; i++)
            {
                //ignore colons inside available delimiters [..]
                if (mText[i] == '[')
                {
                    letterInsideBrackets = true;
                }
                else if (mText[i] == ']')
                {
                    letterInsideBrackets = false;
                }

                // An escaped separator, one preceded by a backslash, belongs to entry text and is
                // not counted.
                if (!prevCharIsBackslash(i) && mText[i] == ':' || 
                    !prevCharIsBackslash(i) && mText[i] == ';')
                {
                    // Both ':' and ';' are skipped inside brackets.
                    if (!letterInsideBrackets && (mText[i] == ':' || mText[i] == ';'))
                    {
                        separatorList.Add(mText[i]);
                    }
                }
            }

            return separatorList;
        }

        private bool prevCharIsBackslash(int i)
        {
            return i > 0 && mText[i - 1] == '\\';
        }

        /// <summary>
        /// Concatenates the translated sections that belong to this marker, joined by the MIF hard
        /// return \r. Index markers are skipped because TranslateIndexEntries handles them.
        /// </summary>
        public void TranslateMText(List<TranslatableSection> sections, MifElementStore mifElementStore)
        {
            if (MType == MarkerType.Index || MType == MarkerType.IndxMainRef)
            {
                return;
            }

            IEnumerable<SectionOrigin> sortedSections = mifElementStore.GetSectionOrigins(Guid); //sections are already sorted

            //The marker doesn't correspond to a block in RentaZo (TextSourceHandle)
            //so the marker either is empty or its text is fully hidden by a condition
            if (sortedSections.Count() == 0)
            {
                return;
            }

            WrappedStringBuilder wrappedStringBuilder = new WrappedStringBuilder();

            foreach (SectionOrigin elemContainingSection in sortedSections)
            {
                if (wrappedStringBuilder.Length != 0) wrappedStringBuilder.Append(@"\r");

                // Section numbers are 1-based, while the list is 0-based.
                TranslatableSection translSection = sections[elemContainingSection.SectionNumber - 1];

                foreach (SectionChar c in translSection.Target.Chars)
                {
                    if (c.Char.HasValue)
                    {
                        wrappedStringBuilder.Append(c.Char);
                    }
                    else if (c.ITag != null)
                    {
                        wrappedStringBuilder.Append(getITagValueForMText(c.ITag));
                    }
                }
            }

            MText = wrappedStringBuilder.ToString();
        }

        public void MTextToString()
        {
            MText = new WrappedStringBuilder(MText, true).ToString();
        }

        public void SetMTextFromString(string val)
        {
            MText = new WrappedStringBuilder(val, true).ToString();
        }

        /// <summary>
        /// Only a tab (mq:ch) and the HardReturn tag produce output; any other inline tag adds
        /// nothing to MText.
        /// </summary>
        private string getITagValueForMText (SectionTag itag)
        {
            // from https://helpx.adobe.com/framemaker/using/adobe-framemaker-mif-reference.html#63409:
            // "Note: Any character of an MText string can be represented in hexadecimal by using the notation \x000a (the escape character '\' followed 
            // by the letter 'x' followed by the hexadecimal value of the character in Latin 1). The value comprises four digits, and is two bytes, 
            // since the Unicode value comprises the first twenty-four
            // three octets followed by the Latin or ISO character value in Latin 1 or ISO. ISO will name the character where possible (for instance 
            // \x7e~). In addition, any control characters will always be represented in hexadecimal. In the following (beta) release if a character 
            // is not available in Latin 1 or ISO the Unicode will be written in the format x0002. The remaining characters other than the control 
            // characters, which will be displayed in their escaped hexadecimal form as outlined above, are the brace and doublequote characters:
            // \" doublequote \{ open brace \} close brace"
            System.Text.StringBuilder result = new System.Text.StringBuilder();
            switch (itag.Name)
            {
                case "mq:ch":
                    foreach (SectionAttribute attrib in itag.Attributes)
                        if (attrib.Name == "val" && attrib.Value == "\t")
                        {
                            result.Append(@"\t"); // i.e. the mif representation of the tab char
                        }
                    break;
                case "hr":
                    foreach (SectionAttribute attrib in itag.Attributes)
                        if (attrib.Name == "name" && attrib.Value == "HardReturn")
                        {
                            result.Append(@"\r"); // i.e. the mif representation of the hard return
                        }
                    break;
            }
            return result.ToString();
        }

        /// <summary>
        /// Merges list items so that text split inside [..] becomes one entry again. The merge
        /// starts from an item holding '[' without ']', then restarts the scan after each merge
        /// until nothing changes. For example, "x[a", "b]" becomes "x[a:b]".
        /// </summary>
        private static string[] joinIndexEntries(List<string> origIdxEntryList)
        {
            int idxOfIdxEntryBeingJoined = -1;
            bool entryEndFound = false;

            for (int i = 0; i < origIdxEntryList.Count; i++)
            {
                string idxEntry = origIdxEntryList[i];

                //search for opening and closing brackets to mark a broken idx entry
                bool foundOpeningBracket = false;
                bool foundClosingBracket = false;
                foreach (char ch in idxEntry)
                {
                    if (ch == '[') foundOpeningBracket = true;
                    else if (ch == ']') foundClosingBracket = true;
                }

                if (foundOpeningBracket && !foundClosingBracket) idxOfIdxEntryBeingJoined = i;
                if (!foundOpeningBracket && foundClosingBracket) entryEndFound = true;

                // Non-short-circuit '&' has the same result as && here, since both operands are
                // bool.
                if (idxOfIdxEntryBeingJoined > -1 & entryEndFound)
                {
                    // existing idx entry has the closing bracket
                    //join next element to current one and remove the next element
                    //fix entry with new separator (colon)
                    origIdxEntryList[idxOfIdxEntryBeingJoined] += ":" + origIdxEntryList[idxOfIdxEntryBeingJoined + 1];
                    origIdxEntryList.RemoveAt(idxOfIdxEntryBeingJoined + 1);
                    //call recursively to re-evaluate whole list
                    return joinIndexEntries(origIdxEntryList);
                }
            }
            //if nothing more returned the early exit
            return origIdxEntryList.ToArray();
        }

    }
}
