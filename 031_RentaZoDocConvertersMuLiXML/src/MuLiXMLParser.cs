/*
 * SampleFile keeps a sample document's path and code page, writes them to and reads them from a
 * SampleFile XML element, and on request builds a tag list, an entity list and a cache of the
 * file's raw lines, from which the text of one tag occurrence is rebuilt by line range. StackEntry
 * and Stack track the open elements while a document is walked: whitespace handling, both
 * structural and as nested inline overrides, context and structural context strings, accumulated
 * comments, and per-parent child counters that number elements in DecoratedXpath. The tag queries
 * on SampleFile rely on ReadTagList having run, and GetTagOccurence also relies on the line cache
 * matching the tag list. Stack expects Push and Pop in document order, and it may hold a hidden
 * placeholder entry that Count does not report.
 */
using System;
using System.Collections.Generic;

using System.Text;
using System.Xml;
using System.IO;
using System.IO.Abstractions;
using RentaZo.DocConverters.XML;
using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.MuLiXML

{
    /// <summary>
    /// Only path and encodingKey take part in serialization; the tag, line, entity and dirty fields
    /// are marked NonSerialized.
    /// </summary>
    [Serializable]
    internal class SampleFile
    {
        /// <summary>
        /// Every file access in this class goes through this property, so each access uses whatever
        /// DocConverterFileSystem.Default returns at that moment.
        /// </summary>
        private IFileSystem fileSystem
        {
            get { return DocConverterFileSystem.Default; }
        }

        private String path = "";
        /// <summary>
        /// A code page number; every use turns it back into an Encoding with Encoding.GetEncoding.
        /// </summary>
        private int encodingKey;
        [NonSerialized]
        private XmlTagList_v2 tags = new XmlTagList_v2();
        [NonSerialized]
        private List<string> cachedLines = new List<string>();
        [NonSerialized]
        private List<XmlEntity_v2> entities = new List<XmlEntity_v2>();
        /// <summary>
        /// Starts true so the first ReadTagList parses the file, and it is set again whenever
        /// EncodingKey changes to a different code page.
        /// </summary>
        [NonSerialized]
        private bool dirty = true;

        private const string Tag_SampleFile = "SampleFile";
        private const string Att_Path = "path";
        private const string Att_Encoding = "encoding";

        /// <summary>
        /// Opens the file twice: first to ask RentaZoXmlReader.DetermineEncoding for an encoding
        /// name, falling back to UTF-8 when it returns null, then with a byte-order-mark-detecting
        /// StreamReader so that a mark in the file overrides that guess in the stored code page.
        /// </summary>
        public SampleFile(String path)
        {
            this.path = path;
            Encoding encoding;
            using (var fileStream = fileSystem.File.OpenRead(path))
            {
                string detectedEncodingName = RentaZoXmlReader.DetermineEncoding(fileStream, false);
                encoding = detectedEncodingName != null
                    ? Encoding.GetEncoding(detectedEncodingName)
                    : Encoding.UTF8;
            }

            StreamReader sr = new StreamReader(fileSystem.File.OpenRead(path), encoding, true);
            try
            {
                // StreamReader inspects the preamble only on the first read; before it,
                // CurrentEncoding is still the encoding passed in.
                sr.Read();
                encodingKey = sr.CurrentEncoding.CodePage;
            }
            finally
            {
                sr.Dispose();
            }
        }

        /// <summary>
        /// Used by Load; it touches no file and does not check that the code page exists.
        /// </summary>
        public SampleFile(String path, int encodingKey)
        {
            this.path = path;
            this.encodingKey = encodingKey;
        }

        public String Path
        {
            get { return path; }
        }

        public int EncodingKey
        {
            get { return encodingKey; }
            // GetEncoding throws for an unknown code page before any field changes, so a bad value
            // leaves the object unchanged; assigning the current value does not mark the tag list
            // dirty.
            set
            {
                Encoding.GetEncoding(value);

                if (encodingKey != value)
                    dirty = true;
                encodingKey = value;
            }
        }

        /// <summary>
        /// Writes an empty element with the path and the numeric code page; Load reads back the
        /// same tag and attribute names.
        /// </summary>
        public void Save(XmlTextWriter config)
        {
            config.WriteStartElement(Tag_SampleFile);
            config.WriteAttributeString(Att_Path, path);
            config.WriteAttributeString(Att_Encoding, encodingKey.ToString());
            config.WriteEndElement();
        }

        /// <summary>
        /// Returns null unless the reader is on a SampleFile element that carries both attributes;
        /// a non-numeric encoding attribute makes int.Parse throw.
        /// </summary>
        public static SampleFile Load(XmlReader config, XmlTag_v2.XmlConfigVersion version)
        {
            if (config.Name != Tag_SampleFile || config.NodeType != XmlNodeType.Element)
                return null;

            string path = "";
            int encoding = -1;

            if (config.MoveToAttribute(Att_Path))
                path = config.Value;
            else
                return null;

            if (config.MoveToAttribute(Att_Encoding))
                encoding = int.Parse(config.Value);
            else
                return null;

            // Moves the reader from the attribute to the node after the element, so the caller's
            // loop continues from there.
            config.Read();

            return new SampleFile(path, encoding);
        }

        /// <summary>
        /// Returns true at once when nothing changed. While the controller reports cancelling, tags
        /// and dirty stay as they were and true is returned, so a later call parses again.
        /// Otherwise the line cache is refreshed first; a null tag list then returns false, keeping
        /// the old tags and leaving dirty set.
        /// </summary>
        internal bool ReadTagList(IMuLiXMLTaglistUpdateProcessFormController tupf)
        {
            if (!dirty)
                return true;
            Encoding encoding = Encoding.GetEncoding(encodingKey);
            XmlTagList_v2 resultTags = XmlCommon.GetTagList(path, encoding, tupf);
            if (!tupf.IsCancelling())
            {
                ReadCachedLines();
                if (resultTags != null)
                    tags = resultTags;
                else
                    return false;
                dirty = false;
            }

            return true;
        }

        private void ReadCachedLines()
        {
            try
            {
                // The reader uses the encoding given by encodingKey unless the file has a byte order
                // mark. Any I/O error leaves cachedLines as it was.
                StreamReader sr = new StreamReader(fileSystem.File.OpenRead(path), Encoding.GetEncoding(encodingKey), true);
                cachedLines.Clear();
                using (sr)
                {
                    while (!sr.EndOfStream)
                        cachedLines.Add(sr.ReadLine());
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Distinct tag names in first-seen order; Contains keeps duplicates out at the cost of a
        /// quadratic scan.
        /// </summary>
        internal List<string> GetTagNames()
        {
            List<string> res = new List<string>();
            foreach (XmlTag_v2 tag in tags)
            {
                if (!(res.Contains(tag.Name)))
                    res.Add(tag.Name);
            }
            return res;
        }

        /// <summary>
        /// Attribute names of the first tag with this name; an unknown name gives an empty list,
        /// not null.
        /// </summary>
        internal List<string> GetTagAttributes(string name)
        {
            foreach (XmlTag_v2 tag in tags)
            {
                if (tag.Name == name)
                    return tag.GetAttributeNames();
            }
            return new List<string>();
        }

        internal int GetTagOccurenceCount(string tagname)
        {
            foreach (XmlTag_v2 tag in tags)
            {
                if (tag.Name == tagname)
                    return tag.GetOccurenceCount();
            }
            return 0;
        }

        /// <summary>
        /// Joins cachedLines from the occurrence's start line to its end line inclusive, without
        /// line breaks; for example start 3 and end 5 append indexes 2, 3 and 4. A line number
        /// outside the cache throws ArgumentOutOfRangeException, and an unknown tag name gives an
        /// empty string.
        /// </summary>
        internal string GetTagOccurence(string tagname, int idx)
        {
            foreach (XmlTag_v2 tag in tags)
            {
                if (tag.Name == tagname)
                {
                    int start = tag.GetOccurenceStart(idx);
                    int end = tag.GetOccurenceEnd(idx);
                    StringBuilder resBuilder = new StringBuilder();

                    for (int i = start - 1; i < end; i++)
                        resBuilder.Append(cachedLines[i]);

                    return resBuilder.ToString();
                }
            }
            return "";
        }

        internal int GetSameOccurenceCount(string tagname, int idx)
        {
            foreach (XmlTag_v2 tag in tags)
            {
                if (tag.Name == tagname)
                    return tag.GetSameOccurenceCount(idx);
            }
            return 0;
        }

        /// <summary>
        /// Unlike ReadTagList this has no dirty check and asks for the list on every call; a null
        /// result clears the old entities and returns false, while cancelling keeps them.
        /// </summary>
        internal bool ReadEntityList(IMuLiXMLTaglistUpdateProcessFormController tupf)
        {
            Encoding encoding = Encoding.GetEncoding(encodingKey);
            List<XmlEntity_v2> resultEntities = XmlCommon.GetEntityList(path, encoding, tupf);
            if (!tupf.IsCancelling())
            {
                if (resultEntities != null)
                    entities = resultEntities;
                else
                {
                    entities.Clear();
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Distinct entity names in first-seen order.
        /// </summary>
        internal List<string> GetEntities()
        {
            List<string> res = new List<string>();
            foreach (XmlEntity_v2 entity in entities)
            {
                if (!(res.Contains(entity.Name)))
                    res.Add(entity.Name);
            }
            return res;
        }

        /// <summary>
        /// Returns the Inline flag of the first tag with this name, or false when no tag has it.
        /// </summary>
        internal bool GetInlineHeuristiForTag(string tagname)
        {
            foreach (XmlTag_v2 tag in tags)
            {
                if (tag.Name == tagname)
                    return tag.Inline;
            }
            return false;
        }

        /// <summary>
        /// Returns the file length in bytes, or 0 when the file does not exist.
        /// </summary>
        internal long GetTagListUpdateMaxProgress()
        {
            IFileInfo fileInfo = fileSystem.FileInfo.New(path);
            if (!fileInfo.Exists)
                return 0;
            return fileInfo.Length;
        }
    }

    /// <summary>
    /// One open element: where it started, its context strings and comment, its structural
    /// whitespace handling with a stack of inline overrides on top, and counts of its children by
    /// name.
    /// </summary>
    class StackEntry
    {
        private string name;
        private int line;
        private int column;
        private string context;
        private string structcontext;
        private string comment;
        private WSHandlingType structuralWSHandling;
        /// <summary>
        /// Inline overrides in opening order; the last entry decides WSHandling.
        /// </summary>
        private List<InlineWSEntry> inlineWSStack = new List<InlineWSEntry>();
        private bool breakSegmentAtNewLineIfTagIsWsPreserve = false;

        /// <summary>
        /// Counts children of each name pushed under this entry; DecoratedXpath reads them to
        /// number siblings.
        /// </summary>
        Dictionary<string, int> decoratedXpathChildCounter = new Dictionary<string, int>();

        public StackEntry(string name, int line, int column)
        {
            this.name = name;
            this.line = line;
            this.column = column;
        }

        public string Name { get { return name; } }
        public int Line { get { return line; } }
        public int Column { get { return column; } }
        public string Context { get { return context; } set { context = value; } }

        public string StructContext { get { return structcontext; } set { structcontext = value; } }
        public string Comment { get { return comment; } set { comment = value; } }
        public WSHandlingType StructuralWSHandling { get { return structuralWSHandling; } set { structuralWSHandling = value; } }

        public bool BreakSegmentAtNewLineIfTagIsWsPreserve
        {
            get { return breakSegmentAtNewLineIfTagIsWsPreserve; }
            set { breakSegmentAtNewLineIfTagIsWsPreserve = value; }
        }

        /// <summary>
        /// The innermost inline override wins; with none, the structural handling applies.
        /// </summary>
        public WSHandlingType WSHandling
        {
            get
            {
                if (inlineWSStack.Count == 0)
                    return structuralWSHandling;
                else
                    return inlineWSStack[inlineWSStack.Count - 1].type;
            }
        }

        public override string ToString()
        {
            return name + " Ln: " + line + " Col: " + column;
        }

        internal void AddInlineWSHandling(string name, WSHandlingType type)
        {
            InlineWSEntry e = new InlineWSEntry();
            switch (type)
            {
                case WSHandlingType.Preserve:
                case WSHandlingType.Normalize:
                    e.type = type;
                    break;
                // With no inline entry yet, WSHandling equals structuralWSHandling; otherwise it
                // is the enclosing inline override. An Inherit entry never stores Inherit unless
                // the structural value is Inherit itself.
                case WSHandlingType.Inherit:
                    // With no inline entry yet, WSHandling equals structuralWSHandling; otherwise
                    // it is the enclosing inline override. An Inherit entry never stores
                    // Inherit unless the structural value is Inherit itself.
                    e.type = WSHandling;
                    break;
            }
            e.name = name;
            inlineWSStack.Add(e);
        }

        /// <summary>
        /// Discards entries above the topmost one with this name, then that entry; for a stack a,
        /// b, c, popping b leaves only a and returns false. A name not on the stack empties it.
        /// Returns true when no inline override remains.
        /// </summary>
        internal bool PopInlineWSHandling(string name)
        {
            while (inlineWSStack.Count > 0 && inlineWSStack[inlineWSStack.Count - 1].name != name)
                inlineWSStack.RemoveAt(inlineWSStack.Count - 1);
            if (inlineWSStack.Count > 0 && inlineWSStack[inlineWSStack.Count - 1].name == name)
                inlineWSStack.RemoveAt(inlineWSStack.Count - 1);
            return inlineWSStack.Count == 0;
        }

        public bool IsStructuralContent => inlineWSStack.Count == 0;

        class InlineWSEntry
        {
            public string name;
            public WSHandlingType type;
        };

        /// <summary>
        /// The first child named x brings the counter to 1, the second to 2.
        /// </summary>
        internal void AddChildElement(string name)
        {
            if (!decoratedXpathChildCounter.ContainsKey(name))
                decoratedXpathChildCounter.Add(name, 0);
            decoratedXpathChildCounter[name] = decoratedXpathChildCounter[name] + 1;
        }

        /// <summary>
        /// Throws when no child of this name was registered through AddChildElement.
        /// </summary>
        internal int GetChildNumber(string childname)
        {
            if (!decoratedXpathChildCounter.ContainsKey(childname))
                throw new ApplicationException("The child should be added");
            return decoratedXpathChildCounter[childname];
        }
    }

    /// <summary>
    /// When the stack is empty the base fields stand in for an element's context, structural
    /// context, comment and whitespace handling.
    /// </summary>
    public class Stack
    {
        private List<StackEntry> stack = new List<StackEntry>();
        private string baseContext;
        private string baseStructContext;
        private string baseComment;
        private WSHandlingType baseWSHandling;
        private bool normalize;
        /// <summary>
        /// GUID name of a placeholder entry pushed when an inline override arrives with no open
        /// element; Count hides it, but TopTagName, DecoratedXpath and ContainsOpenPair still see
        /// it.
        /// </summary>
        private string dummytagname;

        public Stack(WSHandlingType baseWSHandling, bool normalize)
        {
            this.baseWSHandling = baseWSHandling;
            this.normalize = normalize;
        }

        public int Count
        {
            get
            {
                // The placeholder can only sit at the bottom, because it is pushed only onto an
                // empty stack.
                if (stack.Count > 0 && stack[0].Name == dummytagname)
                    return stack.Count - 1;
                else
                    return stack.Count;
            }
        }

        public string TopTagName
        {
            get
            {
                if (stack.Count > 0)
                    return stack[stack.Count - 1].Name;
                return null;
            }
        }

        public int TopTagLine
        {
            get
            {
                if (stack.Count > 0)
                    return stack[stack.Count - 1].Line;
                return 0;
            }
        }

        public int TopTagColumn
        {
            get
            {
                if (stack.Count > 0)
                    return stack[stack.Count - 1].Column;
                return 0;
            }
        }

        /// <summary>
        /// Nearest non-empty context from the top down; baseContext is used only when the stack is
        /// empty, so open entries with no context give null.
        /// </summary>
        public string Context
        {
            get
            {
                if (stack.Count == 0)
                    return baseContext;
                for (int i = stack.Count - 1; i >= 0; i--)
                    if (!string.IsNullOrEmpty(stack[i].Context))
                        return stack[i].Context;
                return null;
            }
        }

        public string StructuralContext
        {
            get
            {
                if (stack.Count == 0)
                    return baseStructContext;
                for (int i = stack.Count - 1; i >= 0; i--)
                    if (!string.IsNullOrEmpty(stack[i].StructContext))
                        return stack[i].StructContext;
                return null;
            }
        }

        /// <summary>
        /// Joins baseComment and every entry's comment from the bottom up with newlines; for base
        /// "A", an entry without a comment and one with "B", the result is "A", a newline, then
        /// "B".
        /// </summary>
        public string Comment
        {
            get
            {
                if (stack.Count == 0)
                    return baseComment;
                StringBuilder sb = null;
                if (!string.IsNullOrEmpty(baseComment))
                    sb = new StringBuilder(baseComment);
                for (int i = 0; i < stack.Count; i++)
                {
                    if (!string.IsNullOrEmpty(stack[i].Comment))
                    {
                        if (sb == null)
                            sb = new StringBuilder(stack[i].Comment);
                        else
                            sb.Append(Environment.NewLine + stack[i].Comment);
                    }
                }
                if (sb != null)
                    return sb.ToString();
                return null;
            }
        }

        /// <summary>
        /// Writes names joined by " / ", each name after the first followed by "#" and the parent's
        /// counter for that name; a second item under root gives "root / item#2". The counter is
        /// the parent's current count, which is the entry's own position among its same-named
        /// siblings.
        /// </summary>
        public string DecoratedXpath
        {
            get
            {
                StringBuilder res = new StringBuilder();
                for (int i = 0; i < stack.Count; i++)
                {
                    res.Append(stack[i].Name);
                    if (i > 0)
                        res.Append("#" + stack[i - 1].GetChildNumber(stack[i].Name));
                    if (i < stack.Count - 1)
                        res.Append(" / ");
                }
                return res.ToString();
            }
        }

        /// <summary>
        /// True if a line break should be entered at each end of line occurence if the current tag is whitepsace preserve.
        /// </summary>
        public bool BreakSegmentAtNewLineIfTagIsWsPreserve
        {
            get
            {
                if (stack.Count == 0)
                    return false;
                return stack[stack.Count - 1].BreakSegmentAtNewLineIfTagIsWsPreserve;
            }
        }

        /// <summary>
        /// Without normalization everything is Preserve. Otherwise the base or top entry's value is
        /// used, and an Inherit that reaches here, such as an Inherit base handling on an empty
        /// stack, throws.
        /// </summary>
        public WSHandlingType WSHandlingType
        {
            get
            {
                WSHandlingType res = WSHandlingType.Inherit;
                if (!normalize)
                    res = WSHandlingType.Preserve;
                else if (stack.Count == 0)
                    res = baseWSHandling;
                else
                    res = stack[stack.Count - 1].WSHandling;
                if (res == WSHandlingType.Inherit)
                    throw new Exception("Inherit as a wshandlingtype is not valid");
                return res;
            }
        }

        /// <summary>
        /// With no open element a placeholder is pushed first, so the override has an entry to live
        /// on; Push resolves its Inherit from the base handling.
        /// </summary>
        public void PushInlineWSHandling(string name, WSHandlingType type)
        {
            if (stack.Count == 0)
            {
                dummytagname = Guid.NewGuid().ToString();

                Push(dummytagname, 0, 0, WSHandlingType.Inherit, false);
            }
            stack[stack.Count - 1].AddInlineWSHandling(name, type);
        }

        /// <summary>
        /// When the top entry has no inline overrides left and is the placeholder, it is removed so
        /// the stack is empty again.
        /// </summary>
        public void PopInlineWSHandling(string name)
        {
            if (stack.Count == 0)
                return;
            if (stack[stack.Count - 1].PopInlineWSHandling(name))
                if (stack[stack.Count - 1].Name == dummytagname)
                    stack.RemoveAt(stack.Count - 1);
        }

        /// <summary>
        /// Inherit takes the parent's structural handling, not its inline override, so an inline
        /// Preserve does not leak into nested structural elements. The parent's child counter is
        /// raised before the entry is added, which DecoratedXpath needs.
        /// </summary>
        public void Push(string name, int line, int column, WSHandlingType wstype, bool breakSegmentAtNewLine)
        {
            StackEntry se = new StackEntry(name, line, column);
            se.BreakSegmentAtNewLineIfTagIsWsPreserve = breakSegmentAtNewLine;
            switch (wstype)
            {
                case WSHandlingType.Preserve:
                case WSHandlingType.Normalize:
                    se.StructuralWSHandling = wstype;
                    break;
                case WSHandlingType.Inherit:
                    if (!normalize)
                        se.StructuralWSHandling = WSHandlingType.Preserve;
                    else if (stack.Count == 0)
                        se.StructuralWSHandling = baseWSHandling;
                    else
                        se.StructuralWSHandling = stack[stack.Count - 1].StructuralWSHandling;
                    break;
            }
            if (stack.Count > 0)
                stack[stack.Count - 1].AddChildElement(name);
            stack.Add(se);
        }

        /// <summary>
        /// Goes by Count, so when only the placeholder remains nothing is removed.
        /// </summary>
        public void Pop()
        {
            if (Count > 0)
                stack.RemoveAt(stack.Count - 1);
        }

        /// <summary>
        /// Returns true when no context was in effect before this call, then sets it on the top
        /// entry or on the base.
        /// </summary>
        public bool SetContextForContent(string context)
        {
            bool res = string.IsNullOrEmpty(Context);
            if (stack.Count == 0)
                baseContext = context;
            else
                stack[stack.Count - 1].Context = context;
            return res;
        }

        public bool SetStructContextForContent(string structcontext)
        {
            bool res = string.IsNullOrEmpty(StructuralContext);
            if (stack.Count == 0)
                baseStructContext = structcontext;
            else
                stack[stack.Count - 1].StructContext = structcontext;
            return res;
        }

        /// <summary>
        /// Also sets the value on the parent, or on the base when only one entry is open, so it
        /// still applies to following siblings after the top entry is popped.
        /// </summary>
        public bool SetContextForContentAndSibling(string context)
        {
            bool res = string.IsNullOrEmpty(Context);
            if (stack.Count == 0)
                baseContext = context;
            else if (stack.Count == 1)
            {
                stack[stack.Count - 1].Context = context;
                baseContext = context;
            }
            else
            {
                stack[stack.Count - 1].Context = context;
                stack[stack.Count - 2].Context = context;
            }
            return res;
        }

        public bool SetStructContextForContentAndSibling(string structcontext)
        {
            bool res = string.IsNullOrEmpty(StructuralContext);
            if (stack.Count == 0)
                baseStructContext = structcontext;
            else if (stack.Count == 1)
            {
                stack[stack.Count - 1].StructContext = structcontext;
                baseStructContext = structcontext;
            }
            else
            {
                stack[stack.Count - 1].StructContext = structcontext;
                stack[stack.Count - 2].StructContext = structcontext;
            }
            return res;
        }

        /// <summary>
        /// Appends to the parent's comment, or to baseComment when at most one entry is open,
        /// leaving the top entry alone; the Comment getter still shows it for the top entry, since
        /// it joins every level.
        /// </summary>
        public void AddCommentForContentAndSibling(string comment)
        {
            if (stack.Count == 0)
            {
                if (!string.IsNullOrEmpty(baseComment))
                    baseComment = baseComment + Environment.NewLine;
                baseComment = baseComment + comment;
            }
            else if (stack.Count == 1)
            {
                if (!string.IsNullOrEmpty(baseComment))
                    baseComment = baseComment + Environment.NewLine;
                baseComment = baseComment + comment;
            }
            else
            {
                if (!string.IsNullOrEmpty(stack[stack.Count - 2].Comment))
                    stack[stack.Count - 2].Comment = stack[stack.Count - 2].Comment + Environment.NewLine;
                stack[stack.Count - 2].Comment = stack[stack.Count - 2].Comment + comment;
            }
        }

        /// <summary>
        /// Appends to the top entry's comment, or to baseComment on an empty stack, with a newline
        /// before it when a comment already exists.
        /// </summary>
        public void AddCommentForContent(string comment)
        {
            if (stack.Count == 0)
            {
                if (!string.IsNullOrEmpty(baseComment))
                    baseComment = baseComment + Environment.NewLine;
                baseComment = baseComment + comment;
            }
            else
            {
                if (!string.IsNullOrEmpty(stack[stack.Count - 1].Comment))
                    stack[stack.Count - 1].Comment = stack[stack.Count - 1].Comment + Environment.NewLine;
                stack[stack.Count - 1].Comment = stack[stack.Count - 1].Comment + comment;
            }
        }

        /// <summary>
        /// True when the stack is empty or the top entry has no inline override open.
        /// </summary>
        public bool IsStructuralContent => stack.Count == 0 || stack[stack.Count - 1].IsStructuralContent;

        /// <summary>
        /// Checks every open entry by name, including the placeholder.
        /// </summary>
        internal bool ContainsOpenPair(string name)
        {
            foreach (StackEntry se in stack)
            {
                if (se.Name == name)
                    return true;
            }
            return false;
        }
    }
}
