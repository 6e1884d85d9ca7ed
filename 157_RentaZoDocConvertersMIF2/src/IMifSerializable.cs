using RentaZo.DocConverterFramework.Sdk;

using System.Xml;

namespace RentaZo.DocConverters.MIF2
{
    /// <summary>
    /// Implemented by the classes that can write themselves into an xml presentation
    /// </summary>
    public interface IMifSerializable
    {
        /// <summary>
        /// The reading side is a constructor taking an XmlReader, which must consume elements in
        /// the same order this writes them.
        /// </summary>
        void WriteToXml(XmlTextWriter dest);
                
    }    
}
