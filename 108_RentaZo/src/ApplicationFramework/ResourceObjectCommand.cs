using RentaZo.Common;
using RentaZo.Controls;

namespace RentaZo.ApplicationFramework {
    /// <summary>
	/// Interface for editable control containers like SegmentPairExpandedView or WysiwiggCleverControl.
	/// </summary>
	public interface IEditableContainer {
		/// <summary>
		/// These flags tell callers which editing commands apply to the container.
		/// </summary>
		bool SupportsBasicFormatting { get; }
		bool SupportsXmlCommands { get; }
		bool SupportsAddTerm { get; }
		IEditableControl DedicatedEditable { get; }
		System.Windows.Forms.TextBoxBase ActiveTextBox { get; }
		/// <summary>
		/// The segment whose formatting and text edits are applied.
		/// </summary>
		Segment ActiveSegment { get; }
		void ActiveSegmentPairChanged();
		void UpdateAllShownValues();
	}

    /// <summary>
    /// implemented by IEditableControl mplementations; this suggests which xml inline tags make sense in the editable text
    /// </summary>
    public interface IXmlEditable {
        /// <summary>
        /// Return with inline xml tags that are supported in the editable text
        /// </summary>
        XmlITag[] SupportedInlineTags { get; }
    }

    /// <summary>
    /// Which segment in the current segment pair should be selected for editing
    /// </summary>
    public enum SegmentSelector { Source, Target, Active }
}
