/*
 * Routes WinForms mouse events from a receiver control, and from plain controls added to it, along
 * a chain of ISB objects linked by their SBH parent fields. Each press, release, move and click
 * first goes through a sink pass that starts at the outermost parent, and only if unhandled,
 * through a pass from the receiver outward. The point is mapped into each receiver's client space
 * before its OnMouseMsg and back afterwards. Leave events reach a receiver only once the cursor is
 * outside its visible area.
 */
using System;

namespace MouseSB
{
	public class SBH
	{
		private ISB receiver = null;
		/// <summary>
		/// Set by the outer handler's AddControlToSB and cleared by its RemoveControlFromSB; null
		/// ends the chain.
		/// </summary>
		private ISB parent = null;
		bool skipDerived = false;
		/// <summary>
		/// One-shot flag: reading it returns the stored value and resets it to false, so a set is
		/// seen by a single read.
		/// </summary>
		public bool SkipDerived
		{
			get
			{
				bool res = skipDerived;
				skipDerived = false;
				return res;
			}
			set {
				skipDerived = value;
			}
		}

		public SBH(ISB receiver)
			: this(receiver, true)
		{
		}
		
		/// <summary>
		/// With hookMouseEvents false, subscribing is left to the caller; receiver is cast to
		/// Control here and in every handler, so it has to be one.
		/// </summary>
		internal SBH(ISB receiver, bool hookMouseEvents)
		{
			this.receiver = receiver;
			if (hookMouseEvents)
			{
				(receiver as System.Windows.Forms.Control).MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnMouseDown);
				(receiver as System.Windows.Forms.Control).MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnMouseUp);
				(receiver as System.Windows.Forms.Control).MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnMouseMove);
				(receiver as System.Windows.Forms.Control).MouseLeave += new System.EventHandler(this.OnMouseLeave);
				(receiver as System.Windows.Forms.Control).MouseClick += new System.Windows.Forms.MouseEventHandler(this.OnMouseClick);
			}
		}

		/// <summary>
		/// An ISB is only linked, by making this receiver its parent, and gets no hooks here; any
		/// other Control has its mouse events sent to this handler, so they arrive with that
		/// control as sender.
		/// </summary>
		public void AddControlToSB(object sender)
		{
			if (sender is ISB)
				(sender as ISB).SBH.parent = receiver;
			else if (sender is System.Windows.Forms.Control)
			{
				(sender as System.Windows.Forms.Control).MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnMouseDown);
				(sender as System.Windows.Forms.Control).MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnMouseUp);
				(sender as System.Windows.Forms.Control).MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnMouseMove);
				(sender as System.Windows.Forms.Control).MouseLeave += new System.EventHandler(this.OnMouseLeave);
				(sender as System.Windows.Forms.Control).MouseClick += new System.Windows.Forms.MouseEventHandler(this.OnMouseClick);
			}
		}

		/// <summary>
		/// Undoes AddControlToSB; unsubscribing with new delegates works because delegates to the
		/// same method and target compare equal.
		/// </summary>
		public void RemoveControlFromSB(object sender)
		{
			if (sender is ISB)
				(sender as ISB).SBH.parent = null;
			else if (sender is System.Windows.Forms.Control)
			{
				(sender as System.Windows.Forms.Control).MouseDown -= new System.Windows.Forms.MouseEventHandler(this.OnMouseDown);
				(sender as System.Windows.Forms.Control).MouseUp -= new System.Windows.Forms.MouseEventHandler(this.OnMouseUp);
				(sender as System.Windows.Forms.Control).MouseMove -= new System.Windows.Forms.MouseEventHandler(this.OnMouseMove);
				(sender as System.Windows.Forms.Control).MouseLeave -= new System.EventHandler(this.OnMouseLeave);
				(sender as System.Windows.Forms.Control).MouseClick -= new System.Windows.Forms.MouseEventHandler(this.OnMouseClick);
			}
		}

		internal void OnMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// The outward pass runs only when the sink pass reports unhandled; e comes back in
			// sender coordinates, so both passes start from the same point.
			if (!onMouseSB(sender, ref e, Msg.Down, true)) onMouseSB(sender, ref e, Msg.Down, false);
		}

		internal void OnMouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (!onMouseSB(sender, ref e, Msg.Up, true)) onMouseSB(sender, ref e, Msg.Up, false);
		}

		internal void OnMouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (!onMouseSB(sender, ref e, Msg.Move, true)) onMouseSB(sender, ref e, Msg.Move, false);
		}

		// A click (press and release on the same control) comes after its Up, as the Click message the grids handle.
		internal void OnMouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (!onMouseSB(sender, ref e, Msg.Click, true)) onMouseSB(sender, ref e, Msg.Click, false);
		}

		internal void OnMouseLeave(object sender, EventArgs e)
		{
			onMouseSBLeft(sender);
		}

		/// <summary>
		/// The visible area is the receiver's client rectangle in screen coordinates clipped to its
		/// WinForms parent's client area; a receiver spanning screen x 100 to 300 inside a parent
		/// showing 150 to 250 treats the cursor at x 120 as gone.
		/// </summary>
		private bool onMouseSBLeft(object sender)
		{
			bool handled = true;
			System.Drawing.Point screenPoint = System.Windows.Forms.Cursor.Position;
			System.Drawing.Rectangle rect = (receiver as System.Windows.Forms.Control).RectangleToScreen((receiver as System.Windows.Forms.Control).ClientRectangle);
			if ((receiver as System.Windows.Forms.Control).Parent != null)
			{
				System.Drawing.Rectangle parentRect = (receiver as System.Windows.Forms.Control).Parent.RectangleToScreen((receiver as System.Windows.Forms.Control).Parent.ClientRectangle);
				rect.Intersect(parentRect);
			}
			if (parent != null && parent.SBH.onMouseSBLeft(receiver))
				return true;

			// The receiver is told only when the cursor is outside that area, and the result is
			// true only if it then handles it.
			handled = !rect.Contains(screenPoint) && receiver.OnMouseLeft(sender);
			return handled;
		}

		private bool onMouseSB(object sender, ref System.Windows.Forms.MouseEventArgs e, Msg m, bool sink)
		{
			bool handled = true;
			bool first = sink;
			// Sender client to screen to receiver client: (5,5) in a sender whose client origin is
			// at screen (10,10), with the receiver's at (0,0), becomes (15,15).
			System.Drawing.Point clientPoint  = (receiver as System.Windows.Forms.Control).PointToClient((sender as System.Windows.Forms.Control).PointToScreen(e.Location));
			e = new System.Windows.Forms.MouseEventArgs(e.Button, e.Clicks, clientPoint.X, clientPoint.Y, e.Delta);
			if (first)
			{
				if (parent == null || !parent.SBH.onMouseSB(receiver, ref e, m, sink))
					handled = receiver.OnMouseMsg(sender, ref e, m, sink);
			}
			else if (!receiver.OnMouseMsg(sender, ref e, m, sink))
				handled = parent != null && parent.SBH.onMouseSB(receiver, ref e, m, sink);
			
			try
			{
				clientPoint = (sender as System.Windows.Forms.Control).PointToClient((receiver as System.Windows.Forms.Control).PointToScreen(e.Location));
			}
			catch
			{
				//this can happen if some mouse msg hides/minimizes this control
				handled = true;
			}
			e = new System.Windows.Forms.MouseEventArgs(e.Button, e.Clicks, clientPoint.X, clientPoint.Y, e.Delta);

			return handled;
		}
	}
}
