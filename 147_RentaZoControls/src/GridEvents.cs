using System;
using System.Windows.Forms;
using RentaZo.Common;

namespace RentaZo.Controls
{
	// The events of the old rich text box grid (Grid, its rows and RentaZoRichTextBox), written
	// from their callers (no part holds them).

	/// <summary>
	/// Raised by Grid when its active row changes (with null event args).
	/// </summary>
	public delegate void ActiveRowChangedEventHandler(object sender, EventArgs e);

	/// <summary>
	/// Raised by Grid.SendRichTextBoxDblClk: the box double-clicked and the character position.
	/// </summary>
	public delegate void RichTextBoxDblClkHandler(RichTextBox rtb, int pos);

	/// <summary>
	/// Raised by RentaZoRichTextBox when its content or font asks for a new height.
	/// </summary>
	public delegate void ShouldBeResizedEventHandler(object sender, EventArgs e);

	/// <summary>
	/// An inline tag typed into a RentaZoRichTextBox, with its position.
	/// </summary>
	public delegate void InlineTagTypedInEventHandler(object sender, ITag tag, int pos);

	public delegate void Row_TextboxActionEventHandler(object sender, EventArgs e);

	public delegate void Row_TextboxEnteredEventHandler(object sender, EnterArgs e);

	public delegate void Row_SegmentChangedEventHandler(object sender, Segment source, Segment target, TranslationSegmentStatus status);

	/// <summary>
	/// A row's source or target box entered: the row and the box.
	/// </summary>
	public class EnterArgs : EventArgs
	{
		public EnterArgs(object row, RentaZoRichTextBox textBox)
		{
			this.Row = row;
			this.TextBox = textBox;
		}

		public object Row { get; }

		public RentaZoRichTextBox TextBox { get; }
	}
}
