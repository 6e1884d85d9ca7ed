/*
 * Saves a set of trans-unit mappings and email-thread indentation handlers to an XML file named
 * AggregateSkeletonInfo.xml in a given directory, and rebuilds an instance from that file. Saving
 * writes a root element that holds a TransUnitMappingInfo element and then an IndentationInfo
 * element, and leaves the content of each to the item's own save method. Loading walks every
 * element in the file. When it meets either of those two names, it hands the reader to the static
 * loader of TransEmailUnit or EmailThreadIndentationHandler and replaces the matching list. The
 * element names written on save and the names checked on load must stay identical.
 */
namespace RentaZo.DocConverters.MSG;

using RentaZo.DocConverterFramework.Sdk;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

public class AggregateSkeletonInfo
{
    private const string Att_AggregateSkeletonInfoXml = "AggregateSkeletonInfo.xml";

    private const string Att_AggregateSkeletonInfo = "AggregateSkeletonInfo";

    public const string Att_IndentationInfo = "IndentationInfo";

    private const string Att_AggregateSkeletonInfoZip = "AggregateSkeletonInfo.zip";

    private const string LabelMappingsElement = "LabelMappings";

    private const string LabelMappingElement = "LabelMapping";

    private const string MainFilterLabelElement = "MainFilterLabel";

    private const string SectionLabelElement = "SectionLabel";

    private const string SubFilterLabelElement = "SubFilterLabel";

    private const string Att_TransUnitMapping = "TransUnitMappingInfo";

    public List<TransEmailUnit> TransUnitMappings = new List<TransEmailUnit>();

    public List<EmailThreadIndentationHandler> IndentationHandlers = new List<EmailThreadIndentationHandler>();

    /// <summary>
    /// The mappings list is kept by reference, so later changes the caller makes to it are seen
    /// here, while the handlers are copied into this instance's own list.
    /// </summary>
    public AggregateSkeletonInfo(List<EmailThreadIndentationHandler> indentHandlers, List<TransEmailUnit> transUnitMappings)
    {
        this.TransUnitMappings = transUnitMappings;
        this.IndentationHandlers.AddRange(indentHandlers);
    }

    /// <summary>
    /// IndentationHandlers stays empty here, so a save from this instance writes no IndentationInfo
    /// element.
    /// </summary>
    public AggregateSkeletonInfo(List<TransEmailUnit> transUnitMappings)
    {
        this.TransUnitMappings = transUnitMappings;
    }

    public AggregateSkeletonInfo()
    {
    }

    public void AddIndentHandler(EmailThreadIndentationHandler indentHandler)
    {
        this.IndentationHandlers.Add(indentHandler);
    }

    public void SaveAggregateSkeletonInfo(string storageDir, Encoding encoding)
    {
        var fileSystem = DocConverterFileSystem.Default;

        string tmpFile = Path.Combine(storageDir, "AggregateSkeletonInfo.xml");

        using (var stream = fileSystem.File.Create(tmpFile))
        {
            var settings = new XmlWriterSettings { Encoding = encoding, Indent = true };
            using (XmlWriter mailTreeWriter = XmlWriter.Create(stream, settings)
)
 {                
                mailTreeWriter.WriteStartDocument();
                mailTreeWriter.WriteStartElement("AggregateSkeletonInfo");
                // This element is written even when the mapping list is empty, so every saved file
                // has a mapping section.
                mailTreeWriter.WriteStartElement("TransUnitMappingInfo");
                
                foreach (var mapping in this.TransUnitMappings)
                {
                    mapping.SaveTransUnitMapping(mailTreeWriter);
                }

                mailTreeWriter.WriteEndElement();

                // With no handlers the IndentationInfo element is left out entirely, and loading
                // such a file keeps the default empty handler list.
                if (this.IndentationHandlers.Count > 0)
                {
                    mailTreeWriter.WriteStartElement("IndentationInfo");

                    foreach (var indntHandler in this.IndentationHandlers)
                    {
                        indntHandler.SaveEmailThreadIndentation(mailTreeWriter);
                    }

                    mailTreeWriter.WriteEndElement();
                }

                mailTreeWriter.WriteEndElement();
                mailTreeWriter.WriteEndDocument();
                mailTreeWriter.Close();
            }
        }
    }

    public static AggregateSkeletonInfo LoadAggregateSkeletonInfo(string storageDir)
    {
        var fileSystem = DocConverterFileSystem.Default;
        var skelInfo = new AggregateSkeletonInfo();
        string tmpFile = Path.Combine(storageDir, "AggregateSkeletonInfo.xml");

        // A missing file is not an error: the caller gets an instance with both lists empty.
        if (!fileSystem.File.Exists(tmpFile))
        {
            return skelInfo;
        }

        using (var stream = fileSystem.File.OpenRead(tmpFile))
        {
            using (XmlReader mailTreeReader = XmlReader.Create(stream))
            {
                while (mailTreeReader.Read())
                {
                    switch (mailTreeReader.NodeType)
                    {
                        // Names are compared on every element at any depth, and a second element
                        // with the same name replaces the list loaded from the first.
                        case XmlNodeType.Element:
                            if (mailTreeReader.Name == "TransUnitMappingInfo")
                            {
                                skelInfo.TransUnitMappings = TransEmailUnit.LoadTransUnitMappings(mailTreeReader);
                            }

                            if (mailTreeReader.Name == "IndentationInfo")
                            {
                                skelInfo.IndentationHandlers = EmailThreadIndentationHandler.LoadEmailThreadIndentations(mailTreeReader);
                            }

                            break;
                    }
                }

                mailTreeReader.Close();
            }
        }

        return skelInfo;
    }
}
