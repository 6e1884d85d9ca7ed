/*
 * Classifies a parsed PSD's text engine data and turns each text record into a Txt2TextEntry bound
 * to its layer. ProcessTextEngineDocuments first looks for a Txt2 layer extra record, then probes
 * its TDTA tree under a named-key path and, failing that, a numeric-key path, to choose between CS
 * and CS6. It pairs the found text nodes with the text layers from getTextLayersInOrder by
 * position, so both lists must be the same length. Results go into the document's Version and
 * TextDictionary, and it throws when the tree matches neither path or when the counts differ.
 */
#region Using statements

using System;
using System.Collections.Generic;
using System.Linq;

using System.Runtime.CompilerServices;

#endregion

namespace RentaZo.DocConverters.PSD
{
    /// <summary>
    /// This class performs the version operations prior the document is extracted
    /// </summary>
    public class VersionHandler
    {
        #region Public operations

        /// <summary>
        /// This static method allows us to process the CS versions of the text engine .
        /// </summary>
        /// <param name="psdFileStructure">The root element of the PDD FS.</param>
        /// <param name="document">The document where the text records will be found</param>
        public static void ProcessTextEngineDocuments(PSDFileStructure psdFileStructure, Document document)
        {
            // The CS paths use named keys, while the CS6 lookups use numeric segments walked from
            // the same root.
            List<string> LocalizationStructureLookupPath_CS = new List<string>() { "/DocumentObjects", "/TextObjects", "/Model", "/Text" };
            List<string> GlobalizationStructureLookupPath_CS = new List<string>() { "/1", "/1", "/0", "/0" };

            List<string> LocalizationStructureLookupPath_CS6 = new List<string>() { "/DocumentResources" };
            List<string> GlobalizationStructureLookupPath_CS6 = new List<string>() { "/0" };

            //Determine the CS version (Prior or newer than CS)
            document.Version = PhotoshopVersion.Old;
            // If several records carry the Txt2 key, the last one seen is kept.
            LayerExtraRecord txt2ExtraRecord = null;

            foreach (LayerExtraRecord record in psdFileStructure.LayerAndMask.AdditionalLayerInfo.LayerExtraRecords)
            {
                if (record.Key == "Txt2")
                {
                    txt2ExtraRecord = record;

                    //Set this as a CS version
                    document.Version = PhotoshopVersion.CS;
                }
            }

            //Get all the layers in order from the PSD document
            List<Layer> Layers = getTextLayersInOrder(document.Layers);

            // Version is still Old only when no Txt2 record was found, so returning here also
            // guarantees that txt2ExtraRecord is non-null below.
            if (document.Version == PhotoshopVersion.Old || Layers.Count == 0)
            {
                return;
            }

            // First throws if the record has no TDTA field, and as yields null if that field's
            // value is not a TdtaDocument.
            TdtaDocument tdtaDoc = (txt2ExtraRecord.Fields.First((Field f) => { return f.Variable == "TDTA"; }).Value as TdtaDocument);
            List<TdtaNode> textNodes = tdtaDoc.FindNodesOnPath(LocalizationStructureLookupPath_CS);

            // An empty named-key result is taken as the CS6 layout; only if the numeric path also
            // finds nothing is the version marked Unknown before throwing.
            if (textNodes.Count == 0)
            {
                textNodes = tdtaDoc.FindNodesOnPath(GlobalizationStructureLookupPath_CS);
                if (textNodes.Count != 0)
                {
                    document.Version = PhotoshopVersion.CS6; //set version to CS6
                }
                else
                {
                    document.Version = PhotoshopVersion.Unknown;
                    throw new Exception("Unknown txt2 format");
                }
            }

            // Text nodes are matched to layers purely by index (node 2 goes to Layers[2]), so any
            // count mismatch is rejected rather than guessed.
            if (textNodes.Count != Layers.Count)
            {
                throw new Exception("Problem with matching the layers in Txt2");
            }

            switch (document.Version)
            {
                case PhotoshopVersion.CS:
                    {
                        List<string> paragraphPath = new List<string>() { "/ParagraphRun", "/RunArray", "/RunArray" };
                        List<string> stylePath = new List<string>() { "/StyleRun", "/RunArray" };

                        int entryNo = 0;
                        foreach (TdtaNode node in textNodes)
                        {
                            // Paragraph and style runs are searched from the text node's parent,
                            // not from the node itself.
                            TdtaNode parent = node.Parent;
                            List<TdtaNode> paragraphNodes = new List<TdtaNode>();
                            List<TdtaNode> styleNodes = new List<TdtaNode>();
                            parent.FindNodesOnPath(paragraphPath, paragraphNodes);
                            parent.FindNodesOnPath(stylePath, styleNodes);

                            // This lookup starts at the document root rather than at the node, so
                            // every entry receives the first node of the same path.
                            List<TdtaNode> companionInfoNodes = tdtaDoc.FindNodesOnPath(LocalizationStructureLookupPath_CS6);

                            Txt2TextEntry entry = new Txt2TextEntry(Txt2Version.CS, node, paragraphNodes, styleNodes.FirstOrDefault(), companionInfoNodes.FirstOrDefault());
                            entry.OwnerLayer = Layers[entryNo];

                            document.TextDictionary.PlaceTextEntry(entry);
                            entryNo++;
                        }
                        break;
                    }
                case PhotoshopVersion.CS6:
                    {
                        // Same steps as the CS case, with numeric segments in place of the named
                        // keys.
                        List<string> paragraphPath = new List<string>() { "/5", "/0", "/0" };
                        List<string> stylePath = new List<string>() { "/6", "/0" };

                        int entryNo = 0;

                        foreach (TdtaNode node in textNodes)
                        {
                            TdtaNode parent = node.Parent;
                            List<TdtaNode> paragraphNodes = new List<TdtaNode>();
                            List<TdtaNode> styleNodes = new List<TdtaNode>();
                            parent.FindNodesOnPath(paragraphPath, paragraphNodes);
                            parent.FindNodesOnPath(stylePath, styleNodes);

                            List<TdtaNode> companionInfoNodes = tdtaDoc.FindNodesOnPath(GlobalizationStructureLookupPath_CS6);

                            Txt2TextEntry entry = new Txt2TextEntry(Txt2Version.CS6, node, paragraphNodes, styleNodes.FirstOrDefault(), companionInfoNodes.FirstOrDefault());
                            entry.OwnerLayer = Layers[entryNo];
                            document.TextDictionary.PlaceTextEntry(entry);

                            entryNo++;
                        }
                        break;

                    }
                // Unreachable, because by this point Version is CS or CS6, and the Unknown case
                // has already thrown.
                default:
                    {
                        //Should never reach here
                        break;
                    }
            }
        }
        #endregion

        #region Private operations

        /// <summary>
        /// Returns text layers sorted by TextIndex, keeping only the run that counts up from 0
        /// without a gap. For indices 0,1,1,3 the result holds the first 0 and the first 1; the
        /// second 1 and the 3 are dropped because prev is then 2. If no layer has index 0, the list
        /// is empty.
        /// </summary>
        private static List<Layer> getTextLayersInOrder(List<Layer> layers)
        {
            // OrderBy is stable, so among layers with equal TextIndex values the first one in the
            // input is the one kept.
            List<Layer> originalOrder = layers.Where((l) => { return l.IsTextLayer; }).OrderBy(s => s.TextIndex).ToList();
            List<Layer> selectedLayers = new List<Layer>();
            int prev = 0;
            foreach (Layer l in originalOrder)
            {
                if (l.TextIndex == prev)
                {
                    selectedLayers.Add(l);
                    prev++;
                }
            }

            return selectedLayers;
        }

        #endregion Private operations
    }
}
