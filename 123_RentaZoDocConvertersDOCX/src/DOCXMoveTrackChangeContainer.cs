using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using RentaZo.DocConverters.OpenXML.Common;

using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.DOCX
{
    /// <summary>
    /// Used to store all the information on a move track change.
    /// </summary>
    public class DOCXMoveTrackChangeContainer
    {
        private readonly string uniqueId;

        public const string MoveTrackChangeElement = "moveTrackChange";

        public const string UniqueIdAttribute = "uniqueId";

        /// <summary>
        /// This will be a list of the moveFrom xml elements as they were in
        /// the original document before any changes happened. This is always
        /// needed in order to revert processed move tags, even if Skip contents before preload is set.
        /// The Dictionary key is the id of the moveFrom element
        /// </summary>
        private readonly Dictionary<string, TransUnitElement> originalMoveFromList =
            new Dictionary<string, TransUnitElement>();

        /// <summary>
        /// Ids of the moveFrom elements belonging to this move track change, if the document was
        /// preloaded. This only used to check if all moveFrom elements were left out during processing
        /// The bool is used to determine if the paired moveTo element is empty or not
        /// </summary>
        public Dictionary<string, bool> MoveFromIdList = new Dictionary<string, bool>();

        /// <summary>
        /// Ids of the moveTo elements belonging to this move track change, if the document was
        /// preloaded. This only used to check if all moveTo elements were left out during processing
        /// The bool is used to determine if the paired moveFrom element is empty or not
        /// </summary>
        public Dictionary<string, bool> MoveToIdList = new Dictionary<string, bool>();      
        
        private const string OriginalMoveFromListElement = "originalMoveFromList";
        
        private const string MoveFromIdListElement = "moveFromIdList";

        private const string MoveFromIdElement = "moveFromId";

        private const string MoveToIdListElement = "moveToIdList";

        private const string MoveToIdElement = "moveToId";

        private const string IdAttribute = "id";

        private const string IsEmptyAttribute = "isEmpty";

        /// <summary>
        /// Initialization constructor.
        /// </summary>
        public DOCXMoveTrackChangeContainer(string id)
        {
            this.uniqueId = id;
        }

        /// <summary>
        /// Constructor, loading the object from xml content.
        /// </summary>
        public DOCXMoveTrackChangeContainer(XmlTextReader reader)
        {
            // We start out from the move track change element
            reader.MoveToElement();
            // The reader must be on the moveTrackChange element when this constructor is called;
            // the store's loader moves it back there after reading the key.
            if (reader.LocalName != DOCXMoveTrackChangeContainer.MoveTrackChangeElement)
            {
                throw new Exception("Move track change store reading error.");
            }
            if (!reader.MoveToAttribute(DOCXMoveTrackChangeContainer.UniqueIdAttribute))
            {
                throw new Exception("Move track change store reading error.");
            }
            this.uniqueId = reader.Value;
            reader.MoveToElement();

            // Child lists are read in whatever order they appear, and a missing list stays empty.
            // The loop ends at this container's end tag or at end of input.
            while (!(reader.EOF || (reader.LocalName == DOCXMoveTrackChangeContainer.MoveTrackChangeElement
                                     && reader.NodeType == XmlNodeType.EndElement)))
            {
                reader.Read();
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (reader.LocalName)
                        {
                            case DOCXMoveTrackChangeContainer.OriginalMoveFromListElement:
                                LoadOriginalMoveFromList(reader);
                                break;
                            case DOCXMoveTrackChangeContainer.MoveFromIdListElement:
                                LoadMoveFromIdList(reader);
                                break;
                            case DOCXMoveTrackChangeContainer.MoveToIdListElement:
                                LoadMoveToIdList(reader);
                                break;
                        }
                        break;
                }
            }
        }

        private void LoadOriginalMoveFromList(XmlTextReader reader)
        {
            // Moving to the element undoes any earlier attribute navigation, so the name check
            // sees the element name.
            reader.MoveToElement();
            if (reader.LocalName != DOCXMoveTrackChangeContainer.OriginalMoveFromListElement)
            {
                throw new Exception("Move track change store reading error.");
            }
            while (!(reader.EOF || (reader.LocalName == DOCXMoveTrackChangeContainer.OriginalMoveFromListElement
                                     && reader.NodeType == XmlNodeType.EndElement)))
            {
                reader.Read();
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (reader.LocalName)
                        {
                            case "w_moveFrom":
                                TransUnitElement moveFrom =
                                    TransUnitElement.ReadFromStream(reader) as TransUnitElement;
                                // The namespace separator is restored before the lookup because
                                // the check below looks for the prefixed name "w:id".
                                moveFrom.RestoreNamespaceSeparator();
                                // Without a w:id the element cannot be keyed, so loading stops
                                // instead of keeping an element that could never be found again.
                                if (!moveFrom.HasAttribute("w:id", false))
                                { 
                                    throw new Exception("Move track change store reading error.");
                                }
                                string moveFromId = moveFrom.GetAttributeValue("w:id");
                                // Add throws if two stored moveFrom elements carry the same w:id.
                                this.originalMoveFromList.Add(moveFromId, moveFrom);
                                break;
                        }
                        break;
                }
            }            
        }

        /// <summary>
        /// Loads the Move From Id List from the XML
        /// </summary>
        private void LoadMoveFromIdList(XmlTextReader reader)
        {
            reader.MoveToElement();
            if (reader.LocalName != DOCXMoveTrackChangeContainer.MoveFromIdListElement)
            {
                throw new Exception("Move track change store reading error.");
            }
            while (!(reader.EOF || (reader.LocalName == DOCXMoveTrackChangeContainer.MoveFromIdListElement
                                     && reader.NodeType == XmlNodeType.EndElement)))
            {
                reader.Read();
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (reader.LocalName)
                        {
                            case DOCXMoveTrackChangeContainer.MoveFromIdElement:
                                if (!reader.MoveToAttribute(DOCXMoveTrackChangeContainer.IdAttribute))
                                {
                                    throw new Exception("Move track change store reading error.");
                                }
                                string uniqueId = reader.Value;
                                reader.MoveToElement();
                                if (!reader.MoveToAttribute(DOCXMoveTrackChangeContainer.IsEmptyAttribute))
                                {
                                    throw new Exception("Move track change store reading error.");
                                }
                                // Boolean.Parse takes only "True" or "False", ignoring case, which
                                // matches the bool.ToString output written by
                                // WriteMoveFromIdListToXml. Any other text throws FormatException.
                                bool isEmpty = Boolean.Parse(reader.Value);
                                reader.MoveToElement();
                                // A repeated id is reported with the store's own reading error
                                // rather than the ArgumentException that Add would throw.
                                if (this.MoveFromIdList.ContainsKey(uniqueId))
                                {
                                    throw new Exception("Move track change store reading error.");
                                }
                                this.MoveFromIdList.Add(uniqueId, isEmpty);
                                break;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Loads the Move To Id List from the XML
        /// </summary>
        private void LoadMoveToIdList(XmlTextReader reader)
        {
            reader.MoveToElement();
            if (reader.LocalName != DOCXMoveTrackChangeContainer.MoveToIdListElement)
            {
                throw new Exception("Move track change store reading error.");
            }
            while (!(reader.EOF || (reader.LocalName == DOCXMoveTrackChangeContainer.MoveToIdListElement
                                     && reader.NodeType == XmlNodeType.EndElement)))
            {
                reader.Read();
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (reader.LocalName)
                        {
                            case DOCXMoveTrackChangeContainer.MoveToIdElement:
                                if (!reader.MoveToAttribute(DOCXMoveTrackChangeContainer.IdAttribute))
                                {
                                    throw new Exception("Move track change store reading error.");
                                }
                                string uniqueId = reader.Value;
                                reader.MoveToElement();
                                if (!reader.MoveToAttribute(DOCXMoveTrackChangeContainer.IsEmptyAttribute))
                                {
                                    throw new Exception("Move track change store reading error.");
                                }
                                bool isEmpty = Boolean.Parse(reader.Value);
                                reader.MoveToElement();
                                if (this.MoveToIdList.ContainsKey(uniqueId))
                                {
                                    throw new Exception("Move track change store reading error.");
                                }
                                this.MoveToIdList.Add(uniqueId, isEmpty);
                                break;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Serializes the document parameters into xml.
        /// </summary>
        public void WriteIntoXml(XmlTextWriter writer)
        {
            writer.WriteStartElement(DOCXMoveTrackChangeContainer.MoveTrackChangeElement);
            writer.WriteAttributeString(DOCXMoveTrackChangeContainer.UniqueIdAttribute, this.uniqueId);

            // The write order here need not match the read order, because the constructor
            // dispatches on element name. The names must still match the constants used when
            // loading.
            WriteOriginalMoveFromListToXml(writer);
            WriteMoveFromIdListToXml(writer);
            WriteMoveToIdListToXml(writer);

            // Finishing element
            writer.WriteFullEndElement();
        }

        private void WriteOriginalMoveFromListToXml(XmlTextWriter writer)
        {
            // Starting element
            writer.WriteStartElement(DOCXMoveTrackChangeContainer.OriginalMoveFromListElement);
            foreach (KeyValuePair<string, TransUnitElement> moveFrom in this.originalMoveFromList)
            {
                // Writing content
                moveFrom.Value.WriteSimpleXmlForm(writer, true, null);
            }
            // Finishing element
            writer.WriteFullEndElement();
        }

        /// <summary>
        /// Writes the Move From Id List to the XML file.
        /// </summary>
        private void WriteMoveFromIdListToXml(XmlTextWriter writer)
        {
            // Starting element
            writer.WriteStartElement(DOCXMoveTrackChangeContainer.MoveFromIdListElement);
            foreach (KeyValuePair<string, Boolean> moveFromId in this.MoveFromIdList)
            {
                // Writing content
                writer.WriteStartElement(DOCXMoveTrackChangeContainer.MoveFromIdElement);
                writer.WriteAttributeString(DOCXMoveTrackChangeContainer.IdAttribute, moveFromId.Key);
                // The bool is written as "True" or "False", which Boolean.Parse reads back.
                writer.WriteAttributeString(DOCXMoveTrackChangeContainer.IsEmptyAttribute,
                    moveFromId.Value.ToString());
                writer.WriteFullEndElement();
            }
            // Finishing element
            writer.WriteFullEndElement();
        }

        /// <summary>
        /// Writes the Move To Id List to the XML file.
        /// </summary>
        private void WriteMoveToIdListToXml(XmlTextWriter writer)
        {
            // Starting element
            writer.WriteStartElement(DOCXMoveTrackChangeContainer.MoveToIdListElement);
            foreach (KeyValuePair<string, Boolean> moveToId in this.MoveToIdList)
            {
                // Writing content
                writer.WriteStartElement(DOCXMoveTrackChangeContainer.MoveToIdElement);
                writer.WriteAttributeString(DOCXMoveTrackChangeContainer.IdAttribute, moveToId.Key);
                writer.WriteAttributeString(DOCXMoveTrackChangeContainer.IsEmptyAttribute,
                    moveToId.Value.ToString());
                writer.WriteFullEndElement();
            }
            // Finishing element
            writer.WriteFullEndElement();
        }

        public void AddOriginalMoveFrom(string moveFromId, TransUnitElement moveFrom)
        {
            // Add throws if the same moveFrom id is stored twice for this revision.
            this.originalMoveFromList.Add(moveFromId, moveFrom);
        }

        public TransUnitElement GetOriginalMoveFrom(string moveFromId)
        {
            // A missing entry is an error, because the original moveFrom element is needed to
            // revert a processed move tag.
            if (!this.originalMoveFromList.ContainsKey(moveFromId))
            {
                throw new Exception("Original information missing for mmq-moveFrom");
            }
            return this.originalMoveFromList[moveFromId];
        }

        /// <summary>
        /// Adds to either the move from or id list, the id of the move from or move to element,
        /// that is found in this move track change
        /// </summary>
        /// <param name="isEmpty">
        /// The isEmpty variable specifies whether the paired move from/move to tag is empty or not
        /// </param>
        public void AddContainedElementId(string id, bool isMoveFrom, bool isEmpty)
        {
            // Add throws on a repeated id. Unlike the store's AddMoveTrackChange, a second
            // registration of the same moveFrom or moveTo id is not ignored.
            if (isMoveFrom)
            {
                this.MoveFromIdList.Add(id, isEmpty);
            }
            else
            {
                this.MoveToIdList.Add(id, isEmpty);
            }
        }
    }
}
