/*
 * Builds a tree of index topics from IDML Topic elements. Each entry keeps its Self, SortOrder and
 * Name, its nested Topic children, and the ReferencedTopic ids of its CrossReference children.
 * FindEntry returns the chain from a top-level entry down to the entry with a given Self, and
 * FindSeeReferences grows a list with every entry whose cross-references point at an entry already
 * in it. SerializeToStream and DeserializeFromStream round-trip entries as nested IndexEntry
 * elements; ReferencedTopcis is neither written nor read by them.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using RentaZo.CoreStructures;

namespace RentaZo.DocConverters.IDML
{
    [Serializable]
    class IndexCatalogEntry
    {
        internal string Self { get; set; }
        internal string SortOrder { get; set; }

        internal string Name { get; set; }
        internal bool Translated { get; set; }

        List<IndexCatalogEntry> SubEntries { get; set; }

        List<string> ReferencedTopcis { get; set; }


        /// <summary>
        /// Missing attributes default to empty strings. For a non-empty element it reads until this
        /// Topic's end tag, recursing for each nested Topic. The recursive call returns positioned
        /// on the child's own end tag, so the Read at the bottom of the loop steps past it without
        /// ending the outer loop.
        /// </summary>
        public IndexCatalogEntry(XmlTextReader orig)
        {
            Translated = false;

            Self = "";
            if (orig.MoveToAttribute("Self"))
                this.Self = orig.Value;
            SortOrder = "";
            if (orig.MoveToAttribute("SortOrder"))
                this.SortOrder = orig.Value;
            Name = "";
            if (orig.MoveToAttribute("Name"))
                this.Name = orig.Value;

            SubEntries = new List<IndexCatalogEntry>();
            ReferencedTopcis = new List<string>();
            orig.MoveToElement();
            if (orig.IsEmptyElement)
                return;
            orig.Read();
            while (!(orig.LocalName == "Topic" && orig.NodeType == XmlNodeType.EndElement))
            {

                if (orig.LocalName == "Topic")
                    SubEntries.Add(new IndexCatalogEntry(orig));
                if (orig.LocalName == "CrossReference")
                {
                    // Only CrossReference elements directly under this Topic are seen here,
                    // because nested Topics consume their own subtrees.
                    if (orig.MoveToAttribute("ReferencedTopic"))
                        ReferencedTopcis.Add(orig.Value);
                }
                orig.Read();
            }
        }


        /// <summary>
        /// Depth-first search that returns the path as [top-level ancestor, ..., match] or null
        /// when nothing matches, never an empty list. For example, with A holding child B whose
        /// Self is "b", searching [A] for "b" gets [B] from the recursion and returns [A, B].
        /// </summary>
        internal static List<IndexCatalogEntry> FindEntry(List<IndexCatalogEntry> indexEntries, string referencedId)
        {
            List<IndexCatalogEntry> result = new List<IndexCatalogEntry>();

            foreach (IndexCatalogEntry entry in indexEntries)
            {
                if (entry.Self.CompareTo(referencedId) == 0)
                {
                    result.Add(entry);
                    return result;
                }
                List<IndexCatalogEntry> res = FindEntry(entry.SubEntries, referencedId);
                if (res != null)
                {
                    result.Add(entry);
                    result.AddRange(res);
                    return result;
                }
            }

            return null;
        }


        /// <summary>
        /// A SubEntries element is written whenever the list is non-null, even when it is empty;
        /// the reader maps its absence to null.
        /// </summary>
        internal void SerializeToStream(XmlTextWriter dest)
        {
            dest.WriteStartElement("IndexEntry");
            dest.WriteAttributeString("Name", this.Name);
            dest.WriteAttributeString("Self", this.Self);
            dest.WriteAttributeString("SortOrder", this.SortOrder);
            dest.WriteAttributeString("Translated", this.Translated.ToString());

            if (SubEntries != null)
            {
                dest.WriteStartElement("SubEntries");
                foreach (IndexCatalogEntry entry in SubEntries)
                {
                    entry.SerializeToStream(dest);
                }
                dest.WriteFullEndElement();
            }
            dest.WriteFullEndElement();
        }

        private IndexCatalogEntry()
        {
        }

        /// <summary>
        /// Returning null when the reader is not on an IndexEntry also ends the sub-entry loop
        /// below once the reader reaches the SubEntries end tag.
        /// </summary>
        internal static IndexCatalogEntry DeserializeFromStream(XmlTextReader orig)
        {
            IndexCatalogEntry ie = new IndexCatalogEntry();
            if (orig.Name != "IndexEntry")
                return null;
            orig.MoveToAttribute("Name");
            ie.Name = orig.Value;
            orig.MoveToAttribute("Self");
            ie.Self = orig.Value;
            orig.MoveToAttribute("SortOrder");
            ie.SortOrder = orig.Value;
            orig.MoveToAttribute("Translated");
            ie.Translated = bool.Parse(orig.Value);

            // Entries are always written with a full end tag, so this Read lands either on
            // SubEntries or on the entry's own end tag, which the final ReadEndElement consumes.
            orig.Read();
            if (orig.Name == "SubEntries")
            {
                ie.SubEntries = new List<IndexCatalogEntry>();
                orig.ReadStartElement("SubEntries");
                while (true)
                {
                    IndexCatalogEntry t = DeserializeFromStream(orig);
                    if (t == null)
                        break;
                    ie.SubEntries.Add(t);

                }
                orig.ReadEndElement();
            }
            else
                ie.SubEntries = null;
            orig.ReadEndElement();

            return ie;

        }

        /// <summary>
        /// The for loop reads Count live, so entries added during the pass are checked as well. The
        /// recursion applies the same test to every sub-entry list. Example: with A referencing B
        /// and C referencing A, starting from [B], the pass adds A at i=0 and then C at i=1.
        /// </summary>
        internal static void FindSeeReferences(List<IndexCatalogEntry> indexEntries, List<IndexCatalogEntry> referencedLevels)
        {
            int count = referencedLevels.Count;

            for (int i = 0; i < referencedLevels.Count; i++)
            {
                foreach (IndexCatalogEntry entry in indexEntries)
                {
                    if (entry.ReferencedTopcis.Contains(referencedLevels[i].Self) && !referencedLevels.Contains(entry))
                        referencedLevels.Add(entry);

                    FindSeeReferences(entry.SubEntries, referencedLevels);
                }
            }

            // stupid approach to sublevels
            while (count != referencedLevels.Count)
            {
                // Repeats full passes until one of them adds nothing.
                count = referencedLevels.Count;
                for (int i = 0; i < referencedLevels.Count; i++)
                {
                    foreach (IndexCatalogEntry entry in indexEntries)
                    {
                        if (entry.ReferencedTopcis.Contains(referencedLevels[i].Self) && !referencedLevels.Contains(entry))
                            referencedLevels.Add(entry);

                        FindSeeReferences(entry.SubEntries, referencedLevels);
                    }
                }

            }
        }
    }
}
