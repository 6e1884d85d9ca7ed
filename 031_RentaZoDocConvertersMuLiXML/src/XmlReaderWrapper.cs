/*
 * Reads an in-memory XML string node by node and keeps, for every open element, a
 * whitespace-handling rule that callers read through WSHandling. A stack holds the base rule at
 * the bottom and one rule per open non-empty element above it. Read pushes a rule when it lands on
 * a start tag and pops one on an end tag, so the top is the rule of the innermost open element.
 * Moving through attributes leaves the stack alone, so only Read keeps it in step with the element
 * nesting.
 */
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.XML;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace RentaZo.DocConverters.MuLiXML
{
    public class XmlReaderWrapper : IDisposable
    {
        private XmlReader reader;
        private readonly MuLiXMLConfig filterConfiguration;
        /// <summary>
        /// The bottom entry is the base rule pushed by the constructor; empty elements never get an
        /// entry because they have no end tag to pop it.
        /// </summary>
        private readonly Stack<WSHandlingType> tagTracker;

        public XmlReaderWrapper(string xml, WSHandlingType baseWSHandling, MuLiXMLConfig config)
        {
            var textReader = new XmlTextReader(new StringReader(xml));
            // With no resolver, external resources the document refers to are not fetched.
            textReader.XmlResolver = null;
            reader = textReader;
            filterConfiguration = config;
            tagTracker = new Stack<WSHandlingType>();
            tagTracker.Push(baseWSHandling);
            // Positions the reader on the first node before any caller reads. A non-empty element
            // standing there is the root that wraps the content, so it takes the base rule, pushed
            // here for its end tag to pop.
            reader.Read();
            if (reader.NodeType == XmlNodeType.Element
                && !reader.IsEmptyElement)
            {
                tagTracker.Push(baseWSHandling);
            }
        }

        public WSHandlingType WSHandling
        {
            get
            {
                return tagTracker.Peek();
            }
        }

        public bool Read()
        {
            // The stack update below uses whatever node was reached even when Read returns false;
            // at the end NodeType is None, so nothing is pushed or popped.
            bool result = reader.Read();
            if (reader.NodeType == XmlNodeType.Element
                && !reader.IsEmptyElement)
            {
                tagTracker.Push(determineWhiteSpaceHandling());
            }
            else if (reader.NodeType == XmlNodeType.EndElement)
            {
                tagTracker.Pop();
            }

            return result;
        }

        WSHandlingType determineWhiteSpaceHandling()
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                throw new InvalidOperationException("The reader must stand on an Element node for this operation.");
            }

            // XmlSpace reports the xml:space value in scope, so descendants of an element carrying
            // it also take this branch unless they override it.
            if (filterConfiguration.ObserveSpaceAttribute && reader.XmlSpace != XmlSpace.None)
            {
                return StaticMethods.ToWhitespaceHandling(reader.XmlSpace, filterConfiguration.NormalizeWhiteSpaceByDef);
            }

            var tag = filterConfiguration.GetTag(reader);
            if (tag == null)
            {
                return filterConfiguration.DefaultWhitespaceHandling;
            }

            // The current element is not pushed until this method returns, so Peek yields the
            // parent's rule here.
            if (tag.WSHandling == WSHandlingType.Inherit)
            {
                return tagTracker.Peek();
            }

            return tag.WSHandling;
        }

        public bool EOF
        {
            get
            {
                return reader.EOF;
            }
        }

        public string Value
        {
            get
            {
                return reader.Value;
            }
        }

        public XmlNodeType NodeType
        {
            get
            {
                return reader.NodeType;
            }
        }

        public string Name
        {
            get
            {
                return reader.Name;
            }
        }

        public bool IsEmptyElement
        {
            get
            {
                return reader.IsEmptyElement;
            }
        }

        public bool MoveToNextAttribute()
        {
            return reader.MoveToNextAttribute();
        }

        public bool MoveToElement()
        {
            return reader.MoveToElement();
        }

        public ExITag TagToExITag()
        {
            return StaticMethods.TagToExITag(reader);
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Without a finalizer, the reader is closed only through Dispose().
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing && reader != null)
            {
                reader.Close();
            }
        }
        #endregion
    }
}
