using System;
using System.Linq;
using RentaZo.TranslationEnvironment;
using RentaZo.CoreStructures;
using Bridarix.Utils;
using RentaZo.TranslationMemory;
using RentaZo.TranslationEnvironment.MT;
using RentaZo.Common.Framework;
using RentaZo.Common;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.ApplicationFramework;
using RentaZo.Common.Interfaces;
using RentaZo.TranslationEnvironment.MT.Common;
using RentaZo.Translation;
using RentaZo.TranslationEnvironment.MT.Handlers;
using RentaZo.Common.Project;
using Segment = RentaZo.CoreStructures.Segment;

/*
 * MatchPatch & MatchPackage MT integration:
 * A set of static methods to lookup MT for a given ProjectDocument and UnitedHit.
 */

namespace RentaZo.Project.LogicAndData
{
    /// <summary>
    /// Static helper that turns MT suggestions for the unmatched parts of a partially matched
    /// segment into UnitedHits of type MachineTranslation.
    /// </summary>
    class MatchPatchMTLookupHelper
    {
        /// <summary>
        /// Get MT matches for a particular UnitedHit of a Segment in a ProjectDocument.
        /// </summary>
        public static UnitedHit [] LookupMTHits(IntRange[] segmentPartsToLookup,
                                                 Segment wholeLookupSegment,
                                                Segment targetSegm,
                                                 String sourceLang, String targetLang)
        {
            IProject project = (IProject)GlobalServiceManager.
                Instance.BaseServices.Application.CurrentProject;

            IMTHandler mth = ((ProjectDocument)project).MTHandler;
            LanguagePair projectLanguagePair = new LanguagePair(sourceLang, targetLang);

            // Get the enabled MT provider ID for that language pair (or null if there is none)
            string mtProviderId = mth.GetMatchPatchMTPluginId(projectLanguagePair);

            // Lookup the MT suggestion for the non-matching text using the MT provider (if there are any)
            MachineTranslatableHit[] mtHits = null;

            // One lookup segment per requested range, so the MT results can be matched back to the
            // ranges by index.
            Segment[] mtLookupSegs = new Segment[segmentPartsToLookup.Length];
            for (int ai = 0; ai < segmentPartsToLookup.Length; ++ai)
            {
                IntRange lookupRange = segmentPartsToLookup[ai];
                // A range with Start -1 or zero length still gets a slot (an empty segment) so
                // indexes stay aligned with segmentPartsToLookup.
                if (lookupRange.Start == -1 || lookupRange.Length == 0)
                {
                    mtLookupSegs[ai] = Segment.Empty;
                    continue;
                }

                mtLookupSegs[ai] = SegmentBuilder.CreateFromString(
                    wholeLookupSegment.FinalPlainText.Substring(lookupRange.Start,
                    lookupRange.Length));
            }

            // Without an enabled MT provider for the language pair, mtHits stays null and the
            // method returns null below.
            if (mtProviderId != null)
            {
                Exception[] exceptions;
                // ActiveDocument is cast with "as", so projDoc is null if the active document is
                // not a TranslationDocument.
                TranslationDocument projDoc = MainWindowManager.Instance.ActiveDocument as TranslationDocument;
                
                MTRequestMetadata reqInfo = new MTRequestMetadata
                {
                    ProjectID = project.ProjectID,
                    ClientID = project.ClientID,
                    Domain = project.Domain,
                    Subject = project.Subject,
                    ProjectGuid = project.ProjectGuid
                };
                if (projDoc != null)
                {
                    reqInfo.DocumentID = projDoc.DocumentGuid;
                }

                mtHits = mth.Lookup(new MTLookupOptions(projectLanguagePair,
                    mtLookupSegs, mtProviderId, reqInfo), out exceptions);
            }

            // Only the first hit is tested for null; later null entries in mtHits are not checked
            // here.
            if ((mtHits == null) || (mtHits.Length == 0) || mtHits[0] == null)
            {
                // No MT hits found, don't create a hit to visualize
                return null;
            }

            // Sized by the requested ranges; slots whose suggestion is not found in the target
            // stay null.
            UnitedHit[] mtUnitedHitArray = new UnitedHit[segmentPartsToLookup.Length];
            for (int aj = 0; aj < mtHits.Length; ++aj)
            {
                MachineTranslatableHit mthit = mtHits[aj];

                if (segmentPartsToLookup[aj].Start == -1 || segmentPartsToLookup[aj].Length == 0)
                {
                    mtUnitedHitArray[aj] = null;
                    continue;
                }

                // Ranges are given in plain-text positions; the UnitedHit needs positions in the
                // formatted segment, which can differ when the segment holds formatting.
                IntRange formattedRange = ((SegmentFinalView)wholeLookupSegment).FinalPlainTextRange2FormattedRange(
                    segmentPartsToLookup[aj].Start, segmentPartsToLookup[aj].Length);

                // Create new UnitedHit from MachineTranslatableHit
                UnitedHit mtUnitedHit = new UnitedHit(
                    mthit.GetText1,
                    mthit.GetText2,
                    formattedRange.Start,
                    formattedRange.Length,
                    UnitedHit.HitType.MachineTranslation);

                // Defaults meaning "not placed in the assembled target"; kept as-is when there is
                // no target segment.
                mtUnitedHit.StartPosInAssembledSegment = -1;
                mtUnitedHit.LengthInAssembledSegment = 0;

                if (targetSegm != null)
                {
                    // The search ignores case, so a suggestion counts as present in the target
                    // even if its capitalisation was changed.
                    int suggestionStartPlainText = targetSegm.FinalPlainText.IndexOf(
                        mthit.GetText2.FinalPlainText, StringComparison.OrdinalIgnoreCase);
                    if (suggestionStartPlainText != -1)
                    {
                        // Found the suggestion on the target - locate this in the target segment plain text
                        mtUnitedHit.StartPosInAssembledSegment = targetSegm.FinalPlainTextPos2FinalPos(
                            suggestionStartPlainText, PositionSelectionPolicy.Smallest);
                        // The end is mapped from plain text to final positions like the start.
                        int suggestionEndFinal = targetSegm.FinalPlainTextPos2FinalPos(
                            suggestionStartPlainText + mthit.GetText2.FinalPlainText.Length,
                            PositionSelectionPolicy.Smallest);
                        mtUnitedHit.LengthInAssembledSegment = suggestionEndFinal - mtUnitedHit.StartPosInAssembledSegment;
                    }
                    else
                    {
                        // No suggestion for the whole range - ignore this range
                        mtUnitedHitArray[aj] = null;
                        continue;
                    }
                }

                mtUnitedHitArray[aj] = mtUnitedHit;
            }

            return mtUnitedHitArray;
        }
    }
}
