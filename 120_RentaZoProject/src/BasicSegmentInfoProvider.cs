/*
 * Adds one error to a segment's error list when the source and target segments hold different
 * numbers of visible objects, with the message text read from the localized resources.
 */
using System;
using System.Reflection;
using RentaZo.Common;
using RentaZo.Common.Interfaces;
using RentaZo.Application;

namespace RentaZo.Project
{
    /// <summary>
    /// Checks pre and postedit tags 
    /// </summary>
    public class BasicSegmentInfoProvider : SegmentInfoProviderBase
    {
        public BasicSegmentInfoProvider(String projectDir, string lang)
            : base(projectDir, lang)
        {
            // Results from this class carry provider id 1; the two flags set here are the base
            // class's segment-change and export event flags.
            providerId = 1;
            registerSegmentChangeEvent = true;
            registerExportEvent = true;
        }

        public override void ProcessSegment(RentaZo.Common.Interfaces.ISegment source, RentaZo.Common.Interfaces.ISegment target, RentaZo.Common.Interfaces.ISegmentInfoCollection errors, RentaZo.Common.Interfaces.ISegmentInfoCollection warnings, string trDocName, bool isExport)
        {
            Segment src = (Segment)source;
            Segment trg = (Segment)target;

            // Example: a source with 3 visible objects and a target with 2 gives one error with
            // code 1 for the target segment. Equal counts add nothing, and this method never
            // touches the warnings list.
            if (src.countVisibleObjects() != trg.countVisibleObjects())
            {
                string serr = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Project.BasicSegmentInfoProvider.FormattingTagsError");

                // 1. formation tags are in the wrong place
                errors.Add(new SegmentInfo(ProviderId, 1, serr, false, false, trg.Id, trDocName));

            }
        }
    }
}
