/*
 * Supplies the source and target segments to act on, taken from whichever command control the main
 * window manager reports as active, provided that control implements the segment source control
 * interface. Selected rows take priority. Failing that, the single segment of EbSource or EbTarget
 * is returned, and in every other case an empty list is returned, never null. The provider also
 * re-raises the manager's active document change event with the original sender and arguments.
 */
using RentaZo.ApplicationFramework;
using RentaZo.CommonControls;
using RentaZo.CoreStructures;
using System;
using System.Collections.Generic;

namespace RentaZo.Controls._Client_
{
    public class SelectedSegmentsProvider : ISelectedSegmentsProvider
    {
        public event EventHandler ActiveDocumentChanged;

        public SelectedSegmentsProvider()
        {
            MainWindowManager.Instance.ActiveDocumentChanged += Instance_ActiveDocumentChanged;
        }

        private void Instance_ActiveDocumentChanged(object sender, EventArgs e)
        {
            ActiveDocumentChanged?.Invoke(sender, e);
        }

        public List<Segment> GetSourceSegments()
        {
            if (!(MainWindowManager.Instance.ActiveCommandControl is ISelectedSegmentsSourceControl control))
            {
                return new List<Segment>();
            }

            if (control.HasSelectedRows)
            {
                return control.GetSelectedSourceSegments();
            }

            if (control.EbSource?.Segment != null)
            {
                return new List<Segment>() { control.EbSource.Segment };
            }

            return new List<Segment>();
        }

        public List<Segment> GetTargetSegments()
        {
            if (!(MainWindowManager.Instance.ActiveCommandControl is ISelectedSegmentsSourceControl control))
            {
                return new List<Segment>();
            }

            if (control.HasSelectedRows)
            {
                return control.GetSelectedTargetSegments();
            }

            if (control.EbTarget?.Segment != null)
            {
                return new List<Segment>() { control.EbTarget.Segment };
            }

            return new List<Segment>();
        }

        /// <summary>
        /// This is true whenever the active control has any EbSource, even with no segment in it
        /// and no rows selected, so it can be true while GetSourceSegments returns an empty list.
        /// </summary>
        public bool HasSelectedSourceSegments
        {
            get { return (MainWindowManager.Instance.ActiveCommandControl as ISelectedSegmentsSourceControl)?.EbSource != null; }
        }

        public bool HasSelectedTargetSegments
        {
            get { return (MainWindowManager.Instance.ActiveCommandControl as ISelectedSegmentsSourceControl)?.EbTarget != null; }
        }
    }
}
