using System;
using System.Collections.Generic;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.XLIFF2
{
    /// <summary>
    /// A node of the XLIFF 2 file model that XLIFF2FileObject builds while it reads a file (in no part: written from its
    /// callers, XLIFF2FileObject and the unit and segment nodes): an element, or a "text"/"cdata" brick holding its value.
    /// Its tag type says whether it opens, closes or stands alone, as the section tags made from it do.
    /// </summary>
    [Serializable()]
    public class XLIFF2Element
    {
        public string name { get; }
        public XLIFF2Element parent { get; }
        public SectionTag.Types type { get; }
        public string value { get; set; }
        public List<XLIFF2Element> children { get; } = new List<XLIFF2Element>();
        public Dictionary<string, string> attributes { get; } = new Dictionary<string, string>();

        public XLIFF2Element(string name, XLIFF2Element parent, SectionTag.Types type)
        {
            this.name = name;
            this.parent = parent;
            this.type = type;
        }

        public void addChild(XLIFF2Element child)
        {
            children.Add(child);
        }

        public void addAttribute(string key, string value)
        {
            attributes[key] = value;
        }
    }

    /// <summary>Dictionary look-up that gives null for a missing key (in no part: written from its callers in the file model).</summary>
    internal static class XLIFF2DictionaryExtensions
    {
        public static TValue TryGetOrNull<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key) where TValue : class
        {
            return dictionary.TryGetValue(key, out TValue value) ? value : null;
        }
    }
}
