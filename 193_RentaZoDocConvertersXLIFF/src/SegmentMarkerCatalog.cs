using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using RentaZo.DocConverterFramework.Sdk;
using System.IO.Abstractions;

namespace RentaZo.DocConverters.XLIFF
{
    /// <summary>
    /// Helper class to collect information about mrk -&gt; 1) mid 2) fellow attributes, then insert these information
    /// back to mrk-s, dependent on their mid
    /// </summary>
    class SegmentMarkerCatalog
    {
        readonly IFileSystem fileSystem;
        const string CatalogFile = "xliffSegMrkAttListCatalog.xml";
        const string SegmentMarkerCatTag = "SegmentMarkerCatalog";
        const string FileTag = "File";
        const string TransUnitTag = "TransUnit";

        internal const string IdAttr = "id";
        internal const string MidAttr = "mid";

        /// <summary>
        /// Three-level map: file original attribute, then trans-unit id, then mrk mid, each leading
        /// to the saved attribute set of one segment marker.
        /// </summary>
        Dictionary<string, Dictionary<string, Dictionary<string, SegmentMarkerElement>>> catalogEntries =
            new Dictionary<string, Dictionary<string, Dictionary<string, SegmentMarkerElement>>>();

        /// <summary>
        /// Constructor for the extract stage
        /// </summary>
        public SegmentMarkerCatalog()
        {
            // This constructor starts with an empty catalog; entries come from AddNewEntry and are
            // saved by WriteInfoFile.
            fileSystem = DocConverterFileSystem.Default;
        }

        /// <summary>
        /// Constructor for the merge stage
        /// </summary>
        /// <param name="workingDirectory">the directory where we store the information written in WriteInfoFile()</param>
        public SegmentMarkerCatalog (string workingDirectory)
        {
            fileSystem = DocConverterFileSystem.Default;

            // With no working directory, or no catalog file in it, the catalog stays empty, and
            // ModifySegmentMarker then leaves every mrk as it is.
            if (workingDirectory == null)
                return;

            string catalogTempFile = Path.Combine(workingDirectory, CatalogFile);

            if (!fileSystem.File.Exists(catalogTempFile))
                return;

            using (Stream infoS = fileSystem.File.OpenRead(catalogTempFile))
            using (XmlTextReader reader = new XmlTextReader(infoS))
            {
                // Reading starts at the root element; readSegmentMarkerCatalog then steps past it
                // before looking for File elements.
                reader.ReadToFollowing(SegmentMarkerCatTag);
                readSegmentMarkerCatalog(reader);
            }
        }

        /// <summary>
        /// Adding a new entry into the segment marker catalog
        /// </summary>
        /// <param name="originalFileName">Original attribute, which is needed, because mids can be overlap among
        /// XLIFF files but not among trans-units</param>
        /// <param name="transUnitId">trans-unit id, which is needed, because mids can be overlap among
        /// XLIFF files but not among trans-units</param>
        /// <param name="tag"></param>
        public void AddNewEntry(string originalFileName, string transUnitId, XLIFFTag tag)
        {
            // A mrk without a mid has no key in the catalog, so it is skipped instead of being
            // stored.
            if (!tag.HasAttribute(MidAttr))
                return;

            if (!catalogEntries.ContainsKey(originalFileName))
                catalogEntries.Add(originalFileName, new Dictionary<string, Dictionary<string, SegmentMarkerElement>>());

            if (!catalogEntries[originalFileName].ContainsKey(transUnitId))
                catalogEntries[originalFileName].Add(transUnitId, new Dictionary<string, SegmentMarkerElement>());

            // A mid may appear only once within a trans-unit of one file; a second one throws
            // instead of overwriting the first.
            if (!catalogEntries[originalFileName][transUnitId].ContainsKey(tag.GetAttributeValue(MidAttr)))
                catalogEntries[originalFileName][transUnitId].Add(tag.GetAttributeValue(MidAttr), new SegmentMarkerElement(tag));
            else
                throw new Exception("Entry already added, duplicate segment marker id ( mrk mid: " + tag.GetAttributeValue(MidAttr)
                    + ", trans-unit id: " + transUnitId + ", file original attribute: " + originalFileName + ")!");
        }

        /// <summary>
        /// method to create an extract stage to store the catalog for the merge stage
        /// </summary>
        /// <param name="workingDirectory">the directory where we store the information we need for writing</param>
        public void WriteInfoFile (string workingDirectory)
        {
            if (workingDirectory == null)
                return;

            // File.Create replaces any catalog file already in the directory.
            string catalogTempFile = Path.Combine(workingDirectory, CatalogFile);

            using (Stream infoS = fileSystem.File.Create(catalogTempFile))
            using (XmlTextWriter writer = new XmlTextWriter(infoS, System.Text.Encoding.UTF8))
            {
                // root element header start
                writer.WriteStartElement(SegmentMarkerCatTag);

                foreach (KeyValuePair<string, Dictionary<string, Dictionary<string, SegmentMarkerElement>>> fileIdTransUnit in catalogEntries)
                {
                    writer.WriteStartElement(FileTag);
                    writer.WriteAttributeString(IdAttr, fileIdTransUnit.Key);

                    foreach (KeyValuePair<string, Dictionary<string, SegmentMarkerElement>> tu in fileIdTransUnit.Value)
                    {
                        writer.WriteStartElement(TransUnitTag);
                        writer.WriteAttributeString(IdAttr, tu.Key);

                        foreach (KeyValuePair<string, SegmentMarkerElement> smMidMrk in tu.Value)
                        {
                            // Each element writes its mid as the id attribute and then every
                            // stored attribute, mid included, as a name/val pair.
                            smMidMrk.Value.writeIntoFile(writer);
                        }

                        writer.WriteEndElement(); // end of transunit
                    }

                    writer.WriteEndElement(); // end of file element
                }

                writer.WriteEndElement(); // end of root element
            }
        }

        /// <summary>
        /// reading out the catalog from an xml file created in the extraction stage
        /// </summary>
        /// <param name="reader"></param>
        void readSegmentMarkerCatalog(XmlTextReader reader)
        {
            //get past the info element start
            reader.Read();

            // the lives entities until the end of the xliff file
            while (!reader.EOF)
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        if (reader.Name == FileTag)
                            readFileTag(reader);

                        break;
                }

                // Checking EOF again keeps Read from being called once a nested reader has already
                // reached the end of the stream.
                if (!reader.EOF)
                    reader.Read();
            }
        }

        /// <summary>
        /// reading out a file tag from the xml file created in the extraction stage
        /// </summary>
        /// <param name="reader"></param>
        void readFileTag(XmlTextReader reader)
        {
            if (reader.Name != FileTag)
                throw new Exception(reader.Name + " tag istead of File tag!");

            if (reader.IsEmptyElement)
                throw new Exception("Empty File tag found!");

            string origAtt = reader.GetAttribute(IdAttr);

            // Add throws if the same file id appears twice in the catalog file.
            catalogEntries.Add(origAtt, new Dictionary<string, Dictionary<string, SegmentMarkerElement>>());

            reader.Read();

            // the lives entities until the end of the file
            while (!reader.EOF && (reader.Name != FileTag || reader.NodeType != XmlNodeType.EndElement))
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        if (reader.Name == TransUnitTag)
                            readTransUnitTag(reader, origAtt);

                        break;
                }

                if (!reader.EOF)
                    reader.Read();
            }
        }

        /// <summary>
        /// reading out a trans unit tag from the xml file created in the extraction stage
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="originalFileName"></param>
        void readTransUnitTag(XmlTextReader reader, string originalFileName)
        {
            if (reader.Name != TransUnitTag)
                throw new Exception(reader.Name + " tag istead of TransUnit tag!");

            if (reader.IsEmptyElement)
                throw new Exception("Empty TransUnit tag found!");

            string idAtt = reader.GetAttribute(IdAttr);

            // Add throws on a repeated trans-unit id within one file.
            catalogEntries[originalFileName].Add(idAtt, new Dictionary<string, SegmentMarkerElement>());

            reader.Read();

            // the lives entities until the end of the file
            while (!reader.EOF && (reader.Name != TransUnitTag || reader.NodeType != XmlNodeType.EndElement))
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        if (reader.Name == SegmentMarkerElement.SegmentMarkerElementTag)
                            catalogEntries[originalFileName][idAtt].Add(reader.GetAttribute(IdAttr), 
                                                                       new SegmentMarkerElement(reader));

                        break;
                }

                if (!reader.EOF)
                    reader.Read();
            }
        }

        /// <summary>
        /// Modification of Segment Marker which can be exported into an XLIFF file
        /// </summary>
        /// <param name="xlft"></param>
        /// <param name="transUnitId"></param>
        /// <param name="originalFileName"></param>
        public void ModifySegmentMarker(XLIFFTag xlft, string transUnitId, string originalFileName)
        {
            if (!xlft.HasAttribute(MidAttr))
                return;

            SegmentMarkerElement foundEntry = findEntry(xlft.GetAttributeValue(MidAttr), transUnitId, originalFileName);
            // if there is anything to modify
            if (foundEntry != null)
            {
                // Remove all attributes
                xlft.Attributes.RemoveRange(0, xlft.Attributes.Count);

                // add the attributes stored in the catalog
                foreach (KeyValuePair<string, string> attribute in foundEntry.Attributes)
                {
                    xlft.Attributes.Add(new XLIFFAtt(attribute.Key, attribute.Value));
                }
            }          
        }

        /// <summary>
        /// Find an entry in the catalog based on the segment id, trans unit id, and the original file attribute
        /// </summary>
        /// <param name="segmentId"></param>
        /// <param name="transUnitId"></param>
        /// <param name="originalFileName"></param>
        /// <returns></returns>
        SegmentMarkerElement findEntry (string segmentId, string transUnitId, string originalFileName)
        {
            // Each level is checked so that a missing file, trans-unit or mid gives null instead
            // of a KeyNotFoundException.
            if (!catalogEntries.ContainsKey(originalFileName))
                return null;

            if (!catalogEntries[originalFileName].ContainsKey(transUnitId))
                return null;

            if (!catalogEntries[originalFileName][transUnitId].ContainsKey(segmentId))
                return null;

            return catalogEntries[originalFileName][transUnitId][segmentId];
        }
    }

    class SegmentMarkerElement
    {
        public Dictionary<string, string> Attributes
        {
            get { return attributes; }
        }
        Dictionary<string, string> attributes = new Dictionary<string, string>();

        const string SegmentAttributeTag = "SegmentAttribute";
        internal const string SegmentMarkerElementTag = "SegmentMarkerElement";
        const string NameAttr = "name";
        const string ValAttr = "val";

        public SegmentMarkerElement (XLIFFTag tag)
        {
            foreach (XLIFFAtt att in tag.Attributes)
            {
                // Add throws if the tag has two attributes with the same name.
                attributes.Add(att.Name, att.Value);
            }
        }

        public SegmentMarkerElement(XmlTextReader reader)
        {
            if (reader.Name != SegmentMarkerElementTag)
                throw new Exception(reader.Name + " tag istead of " + SegmentMarkerElementTag + " tag!");

            if (reader.IsEmptyElement)
                throw new Exception("Empty " + SegmentMarkerElementTag + " tag found!");

            reader.Read();

            while (!reader.EOF && (reader.Name != SegmentMarkerElementTag || reader.NodeType != XmlNodeType.EndElement))
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        if (reader.Name == SegmentAttributeTag)
                        {
                            // A missing name attribute makes Add throw, since a dictionary key
                            // cannot be null.
                            attributes.Add(reader.GetAttribute(NameAttr), reader.GetAttribute(ValAttr));
                        }

                        break;

                    default:
                        break;
                }

                // This reader is always moved forward here, so when the loop ends it is on the
                // SegmentMarkerElement end element, and the calling loop's Read moves past it.
                reader.Read();
            }
        }

        internal void writeIntoFile(XmlTextWriter writer)
        {
            writer.WriteStartElement(SegmentMarkerElementTag);
            // The attribute set must contain mid, or the indexer throws; AddNewEntry only stores
            // tags that have one.
            writer.WriteAttributeString(SegmentMarkerCatalog.IdAttr, attributes[SegmentMarkerCatalog.MidAttr]);

            foreach (KeyValuePair<string, string> att in attributes)
            {
                writer.WriteStartElement(SegmentAttributeTag);
                writer.WriteAttributeString(NameAttr, att.Key);
                writer.WriteAttributeString(ValAttr, att.Value);
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }
    }
}
