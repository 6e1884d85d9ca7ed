/*
 * Mouse message kinds, drag delegates, and an interface that lets a control handle mouse messages
 * and expose an SBH.
 */
using System.Windows.Forms;


namespace MouseSB
{
	public enum Msg
	{
		Down,
		Up,
		Move
	}

	public delegate void DragOverHandler( object sender, DragEventArgs drgevent, bool sink );
	public delegate void DragDropHandler( object sender, DragEventArgs drgevent, bool sink );

	public interface ISB
	{
		SBH SBH { get; }

		/// <summary>
		/// The event arguments are passed by ref, so an implementation can replace the object the
		/// caller sees; the bool result is returned to the caller.
		/// </summary>
		bool OnMouseMsg( object sender, ref MouseEventArgs e, Msg m, bool sink );
		bool OnMouseLeft( object sender );
	}
}
