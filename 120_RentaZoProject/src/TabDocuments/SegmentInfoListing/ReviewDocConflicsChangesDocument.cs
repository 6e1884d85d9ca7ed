/*
 * Shows a review's conflicts or changes as a segment info list tab, using the base class's list
 * handling while fixing the tab to project documents.
 */
using RentaZo.Application;
using RentaZo.Controls.ResFx;
using RentaZo.CoreStructures;
using RentaZo.Languages;
using RentaZo.Project.LogicAndData;
using RentaZo.Project.Reports.QA;
using Bridarix.Utils.WebTools;
using RentaZo.Project.QAReports;
using System;
using RentaZo.DocConverterFramework;
using DevExpress.XtraBars.Docking;
using RentaZo.Common;
using RentaZo.Common.Framework;
using RentaZo.Muse.Common;

namespace RentaZo.Project.TabDocuments.SegmentInfoListing
{
    public class ReviewDocConflicsChangesDocument : SegmentInfoListDocument
    {
        /// <summary>
        /// Gets the document control that displays the conflicts or changes.
        /// </summary>
        public new ReviewDocConflictsChangesControl DocumentControl
        {
            get
            {
                // The cast throws InvalidCastException if the base control is of another type.
                return (ReviewDocConflictsChangesControl)base.DocumentControl;
            }
        }

        public override string DisplayName
        {
            get
            {
                // The tab name comes from the localized string table.
                return RentaZoResourceManager.Instance.GetString("ReviewChangesConflicts.Tabname");
            }
        }

        /// <summary>
        /// TM mode is never supported: reading always gives false, setting true throws
        /// NotSupportedException, and setting false is accepted and has no effect.
        /// </summary>
        public override bool IsTMResolve
        {
            get
            {
                return false;
            }
            set
            {
                if (value)
                {
                    throw new NotSupportedException("This control does not work in TM mode.");
                }
            }
        }
    }
}
