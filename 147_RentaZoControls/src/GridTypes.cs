/*
 * Declares delegate signatures for grid, text box and editing events. Most follow the
 * sender-plus-EventArgs pattern, and a few pass values directly, such as segments and a status,
 * RTF strings, a row index or menu flags.
 */
using System;

namespace RentaZo.Controls
{
	
	/// <summary>
	/// Hands subscribers the source and target segments together with a translation status, rather
	/// than packing them into an EventArgs object.
	/// </summary>
	public delegate void TrSegmentChangedEventHandler(object sender, 
		RentaZo.Common.Segment source, 
		RentaZo.Common.Segment target, 
		RentaZo.Common.TranslationSegmentStatus status);

	public delegate void StatusChangedEventHandler(object sender, 
		EventArgs e);

	public delegate void TextboxEnteredEventHandler(object sender, 
		EnterArgs e);

	public delegate void HorizontalEditingControlTextBoxEnteredEventHandler(object sender, 
		EnterArgs e);

	public delegate void TextboxActionEventHandler(object sender, 
		EventArgs e);

	public delegate void HorizontalEditingControlTextBoxActionEventHandler(object sender, 
		EventArgs e);

	/// <summary>
	/// Carries no sender, only two flags and a column index for the handler to build a context menu
	/// from.
	/// </summary>
	public delegate void SetContextMenuEventHandler(bool mul, bool pos, int col);

	public delegate void TranslationGrid_SelectionChangedEventHandler(object sender, 
		EventArgs e);
	
	public delegate void ConfirmationStatusChangedEventHandler(object sender,
		EventArgs e);

	public delegate void ErrorWarningChangedEventHandler(object sender,
		EventArgs e);

	public delegate void NoteChangedEventHandler(object sender, 
		string text);

	/// <summary>
	/// Takes only the row index. AfterUpdateEventHandler below takes nothing.
	/// </summary>
	public delegate void BeforeUpdateEventHandler(int rowIndex);

	public delegate void AfterUpdateEventHandler();

	/// <summary>
	/// Passes source and target content as two RTF strings.
	/// </summary>
	public delegate void HorizontalEditingControlTextChangedEvenHandler(
		string sourceRtf,
		string targetRtf);

	public delegate void ChosenEventHandler(object sender, EventArgs e);

}
