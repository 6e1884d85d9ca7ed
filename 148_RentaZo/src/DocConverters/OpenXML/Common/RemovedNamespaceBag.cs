using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace RentaZo.DocConverters.OpenXML.Common
{
    /// <summary>
    /// Class for storing removed namespaces from element and attribute tags and their decendents.
    /// </summary>
    public class RemovedNamespaceBag
    {
        /// <summary>
        /// List of XmlnsElement objects where the key is Name in XmlnsElement
        /// </summary>
        private Dictionary<string, RemovedNamespaceElement> removedNamespaces;

        /// <summary>
        /// Default RemovedNamespaceBag constructor.
        /// </summary>
        public RemovedNamespaceBag()
        {
            // Keys are the element name as written in the source, which can be a prefixed or a
            // plain local name, with the dictionary's default case-sensitive comparison.
            removedNamespaces = new Dictionary<string, RemovedNamespaceElement>();
        }

        /// <summary>
        /// Count of the added namespaces.
        /// </summary>
        public int Count => removedNamespaces.Count;

        /// <summary>
        /// Checks if the bag contains an element with a given name.
        /// </summary>
        /// <param name="key">Name of the tag as found in the xml source text. Can either be an non-prefixed localname or a prefixed localname. </param>
        public bool ContainsKey(string key)
        {
            return removedNamespaces.ContainsKey(key);
        }

        /// <summary>
        /// Gets the namespace element object from the bag with a given name.
        /// </summary>
        /// <param name="key">Name of the tag as found in the xml source text. Can either be an non-prefixed localname or a prefixed localname. </param>
        public RemovedNamespaceElement this[string key]
        {
            // An unknown key throws KeyNotFoundException; check ContainsKey first or use
            // GetNamespaceForTag, which returns null.
            get { return removedNamespaces[key]; }
        }

        /// <summary>
        /// Adds a RemovedNamespaceElement to the bag from a def. No content.
        /// </summary>
        /// <param name="element">A namespace element object.</param>
        public void RemoveNamespaceFromTag(RemovedNamespaceElement element)
        {
            // The first entry for a name is kept; a later one with the same name is passed to the
            // stored entry's ValidateNamespace and does not replace it.
            if (removedNamespaces.ContainsKey(element.NamespaceObject.Name))
            {
                removedNamespaces[element.NamespaceObject.Name].ValidateNamespace(element);
            }
            else
            {
                removedNamespaces[element.NamespaceObject.Name] = element;
            }
        }

        /// <summary>
        /// Adds a namespace object to the list of removed namespaces of an element given.
        /// </summary>
        /// <param name="element">The namespace element for which the namespace was removed from one of its attributes.</param>
        /// <param name="attribute">The namespace object that is part of the attribute</param>
        public void RemoveNamespaceFromAttribute(RemovedNamespaceElement element, RemovedNamespaceObject attribute)
        {
            // The element has to be registered through RemoveNamespaceFromTag first; otherwise a
            // plain Exception is thrown.
            if (removedNamespaces.ContainsKey(element.NamespaceObject.Name))
            {
                removedNamespaces[element.NamespaceObject.Name].AddAttribute(attribute);
            }
            else
            {
                throw new Exception(string.Format("Element does not exist with the given name: {0}.", element.NamespaceObject.Name));
            }
        }

        /// <summary>
        /// Finds the corresponding namespace alias for the given element.
        /// </summary>
        /// <param name="tueLocalName">The NonPrefixedLocalName of the Tag.</param>
        public string GetNamespaceForTag(string tueLocalName)
        {
            if (removedNamespaces.ContainsKey(tueLocalName))
            {
                return removedNamespaces[tueLocalName].NamespaceObject.NamespaceAlias;
            }
            else
            {
                return null;
            }
        }


        /// <summary>
        /// Finds the corresponding namespace alias for the given attribute in the given element.
        /// </summary>
        /// <param name="tueLocalName">The NonPrefixedLocalName of the Element</param>
        /// <param name="tuaName">The name of the Attribute</param>
        public string GetNamespaceForAttribute(string tueLocalName, string tuaName)
        {
            if (removedNamespaces.ContainsKey(tueLocalName))
            {
                List<RemovedNamespaceObject> attributes = removedNamespaces[tueLocalName].AttributeNamespaces;

                // SingleOrDefault throws if more than one attribute entry has this name, so
                // attribute names must be unique per element.
                RemovedNamespaceObject attribute = attributes.SingleOrDefault(a => a.Name == tuaName);
                // A matching entry without an alias falls through to the wildcard check instead of
                // returning null.
                if (attribute != null && attribute.NamespaceAlias != null)
                {
                    return attribute.NamespaceAlias;
                }
                else if (attributes.Count == 1 && attributes[0].Name == "*")
                {
                    return attributes[0].NamespaceAlias;
                }
                else
                {
                    return null;
                }
            }
            return null;
        }

        #region persistance

        /// <summary>
        /// Loads BagXmlNamespaces from the given XmlReader.
        /// </summary>
        /// <param name="reader">The reader to load the namespaces from.</param>
        /// <returns>A new BagXmlNamespaces containing all loaded namespaces.</returns>
        public static RemovedNamespaceBag Load(XmlReader reader)
        {
            RemovedNamespaceBag result = new RemovedNamespaceBag();
            // The empty dictionary made by the constructor is replaced by the loaded one, so the
            // loaded keys and comparer are used as they come back.
            result.removedNamespaces = RemovedNamespaceElement.LoadRemovedNamespaces(reader);
            return result;
        }

        /// <summary>
        /// Saves the RemovedNamespaceBag to the given XmlWriter.
        /// </summary>
        /// <param name="writer">The writer to save RemovedNamespaces to.</param>
        public void Save(XmlWriter writer)
        {
            // Every entry goes inside a single "RemovedNamespaces" element, in dictionary
            // enumeration order; an empty bag writes an empty element.
            writer.WriteStartElement("RemovedNamespaces");
            foreach (var removedNamespace in removedNamespaces)
            {
                removedNamespace.Value.SaveRemovedNamespace(writer);
            }
            writer.WriteEndElement();
        }

        #endregion //persistance
    }
}
