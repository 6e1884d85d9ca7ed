/*
 * Records, for each trans-unit id, a snapshot of every row it contains, so that a later run can
 * tell which trans units have changed. During a run, rows are added with AddRowDataToList and the
 * whole collection is saved as worldserverrowdata.xml in a working directory. Creating the helper
 * with that directory loads the file if it exists. DetectChanges then compares the loaded
 * snapshots with the current rows and stores one flag per trans unit, which
 * CheckChangeForTransUnit reads. The file nests the root element, then transUnit, then
 * worldServerRowDataList, then worldServerRowData, and each nesting level is read by its own loop
 * that stops at its own end tag.
 */
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Text;
using System.Xml;

namespace RentaZo.DocConverters.XLIFF
{
    public class WorldServerTransUnitChangeDetectionHelper
    {
        private readonly IFileSystem fileSystem;
        /// <summary>
        /// Maps a trans-unit id to a dictionary from row id to that row's snapshot.
        /// </summary>
        private Dictionary<string, Dictionary<Guid, WorldServerRowData>> transUnitDataList;
        /// <summary>
        /// Holds the results of DetectChanges and stays empty until DetectChanges is called.
        /// </summary>
        private Dictionary<string, bool> transUnitChangeDetectionList;

        private const string worldServerTransUnitChangeDetectionDataListVal = "worldServerTransUnitChangeDetectionDataList";
        private const string transUnitVal = "transUnit";
        private const string worldServerRowDataListVal = "worldServerRowDataList";
        private const string transUnitIdAtt = "transunitid";

        public const string ChangeDetectionHelperFile = "worldserverrowdata.xml";

        public WorldServerTransUnitChangeDetectionHelper()
        {
            fileSystem = DocConverterFileSystem.Default;
            transUnitDataList = new Dictionary<string, Dictionary<Guid, WorldServerRowData>>();
            transUnitChangeDetectionList = new Dictionary<string, bool>();
        }

        /// <summary>
        /// Chaining to this() creates the dictionaries before the file is read. With no file the
        /// lists stay empty, so CheckChangeForTransUnit later returns false for every id.
        /// </summary>
        public WorldServerTransUnitChangeDetectionHelper(string workingDirectory) : this()
        {
            if (fileSystem.File.Exists(Path.Combine(workingDirectory, ChangeDetectionHelperFile)))
            {
                readTransUnitDataFile(workingDirectory);
            }
        }

        public void AddRowDataToList(TranslationRowImpl row, string targetHash, string transUnitId)
        {
            if (!transUnitDataList.ContainsKey(transUnitId))
            {
                transUnitDataList.Add(transUnitId, new Dictionary<Guid, WorldServerRowData>());
            }
            // Adding the same row id twice under one trans unit throws ArgumentException. The same
            // row id under different trans units is allowed.
            transUnitDataList[transUnitId].Add(row.RowID, new WorldServerRowData(row, targetHash));
        }

        public void WriteTransUnitDataList(string workingDirectory)
        {
            // File.Create replaces any existing file, so each save overwrites the previous
            // snapshot.
            using (var fileStream = fileSystem.File.Create(Path.Combine(workingDirectory, ChangeDetectionHelperFile)))
            {
                using (var writer = new XmlTextWriter(fileStream, Encoding.UTF8))
                {
                    writer.WriteStartDocument();
                    writer.WriteStartElement(worldServerTransUnitChangeDetectionDataListVal);
                    foreach (var transUnitData in transUnitDataList)
                    {
                        writeTransUnit(writer, transUnitData);
                    }
                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                }
            }
        }

        private void writeTransUnit(XmlTextWriter writer, KeyValuePair<string, Dictionary<Guid, WorldServerRowData>> transUnitData)
        {
            writer.WriteStartElement(transUnitVal);
            writer.WriteAttributeString(transUnitIdAtt, transUnitData.Key);
            writer.WriteStartElement(worldServerRowDataListVal);
            foreach (var worldServerRowData in transUnitData.Value)
            {
                worldServerRowData.Value.WriteIntoFile(writer);
            }
            writer.WriteEndElement();
            writer.WriteEndElement();
        }


        /// <summary>
        /// Reads the file from start to end and passes the root element to readTransUnitDataList,
        /// ignoring other top-level nodes. DTD processing is prohibited, so a document with a DTD
        /// throws, and with a null resolver no external resources are fetched.
        /// </summary>
        private void readTransUnitDataFile(string workingDirectory)
        {
            using (var stream = fileSystem.File.OpenRead(Path.Combine(workingDirectory, ChangeDetectionHelperFile)))
            {
                using (var reader = new XmlTextReader(stream))
                {
                    reader.DtdProcessing = DtdProcessing.Prohibit;
                    reader.XmlResolver = null;
                    while (!reader.EOF)
                    {
                        reader.Read();

                        switch (reader.NodeType)
                        {
                            case XmlNodeType.Element:
                                switch (reader.LocalName)
                                {
                                    case worldServerTransUnitChangeDetectionDataListVal:
                                        readTransUnitDataList(reader);
                                        break;
                                    default:
                                        break;
                                }
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
        }

        private void readTransUnitDataList(XmlTextReader reader)
        {
            reader.MoveToElement();
            if (reader.LocalName != worldServerTransUnitChangeDetectionDataListVal)
            {
                throw new Exception("Unexpected element found in metadata storage file.");
            }

            // The end-tag test runs before each Read. On entry the reader is on the root start
            // element, so the loop always advances at least once, and it stops at the root's end
            // tag or at end of file.
            while (!reader.EOF && !(reader.NodeType == XmlNodeType.EndElement && reader.LocalName == worldServerTransUnitChangeDetectionDataListVal))
            {
                reader.Read();

                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (reader.LocalName)
                        {
                            case transUnitVal:
                                readTransUnit(reader);
                                break;
                            default:
                                break;
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        private void readTransUnit(XmlTextReader reader)
        {
            reader.MoveToElement();
            if (reader.LocalName != transUnitVal)
            {
                throw new Exception("Unexpected element found in metadata storage file.");
            }
            if (!reader.MoveToAttribute(transUnitIdAtt))
            {
                throw new Exception("Trans unit id missing from metadata storage file.");
            }
            var transUnitId = reader.Value;
            reader.MoveToElement();
            // If a trans-unit id appears twice in the file, the rows from both occurrences are
            // merged into one dictionary.
            if (!transUnitDataList.ContainsKey(transUnitId))
            {
                transUnitDataList.Add(transUnitId, new Dictionary<Guid, WorldServerRowData>());
            }

            while (!reader.EOF && !(reader.NodeType == XmlNodeType.EndElement && reader.LocalName == transUnitVal))
            {
                reader.Read();

                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (reader.LocalName)
                        {
                            case worldServerRowDataListVal:
                                // Passes the shared dictionary for this id, so rows are added
                                // straight into transUnitDataList.
                                readWorldServerRowDataList(reader, transUnitDataList[transUnitId]);
                                break;
                            default:
                                break;
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        private void readWorldServerRowDataList(XmlTextReader reader, Dictionary<Guid, WorldServerRowData> worldServerRowDataList)
        {
            reader.MoveToElement();
            if (reader.LocalName != worldServerRowDataListVal)
            {
                throw new Exception("Unexpected element found in metadata storage file.");
            }

            while (!reader.EOF && !(reader.NodeType == XmlNodeType.EndElement && reader.LocalName == worldServerRowDataListVal))
            {
                reader.Read();

                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (reader.LocalName)
                        {
                            case WorldServerRowData.WorldServerRowDataVal:
                                var worldServerRowData = new WorldServerRowData(reader);
                                // A duplicate row id inside one trans unit makes Add throw
                                // ArgumentException and stops the load.
                                worldServerRowDataList.Add(worldServerRowData.RowId, worldServerRowData);
                                break;
                            default:
                                break;
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Marks a trans unit as changed if any stored row is missing from the current rows or
        /// differs from its snapshot. Current rows with no stored snapshot are ignored. For
        /// example, if unit "5" stored rows A and B and B is no longer present, unit "5" is flagged
        /// true. Calling this a second time throws, because Add finds the keys already present.
        /// </summary>
        public void DetectChanges(List<TranslationRowImpl> rows)
        {
            foreach (var transUnit in transUnitDataList)
            {
                var changeDetected = false;
                foreach (var wsrd in transUnit.Value)
                {
                    // This is a linear search over all rows for each stored row, so the cost grows
                    // as stored rows times current rows.
                    var rowMatch = rows.Where(row => row.RowID.Equals(wsrd.Key));
                    // The || operators short-circuit, so First() is called only after a match is
                    // known to exist.
                    if (rowMatch == null || rowMatch.Count() < 1 || wsrd.Value.AnyChangeDetected(rowMatch.First()))
                    {
                        changeDetected = true;
                        // The first change found is enough to flag the whole trans unit, so the
                        // remaining rows are skipped.
                        break;
                    }
                }
                transUnitChangeDetectionList.Add(transUnit.Key, changeDetected);
            }
        }

        /// <summary>
        /// Returns false for ids that were never stored and for any id before DetectChanges has
        /// run.
        /// </summary>
        public bool CheckChangeForTransUnit(string transUnitID)
        {
            return transUnitChangeDetectionList.ContainsKey(transUnitID) && transUnitChangeDetectionList[transUnitID];
        }
    }
}
