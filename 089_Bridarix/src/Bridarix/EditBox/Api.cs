/*
 * Delegate signatures for the edit box's callbacks and notifications. They cover tag insertion,
 * caret movement past the top or bottom, size changes, keys, key sounds, mouse clicks, undo/redo,
 * selection, tab, and highlight queries. Some only notify and return nothing, while others are
 * queries whose bool, int, string or dictionary result the caller uses.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using RentaZo.CoreStructures;
using RentaZo.Controls.EditBox;

namespace Bridarix.EditBox
{
	/// <summary>
	/// Returns the tags to insert, keyed by range, so one call can supply several tag placements at
	/// once.
	/// </summary>
	public delegate Dictionary<SERange, EbTag> GetInsertTagsHandler();
	public delegate void InsertionShortcutPressedHandler( int shortcutNum );

	public delegate void CaretRunOutAtBottomHandler( Control sender, int x );
	public delegate void CaretRunOutAtTopHandler( Control sender, int x );
	public delegate void ItemSizeChangedHandler();
	public delegate void KeyPressedHandler( KeyEventArgs e );
	public delegate void KeySoundHandler();
	public delegate void MouseClickHandler( Control sender, MouseEventArgs m );
	public delegate void MouseDoubleClickHandler( Control sender, MouseEventArgs m );

	public delegate void UndoRedoNotifier( IUndoRedo urItem );
	public delegate void SelectionChangedHandler();
	public delegate void TabPressedHandler( Control sender );
	public delegate bool TagInsModeDelegate();
	public delegate void TagInsertedOrRemovedDelegate();
	/// <summary>
	/// Returns the text shown for a tag in the given show state. Because special is an out
	/// parameter, C# makes every implementation assign it before returning.
	/// </summary>
	public delegate string TagTextHandler( InlineTag tag, InlineTagShowState tagState, out bool special );
	public delegate int HLCursorIXDelegate();
	public delegate bool HLMarkupDelegate();
	public delegate bool HLTooltipsForMarkedTextDelegate();
}
