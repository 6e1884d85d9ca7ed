using System;
using System.Text;
using System.Reflection;
using RentaZo.Common;
using RentaZo.Common.Interfaces;

namespace RentaZo.QA
{
    //--------------------------------------------------------------------------------------------
    /// <summary>
    /// Checks the initial capitalization of the sentence.
    /// </summary>
    internal class QAInitialCapitalizationChecker : QACheckerBase
    {
        #region Constructors

        /// <summary>
        /// Constructs the initial capitalization checker.
        /// </summary>
        /// <param name="providerId">The provider's ID.</param>
        public QAInitialCapitalizationChecker(Int32 providerId)
            : base(providerId)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Returns whether the checker is enabled.
        /// </summary>
        public override Boolean Enabled
        {
            // Null-checked because the checker can be queried before any project or global
            // configuration has been loaded into QAModule.
            get
            {
                return
                    QAModule.QAConfiguration != null &&
                    QAModule.QAConfiguration.CheckInitialCapitalization;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Processes one segment.
        /// </summary>
        /// <param name="source"> The ISegment object </param>
        /// <param name="target"> The corresponding ISegment object </param>
        /// <param name="errors"> The ISegmentInfo errors collection </param>
        /// <param name="warnings"> The ISegmentInfo warnings collection </param>
        /// <param name="trDocName"> Name of the translation document where the segment will be </param>
        /// <param name="isExport"> Are we running QA from the export dialog? </param>
        public override void ProcessSegment(ISegment source, ISegment target,
                                                ISegmentInfoCollection errors,
                                                    ISegmentInfoCollection warnings,
                                                        String trDocName, Boolean isExport)
        {
            // Unlike Enabled, this dereferences the configuration without a null check, so callers
            // must only reach here once a configuration is loaded.
            if (!QAModule.QAConfiguration.CheckInitialCapitalization)
            {
                return;
            }

            // Hard casts: any ISegment that is not a Segment throws InvalidCastException here
            // rather than being skipped.
            Segment srcSegment = (Segment)source;
            Segment trgSegment = (Segment)target;

            // It's certainly sane to check initial capitalization only if there is some non-null
            // text in both segments.
            if ((srcSegment.Text == null) || (trgSegment.Text == null))
            {
                // A null text on either side ends the check with no warning.
                return;
            }

            // And actually we need at least one char in both the source and the target.
            //
            if ((srcSegment.Text.Length == 0) || (trgSegment.Text.Length == 0))
            {
                // An empty string on either side also ends the check; the first-character tests
                // below rely on index 0 existing.
                return;
            }

            // If the first char of the source isn't a letter, then we can't compare it with
            // the target.
            if ((srcSegment.Text.Length > 0) &&
                (!Char.IsUpper(srcSegment.Text[0])) &&
                (!Char.IsLower(srcSegment.Text[0])))
            {
                // Digits, punctuation, whitespace and caseless letters are neither upper nor
                // lower, so a source starting with one is never compared.
                return;
            }

            // If the first char of the target isn't a letter, then we can't compare it with
            // the source.
            if ((trgSegment.Text.Length > 0) &&
                (!Char.IsUpper(trgSegment.Text[0])) &&
                (!Char.IsLower(trgSegment.Text[0])))
            {
                // Same rule for the target, so only a cased letter facing a cased letter can
                // produce a warning.
                return;
            }

            // OK, now that we've filtered all bogus combinations, let's check the initial
            // capitalization of the segments.
            if ((Char.IsUpper(srcSegment.Text[0]) && (!Char.IsUpper(trgSegment.Text[0]))) ||
                (Char.IsLower(srcSegment.Text[0]) && (!Char.IsLower(trgSegment.Text[0]))))
            {
                // Well, this could indeed be a problem. Let's add a warning.
                //
                StringBuilder sb = new StringBuilder();

                // Reuses an existing correction so fixes proposed by other checkers on the same
                // target are kept and this one is applied on top of them.
                if (trgSegment.autoCorrection == null)
                {
                    // The correction is a clone, so editing it leaves the target text itself
                    // untouched until the fix is accepted.
                    trgSegment.autoCorrection = trgSegment.Clone();
                }

                // Case follows the source, e.g. source "Hello" with target "bonjour" gives
                // "Bonjour".
                if (Char.IsUpper(srcSegment.Text[0]))
                {
                    // Reads from autoCorrection, not the original text, so an earlier change to
                    // the first character by another checker is preserved.
                    sb.Append(Char.ToUpper(trgSegment.autoCorrection.Text[0]));
                }
                else
                {
                    sb.Append(Char.ToLower(trgSegment.autoCorrection.Text[0]));
                }

                // Keeps everything after the first character unchanged; a one-character text gives
                // an empty remainder, so "a" becomes "A".
                sb.Append(((Segment)target).autoCorrection.Text.Substring(1));

                // Writes the corrected text back into the shared correction object.
                trgSegment.autoCorrection.Text = sb.ToString();

                String description = RentaZoResourceManager.Instance.GetString(
                    Assembly.GetExecutingAssembly(),
                    "QAInitialCapitalizationChecker.Warning"
                    );
                
                // The corrected text is formatted into the long description so the user sees the
                // proposed fix.
                String longDescription = String.Format(
                    RentaZoResourceManager.Instance.GetString(
                        Assembly.GetExecutingAssembly(),
                        "QAInitialCapitalizationChecker.LongDescription"
                        ),
                    sb.ToString()
                    );

                // Reported as a warning, never an error; the errors collection is left unused by
                // this checker.
                warnings.Add(new SegmentInfo(base.ProviderId,
                                                (Int32)SegmentInfoIndex.Warning_Initial_Capitalization,
                                                description, true, true,
                                                ((Segment)target).Id,
                                                trDocName,
                                                longDescription)
                                             );
            }

            // All paths end here without throwing unless the configuration or casts fail.
            return;
        }

        #endregion
    }
}
