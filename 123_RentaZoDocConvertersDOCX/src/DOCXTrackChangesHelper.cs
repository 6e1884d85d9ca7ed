/*
 * Resolves or selectively accepts revisions in a Word document with Aspose.Words and saves the
 * result to a new path, and rewrites TransUnitElement trees for track changes. The two save
 * methods load the whole document from the default file system. They return false without creating
 * the output file when there is nothing to do. ReturnChangeTrackedTagPreImportReplacement and
 * CreateRTagPreImportReplacement turn runs carrying rPrChange into w:del/w:ins wrappers, and
 * mutate the given trees in place. The import and export replacements map w:ins/w:del to the mmq
 * indicator elements and back, building new trees. Export also numbers new change ids from a
 * shared ref counter.
 */
using System;
using System.Linq;
using System.IO;
using System.Collections.Generic;
using Aspose.Words;
using RentaZo.DocConverters.OpenXML.Common;
using RentaZo.DocConverterFramework.Sdk;
using System.IO.Abstractions;

namespace RentaZo.DocConverters.DOCX
{
    /// <summary>
    /// Helper class for resolving TCs and setting TC indicators
    /// </summary>
    public static class DOCXTrackChangesHelper
    {
        /// <summary>
        /// Element names with no namespace that stand in for w:ins and w:del between
        /// CreateTrackChangesTagImportReplacement and CreateTrackChangesTagExportReplacement; both
        /// sides must use these exact values.
        /// </summary>
        public const string TCInsertionIndicator = "mmq-ins";
        public const string TCDeletionIndicator = "mmq-del";
        /// <summary>
        /// Applies all revissions in file given by parameter oldFilePath.
        /// Applied (resolved) file in target directory.
        /// </summary>
        public static bool ResolveAndSaveAllChanges(string oldFilePath, string newFilePath, bool isAccept)
        {
            IFileSystem fs = DocConverterFileSystem.Default;
            // Called before any Aspose.Words document is constructed here.
            AsposeLicenseInit.AssureWordsLicenseSet();
            Aspose.Words.Document doc;
            using (FileSystemStream fileStream = fs.File.OpenRead(oldFilePath))
            {
                doc = new Aspose.Words.Document(fileStream);
            }

            // Without revisions the method returns before fs.File.Create, so newFilePath does not
            // exist afterwards and the caller must treat false as no output.
            if (!doc.HasRevisions)
                return false;

            if (isAccept)
            {
                doc.Revisions.AcceptAll();
                // Only the accept branch merges adjacent runs with identical formatting; rejected
                // documents keep their run splits.
                doc.JoinRunsWithSameFormatting();
            }
            else
                doc.Revisions.RejectAll();

            using (FileSystemStream destinyFile = fs.File.Create(newFilePath))
            {
                // The save format comes from the target extension with the dot removed, e.g.
                // "out.docx" gives "docx" and so the DOCX format, regardless of the source format.
                doc.Save(destinyFile, FileFormatUtil.ExtensionToSaveFormat(Path.GetExtension(newFilePath).TrimStart(new char[] { '.' })));
            }

            return true;
        }

        /// <summary>
        /// Creates and saves a version of the document that only has user-visible authored changes unresolved.
        /// </summary>
        public static bool AcceptAndSaveNonTrackableChanges(string oldFilePath, string newFilePath)
        {

            IFileSystem fs = DocConverterFileSystem.Default;
            AsposeLicenseInit.AssureWordsLicenseSet();
            Aspose.Words.Document doc;
            using (FileSystemStream fileStream = fs.File.OpenRead(oldFilePath))
            {
                doc = new Aspose.Words.Document(fileStream);
            }

            if (!doc.HasRevisions)
                return false;

            var listToResolve = new List<Revision>();


            // Revisions are gathered first and accepted in a second loop, which keeps the Accept
            // calls out of the enumeration of doc.Revisions.
            foreach (Revision revision in doc.Revisions)
            {
                // Because of the && order, the ancestor walk runs only for non-style revisions; a
                // revision qualifies when its node or any ancestor is an OfficeMath node, and
                // every other revision stays unresolved.
                if (revision.RevisionType != RevisionType.StyleDefinitionChange && (HasOfficeMathParentNode(revision.ParentNode)))
                    listToResolve.Add(revision);
            }

            // As with no revisions at all, no output file is written when no math revision was
            // found.
            if (listToResolve.Count == 0)
                return false;

            foreach (Revision oldRevision in listToResolve)
            {
                oldRevision.Accept();
            }

            using (FileSystemStream destinyFile = fs.File.Create(newFilePath))
            {
                doc.Save(destinyFile, FileFormatUtil.ExtensionToSaveFormat(Path.GetExtension(newFilePath).TrimStart(new char[] { '.' })));
            }

            return true;
        }

        /// <summary>
        /// Checks whether a node has an OfficeMath parent.
        /// </summary>
        private static bool HasOfficeMathParentNode(Node node)
        {
            // Checks the node itself first, then recurses upward; the walk ends with false at a
            // node whose ParentNode is null.
            if (node.NodeType == NodeType.OfficeMath)
                return true;
            else
            {
                return node.ParentNode != null? HasOfficeMathParentNode(node.ParentNode) : false;
            }
        }

        /// <summary>
        /// Makes trackable changes visible for the importer.
        /// </summary>
        /// <param name="tueTc">TransUnitElement potentially containing change-track elements.</param>
        /// <returns>A list of ITransUnitObjects representing the change-track elements as understandable by the importer.</returns>
        public static List<ITransUnitObject> ReturnChangeTrackedTagPreImportReplacement(TransUnitElement tueTc, string tcTagName)
        {
            // FindTag searches tueTc itself and its whole subtree, so an rPrChange at any depth
            // sends the element to the rewriting path; otherwise it is returned unchanged as the
            // only list item.
            TransUnitElement rPrChange = FindTag(tueTc, "rPrChange");
            if (rPrChange == null)
                return new List<ITransUnitObject>() { tueTc };
            else
                return CreateChangeTrackedTagPreImportReplacement(tueTc, tcTagName);
        }

        private static List<ITransUnitObject> CreateChangeTrackedTagPreImportReplacement(TransUnitElement tueTc, string tcTagName)
        {
            // Only direct children whose LocalName is "r" are handled; other children keep their
            // positions untouched.
            for (int childIterator = 0; childIterator < tueTc.Childs.Count; childIterator++)
            {
                if (tueTc.Childs[childIterator] is TransUnitElement)
                {
                    TransUnitElement potentialR = (tueTc.Childs[childIterator] as TransUnitElement);
                    if (potentialR.LocalName == "r")
                    {
                        TransUnitElement rPrChange = DOCXTrackChangesHelper.FindTag(potentialR, "rPrChange");
                        if (rPrChange != null)
                        {
                            // A run with an rPrChange becomes a lone w:del when the change tag is
                            // "del", otherwise a w:del followed by a w:ins.
                            List<ITransUnitObject> encapsulationList = CreateRTagPreImportReplacement(potentialR, rPrChange, tcTagName == "del");
                            tueTc.Childs.RemoveAt(childIterator);
                            tueTc.Childs.InsertRange(childIterator, encapsulationList);
                            // Skips the inserted elements so they are not visited again: a
                            // two-element pair adds 1 here, and the loop increment moves past
                            // both.
                            childIterator += (encapsulationList.Count - 1);
                        }
                        else
                        {
                            // A run without rPrChange is wrapped in a childless copy of the change
                            // element (same name and attributes) that replaces it in place.
                            TransUnitElement copyOfTc = DOCXTrackChangesHelper.CopyTag(tueTc, false);
                            copyOfTc.AddElement(potentialR);
                            tueTc.Childs[childIterator] = copyOfTc;
                        }
                    }
                }
            }

            // Returns tueTc's own child list after mutation, not a copy.
            return tueTc.Childs;
        }

        /// <summary>
        /// Adds deletion and/or insertion elements to preserve changes in run properties in change-tracked documents.
        /// </summary>
        public static List<ITransUnitObject> CreateRTagPreImportReplacement(TransUnitElement tuer)
        {
            TransUnitElement rPrChange = FindTag(tuer, "rPrChange");
            if (rPrChange == null)
                return new List<ITransUnitObject>() { tuer };
            else
                return CreateRTagPreImportReplacement(tuer, rPrChange, false);
        }

        private static List<ITransUnitObject> CreateRTagPreImportReplacement(TransUnitElement tuer, TransUnitElement rPrChange, bool insideDeletion)
        {
            // Inside a deletion, only the old formatting is recorded as deleted, with no insertion
            // counterpart.
            if (insideDeletion)
                return CreateDeletionFromRTag(tuer, rPrChange);
            else
                return CreateDeletionInsertPairFromRTag(tuer, rPrChange);
        }

        private static List<ITransUnitObject> CreateDeletionFromRTag(TransUnitElement tuer, TransUnitElement rPrChange)
        {
            TransUnitElement deletionRTag = new TransUnitElement("w:del", OpenXml.MainDocumentNsUri, false);
            CopyChangeTrackingAttributes(deletionRTag, rPrChange);
            // The rPrChange is detached from the run before the run itself, not a copy, becomes
            // the child of the new w:del.
            tuer.RemoveChildReference(rPrChange);
            deletionRTag.AddElement(tuer);
            return new List<ITransUnitObject>() { deletionRTag };
        }

        private static List<ITransUnitObject> CreateDeletionInsertPairFromRTag(TransUnitElement tuer, TransUnitElement rPrChange)
        {
            TransUnitElement deletionRTag = new TransUnitElement("w:del", OpenXml.MainDocumentNsUri, false);
            CopyChangeTrackingAttributes(deletionRTag, rPrChange);
            TransUnitElement insertionRTag = new TransUnitElement("w:ins", OpenXml.MainDocumentNsUri, false);
            CopyChangeTrackingAttributes(insertionRTag, rPrChange);
            // The previous run properties are taken from inside rPrChange before it is removed
            // from the run.
            TransUnitElement rPr = FindTag(rPrChange, "rPr");
            tuer.RemoveChildReference(rPrChange);
            // The insertion receives a deep copy of the run made after rPrChange is removed, so it
            // holds the current formatting and the original text elements.
            insertionRTag.AddElement(CopyTag(tuer));
            // The original run is then converted to its deleted form: w:t becomes w:delText,
            // w:instrText becomes w:delInstrText, and its rPr is swapped for the old one.
            UpdateDeletedRTag(tuer, rPr);
            deletionRTag.AddElement(tuer);
            // The deletion is placed before the insertion in the returned sequence.
            return new List<ITransUnitObject>() { deletionRTag, insertionRTag };
        }

        /// <summary>
        /// Recursive search for a tag in the TransUnitElement.
        /// </summary>
        public static TransUnitElement FindTag(TransUnitElement tue, string tagName)
        {
            // Depth-first pre-order search matching on LocalName, so the prefix is ignored; the
            // first match wins and null means no match anywhere.
            TransUnitElement rVal = null;
            if (tue.LocalName == tagName)
                return tue;
            else
            {
                foreach (ITransUnitObject itue in tue.Childs)
                {
                    if (itue is TransUnitElement)
                    {
                        rVal = DOCXTrackChangesHelper.FindTag(itue as TransUnitElement, tagName);
                        if (rVal != null)
                            return rVal;
                    }
                }
            }
            return rVal;
        }

        /// <summary>
        /// Recursive copy of a tag. Elements and texts are copied, other children are shared with the original.
        /// </summary>
        private static TransUnitElement CopyTag(TransUnitElement tue, bool includeChildren = true)
        {
            // Name, namespace, flags and attributes are copied into new objects; with
            // includeChildren false the result is an empty shell with the same identity.
            TransUnitElement returnTue = new TransUnitElement(tue.Name, tue.NamespaceURI, tue.IsEmpty, tue.IsClose, tue.IsSimpleToken, tue.Type);
            foreach (TransUnitAttribute tua in tue.Attributes)
            {
                returnTue.AddAttribute(new TransUnitAttribute(tua.Name, tua.NamespaceURI, tua.Value));
            }
            if (!includeChildren)
                return returnTue;
            foreach (ITransUnitObject itue in tue.Childs)
            {
                if (itue is TransUnitElement)
                {
                    returnTue.Childs.Add(CopyTag(itue as TransUnitElement));
                }
                else if (itue is TransUnitText)
                {
                    returnTue.Childs.Add(new TransUnitText((itue as TransUnitText).Value));
                }
                else
                {
                    returnTue.Childs.Add(itue);
                }
            }
            return returnTue;
        }

        /// <summary>
        /// Recursive rewrite used on a run's subtree; a true return tells the parent to replace the
        /// child it just visited with newRPr.
        /// </summary>
        private static bool UpdateDeletedRTag(TransUnitElement tue, TransUnitElement newRPr)
        {
            bool rVal = false;
            if (tue.LocalName == "t")
            {
                tue.RenameTag("w:delText");
            }
            else if (tue.LocalName == "instrText")
            {
                tue.RenameTag("w:delInstrText");
            }
            else if (tue.LocalName == "rPr")
            {
                // An rPr is not descended into; returning true makes the caller put the old run
                // properties in its place.
                return true;
            }
            else if (tue.LocalName == "p")
            {
                // A nested paragraph stops the rewrite, so its contents keep w:t and their own
                // properties.
                return false;
            }
            for (int i = 0; i < tue.Childs.Count; i++)
            {
                if (tue.Childs[i] is TransUnitElement)
                {
                    rVal = UpdateDeletedRTag(tue.Childs[i] as TransUnitElement, newRPr);
                    if (rVal)
                    {
                        tue.Childs[i] = newRPr;
                    }
                }
            }
            return rVal;
        }

        private static void CopyChangeTrackingAttributes(TransUnitElement tuetc, TransUnitElement rPrChange)
        {
            // Only main-namespace author, date and id attributes carry over; any other rPrChange
            // attribute is dropped.
            foreach (TransUnitAttribute tua in rPrChange.Attributes)
            {
                if (tua.NamespaceURI == OpenXml.MainDocumentNsUri)
                {
                    if (tua.LocalName == "author" || tua.LocalName == "date" || tua.LocalName == "id")
                    {
                        tuetc.AddAttribute(tua);
                    }
                }
            }
        }

        /// <summary>
        /// Creation of tags for track changes, for pre-importer.
        /// </summary>
        public static TransUnitElement CreateTrackChangesTagImportReplacement(TransUnitElement tuetc)
        {
            // Matches on LocalName alone, so ins/del from any namespace are replaced; replacements
            // have a null namespace and are never marked empty.
            bool replace = tuetc.LocalName == "ins" || tuetc.LocalName == "del";
            TransUnitElement returnTue;
            if (replace)
                returnTue = new TransUnitElement(tuetc.LocalName == "ins" ? TCInsertionIndicator : TCDeletionIndicator, null, false, tuetc.IsClose, tuetc.IsSimpleToken, tuetc.Type);
            else
                returnTue = new TransUnitElement(tuetc.Name, tuetc.NamespaceURI, tuetc.IsEmpty, tuetc.IsClose, tuetc.IsSimpleToken, tuetc.Type);

            foreach (TransUnitAttribute tua in tuetc.Attributes)
            {
                // For replaced elements, w:author and w:date become mmq-author and mmq-date; every
                // other attribute, including w:id, keeps its name and namespace.
                if (tua.NamespaceURI == OpenXml.MainDocumentNsUri && tua.LocalName == "author"
                    && replace)
                    returnTue.AddAttribute(new TransUnitAttribute("mmq-author", null, tua.Value));
                else if (tua.NamespaceURI == OpenXml.MainDocumentNsUri && tua.LocalName == "date"
                    && replace)
                    returnTue.AddAttribute(new TransUnitAttribute("mmq-date", null, tua.Value));
                else
                    returnTue.AddAttribute(new TransUnitAttribute(tua.Name, tua.NamespaceURI, tua.Value));
            }
            // Recurses into element children so nested ins/del are converted too; text and other
            // children are reused, not copied.
            foreach (ITransUnitObject itue in tuetc.Childs)
            {
                if (itue is TransUnitElement)
                    returnTue.Childs.Add(CreateTrackChangesTagImportReplacement(itue as TransUnitElement));
                else
                    returnTue.Childs.Add(itue);
            }
            return returnTue;
        }

        /// <summary>
        /// Creation of tags for track changes, from editor.
        /// </summary>
        public static TransUnitElement CreateTrackChangesTagExportReplacement(TransUnitElement tuetc, ref int id)
        {
            // Matches the full Name exactly, so only the unprefixed indicator names produced on
            // import are turned back into w:ins/w:del.
            bool change = tuetc.Name == TCInsertionIndicator  || tuetc.Name == TCDeletionIndicator;
            TransUnitElement returnTue;
            if (change)
                returnTue = new TransUnitElement(tuetc.Name == TCInsertionIndicator ? "w:ins" : "w:del", OpenXml.MainDocumentNsUri, false, tuetc.IsClose, tuetc.IsSimpleToken, tuetc.Type);
            else
                returnTue = new TransUnitElement(tuetc.Name, tuetc.NamespaceURI, tuetc.IsEmpty, tuetc.IsClose, tuetc.IsSimpleToken, tuetc.Type);
            foreach (TransUnitAttribute tua in tuetc.Attributes)
            {
                // The reverse of the import mapping; the date value is passed through unchanged.
                if (tua.LocalName == "mmq-author" && change)
                    returnTue.AddAttribute(new TransUnitAttribute("w:author", OpenXml.MainDocumentNsUri, tua.Value));
                else if (tua.LocalName == "mmq-date" && change)
                    returnTue.AddAttribute(new TransUnitAttribute("w:date", OpenXml.MainDocumentNsUri, tua.Value));
                else
                    returnTue.AddAttribute(new TransUnitAttribute(tua.Name, tua.NamespaceURI, tua.Value));
            }
            // Opening change elements lacking an id get the next counter value; close tags never
            // consume one. For example, with id at 5 and two new insertions without ids, they get
            // 5 and 6 and id ends at 7.
            if (change && !tuetc.IsClose && !returnTue.HasAttribute("id"))
            {
                returnTue.AddAttribute(new TransUnitAttribute("w:id", OpenXml.MainDocumentNsUri, id.ToString()));
                id++;
            }
            // The counter is passed by ref into the recursion, so ids stay unique across nested
            // elements and across successive calls that share the same variable.
            foreach (ITransUnitObject itue in tuetc.Childs)
            {
                if (itue is TransUnitElement)
                    returnTue.Childs.Add(CreateTrackChangesTagExportReplacement(itue as TransUnitElement, ref id));
                else
                    returnTue.Childs.Add(itue);
            }
            return returnTue;
        }
    }
}
