/*
 * Draws a vertical bar of image buttons and reports which one is selected. AddButton loads a base
 * and a hover bitmap from embedded resources, places each new button below the last one and
 * subscribes OnSelection to its SelectionEvent. OnSelection finds the sender's index by reference,
 * then raises BarSelectionEvent through the bu delegate. SelectedButton indexes mgrButtons
 * directly, so buttons must be added before it is set.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.IO;
using System.Collections;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace RentaZo.Controls
{
	public class MgrBar : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Backing delegate for BarSelectionEvent, invoked only from OnSelection.
		/// </summary>
		private BarSelectionHandler bu;
		
		public delegate void BarSelectionHandler(object o, EventArgs args);
		private ArrayList mgrButtons;
		/// <summary>
		/// Holds the control's size as it was at construction and is not updated on resize.
		/// </summary>
		private Rectangle bounds;
		private int selectedButton;

		public MgrBar()
		{

			bounds = new Rectangle(0,0,this.Width,this.Height);
			this.ResizeRedraw = true;
			mgrButtons = new ArrayList();
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			
			// prevent default processing of paint messages,
			// (relying instead on the OnPaint() method) to
			// avoid reentrancy issues.
			SetStyle(ControlStyles.UserPaint, true);

			SetStyle(ControlStyles.SupportsTransparentBackColor, true);

			SetStyle(ControlStyles.StandardDoubleClick, false);
			
			// make this a selectable control 
			SetStyle(ControlStyles.Selectable, true);
            // The first button added gets Selected = true, which matches this initial index.
            selectedButton = 0;
		}

		public void AddButton(String caption,int imagenum)
		{
			Assembly thisExe;
			thisExe = System.Reflection.Assembly.GetExecutingAssembly(); 
			String[] resources = thisExe.GetManifestResourceNames(); // just for debugging 
			// The prefix "img0" is fixed, so imagenum 3 gives "RentaZo.Controls.img03base.gif" and
			// 12 gives "img012base.gif".
			String base_pic = "RentaZo.Controls."+"img0"+imagenum.ToString()+"base.gif";
			String hover_pic = "RentaZo.Controls."+"img0"+imagenum.ToString()+"hover.gif";
            System.IO.Stream file1 = thisExe.GetManifestResourceStream(base_pic); 

            System.IO.Stream file2 = thisExe.GetManifestResourceStream(hover_pic);
            
            MgrButton b = new MgrButton(new Bitmap(file1),new Bitmap(file2));
			// The first button sits at y = 20, and each later one starts at the previous button's
			// Bottom, so buttons stack without gaps.
			int offset = 20;
			if (mgrButtons.Count > 0)
			{
				MgrButton bb = (MgrButton)mgrButtons[mgrButtons.Count-1];
				offset = bb.Bottom;
			}
			b.Location = new Point(10,offset);
			b.SelectionEvent += new MgrButton.SelectionHandler(this.OnSelection);
			b.Text = caption;
			b.Hint = caption;
			if (mgrButtons.Count == 0) b.Selected = true;
			mgrButtons.Add(b);
			Controls.Add(b);			
		}

		public int SelectedButton
		{
			get { return selectedButton; }
			set {
				// Setting the current index again does nothing. A change swaps the two buttons'
				// Selected flags without raising BarSelectionEvent.
				if (value != selectedButton)
				{
					((MgrButton)mgrButtons[selectedButton]).Selected = false;
					selectedButton = value;
					((MgrButton)mgrButtons[selectedButton]).Selected = true;
				}
				
			}
		}

		/// <summary>
		/// The sender is matched by reference equality against mgrButtons, so only buttons added
		/// through AddButton are found. Here only the previous button's Selected flag is cleared,
		/// and the sender's own state is not touched.
		/// </summary>
		public void OnSelection(object o, System.EventArgs args)
		{
			int newsel = -1;
			for (int i = 0; i != mgrButtons.Count; ++i)
				if (mgrButtons[i] == o)
				{
					newsel = i;
					break;
				}
			if (newsel != selectedButton)
			{
				((MgrButton)mgrButtons[selectedButton]).Selected = false;
				selectedButton = newsel;
				// Subscribers are notified only when the index actually changes.
				if (bu != null) bu(this,new System.EventArgs());
			}
		}

		public event BarSelectionHandler BarSelectionEvent
		{ 
			// Synchronized locks on this instance, so adds and removes from different threads
			// don't interleave.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{ 
				bu += value; 
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				bu -= value;
			}
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
				components.Dispose();
			base.Dispose( disposing );
		}
	}
}
