using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using RentaZo.DocConverters.OpenXML.Common;

using RentaZo.DocConverterFramework.Sdk;
using RentaZo.CoreStructures;

namespace RentaZo.DocConverters.DOCX
{
    /// <summary>
    /// Used to store information about the move track changes.
    /// </summary>
    public class DOCXMoveTrackChangeStore
    {
        private const string MoveTrackChangeStoreElement = "moveTrackChangeStore";

        /// <summary>
        /// Returns true if there are any move track changes in the store.
        /// </summary>
        public bool AnyMoveTrackChangesInStore { get { return (this.moveTrackChangeList.Count > 0); } }

        /// <summary>
        /// Returns true if there any move track changes that should be moved
        /// into a different form during ExportDocumentRow(). That happen only
        /// in the Original text is preloaded case.
        /// </summary>
        public bool AnyNonExportedMoveTrackChanges
        {
            get 
            {
                // The store must hold entries as well as the verifier reporting pending work, so
                // an empty store always answers false.
                return (this.moveTrackChangeList.Count > 0 &&
                    this.moveTrackChangeExportVerifier.AnyNonExportedMoveTrackChanges);
            }
        }

        private readonly Dictionary<string, DOCXMoveTrackChangeContainer> moveTrackChangeList =
            new Dictionary<string, DOCXMoveTrackChangeContainer>();

        /// <summary>
        /// The segment list is not available when this class is constructed, so this object
        /// is constructed again in VerifyMoveTrackChangesInSegments().
        /// </summary>
        private DOCXMoveTrackChangeExportVerifier moveTrackChangeExportVerifier =
            new DOCXMoveTrackChangeExportVerifier();

        /// <summary>
        /// Empty constructor.
        /// </summary>
        public DOCXMoveTrackChangeStore() { }

        /// <summary>
        /// Constructor, loading the object from xml content.
        /// </summary>
        public DOCXMoveTrackChangeStore(XmlTextReader reader)
        {
            // Any element other than the store element is skipped. If there is no store element,
            // the result is an empty store.
            while (!reader.EOF)
            {
                reader.Read();
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (reader.LocalName)
                        {
                            case DOCXMoveTrackChangeStore.MoveTrackChangeStoreElement:
                                this.LoadMoveTrackChangeList(reader);
                                break;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Loads the move track change list from Xml
        /// </summary>
        private void LoadMoveTrackChangeList(XmlTextReader reader)
        {
            reader.MoveToElement();
            if (reader.LocalName != DOCXMoveTrackChangeStore.MoveTrackChangeStoreElement)
            {
                throw new Exception("Move track change store reading error.");
            }
            // Reading stops at this store's own end tag or at end of input, so a truncated stream
            // ends the load without an error.
            while (!(reader.EOF || (reader.LocalName == DOCXMoveTrackChangeStore.MoveTrackChangeStoreElement
                                     && reader.NodeType == XmlNodeType.EndElement) ))
            {
                reader.Read();
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (reader.LocalName)
                        {
                            case "moveTrackChange":
                                if (!reader.MoveToAttribute("uniqueId"))
                                {
                                    throw new Exception("Move track change store reading error.");
                                }
                                // The key is read from the attribute before the container
                                // constructor runs, and the constructor reads the same attribute
                                // again for its own id. Both must stay on the element node.
                                string uniqueId = reader.Value;
                                reader.MoveToElement();
                                DOCXMoveTrackChangeContainer container =
                                    new DOCXMoveTrackChangeContainer(reader);
                                // Dictionary.Add throws on a repeated uniqueId, so stored XML with
                                // two entries under the same id fails to load instead of one
                                // silently replacing the other.
                                this.moveTrackChangeList.Add(uniqueId, container);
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
            // Writing root element.
            writer.WriteStartElement(DOCXMoveTrackChangeStore.MoveTrackChangeStoreElement);

            foreach (DOCXMoveTrackChangeContainer container in this.moveTrackChangeList.Values)
            {
                container.WriteIntoXml(writer);
            }

            // Finishing root element.
            writer.WriteFullEndElement();

            // Closing here also closes the underlying stream, so nothing more can be written after
            // the store.
            writer.Close();
        }

        /// <summary>
        /// This function first checks if this move track change has already been added
        /// to the storage, and if not, it adds it. 
        /// </summary>
        public void AddMoveTrackChange(string id)
        {
            // Repeated ids are ignored, which keeps an existing container and its collected data
            // intact.
            if (!this.moveTrackChangeList.ContainsKey(id))
            {
                this.moveTrackChangeList.Add(id, new DOCXMoveTrackChangeContainer(id));
            }
        }

        /// <summary>
        /// Adds an original transunit element to the original information list.
        /// </summary>
        public void AddOriginalMoveFromElement(string moveTrackChangeId, string moveFromId,
            TransUnitElement moveFrom)
        {
            // The revision must be registered through AddMoveTrackChange first; the same rule
            // applies to the other id-keyed methods below.
            if (!this.moveTrackChangeList.ContainsKey(moveTrackChangeId))
            {
                throw new Exception("Move track change with id " + moveTrackChangeId + " not found!");
            }
            this.moveTrackChangeList[moveTrackChangeId].AddOriginalMoveFrom(moveFromId, moveFrom);
        }

        /// <summary>
        /// Returns the original transunit element of a moveFrom.
        /// </summary>
        public TransUnitElement GetOriginalMoveFromElement(string moveTrackChangeId, string moveFromId)
        {
            if (!this.moveTrackChangeList.ContainsKey(moveTrackChangeId))
            {
                throw new Exception("Move track change with id " + moveTrackChangeId + " not found!");
            }
            return this.moveTrackChangeList[moveTrackChangeId].GetOriginalMoveFrom(moveFromId);
        }

        /// <summary>
        /// Adds to the appropriate id list the id of the moveFrom or moveTo element 
        /// that is contained in the move track change. 
        /// </summary>
        public void AddContainedElementId(string moveTrackChangeId,
            string containedElementId, bool isMoveFrom, bool isEmpty = false)
        {
            if (!this.moveTrackChangeList.ContainsKey(moveTrackChangeId))
            {
                throw new Exception("Move track change with id " + moveTrackChangeId + " not found!");
            }
            this.moveTrackChangeList[moveTrackChangeId].
                AddContainedElementId(containedElementId, isMoveFrom, isEmpty);
        }

        /// <summary>
        /// This function accepts all move track changes of the current document.
        /// </summary>
        private void AcceptMoveTrackChanges()
        {
            foreach (string uniqueId in this.moveTrackChangeList.Keys)
            {
                // Every key in the store gets the same Accept action, whatever the segments
                // contain; the verifier built just before this call receives no per-revision
                // analysis.
                this.moveTrackChangeExportVerifier.AddMoveTrackChangeExportaction
                    (uniqueId, ExportAction.Accept);
            }
        }

        /// <summary>
        /// This function rejects all move track changes of the current document.
        /// </summary>
        private void RejectMoveTrackChanges()
        {
            foreach (string uniqueId in this.moveTrackChangeList.Keys)
            {
                this.moveTrackChangeExportVerifier.AddMoveTrackChangeExportaction
                    (uniqueId, ExportAction.Reject);
            }
        }

        /// <summary>
        /// Used to delete the move track changes that have one or more of the mmq-moveFrom or
        /// mmq-moveTo elements left out from the segment collection, reject them if they
        /// are not touched and the export setting mandates their rejection, or accept them
        /// if they are not touched and the export setting mandates their acceptance
        /// </summary>
        public void VerifyMoveTrackChangesInSegments(ExSegmentCollection segmentedText, List<RentaZo.CoreStructures.TranslationRowImpl> rows,
            OpenXMLTrackChangesExportType trChExportType,
            DocumentExportInfo.TrackChangesExport globalExpOption)
        {
            // With an empty store the verifier stays as it was, so its
            // AnyNonExportedMoveTrackChanges answer does not come from these segments.
            if (this.moveTrackChangeList.Count == 0)
            {
                return;
            }
            // The verifier is rebuilt here because the segments and rows only become available at
            // this point. Replacing it throws away any export actions recorded before this call.
            this.moveTrackChangeExportVerifier = new DOCXMoveTrackChangeExportVerifier(segmentedText, rows);

            // An explicit Accepted type wins regardless of the global option; the global option is
            // consulted only when the type is FromSettings.
            if (trChExportType == OpenXMLTrackChangesExportType.Final ||
                (trChExportType == OpenXMLTrackChangesExportType.GlobalOptions &&
                globalExpOption == DocumentExportInfo.TrackChangesExport.Accept))
            {
                this.AcceptMoveTrackChanges();
                return;
            }
            if (trChExportType == OpenXMLTrackChangesExportType.GlobalOptions &&
                globalExpOption == DocumentExportInfo.TrackChangesExport.Reject)
            {
                this.RejectMoveTrackChanges();
                return;
            }
            // Only the mixed case reaches here: the verifier decides per revision from the
            // segments and rows, and can choose to drop a revision whose moveFrom or moveTo
            // elements were left out.
            this.moveTrackChangeExportVerifier.PopulateActionList(this.moveTrackChangeList);
        }

        /// <summary>
        /// Gets the appropriate export action depending on the move track change and
        /// on the row being processed currently.
        /// This is relevant only during ExportDocumentRow() calls
        /// </summary>
        public ExportAction GetExportActionForMoveTrackChangeDuringObjectListProcessing(
            string moveTrackChangeId, string moveTagId, string transUnitId, bool isMoveTo)
        {
            return this.moveTrackChangeExportVerifier.
                GetExportActionForMoveTrackChangeDuringObjectListProcessing(
                moveTrackChangeId, moveTagId, transUnitId, isMoveTo);
        }

        /// <summary>
        /// Gets the appropriate export action for the move from track change
        /// </summary>
        public ExportAction GetExportActionForMoveFromTrackChange(string moveTrackChangeId)
        {
            // This and GetExportActionForMoveTrackChangeRange return the same per-revision action;
            // the moveFrom side and the moveTo side are never treated differently here.
            return this.moveTrackChangeExportVerifier.GetExportActionForMoveTrackChange(moveTrackChangeId);
        }

        /// <summary>
        /// Gets the appropriate export action for the move to track change
        /// </summary>
        public ExportAction GetExportActionForMoveTrackChangeRange(string moveTrackChangeId)
        {
            return this.moveTrackChangeExportVerifier.GetExportActionForMoveTrackChange(moveTrackChangeId);
        }

        /// <summary>
        /// Adds the transuniteditableelements of a moveto element to the export list.
        /// It needs various elements in its container:
        /// a) moveTrackChangeId - the id for the move track change
        /// b) moveToId - the id of the moveTo of the move track change
        /// c) tue - the trans element, which should be part of the move track change
        /// </summary>
        public void AddMoveToExportList(string moveTrackChangeId, string moveToId, List<ITransUnitObject> tue)
        {
            this.moveTrackChangeExportVerifier.AddMoveToExportList(moveTrackChangeId, moveToId, tue);
        }

        /// <summary>
        /// Checks whether a move from element in a move track change has a move to pair
        /// </summary>
        public bool MoveFromHasMoveToPair(string moveTrackChangeId, string moveFromId)
        {
            return this.moveTrackChangeExportVerifier.MoveFromHasMoveToPair(moveTrackChangeId, moveFromId);
        }

        /// <summary>
        /// Returns the list to be exported in a moveFrom.
        /// </summary>
        public List<ITransUnitObject> GetMoveFromExportList(string moveTrackChangeId, string moveFromId)
        {
            return this.moveTrackChangeExportVerifier.GetMoveFromExportList(moveTrackChangeId, moveFromId);
        }

        /// <summary>
        /// Returns the transunit ids of the transunits that should be preloaded 
        /// in order to correctly revert move track changes where the move to has changed.
        /// </summary>
        public List<string> GetPreloadRequieringTransUnitIds
            (LabelTransformationDictionary labelTransformationDictionary)
        {
            return this.moveTrackChangeExportVerifier.
                GetPreloadRequieringTransUnitIds(labelTransformationDictionary);
        }

        /// <summary>
        /// Returns export action for move from tag
        /// </summary>
        public ExportAction GetActionForMoveFromTag(string moveFromId)
        {
            // Every revision is scanned, so the cost grows with the number of stored revisions for
            // each tag looked up.
            IEnumerable<KeyValuePair<string, DOCXMoveTrackChangeContainer>> tempT =
                from mTC in moveTrackChangeList where mTC.Value.MoveFromIdList.ContainsKey(moveFromId) select mTC;
            // The tag is resolved only when exactly one revision lists this moveFrom id. Zero
            // matches, or the same id under several revisions, yields Remove, so an ambiguous tag
            // is dropped instead of guessed.
            if (tempT.Count() == 1) { return moveTrackChangeExportVerifier.
                GetExportActionForMoveTrackChange(tempT.First().Key); } else { return ExportAction.Remove; }

        }

        /// <summary>
        /// Returns an export action for a move to tag
        /// </summary>
        public ExportAction GetActionForMoveToTag(string moveToId)
        {
            IEnumerable<KeyValuePair<string, DOCXMoveTrackChangeContainer>> tempT =
                from mTC in moveTrackChangeList where mTC.Value.MoveToIdList.ContainsKey(moveToId) select mTC;
            // The rule matches GetActionForMoveFromTag: a moveTo id found in no revision, or in
            // more than one, gives Remove.
            if (tempT.Count() == 1) {return moveTrackChangeExportVerifier.
                GetExportActionForMoveTrackChange(tempT.First().Key); } else { return ExportAction.Remove; } 
            
        }
    }
}
