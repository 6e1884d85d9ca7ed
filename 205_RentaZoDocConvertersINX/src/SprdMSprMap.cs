/*
 * Scans an INX file once, at construction. For every sprd element it records the distinct pmas
 * values found on that element and on any element inside it. Each spread is keyed by the part of
 * its Self value after the first underscore. GetMasterPages then answers lookups from this map
 * without reading the file again.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.IO.Abstractions;

namespace RentaZo.DocConverters.INX
{
    /// <summary>
    /// This class is used because Adobe InDesign Version 4 (at least) 
    /// doesn't writes the masterpages of a spread into the <Spd element.
    /// But the masterpages are used there. Therefor we can't easily 
    /// get this information by parsing merely.
    /// </summary>
    class SprdMsprMap
    {
        private readonly IFileSystem fileSystem;

        private Dictionary<String, List<String>> map = new Dictionary<String, List<String>>();

        public SprdMsprMap(String filepath)
        {
            fileSystem = RentaZo.DocConverterFramework.Sdk.DocConverterFileSystem.Default;

            using (var streamReader = fileSystem.File.OpenRead(filepath))
            {
                using (XmlTextReader orig = new XmlTextReader(new StreamReader(streamReader)))
                {
                    orig.XmlResolver = null;

                    while (!orig.EOF)
                    {
                        orig.Read();
                        if (orig.Name == "sprd")
                        {
                            // Read before MoveToAttribute, because IsEmptyElement is false while
                            // the reader is on an attribute node.
                            bool emptyelement = orig.IsEmptyElement;
                            if (!orig.MoveToAttribute("Self"))
                                throw new AttributeMissingException();
                            // IndexOf returns -1 when there is no underscore, so the whole value
                            // is kept; "x_5" becomes "5". Dictionary.Add throws if two spreads
                            // give the same key.
                            String id = orig.Value.Substring(orig.Value.IndexOf('_') + 1);
                            map.Add(id, new List<String>());
                            HandleOpenTag(id, orig);

                            if (!emptyelement)
                            {
                                orig.Read();
                                // Reads up to the next node named sprd, which the check below
                                // requires to be an end tag.
                                while (orig.Name != "sprd")
                                {
                                    if (orig.NodeType == XmlNodeType.Element)
                                        HandleOpenTag(id, orig);

                                    orig.Read();
                                }
                                if (orig.NodeType != XmlNodeType.EndElement)
                                    throw new Exception("We should have an endtag here.");
                            }

                        }
                    }
                }
            }
        }

        private void HandleOpenTag(String sprdID, XmlTextReader orig)
        {
            // Uses the same suffix rule as the spread key and adds each value once, in the order
            // first seen. MoveToElement returns the reader from the attribute to the element, so
            // the caller's next Read continues from there.
            if (orig.MoveToAttribute("pmas"))
            {
                String val = orig.Value.Substring(orig.Value.IndexOf('_') + 1);
                if (!map[sprdID].Contains(val))
                    map[sprdID].Add(val);
            }

            orig.MoveToElement();
        }

        /// <summary>
        /// Throws for an ID not met during the scan. Returns a copy, so callers cannot change the
        /// map.
        /// </summary>
        internal List<string> GetMasterPages(string sprdID)
        {
            if (!map.ContainsKey(sprdID))
                throw new Exception("We missed somehow an sprd element while processing for masterpages");

            List<String> res = new List<string>();
            res.AddRange(map[sprdID]);

            return res;
        }
    }
}
