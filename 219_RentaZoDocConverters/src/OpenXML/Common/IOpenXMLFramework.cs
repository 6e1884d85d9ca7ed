using System.Xml;
using RentaZo.DocConverters.XML;
using System.IO.Abstractions;
using System.Collections.Generic;

namespace RentaZo.DocConverters.OpenXML.Common
{
    /// <summary>
    /// This interface will be implemented by all OpenXML aware framework classes. These methods provides
    /// helper methods and let framework decide what to do with transUnits and their attributes.
    /// </summary>
    public interface IOpenXMLFramework
    {
        /// <summary>
        /// The simple read of an OpenXML node would generate <COMM></COMM> pair and the content will be replaced
        /// by converter configuration like 0x3=file.comm. Transunit elements are a treament couldn't be a part
        /// of such conversion and the node will be interpreted by this widely used wthod to create a transUnit.
        /// </summary>
        /// <returns></returns>
        TransUnitElement ReadXMLNodeIntoElement();

        /// <summary>
        /// Reads the current node as a linearization scope rather than as a single element.
        /// </summary>
        LinearizedElementCollection.ElementScope ReadXMLNodeIntoLinearizionScope();

        /// <summary>
        /// The simple read of an OpenXML node would generate <COMM></COMM> pair and the content will be replaced
        /// by converter configuration like 0x3=file.comm. This method will produce a comm entry under transUnit with
        /// leaving content read in the OpenXML file intact.
        /// </summary>
        /// <returns></returns>
        TransUnitText ReadXMLNodeIntoText();

        /// <summary>
        /// This method will generate a whole element within the transUnit. These elements are un-interrupted
        /// parts of the text wrapped in a transUnit. The length and content will not be adjusted.
        /// </summary>
        /// <param name="comm">A element based </param>
        void WriteSubstitutionElement(ITransUnitObject comm, IDictionary<string, string> namespacesInOriginScope = null);

        /// <summary>
        /// This method will generate an ordered collection of elements within wrapping transUnit.
        /// </summary>
        /// <param name="elements"></param>
        void WriteSubstitutionElements(List<ITransUnitObject> elements);

        /// <summary>
        /// Called once a trans-unit is complete, with the special attributes to attach to it.
        /// </summary>
        void HandleTransUnitFinished(TransUnit tu, List<TransUnitAttribute> specialAtts);

        /// <summary>
        /// Reader and writer are opened on a path relative to the unpacked package.
        /// </summary>
        XmlTextReader GetXmlReader(string relPath);

        XmlTextWriter GetXmlWriter(string relPath);

        IFileSystem FileSystem { get; }
    }

    /// <summary>
    /// How tracked changes in the source are handled on import. Accept is 0, so it is the default
    /// value.
    /// </summary>
    public enum OpenXMLTrackChangesImportType
    {
        Accept = 0,
        Reject,
        Import,
        None
    };

    /// <summary>
    /// How tracked changes are written on export. GlobalOptions is 0 and is therefore the default
    /// value.
    /// </summary>
    public enum OpenXMLTrackChangesExportType
    {
        GlobalOptions = 0,
        Final,
        ChangeTracked,
        None
    };
}
