/*
 * Represents one sample XML file by its path and a code page, and answers questions about the
 * tags, attributes and entities it contains. Save and Load persist only those two values, as a
 * SampleFile element. The tag list, the file's lines and the entity list are read on demand.
 * ReadTagList reloads the tag list and the lines only while the dirty flag is set; the flag starts
 * true and is set again when EncodingKey changes. The tag queries read the last list that loaded
 * successfully, and GetTagOccurence also needs the lines read with it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Xml;
using System.Text;
using RentaZo.Common;

namespace RentaZo.DocConverters.XML
{
    [Serializable()]
    internal class SampleFile
    {
        // SampleFile
        // - path - full path of the sample file
        // - encoding - character encoding of the file
        private const string Tag_SampleFile = "SampleFile";
        private const string Att_Path = "path";
        private const string Att_Encoding = "encoding";
        private static IFileSystem fileSystem => DocConverterFramework.Sdk.DocConverterFileSystem.Default;

        private readonly string path = "";
        private int encodingKey;
        [NonSerialized()]
        private XmlTagList_v2 tags = new XmlTagList_v2();
        [NonSerialized()]
        private readonly List<string> cachedLines = new List<string>();
        [NonSerialized()]
        private List<XmlEntity_v2> entities = new List<XmlEntity_v2>();
        /// <summary>
        /// Starts true so the first ReadTagList always loads; it is cleared only after a complete,
        /// non-cancelled load.
        /// </summary>
        [NonSerialized()]
        private bool dirty = true;

        // Construct it just from the path
        public SampleFile(string path)
        {
            this.path = path;
            string encodingName;
            // The declared encoding is read first, and UTF-8 is assumed when there is none.
            using (FileSystemStream stream = fileSystem.File.OpenRead(path))
            {
                encodingName = RentaZoXmlReader.DetermineEncoding(stream, false);
            }
            Encoding encoding;
            if (encodingName != null)
            {
                encoding = Encoding.GetEncoding(encodingName);
            }
            else encoding = Encoding.UTF8;
            // Probe the file encoding
            StreamReader tempreader = new StreamReader(fileSystem.File.OpenRead(path), encoding, true);
            try
            {
                // Reading one character lets the reader apply a byte order mark, so
                // CurrentEncoding may differ from the declared encoding. Example: a UTF-16 file
                // with a byte order mark but no declaration stores code page 1200 instead of
                // UTF-8's 65001.
                tempreader.Read();
                encodingKey = tempreader.CurrentEncoding.CodePage;
            }
            finally
            {
                tempreader?.Dispose();
            }
        }

        public SampleFile(string path, int encodingKey)
        {
            // Used by Load. It opens no file, and dirty stays true so the first ReadTagList reads
            // the file.
            this.path = path;
            this.encodingKey = encodingKey;
        }

        public string Path => path;

        public int EncodingKey
        {
            get => encodingKey;
            set
            {
                // Validates the code page first, so an unknown value throws before any state
                // changes.
                Encoding.GetEncoding(value);
                // Setting the same code page keeps the cached tag list; a different one makes the
                // next ReadTagList reload.
                if (encodingKey != value)
                {
                    dirty = true;
                }
                encodingKey = value;
            }
        }

        public void Save(XmlTextWriter config)
        {
            config.WriteStartElement(Tag_SampleFile);
            config.WriteAttributeString(Att_Path, path);
            config.WriteAttributeString(Att_Encoding, encodingKey.ToString());
            config.WriteEndElement();
        }
        public static SampleFile Load(XmlReader config, XmlTag_v2.XmlConfigVersion version)
        {
            // Returns null unless the reader is positioned on a SampleFile element.
            if (config.Name != Tag_SampleFile || config.NodeType != XmlNodeType.Element)
            {
                return null;
            }
            int _encodingKey = -1;
            string _path;
            // Right now - if these are not present, we drop this entry completely
            if (config.MoveToAttribute(Att_Path))
            {
                _path = config.Value;
            }
            else return null;
            if (config.MoveToAttribute(Att_Encoding))
            {
                // A non-numeric encoding attribute makes Int32.Parse throw instead of returning
                // null.
                _encodingKey = Int32.Parse(config.Value);
            }
            else return null;
            // Moves the reader past the element so the caller continues with the next node.
            config.Read();
            return new SampleFile(_path, _encodingKey);
        }
        internal bool ReadTagList(IXmlTaglistUpdateProcessFormController tupfController)
        {
            // When the cache is current, this returns true without touching the file.
            if (!dirty) return true;
            XmlTagList_v2 taglist = XmlCommon.GetTagList(path, Encoding.GetEncoding(encodingKey), tupfController);
            // On cancel, the old tags and lines stay, dirty remains set, and true is still
            // returned.
            if (!tupfController.IsCancelling())
            {
                ReadCachedLines();
                // Zero lines means the read failed, because a successful read always adds a
                // trailing empty line; the tag list is then reset.
                if (cachedLines.Count == 0)
                {
                    tags = new XmlTagList_v2();
                    return false;
                }
                if (taglist != null)
                {
                    tags = taglist;
                }
                else
                {
                    // A null tag list keeps the previous tags and leaves dirty set.
                    return false;
                }
                dirty = false;
            }
            return true;
        }

        private void ReadCachedLines()
        {
            try
            {
                // Read with encodingKey, honouring a byte order mark; any failure leaves
                // cachedLines empty.
                StreamReader sr = new StreamReader(fileSystem.File.OpenRead(path), Encoding.GetEncoding(encodingKey), true);
                cachedLines.Clear();
                using (sr)
                {
                    while (!sr.EndOfStream)
                    {
                        cachedLines.Add(sr.ReadLine());
                    }
                }
                // The extra empty line means even an empty file yields one line.
                cachedLines.Add("");
            }
            catch
            {
                cachedLines.Clear();
            }
        }

        internal List<string> GetTagNames()
        {
            // Collects distinct names in the order they are first seen.
            List<string> names = new List<string>();
            foreach (XmlTag_v2 tag in tags)
            {
                if (!names.Contains(tag.Name))
                {
                    names.Add(tag.Name);
                }
            }
            return names;
        }
        internal List<string> GetTagAttributes(string name)
        {
            // Only the first tag with the given name is consulted, and an unknown name gives an
            // empty list.
            foreach (XmlTag_v2 tag in tags)
            {
                if (tag.Name == name)
                {
                    return tag.GetAttributeNames();
                }
            }
            return new List<string>();
        }
        internal int GetTagOccurenceCount(string tagname)
        {
            foreach (XmlTag_v2 tag in tags)
            {
                if (tag.Name == tagname)
                {
                    return tag.GetOccurenceCount();
                }
            }
            return 0;
        }
        internal string GetTagOccurence(string tagname, int idx)
        {
            foreach (XmlTag_v2 tag in tags)
            {
                if (tag.Name == tagname)
                {
                    // Start and end are one-based, inclusive line numbers into cachedLines.
                    // Example: start 3 and end 5 append the lines at indexes 2, 3 and 4, each
                    // followed by a newline.
                    int first = tag.GetOccurenceStart(idx);
                    int last = tag.GetOccurenceEnd(idx);
                    StringBuilder returnvalue = new StringBuilder();
                    for (int i = first - 1; i < last; i++)
                    {
                        returnvalue.Append(cachedLines[i]);
                        returnvalue.Append(Environment.NewLine);
                    }
                    return returnvalue.ToString();
                }
            }
            return "";
        }
        internal int GetSameOccurenceCount(string tagname, int idx)
        {
            foreach (XmlTag_v2 tag in tags)
            {
                if (tag.Name == tagname)
                {
                    return tag.GetSameOccurenceCount(idx);
                }
            }
            return 0;
        }
        internal bool ReadEntityList(IXmlTaglistUpdateProcessFormController tupfController)
        {
            // Unlike ReadTagList, this ignores the dirty flag and always reads the file. A null
            // result clears the entities and returns false; on cancel the old list is kept and
            // true is returned.
            List<XmlEntity_v2> entitylist = XmlCommon.GetEntityList(path, Encoding.GetEncoding(encodingKey), tupfController);
            if (!tupfController.IsCancelling())
            {
                if (entitylist != null)
                {
                    entities = entitylist;
                }
                else
                {
                    entities.Clear();
                    return false;
                }
            }
            return true;
        }

        internal List<string> GetEntities()
        {
            // Collects distinct entity names in the order they are first seen.
            List<string> returnvalue = new List<string>();
            foreach (var entity in entities)
            {
                if (!returnvalue.Contains(entity.Name))
                {
                    returnvalue.Add(entity.Name);
                }
            }
            return returnvalue;
        }

        internal bool GetInlineHeuristiForTag(string tagname)
        {
            // Returns false both for a tag that is not inline and for an unknown name.
            foreach (XmlTag_v2 tag in tags)
            {
                if (tag.Name == tagname)
                {
                    return tag.Inline;
                }
            }
            return false;
        }

        internal long GetTagListUpdateMaxProgress()
        {
            // The progress maximum is the file length in bytes, or 0 when the file does not exist.
            IFileInfo file = fileSystem.FileInfo.New(path);
            if (!file.Exists) return 0;
            return file.Length;
        }
    }
}
