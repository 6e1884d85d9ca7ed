using System;
using System.Text;
using RentaZo.Common;
using RentaZo.Common.Interfaces;
using System.Reflection;

namespace RentaZo.QA
{
    //--------------------------------------------------------------------------------------------
    /// <summary>
    /// This checker checks for empty target segments (that is, translations without text)
    /// </summary>
    internal class QAEmptyTargetChecker : QACheckerBase
    {
        #region Constructors

        /// <summary>
        /// Constructs the empty target checker.
        /// </summary>
        /// <param name="providerId">The provider's ID.</param>
        public QAEmptyTargetChecker(Int32 providerId)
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
            get
            {
                // Null-checked because the checker can be queried before a configuration has been
                // loaded.
                return QAModule.QAConfiguration != null &&
                    QAModule.QAConfiguration.CheckEmptyTargetSegments;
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
                                                        String trDocName,
                                                            Boolean isExport)
        {
            // Do we bother checking empty targets?
            //
            if (!QAModule.QAConfiguration.CheckEmptyTargetSegments)
            {
                // No null check on the configuration here, so this must only run after one is
                // loaded.
                return;
            }

            // If there is no text in target segment then
            // store the error information in the SegmentInfo 
            if (((Segment)target).IsTextEmpty())
            {
                // A target with no text but with inline tags is treated as translated, so only a
                // target with neither text nor tags is reported.
                if (((Segment)target).ITags == null || ((Segment)target).ITags.Length == 0)
                {
                    // The resource key differs from the class name and must match the resource
                    // file exactly.
                    String st = RentaZoResourceManager.Instance.GetString(
                        Assembly.GetExecutingAssembly(),
                        "QAEmptyTargetSegmentChecker.Warning"
                        );

                    // Added as a warning without a long description, unlike the capitalization
                    // warning.
                    warnings.Add(new SegmentInfo(base.ProviderId,
                                                    (Int32)SegmentInfoIndex.Warning_Empty_Target,
                                                    st, true, true,
                                                    ((Segment)target).Id,
                                                    trDocName)
                                                );
                } 
            }

            // The target is never modified and no correction is offered for an empty segment.
            return;
        }

        #endregion
    }

}
