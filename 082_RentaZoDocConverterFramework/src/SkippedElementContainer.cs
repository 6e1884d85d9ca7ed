using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using RentaZo.CoreStructures;

namespace RentaZo.DocConverterFramework
{
    /// <summary>
    /// The oversized inline tags that LongSegmentHandler replaced with mq:oversized placeholders, by the placeholder's guid,
    /// saved beside the imported document so the originals can be put back.
    /// </summary>
    public class SkippedElementContainer
    {
        public Dictionary<Guid, InlineTag> ReplacedInlineTags { get; } = new Dictionary<Guid, InlineTag>();

        public void AddReplacedInlineTag(Guid guid, InlineTag tag)
        {
            ReplacedInlineTags[guid] = tag;
        }

        public void Save(string folder, string fileName)
        {
            File.WriteAllText(Path.Combine(folder, fileName), JsonConvert.SerializeObject(ReplacedInlineTags, Formatting.Indented));
        }
    }
}
