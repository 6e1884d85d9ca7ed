/*
 * Defines contracts for editing controls that can save data, refresh their layout and expose the
 * active text box and focus state. ISegmentPairSourceControl adds the source and target boxes,
 * segments, active column and target-side autocorrect. IActiveControlProvider names the control
 * that commands should act on.
 */
using RentaZo.Common;
using System.Windows.Forms;

namespace RentaZo.Controls
{
    public interface IEditableControl
    {
        bool SaveData();
        void UpdateActiveGUIRow();
        void UpdateLayout();

        RichTextBox ActiveTextBox { get; } // This control may be a container, not a RichTextBox.
        bool ContainsFocus { get; }
        bool HasCurrentItem { get; }
    }

    public interface ISegmentPairSourceControl : IEditableControl
    {
        RentaZoRichTextBox TxtSource { get; }
        RentaZoRichTextBox TxtTarget { get; }

        Segment SourceSegment { get; }
        Segment TargetSegment { get; }
        Segment ActiveSegment { get; }
        int ActiveColumn { get; }
        /// <summary>
        /// Write-only, so callers can set the changed flag but cannot read it back through this
        /// interface.
        /// </summary>
        bool TextChanged { set; }

        AutoCorrectControler TargetSideAutoCorrectControler { get; }
    }

    public interface IActiveControlProvider
    {
        Control ActiveControlForCommands { get; }
    }
}
