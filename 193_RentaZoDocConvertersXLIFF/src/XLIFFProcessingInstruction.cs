/*
 * Keeps a processing instruction's target name and data so they are written back as the same
 * instruction. It holds no segment markers, so GetSegMrkIds always returns an empty list. The
 * reader constructor copies Name and Value from the reader's current node and does not advance the
 * reader.
 */
using System.Collections.Generic;
using RentaZo.DocConverterFramework.Sdk;
using System.Xml;
using RentaZo.CoreStructures;
using RentaZo.Common;

namespace RentaZo.DocConverters.XLIFF
{
    class XLIFFProcessingInstruction : XLIFFElement
    {
        protected string name;
        protected string value;

        public XLIFFProcessingInstruction(string name, string value)
        {
            this.name = name;
            this.value = value;
        }

        public XLIFFProcessingInstruction(XmlSpaceStack spaceStack)
        {
            name = spaceStack.XmlReader.Name;
            value = spaceStack.XmlReader.Value;
        }

        //Methods

        public void WriteToXmlStream(CloseTagValidatingXmlTextWriter dest)
        {
            dest.WriteProcessingInstruction(name, value);
        }

        public List<string> GetSegMrkIds()
        {
            return new List<string>();
        }
    }
}
