/*
 * Translates Word move tracked changes (w:moveFrom, w:moveTo and their moveFromRange/moveToRange
 * start and end markers) into internal mmq- placeholder elements on import, and turns those
 * placeholders back into WordprocessingML on export. One instance carries state between calls. It
 * keeps the name of the currently open moveFrom and moveTo range, which is set at a range start
 * and cleared at its end, plus queues of paragraph-mark move ids seen before a range name was
 * known. Import calls record each move's element ids and the original moveFrom content in a
 * DOCXMoveTrackChangeStore. The store is written to and read back from a temp-folder XML file, so
 * the export calls can ask it whether each move is accepted, rejected, exported or removed.
 * Several public members only forward to the store.
 */
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.OpenXML.Common;
using RentaZo.DocConverters.OpenXML.Framework;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.DocConverters.DOCX
{
    /// <summary>
    /// Keeps per-document state, so one instance must see the import tags in document order: a
    /// range start, then the move run tags inside it, then the range end.
    /// </summary>
    public class DOCXMoveTrackChangesHelper
    {
        /// <summary>
        /// The local names of the import placeholders that stand in for w:moveFrom, w:moveTo and
        /// their range markers. The export methods recognise the placeholders by these names.
        /// </summary>
        public const string TCMoveFromIndicator = "mmq-moveFrom";
        public const string TCMoveToIndicator = "mmq-moveTo";
        public const string TCMoveFromRangeIndicator = "mmq-moveFromRange";
        public const string TCMoveToRangeIndicator = "mmq-moveToRange";
        /// <summary>
        /// Holds the range name that links a placeholder to its move in the store. It is stripped
        /// again on export.
        /// </summary>
        public const string TCMoveMmqCommonIdAttributeName = "mmq-commonId";
        /// <summary>
        /// The value on range placeholders that tells a start marker from an end marker, because
        /// both share one placeholder name.
        /// </summary>
        private const string TCMoveMmqTypeAttribute = "mmq-type";
        private const string TCMoveRangeTypeStartValue = "start";
        private const string TCMoveRangeTypeEndValue = "end";
        /// <summary>
        /// The store file's path relative to the framework's temp folder, joined with the
        /// platform's directory separator.
        /// </summary>
        private static readonly string MoveTrackChangeStoreFileName =
            "rentazo-trans"
            + System.IO.Path.DirectorySeparatorChar
            + "MoveTrackChangeStore.xml";

        /// <summary>
        /// Holds the w:name of the moveFromRange that is open. It is empty outside a range, is set
        /// when a moveFromRangeStart's name attribute is copied, and is cleared at
        /// moveFromRangeEnd. It serves as the common id for every moveFrom inside the range.
        /// </summary>
        private string currentMoveFromChangeId = string.Empty;
        /// <summary>
        /// Works the same way as the moveFrom id, but for the open moveToRange.
        /// </summary>
        private string currentMoveToChangeId = string.Empty;
        /// <summary>
        /// Holds w:id values of paragraph-mark moveFrom tags that arrived while no moveFrom range
        /// name was set. They are handed to the store under the range name at the next w:moveFrom
        /// run tag and then cleared.
        /// </summary>
        private readonly List<string> paragraphMoveFromTagList = new List<string>();
        /// <summary>
        /// Holds pending paragraph-mark moveTo ids, queued and flushed the same way as the moveFrom
        /// list.
        /// </summary>
        private readonly List<string> paragraphMoveToTagList = new List<string>();
        /// <summary>
        /// Replaced wholesale by LoadMoveTrackChangesStore when a saved store file exists.
        /// Otherwise it starts empty.
        /// </summary>
        private DOCXMoveTrackChangeStore moveTrackChangeStore = new DOCXMoveTrackChangeStore();
        /// <summary>
        /// Becomes true only after LoadMoveTrackChangesStore has found and read the store file.
        /// </summary>
        private bool isLoaded;

        public bool AnyMoveTrackChangesInStore
        {
            get
            {
                return moveTrackChangeStore.AnyMoveTrackChangesInStore;
            }
        }

        public bool AnyNonExportedMoveTrackChanges
        {
            get
            {
                return moveTrackChangeStore.AnyNonExportedMoveTrackChanges;
            }
        }

        public bool IsLoaded
        {
            get { return isLoaded; }
        }

#region Import        
        /// <summary>
        /// Builds the import replacement for one run-level element. A w:moveFrom becomes an empty
        /// mmq-moveFrom, and its original element is kept in the store so a rejection can restore
        /// it on export. A w:moveTo becomes an mmq-moveTo wrapped in an mmq-ins, so the moved text
        /// reads as an insertion. Any other element is copied. Both move placeholders get
        /// mmq-commonId set to the open range name, so the matching range start must already have
        /// been processed, or the method throws.
        /// </summary>
        public TransUnitElement CreateMoveTrackChangesTagImportReplacement(TransUnitElement tuetc)
        {
            // Compares local names, so the namespace prefix on the source tag does not matter.
            var isMoveFromTag = tuetc.LocalName == "moveFrom";
            var isMoveToTag = tuetc.LocalName == "moveTo";
            TransUnitElement newElement;
            TransUnitElement mmqIns = null; // helper element to make sure that after move-to, the text will be recognized as inserted
            // Paragraph-mark ids queued while no range was open are attributed to the current
            // range first. The true/true arguments mark them as moveFrom ids coming from paragraph
            // tags.
            if (isMoveFromTag && paragraphMoveFromTagList.Count > 0)
            {
                foreach (string id in paragraphMoveFromTagList)
                {
                    moveTrackChangeStore.AddContainedElementId(currentMoveFromChangeId, id, true, true);
                }
                paragraphMoveFromTagList.Clear();
            }
            if (isMoveToTag && paragraphMoveToTagList.Count > 0)
            {
                foreach (string id in paragraphMoveToTagList)
                {
                    moveTrackChangeStore.AddContainedElementId(currentMoveToChangeId, id, false, true);
                }
                paragraphMoveToTagList.Clear();
            }
            // The moveFrom placeholder is built as an empty element, and its children are never
            // copied into it. The visible text disappears from the imported content and survives
            // only in the store.
            if (isMoveFromTag)
            {
                newElement =
                    new TransUnitElement(
                        TCMoveFromIndicator,
                        null,
                        true,
                        false,
                        tuetc.IsSimpleToken,
                        tuetc.Type);
            }
            // Note: insert-typed tch are a "Simple token" by openxmlhelper so we have to create the new node as a simple token too because when export it will be inserted before the closing tag!
            else if (isMoveToTag)
            {
                // The wrapper keeps the source's close and simple-token flags, so it sits where
                // the original w:moveTo did.
                mmqIns = new TransUnitElement(
                    "mmq-ins",
                    null,
                    false,
                    tuetc.IsClose,
                    tuetc.IsSimpleToken,
                    tuetc.Type);
                newElement =
                    new TransUnitElement(
                        TCMoveToIndicator,
                        null,
                        false,
                        tuetc.IsClose,
                        tuetc.IsSimpleToken,
                        tuetc.Type
                    );
            }
            else
            {
                // Keeps the name, namespace and flags of a non-move element. Its attributes and
                // children are added below.
                newElement =
                    new TransUnitElement(
                        tuetc.Name,
                        tuetc.NamespaceURI,
                        tuetc.IsEmpty,
                        tuetc.IsClose,
                        tuetc.IsSimpleToken,
                        tuetc.Type);
            }

            // add token id
            if (isMoveFromTag)
            {
                if (string.IsNullOrEmpty(currentMoveFromChangeId))
                    throw new Exception("Missing moveFromRangeStart name attribute!");
                newElement.AddAttribute(new TransUnitAttribute(TCMoveMmqCommonIdAttributeName, "", currentMoveFromChangeId));
            }
            else if (isMoveToTag)
            {
                if (string.IsNullOrEmpty(currentMoveToChangeId))
                    throw new Exception("Missing moveToRangeStart name attribute!");
                newElement.AddAttribute(new TransUnitAttribute(TCMoveMmqCommonIdAttributeName, "", currentMoveToChangeId));
            }

            // Ends up holding the value of the last WordprocessingML attribute other than author
            // and date. For w:moveFrom w:id="5" w:author="A" w:date="D", it becomes "5", which is
            // the key used to save the original element.
            var originalMoveFromId = string.Empty;
            foreach (var attribute in tuetc.Attributes)
            {
                // Only attributes in the WordprocessingML main namespace get move-specific
                // handling. All others are copied unchanged to the placeholder and, for moveTo, to
                // the wrapper.
                if (attribute.NamespaceURI == "http://schemas.openxmlformats.org/wordprocessingml/2006/main")
                {
                    if (isMoveFromTag || isMoveToTag)
                    {
                        // Author goes onto the wrapper as mmq-author and onto the placeholder
                        // under its own name. The continue skips the general copy below, so it is
                        // not added twice.
                        if (attribute.LocalName == "author")
                        {
                            if (isMoveToTag && mmqIns != null)
                                mmqIns.AddAttribute(new TransUnitAttribute("mmq-author", null, attribute.Value));
                            newElement.AddAttribute(new TransUnitAttribute(attribute.Name, attribute.NamespaceURI, attribute.Value));
                            continue;
                        }
                        // Date is handled the same way as author, appearing as mmq-date on the
                        // wrapper.
                        if (attribute.LocalName == "date")
                        {
                            if (isMoveToTag && mmqIns != null)
                                mmqIns.AddAttribute(new TransUnitAttribute("mmq-date", null, attribute.Value));
                            newElement.AddAttribute(new TransUnitAttribute(attribute.Name, attribute.NamespaceURI, attribute.Value));
                            continue;
                        }
                        // The run tag's own w:id is recorded under the current range. A false last
                        // argument distinguishes it from the queued paragraph-mark ids, which pass
                        // true.
                        if (attribute.LocalName == "id")
                        {
                            moveTrackChangeStore.AddContainedElementId(isMoveFromTag ? currentMoveFromChangeId : currentMoveToChangeId, attribute.Value, isMoveFromTag, false);
                        }
                        if (isMoveFromTag)
                        {
                            originalMoveFromId = attribute.Value;
                        }
                        if (isMoveToTag && mmqIns != null)
                        {
                            mmqIns.AddAttribute(new TransUnitAttribute(attribute.Name, attribute.NamespaceURI, attribute.Value));
                        }
                        newElement.AddAttribute(new TransUnitAttribute(attribute.Name, attribute.NamespaceURI, attribute.Value));
                    }
                    else
                    {
                        if (isMoveToTag && mmqIns != null)
                        {
                            mmqIns.AddAttribute(new TransUnitAttribute(attribute.Name, attribute.NamespaceURI, attribute.Value));
                        }
                        newElement.AddAttribute(new TransUnitAttribute(attribute.Name, attribute.NamespaceURI, attribute.Value));
                    }
                }
                else
                {
                    // Attributes from other namespaces are carried over unchanged.
                    if (isMoveToTag && mmqIns != null)
                    {
                        mmqIns.AddAttribute(new TransUnitAttribute(attribute.Name, attribute.NamespaceURI, attribute.Value));
                    }
                    newElement.AddAttribute(new TransUnitAttribute(attribute.Name, attribute.NamespaceURI, attribute.Value));
                }
            }
            // A moveTo, or any other element, keeps its children. Nested elements are passed
            // through the general track-change import conversion, and non-element children are
            // added as they are.
            if (!isMoveFromTag)
            {
                foreach (var child in tuetc.Childs)
                {
                    if (child is TransUnitElement)
                    {
                        newElement.Childs.Add(DOCXTrackChangesHelper.CreateTrackChangesTagImportReplacement(child as TransUnitElement));
                    }
                    else
                    {
                        newElement.Childs.Add(child);
                    }
                }
            }
            else
            {
                // The full original w:moveFrom, with its content, is stored under the range name
                // and its w:id. The export reject path looks it up by the same pair.
                moveTrackChangeStore.AddOriginalMoveFromElement(currentMoveFromChangeId, originalMoveFromId, tuetc);
            }

            // For moveTo the caller receives the mmq-ins wrapper with the placeholder as its only
            // child.
            if (isMoveToTag && mmqIns != null)
            {
                mmqIns.Childs.Add(newElement);
                return mmqIns;
            }
            return newElement;
        }

        /// <summary>
        /// Tells whether the tag lies directly in a paragraph mark's run properties (p/pPr/rPr).
        /// For an empty tag, the check starts at the last stack entry; otherwise it starts one
        /// entry earlier. Example: stack [body, p, pPr, rPr] and an empty w:moveFrom give start
        /// index 3, which matches rPr, pPr, p, so the result is true.
        /// </summary>
        public bool IsParagraphMoveTrackChangesTag(OpenXMLStackEntry[] stack, TransUnitElement tue)
        {
            var tagToCheck = tue.IsEmpty ? (stack.Count() - 1) : (stack.Count() - 2);
            var stackTagOrderForMoveTrackChanges = new List<string>
            {
                "rPr","pPr","p"
            };
            return IsStackOrderAsDesired(stackTagOrderForMoveTrackChanges, tagToCheck, stack);
        }

        /// <summary>
        /// Same check as the paragraph-mark test, but it matches run properties nested inside the
        /// old properties of a formatting change (rPr/rPrChange/rPr).
        /// </summary>
        public bool IsFormatChangeMoveTrackChangesTag(OpenXMLStackEntry[] stack, TransUnitElement tue)
        {
            var tagToCheck = tue.IsEmpty ? (stack.Count() - 1) : (stack.Count() - 2);
            var stackTagOrderForFormatChange = new List<string>
            {
                "rPr", "rPrChange", "rPr"
            };
            return IsStackOrderAsDesired(stackTagOrderForFormatChange, tagToCheck, stack);
        }

        /// <summary>
        /// Walks back from startPos and compares three stack tag names with the first three list
        /// entries in order. A startPos below 2 returns false, because three entries would not fit
        /// and the indexes would go negative.
        /// </summary>
        private bool IsStackOrderAsDesired(List<string> desiredStackOrder, int startPos, OpenXMLStackEntry[] stack)
        {
            if (startPos < 2)
                return false;
            for (int i = 0; i < 3; i++)
            {
                if (stack[startPos - i].Tag.TagName != desiredStackOrder[i])
                    return false;
            }
            return true;
        }



        /// <summary>
        /// Records the w:id of a paragraph-mark w:moveFrom or w:moveTo. If a range of that kind is
        /// open, the id goes straight into the store. Otherwise it is queued until the next
        /// run-level move tag of the same kind. Tags with any other local name are ignored.
        /// </summary>
        public void HandleParagraphMoveTrackChangesTag(TransUnitElement tuetc)
        {
            var isMoveFromTag = tuetc.LocalName == "moveFrom";
            var isMoveToTag = tuetc.LocalName == "moveTo";
            if (isMoveFromTag)
            {
                if (!string.IsNullOrWhiteSpace(currentMoveFromChangeId))
                {
                    moveTrackChangeStore.AddContainedElementId(currentMoveFromChangeId, tuetc.GetAttributeValue("w:id"), true, true);
                }
                else
                {
                    paragraphMoveFromTagList.Add(tuetc.GetAttributeValue("w:id"));
                }
            }
            else if (isMoveToTag)
            {
                if (!string.IsNullOrWhiteSpace(currentMoveToChangeId))
                {
                    moveTrackChangeStore.AddContainedElementId(currentMoveToChangeId, tuetc.GetAttributeValue("w:id"), false, true);
                }
                else
                {
                    paragraphMoveToTagList.Add(tuetc.GetAttributeValue("w:id"));
                }
            }
        }

        /// <summary>
        /// Converts a range start or end marker into the matching range placeholder, tagged with
        /// mmq-type start or end. Start markers keep their w:name, which is the common id, while
        /// end markers carry the id in mmq-commonId. The export method reads the id from whichever
        /// of the two the marker type uses. Any other element name throws.
        /// </summary>
        public TransUnitElement CreateMoveTrackChangesRangeTagImportReplacement(TransUnitElement tuetc)
        {
            TransUnitElement newElement;
            switch (tuetc.LocalName)
            {
                case "moveFromRangeStart":
                    newElement = new TransUnitElement(
                        TCMoveFromRangeIndicator,
                        null,
                        tuetc.IsEmpty,
                        tuetc.IsClose,
                        tuetc.IsSimpleToken,
                        tuetc.Type);
                    // No common id is added to a start marker here. Its name attribute, copied in
                    // the loop below, carries the id instead.
                    newElement.AddAttribute(new TransUnitAttribute(TCMoveMmqTypeAttribute, "", TCMoveRangeTypeStartValue));
                    break;
                case "moveFromRangeEnd":
                    newElement = new TransUnitElement(
                        TCMoveFromRangeIndicator,
                        null,
                        tuetc.IsEmpty,
                        tuetc.IsClose,
                        tuetc.IsSimpleToken,
                        tuetc.Type);
                    newElement.AddAttribute(new TransUnitAttribute(TCMoveMmqTypeAttribute, "", TCMoveRangeTypeEndValue));
                    // The end marker takes the open range's name before that name is cleared, so
                    // the pair can be matched on export.
                    newElement.AddAttribute(new TransUnitAttribute(TCMoveMmqCommonIdAttributeName, "", currentMoveFromChangeId));
                    // Clearing the name closes the range. A move run tag that arrives after this
                    // point and before the next start throws.
                    currentMoveFromChangeId = string.Empty;
                    break;
                case "moveToRangeStart":
                    newElement = new TransUnitElement(
                        TCMoveToRangeIndicator,
                        null,
                        tuetc.IsEmpty,
                        tuetc.IsClose,
                        tuetc.IsSimpleToken,
                        tuetc.Type);
                    newElement.AddAttribute(new TransUnitAttribute(TCMoveMmqTypeAttribute, "", TCMoveRangeTypeStartValue));
                    break;
                case "moveToRangeEnd":
                    newElement = new TransUnitElement(
                        TCMoveToRangeIndicator,
                        null,
                        tuetc.IsEmpty,
                        tuetc.IsClose,
                        tuetc.IsSimpleToken,
                        tuetc.Type);
                    newElement.AddAttribute(new TransUnitAttribute(TCMoveMmqTypeAttribute, "", TCMoveRangeTypeEndValue));
                    newElement.AddAttribute(new TransUnitAttribute(TCMoveMmqCommonIdAttributeName, "", currentMoveToChangeId));
                    currentMoveToChangeId = string.Empty;
                    break;
                default:
                    throw new Exception("Unexpected element. Awaiting move track change range indicator tag.");
            }

            // Every attribute is copied whatever its namespace. The branches differ only in that a
            // start marker's w:name also opens a range.
            foreach (var attribute in tuetc.Attributes)
            {
                if (attribute.NamespaceURI == "http://schemas.openxmlformats.org/wordprocessingml/2006/main")
                {
                    if (attribute.LocalName == "id")
                    {
                        newElement.AddAttribute(new TransUnitAttribute(attribute.Name, attribute.NamespaceURI, attribute.Value));
                    }
                    else if (attribute.LocalName == "author")
                    {
                        newElement.AddAttribute(new TransUnitAttribute(attribute.Name, attribute.NamespaceURI, attribute.Value));
                    }
                    else if (attribute.LocalName == "date")
                    {
                        newElement.AddAttribute(new TransUnitAttribute(attribute.Name, attribute.NamespaceURI, attribute.Value));
                    }
                    else if (attribute.LocalName == "name")
                    {
                        newElement.AddAttribute(new TransUnitAttribute(attribute.Name, attribute.NamespaceURI, attribute.Value));
                        // The range name becomes current only now, after the switch, and is
                        // registered in the store as a new move track change.
                        if (tuetc.LocalName == "moveFromRangeStart")
                        {
                            currentMoveFromChangeId = attribute.Value;
                            moveTrackChangeStore.AddMoveTrackChange(currentMoveFromChangeId);
                        }
                        else if (tuetc.LocalName == "moveToRangeStart")
                        {
                            currentMoveToChangeId = attribute.Value;
                            moveTrackChangeStore.AddMoveTrackChange(currentMoveToChangeId);
                        }
                    }
                    else
                    {
                        newElement.AddAttribute(new TransUnitAttribute(attribute.Name, attribute.NamespaceURI, attribute.Value));
                    }
                }
                else
                {
                    newElement.AddAttribute(new TransUnitAttribute(attribute.Name, attribute.NamespaceURI, attribute.Value));
                }
            }
            return newElement;
        }
#endregion

        /// <summary>
        /// Builds the export replacement for a move placeholder and returns a list, because a
        /// rejected moveFrom expands into several objects. An empty mmq-moveFrom, the form import
        /// creates, is allowed only when the store says Reject. It then yields the children of the
        /// saved original w:moveFrom, so the moved-away text returns without a move wrapper. Any
        /// other action for it throws.
        /// </summary>
        public List<ITransUnitObject> CreateMoveTrackChangesTagExportReplacement(TransUnitElement tuetc)
        {
            var isMoveFromTag = tuetc.LocalName == TCMoveFromIndicator;
            var isMoveToTag = tuetc.LocalName == TCMoveToIndicator;
            TransUnitElement newElement;
            if (isMoveFromTag)
            {
                if (tuetc.IsEmpty)
                {
                    if (!tuetc.HasAttribute(TCMoveMmqCommonIdAttributeName, false))
                        throw new Exception("Common id missing from mmq-moveFrom");
                    var commonId = tuetc.GetAttributeValue(TCMoveMmqCommonIdAttributeName);
                    // The decision is looked up by range name, and the saved element by range name
                    // plus w:id. Both ids must be present on the placeholder, or the method
                    // throws.
                    if (moveTrackChangeStore.GetExportActionForMoveFromTrackChange(commonId) == ExportAction.Reject)
                    {
                        if (!tuetc.HasAttribute("w:id", false))
                            throw new Exception("Id missing from mmq-moveFrom");
                        var id = tuetc.GetAttributeValue("w:id");
                        return moveTrackChangeStore.GetOriginalMoveFromElement(commonId, id).Childs;
                    }
                    else
                    {
                        throw new Exception("Empty mmq-moveFrom should be a rejection");
                    }
                }
                // A non-empty mmq-moveFrom is rebuilt as a non-empty w:moveFrom that keeps the
                // placeholder's children.
                newElement = new TransUnitElement(
                    "w:moveFrom",
                    "http://schemas.openxmlformats.org/wordprocessingml/2006/main",
                    false,
                    tuetc.IsClose,
                    tuetc.IsSimpleToken,
                    tuetc.Type);
            }
            else if (isMoveToTag)
            {
                // An mmq-moveTo always becomes a non-empty w:moveTo.
                newElement = new TransUnitElement(
                    "w:moveTo",
                    "http://schemas.openxmlformats.org/wordprocessingml/2006/main",
                    false,
                    tuetc.IsClose,
                    tuetc.IsSimpleToken,
                    tuetc.Type);
            }
            else
            {
                newElement =
                    new TransUnitElement(
                        tuetc.Name,
                        tuetc.NamespaceURI,
                        tuetc.IsEmpty,
                        tuetc.IsClose,
                        tuetc.IsSimpleToken,
                        tuetc.Type);
            }

            // mmq-author and mmq-date are turned back into w:author and w:date, but only on move
            // placeholders. mmq-commonId is dropped from every element, and all other attributes
            // are copied.
            foreach (var attribute in tuetc.Attributes)
            {
                if (attribute.LocalName == "mmq-author" && (isMoveFromTag | isMoveToTag))
                {
                    newElement.AddAttribute(new TransUnitAttribute("w:author", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", attribute.Value));
                }
                else if (attribute.LocalName == "mmq-date" && (isMoveFromTag | isMoveToTag))
                {
                    newElement.AddAttribute(new TransUnitAttribute("w:date", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", attribute.Value));
                }
                else if (attribute.LocalName != TCMoveMmqCommonIdAttributeName)
                {
                    newElement.AddAttribute(new TransUnitAttribute(attribute.Name, attribute.NamespaceURI, attribute.Value));
                }
            }
            // The children are added as they are, without further conversion.
            foreach (var child in tuetc.Childs)
            {
                newElement.Childs.Add(child);
            }
            return new List<ITransUnitObject> { newElement };
        }

        /// <summary>
        /// Builds the export replacement for a range placeholder. The range name comes from w:name
        /// on start markers and from mmq-commonId on end markers, matching how import built them.
        /// Only the Export action rebuilds a w: range marker. Accept, Reject and Remove leave the
        /// result null, so the marker is dropped. Elements that are not range placeholders are
        /// copied with their attributes but without their children.
        /// </summary>
        public TransUnitElement CreateMoveTrackChangesRangeTagExportReplacement(TransUnitElement tuetc)
        {
            var isMoveFromTag = tuetc.LocalName == TCMoveFromRangeIndicator;
            var isMoveToTag = tuetc.LocalName == TCMoveToRangeIndicator;
            TransUnitElement newElement = null;
            if (isMoveFromTag | isMoveToTag)
            {
                // A range placeholder without mmq-type cannot be told apart as start or end, so it
                // throws.
                if (!tuetc.HasAttribute(TCMoveMmqTypeAttribute, false))
                    throw new Exception("Type missing from " + tuetc.LocalName);
                var type = tuetc.GetAttributeValue(TCMoveMmqTypeAttribute);
                string commonId;
                if (type == TCMoveRangeTypeStartValue)
                {
                    if (!tuetc.HasAttribute("w:name", false))
                        throw new Exception("Common id missing from " + tuetc.LocalName);
                    commonId = tuetc.GetAttributeValue("w:name");
                }
                else
                {
                    if (!tuetc.HasAttribute(TCMoveMmqCommonIdAttributeName, false))
                        throw new Exception("Common id missing from " + tuetc.LocalName);
                    commonId = tuetc.GetAttributeValue(TCMoveMmqCommonIdAttributeName);
                }

                string elementName;
                // The whole range shares one action looked up by its name, so a start and its end
                // are always treated alike.
                var exportAction = moveTrackChangeStore.GetExportActionForMoveTrackChangeRange(commonId);
                switch (exportAction)
                {
                    case ExportAction.Accept:
                        break;
                    case ExportAction.Export:
                        if (isMoveFromTag)
                        {
                            if (type == TCMoveRangeTypeStartValue)
                            {
                                elementName = "w:moveFromRangeStart";
                            }
                            else
                            {
                                elementName = "w:moveFromRangeEnd";
                            }
                        }
                        else
                        {
                            if (type == TCMoveRangeTypeStartValue)
                            {
                                elementName = "w:moveToRangeStart";
                            }
                            else
                            {
                                elementName = "w:moveToRangeEnd";
                            }
                        }
                        // The rebuilt marker keeps the placeholder's flags. The loop below drops
                        // the two mmq- attributes, so only the original attributes return.
                        newElement = new TransUnitElement(
                            elementName,
                            "http://schemas.openxmlformats.org/wordprocessingml/2006/main",
                            tuetc.IsEmpty,
                            tuetc.IsClose,
                            tuetc.IsSimpleToken,
                            tuetc.Type);
                        foreach (var attribute in tuetc.Attributes)
                        {
                            if (attribute.LocalName != TCMoveMmqTypeAttribute &&
                                attribute.LocalName != TCMoveMmqCommonIdAttributeName)
                            {
                                newElement.AddAttribute(
                                    new TransUnitAttribute(
                                        attribute.Name,
                                        attribute.NamespaceURI,
                                        attribute.Value));
                            }
                        }
                        foreach (var child in tuetc.Childs)
                        {
                            newElement.Childs.Add(child);
                        }
                        break;
                    case ExportAction.Reject:
                    case ExportAction.Remove:
                        break;
                    default:
                        // An action value not handled by any case stops the export instead of
                        // silently dropping or keeping the marker.
                        throw new Exception("Unhandled export action!");
                }
            }
            else
            {
                newElement =
                    new TransUnitElement(
                        tuetc.Name,
                        tuetc.NamespaceURI,
                        tuetc.IsEmpty,
                        tuetc.IsClose,
                        tuetc.IsSimpleToken,
                        tuetc.Type);
                foreach (var attribute in tuetc.Attributes)
                {
                    newElement.AddAttribute(new TransUnitAttribute(attribute.Name, attribute.NamespaceURI, attribute.Value));
                }
            }
            return newElement;
        }

        /// <summary>
        /// Resolves paragraph-mark moves on a paragraph during export. A paragraph with exactly one
        /// child is treated as a whole moved paragraph. A rejected moveFrom or an exported or
        /// removed moveTo keeps the paragraph and deletes the mark from pPr/rPr; any other action
        /// returns null, which drops the paragraph. With more children, the mark is deleted only
        /// when the paragraph has no direct child of the same move kind.
        /// </summary>
        public TransUnitElement HandleParagraphTagPostMoveTrackChanges(TransUnitElement tuep)
        {

            // Searches for pPr and then for rPr inside it. If either is missing, the paragraph is
            // copied unchanged.
            var porPartent = DOCXTrackChangesHelper.FindTag(tuep, "pPr");
            if (porPartent != null)
            {
                var rPr = DOCXTrackChangesHelper.FindTag(porPartent, "rPr");
                if (rPr != null)
                {
                    if (rPr.HasChild("w:moveFrom"))
                    {
                        if(tuep.Childs.Count == 1)
                        {
                            // Note: rPr/moveFrom originates in an actual move operation since if it was a paragraph merge there would also be
                            //  other content in the paragraph and it would not fall in this branch.
                            var moveFrom = DOCXTrackChangesHelper.FindTag(porPartent, "moveFrom");
                            // The paragraph mark's own move tag supplies the w:id that the store
                            // keys its decision on.
                            var id = moveFrom.GetAttributeValue("w:id");
                            var action = moveTrackChangeStore.GetActionForMoveFromTag(id);
                            if (action == ExportAction.Reject)
                            {
                                rPr.Childs.RemoveAt(rPr.Childs.FindIndex(child => (child is TransUnitElement) && ((child as TransUnitElement).Name == "w:moveFrom")));
                            }
                            else
                            {
                                return null; //removing whole paragraph (there will be othe elements too)
                            }
                        }
                        else if (!tuep.HasChild("w:moveFrom"))
                        {
                            // Note: rPr/moveFrom originates in a paragraph merge since otherwise it would be a move and the paragraph would be empty
                            rPr.Childs.RemoveAt(rPr.Childs.FindIndex(child => (child is TransUnitElement) && ((child as TransUnitElement).Name == "w:moveFrom")));
                        }
                    }
                    if (rPr.HasChild("w:moveTo"))
                    {
                        if(tuep.Childs.Count == 1)
                        {
                            // Note: rPr/moveTo originates in an actual move operation since if it was a paragraph merge there would also be
                            //  other content in the paragraph and it would not fall in this branch.
                            var moveTo = DOCXTrackChangesHelper.FindTag(porPartent, "moveTo");
                            var id = moveTo.GetAttributeValue("w:id");
                            var action = moveTrackChangeStore.GetActionForMoveToTag(id);
                            if (action == ExportAction.Export || action == ExportAction.Remove)
                            {
                                rPr.Childs.RemoveAt(rPr.Childs.FindIndex(child => (child is TransUnitElement) && ((child as TransUnitElement).Name == "w:moveTo")));
                            }
                            else
                            {
                                return null; //removing whole paragraph (there will be othe elements too)
                            }
                        } else if (!tuep.HasChild("w:moveTo"))
                        {
                            // Note: rPr/moveTo originates in a paragraph merge since otherwise it would be a move and the paragraph would be empty
                            rPr.Childs.RemoveAt(rPr.Childs.FindIndex(child => (child is TransUnitElement) && ((child as TransUnitElement).Name == "w:moveTo")));

                        }
                    }
                }
            }
            // Copies the name, flags and attributes into a new element. The children are the same
            // objects, including any rPr changed above.
            var newElement =
                    new TransUnitElement(
                        tuep.Name,
                        tuep.NamespaceURI,
                        tuep.IsEmpty,
                        tuep.IsClose,
                        tuep.IsSimpleToken,
                        tuep.Type);
            foreach (var attribute in tuep.Attributes)
            {
                newElement.AddAttribute(new TransUnitAttribute(attribute.Name, attribute.NamespaceURI, attribute.Value));
            }
            foreach (var child in tuep.Childs)
            {
                newElement.Childs.Add(child);
            }
            return newElement;
        }

        /// <summary>
        /// Writes the store gathered during import to the temp-folder file, so a later export pass
        /// can load it. The using block disposes the writer, which completes the file.
        /// </summary>
        public void SaveMoveTrackChangeStore(OpenXMLFramework framework)
        {
            using (var xwr = framework.GetXmlWriter(MoveTrackChangeStoreFileName))
            {
                this.moveTrackChangeStore.WriteIntoXml(xwr);
            }
        }

        /// <summary>
        /// Replaces the in-memory store with the saved one when the file exists. If it does not,
        /// the current store stays and IsLoaded remains false.
        /// </summary>
        public void LoadMoveTrackChangesStore(OpenXMLFramework framework)
        {
            if (framework.TempFolderContains(MoveTrackChangeStoreFileName))
            {
                using (var xrd = framework.GetXmlReader(MoveTrackChangeStoreFileName))
                {
                    this.moveTrackChangeStore = new DOCXMoveTrackChangeStore(xrd);
                }
                isLoaded = true;
            }
        }

        /// <summary>
        /// Hands the segmented text, translation rows and export options to the store, which works
        /// out the move decisions used by the export lookups above.
        /// </summary>
        public void VerifyMoveTrackChangesInSegments(ExSegmentCollection segmentedText, List<TranslationRowImpl> rows, OpenXMLTrackChangesExportType trChExportType, DocumentExportInfo.TrackChangesExport globalExpOption)
        {
            this.moveTrackChangeStore.VerifyMoveTrackChangesInSegments(segmentedText, rows, trChExportType, globalExpOption);
        }

        /// <summary>
        /// Forwards to the store to get the action for one move tag while the object list is
        /// processed. The tag is identified by range name, tag id and trans-unit id, with isMoveTo
        /// choosing the side.
        /// </summary>
        public ExportAction GetExportActionForMoveTrackChangeDuringObjectListProcessing(
            string moveTrackChangeId, string moveTagId, string transUnitId, bool isMoveTo)
        {
            return moveTrackChangeStore.GetExportActionForMoveTrackChangeDuringObjectListProcessing(moveTrackChangeId, moveTagId, transUnitId, isMoveTo);
        }

        /// <summary>
        /// Forwards to the store, which saves the objects to export for one moveTo of a range.
        /// </summary>
        public void AddMoveToExportList(string moveTrackChangeId, string moveToId,
            List<ITransUnitObject> tue)
        {
            moveTrackChangeStore.AddMoveToExportList(moveTrackChangeId, moveToId, tue);
        }

        /// <summary>
        /// Forwards to the store, which reports whether a moveFrom has a matching moveTo in the
        /// same range.
        /// </summary>
        public bool MoveFromHasMoveToPair(string moveTrackChangeId, string moveFromId)
        {
            return moveTrackChangeStore.MoveFromHasMoveToPair(moveTrackChangeId, moveFromId);
        }

        /// <summary>
        /// Forwards to the store to get the objects saved for one moveFrom of a range.
        /// </summary>
        public List<ITransUnitObject> GetMoveFromExportList(string moveTrackChangeId,
            string moveFromId)
        {
            return moveTrackChangeStore.GetMoveFromExportList(moveTrackChangeId, moveFromId);
        }

        /// <summary>
        /// Forwards to the store, which lists the trans-unit ids it needs loaded ahead, using the
        /// given label dictionary.
        /// </summary>
        public List<string> GetPreloadRequieringTransUnitIds(LabelTransformationDictionary labelTransformationDictionary)
        {
            return moveTrackChangeStore.GetPreloadRequieringTransUnitIds(labelTransformationDictionary);
        }
    }
}
