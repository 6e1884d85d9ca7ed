/*
 * Holds one TextVariable or CrossReferenceFormat element, read from an IDML stream as an
 * IdmlElement tree and identified by its Self id, and lets its translatable parts be pulled out
 * and written back. For text variables, GetImportableContent walks the tree to collect TextBefore,
 * TextAfter, Format and a literal Contents string, and UpdateTextVariableImportedContent writes
 * one new value into the same places. For cross-reference formats, GetXRefImportableContent turns
 * the building-block children into a flat list of renamed clones, with custom strings grouped into
 * "cs" elements. UpdateXRefFormatImportedContent rebuilds building blocks from such a list and
 * replaces the tag's children with them. The stored tag is shared by every method, so updates
 * change what WriteTagToStream and SerializeToStream later emit.
 */
using RentaZo.CoreStructures;
using System;
using System.Collections.Generic;
using System.Xml;

namespace RentaZo.DocConverters.IDML
{
    [Serializable]
    class ImportableInlineCatalogEntry
    {
        /// <summary>
        /// Maps IDML BlockType values to the short element names used in the extracted list.
        /// GetXRefImportableContent indexes it directly, so a BlockType that is neither absent, nor
        /// CustomStringBuildingBlock, nor a key here throws KeyNotFoundException.
        /// </summary>
        internal static readonly Dictionary<string, string> XRefFormatBBNamesIDML2MMQ = new Dictionary<string, string>
        {
            { "FileNameBuildingBlock"    , "filename" },
            { "ChapterNumberBuildingBlock" , "chapnum" },
            { "PageNumberBuildingBlock"     , "pagnum" },
            { "FullParagraphBuildingBlock"    , "fullpara" },
            { "ParagraphNumberBuildingBlock" , "paranum" },
            { "ParagraphTextBuildingBlock"     , "paratext" },
            { "BookmarkNameBuildingBlock" , "bmname" }
        };

        /// <summary>
        /// Inverse of the dictionary above, with each pair mirrored.
        /// </summary>
        internal static readonly Dictionary<string, string> XRefFormatBBNamesMMQ2IDML = new Dictionary<string, string>
        {
            { "filename" ,      "FileNameBuildingBlock" },
            { "chapnum" ,       "ChapterNumberBuildingBlock" },
            { "pagnum" ,        "PageNumberBuildingBlock" },
            { "fullpara" ,      "FullParagraphBuildingBlock" },
            { "paranum" ,       "ParagraphNumberBuildingBlock"},
            { "paratext",       "ParagraphTextBuildingBlock"},
            { "bmname",         "BookmarkNameBuildingBlock"}
        };


        /// <summary>
        /// Falls back to Self when the element has no Name attribute or an empty one.
        /// </summary>
        internal string Name   { get; set; }
        internal string Self { get; set; } 
        /// <summary>
        /// Not set by the reading constructor, so it stays false there; DeserializeFromStream
        /// restores it.
        /// </summary>
        internal bool   Translated{ get; set;  }

        /// <summary>
        /// Full element subtree read from the source. The update methods modify it in place, and
        /// both writers emit its current state.
        /// </summary>
        private IdmlElement tag;
    

        /// <summary>
        /// The reader must be positioned on a TextVariable or CrossReferenceFormat element; any
        /// other element name throws before anything is read.
        /// </summary>
        internal ImportableInlineCatalogEntry(XmlTextReader orig)
        {
           
            if (orig.LocalName != "TextVariable" && orig.LocalName != "CrossReferenceFormat")
                throw new ApplicationException("Unsupported importable element");

            if (orig.MoveToAttribute("Name"))
                this.Name = orig.Value;

            if (orig.MoveToAttribute("Self"))
            {
                this.Self = orig.Value;
                if (string.IsNullOrEmpty(Name))
                    Name = orig.Value;
            }
            // Reading attributes left the reader on the Self or Name attribute, and ReadElement
            // must start from the element node itself.
            orig.MoveToElement();
            tag = IdmlElement.ReadElement(orig, true);
        }


        /// <summary>
        /// Linear search comparing Self with ordinal string equality. It returns null for a null
        /// list or when nothing matches; with duplicate ids the first entry wins.
        /// </summary>
        internal static ImportableInlineCatalogEntry FindEntry(List<ImportableInlineCatalogEntry> entries, string self)
        {
            if (entries == null)
                return null;
            foreach (ImportableInlineCatalogEntry entry in entries)
            {
                if (entry.Self == self)
                    return entry;
            }
            return null;
        }


        /// <summary>
        /// The ref arguments are overwritten only where the tag supplies a value, so whatever the
        /// caller passed in survives when an attribute or qualifying Contents element is absent.
        /// </summary>
        internal void GetImportableContent(ref string textBefore, ref string textAfter, ref string dateFormat, ref string textContent)
        {
            if (tag == null)
                return;
            GetTextVariableImportableContent(ref textBefore, ref textAfter, ref dateFormat, ref textContent, tag);
        }


        /// <summary>
        /// Depth-first: each element is checked before its children, so a later match overwrites an
        /// earlier one. For example, TextBefore="a" on the root and TextBefore="b" on a child
        /// yields "b".
        /// </summary>
        void GetTextVariableImportableContent(ref string textBefore, ref string textAfter, ref string dateFormat, ref string textContent, IdmlElement tag)
        {
            if (tag.HasAttribute("TextBefore"))
                textBefore = tag.GetAttribute("TextBefore");
            if (tag.HasAttribute("TextAfter"))
                textAfter = tag.GetAttribute("TextAfter");
            if (tag.HasAttribute("Format"))
                dateFormat = tag.GetAttribute("Format");

            // Only a Contents element typed "string" whose single child is text counts as literal
            // content.
            if (tag.LocalName == "Contents"  && tag.HasAttribute("type") && tag.GetAttribute("type") == "string" && tag.Childs.Count == 1 && tag.Childs[0] is IdmlText )
            {
                string content = (tag.Childs[0] as IdmlText).Value;
                // IndexOf returns 0 only when the text starts with "$ID/", so such values are
                // skipped and all others, including ones that contain the marker later, are taken.
                if (content.IndexOf("$ID/") != 0)
                {
                    textContent = content;
                }
            }


            foreach (var node in tag.Childs)
            {
                if( node is IdmlElement)
                GetTextVariableImportableContent(ref textBefore, ref textAfter, ref dateFormat, ref textContent,  node as IdmlElement);
            }
        }


        /// <summary>
        /// Sets the named attribute on every element in the tree that has it; does nothing when no
        /// tag was read.
        /// </summary>
        internal void UpdateTextVariableImportedContent(string propertyToUpdate, string val)
        {
            if (tag == null)
                return;
            UpdateTextVariableImportedContent(propertyToUpdate, val,  tag);
        }

        void UpdateTextVariableImportedContent(string propertyToUpdate, string val, IdmlElement tag)
        {
            // Contents is excluded here because its value lives in a child text node, which the
            // next block handles.
            if (tag.HasAttribute(propertyToUpdate) && propertyToUpdate != "Contents")
                tag.ChangeAttributeValue(propertyToUpdate, val);
            // Requiring LocalName to equal propertyToUpdate limits this branch to updates of
            // "Contents".
            if (tag.LocalName == "Contents"  && tag.LocalName == propertyToUpdate && tag.HasAttribute("type") && tag.GetAttribute("type") == "string" && tag.Childs.Count == 1 && tag.Childs[0] is IdmlText)
            {
                string content = (tag.Childs[0] as IdmlText).Value;
                // Same prefix guard as the reader, so text the getter never returned is never
                // replaced.
                if (content.IndexOf("$ID/") != 0)
                {
                    (tag.Childs[0] as IdmlText).Value  = val;                   
                }
            }
            foreach (var node in tag.Childs)
            {
                if(node is IdmlElement)
                UpdateTextVariableImportedContent(propertyToUpdate, val, node as IdmlElement);
            }
        }

        internal void WriteTagToStream(XmlTextWriter dest)
        {
            tag.WriteToXml(dest);
        }

        /// <summary>
        /// Builds the editable list from direct children: those without BlockType become "ubb",
        /// custom strings become "cs" holding their CustomText as a text child, and known blocks
        /// take their mapped name. Non-element children are dropped. Self is removed from "cs" and
        /// mapped blocks but not from "ubb".
        /// </summary>
        internal List<IIdmlNode> GetXRefImportableContent()
        {
            List<IIdmlNode> res = new List<IIdmlNode>();

            foreach (var node in tag.Childs)
            {   if (node is IdmlElement)
                {
                    IdmlElement e = node as IdmlElement;
                    if (!e.HasAttribute("BlockType"))
                    {
                        // Clones keep renaming and attribute removal from touching the stored tag.
                        IdmlElement r  = (IdmlElement) e.Clone();
                        r.Name = "ubb";

                        res.Add(r);
                    }
                    else if (e.GetAttribute("BlockType") == "CustomStringBuildingBlock")
                    {
                        IdmlText t = new IdmlText("");
                        if (e.HasAttribute("CustomText"))
                            t.Value = e.GetAttribute("CustomText");

                        IdmlElement r = (IdmlElement)e.Clone();
                        r.RemoveAttribute("CustomText");
                        r.RemoveAttribute("Self");
                        r.Name = "cs";
                        // A "cs" now carries a child, so it must not be treated as an empty
                        // element.
                        r.IsEmpty = false;
                        r.Childs.Add(t);
                        res.Add(r);
                    }
                    else
                    {
                        IdmlElement r = (IdmlElement)e.Clone();
                        r.Name = XRefFormatBBNamesIDML2MMQ[r.GetAttribute("BlockType")];
                        r.RemoveAttribute("Self");
                        res.Add(r);
                    }
                }
            }
            // First pass: each "cs" absorbs non-"cs" neighbours, the preceding one at the front
            // and the following one at the end, until both neighbours are "cs" or the list ends.
            // Example: [a, cs, b, c] becomes [cs(a, text, b, c)]. As a result, once any "cs"
            // exists every non-"cs" element ends up inside one.
            for (int i = 0; i < res.Count; i++)
            {
                IdmlElement e = res[i] as IdmlElement;
                if (e.Name == "cs")
                {
                    if (i > 0)
                    {
                        IdmlElement r = res[i - 1] as IdmlElement;
                        if (r.Name != "cs")
                        {
                            e.Childs.Insert(0, r);
                            res.RemoveAt(i - 1);
                            // After removing the preceding item, the same "cs" sits at i-1;
                            // subtracting 2 lets the loop increment land on it again so it can
                            // absorb more.
                            i = i - 2;
                            continue;
                        }
                    }
                    if (i < (res.Count - 1))
                    {
                        IdmlElement r = res[i + 1] as IdmlElement;
                        if (r.Name != "cs")
                        {
                            e.Childs.Add(r);
                            res.RemoveAt(i + 1);
                            // Steps back one so the same "cs" is checked again against its new
                            // right neighbour.
                            i = i - 1;
                        }
                    }
                }
            }

            // Second pass: neighbouring "cs" elements whose attributes compare identical are
            // merged by concatenating their children. The index steps back so the merged element
            // is compared with its new neighbour.
            for (int i = 0; i < res.Count; i++)
            {
                IdmlElement e = res[i] as IdmlElement;
                if (e.Name == "cs" && i < (res.Count - 1))
                {
                    IdmlElement r = res[i + 1] as IdmlElement;
                    if (r.Name == "cs" && e.IsIdenticalAcordingToAttributes(r))
                    {
                        e.Childs.AddRange(r.Childs);
                        res.RemoveAt(i + 1);
                        i--;
                    }
                }
            }
            // A single-item result is marked with a "struct-" prefix, which
            // UpdateXRefFormatImportedContent strips again.
            if (res.Count == 1)
                (res[0] as IdmlElement).Name = "struct-" + (res[0] as IdmlElement).Name;
            return res;
        }

        /// <summary>
        /// Inverse of GetXRefImportableContent. It walks the list with a stack of "cs" templates,
        /// collects new BuildingBlock elements and then replaces all of the tag's children with
        /// them.
        /// </summary>
        internal void UpdateXRefFormatImportedContent(List<IIdmlNode> list)
        {
            // Replace removes every "struct-" occurrence in the name, not only the prefix.
            if (list.Count == 1 && list[0] is IdmlElement &&  (list[0] as IdmlElement).Name.Contains("struct-"))
                (list[0] as IdmlElement).Name = (list[0] as IdmlElement).Name.Replace("struct-", "");
            List<IdmlElement> importedBBs = new List<IdmlElement>();
            // Templates from enclosing "cs" elements, with the innermost at index 0.
            List<IdmlElement> csStack = new List<IdmlElement>();

            foreach (IIdmlNode node in list)
            {
                UpdateXRefFormatImportedContent(importedBBs, node, csStack);
            }

            // Clearing happens unconditionally, so an empty list leaves the tag with no children.
            tag.Childs.Clear();
            foreach (IdmlElement bb in importedBBs)
            {
                tag.Childs.Add(bb);
            }
        }

        /// <summary>
        /// Text becomes a custom-string block, cloned from the innermost template or created fresh.
        /// Other elements are cloned as they are and renamed BuildingBlock, which keeps the
        /// BlockType that GetXRefImportableContent left in place. Any other node type throws.
        /// </summary>
        internal void UpdateXRefFormatImportedContent(List<IdmlElement> bbs, IIdmlNode node, List<IdmlElement> csstack)
        {
            if (node is IdmlText)
            {
                IdmlElement bb = null;
                if (csstack.Count > 0)
                {
                    bb = (IdmlElement)csstack[0].Clone();
                }
                else
                {
                    bb = new IdmlElement
                    {
                        Name = "BuildingBlock",
                        IsEmpty = true
                    };
                    bb.AddAttribute(new IdmlAttribute("BlockType", "CustomStringBuildingBlock"));
                }
                // Ids come from the entry's Self plus the running block count. For example, Self
                // "x" with two blocks already built gives "xBuildingBlock2".
                bb.AddAttribute(new IdmlAttribute("Self", Self + "BuildingBlock" + bbs.Count.ToString()));
                bb.AddAttribute(new IdmlAttribute("CustomText", (node as IdmlText).Value));

                bbs.Add(bb);

            }
            else if (node is IdmlElement)
            {
                IdmlElement r = node as IdmlElement;
                if (r.Name == "cs")
                {

                    // A "cs" without attributes pops the innermost template instead of pushing
                    // one, so its text falls back to the next outer template or the default block.
                    if (r.AttributeCount == 0)
                    {
                        if (csstack.Count > 0)
                            csstack.RemoveAt(0);
                    }
                    else
                    {
                        // The template keeps the "cs" attributes but has no children, so each text
                        // clone starts empty.
                        IdmlElement newBB = (IdmlElement)r.Clone();
                        newBB.IsEmpty = true;
                        newBB.Childs.Clear();
                        newBB.Name = "BuildingBlock";
                        csstack.Insert(0, newBB);
                    }
                    foreach (IIdmlNode node2 in r.Childs)
                    {
                        UpdateXRefFormatImportedContent(bbs, node2, csstack);
                    }
                    // Pops only the template this cs pushed, whether or not it had children.
                    if (r.AttributeCount > 0)
                    {
                        csstack.RemoveAt(0);
                    }
                    return;
                }
                else
                {
                    IdmlElement r2 = (IdmlElement)r.Clone();
                    r2.Name = "BuildingBlock";
                    r2.AddAttribute(new IdmlAttribute("Self", Self + "BuildingBlock" + bbs.Count.ToString()));
                    bbs.Add(r2);
                }
            }
            else
                throw new ApplicationException("Unexpected element");

        }

        /// <summary>
        /// Wraps the tag in an ImportableInlineCatalogEntry element. Translated is written through
        /// bool.ToString as "True" or "False", which bool.Parse in DeserializeFromStream accepts.
        /// </summary>
        internal void SerializeToStream(XmlTextWriter dest)
        {
            dest.WriteStartElement("ImportableInlineCatalogEntry");
            dest.WriteAttributeString("Name", this.Name);
            dest.WriteAttributeString("Self", this.Self);
            dest.WriteAttributeString("Translated", this.Translated.ToString());
            tag.WriteToXml(dest);
            dest.WriteFullEndElement();
        }

        /// <summary>
        /// Used only by DeserializeFromStream, which fills every field itself.
        /// </summary>
        private ImportableInlineCatalogEntry()
        {            
        }

        /// <summary>
        /// Returns null unless the reader is on an ImportableInlineCatalogEntry element. It expects
        /// the layout SerializeToStream writes: the three attributes, then the tag as the first
        /// child, then the wrapper's end tag, which ReadEndElement consumes. bool.Parse throws if
        /// Translated is not a boolean string.
        /// </summary>
        internal static ImportableInlineCatalogEntry DeserializeFromStream(XmlTextReader orig)
        {            
            if (orig.Name != "ImportableInlineCatalogEntry")
                return null;
            ImportableInlineCatalogEntry ie = new ImportableInlineCatalogEntry();
            orig.MoveToAttribute("Name");
            ie.Name = orig.Value;
            orig.MoveToAttribute("Self");
            ie.Self = orig.Value;
            orig.MoveToAttribute("Translated");
            ie.Translated = bool.Parse(orig.Value);
            orig.Read();
            ie.tag = IdmlElement.ReadElement(orig, true);
            orig.ReadEndElement();
            return ie;
        }
    }
}
