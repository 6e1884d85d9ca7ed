/*
 * Copies the element the reader is on to the writer. It starts an element of the same name and
 * writes every attribute except those named in attributesToSkip. It closes the element at once
 * only when the source element is empty and closeElementAutomatically is true, leaving any other
 * element open for the caller to fill and end. Before returning, it moves the reader back from the
 * attributes to the element.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using RentaZo.Common;
using RentaZo.CoreStructures;
using Bridarix.Utils;
using System.CodeDom.Compiler;
using System.Resources;

namespace RentaZo.DocConverters.MXLIFF
{
    class MXLIFFConverterHelper
    {
        public static void WriteOpenElement(XmlTextReader xmlReader, XmlTextWriter writer, bool closeElementAutomatically = true, List<string> attributesToSkip = null)
        {
          
                // IsEmptyElement is read before the attribute loop, while the reader is still on
                // the element and not on one of its attributes.
                bool isEmpty = xmlReader.IsEmptyElement;

                writer.WriteStartElement(xmlReader.Name);

                List<string> attributesSkip = new List<string>();

                if (attributesToSkip != null)
                    attributesSkip.AddRange(attributesToSkip);

                while (xmlReader.MoveToNextAttribute())
                {
                    if (!attributesSkip.Contains(xmlReader.Name))
                    {
                        writer.WriteStartAttribute(xmlReader.Name);
                        writer.WriteValue(xmlReader.Value);
                        writer.WriteEndAttribute();
                    }
                }

                if (isEmpty && closeElementAutomatically)
                {
                    writer.WriteEndElement();
                }

                xmlReader.MoveToElement();      
        }
    }
}
