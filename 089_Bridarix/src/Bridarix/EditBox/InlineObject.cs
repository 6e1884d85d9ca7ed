using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;
using RentaZo.CoreStructures;
using RentaZo.Controls.EditBox;


namespace Bridarix.EditBox
{
	[Serializable()]
	public class ACImage : Uniscribe.InlineObject
	{
		const int margin = 3;
		private bool _disposed;
		private Icon _icon;
		private Bitmap _bmp;
		private Bitmap _bmpS;
		private int _pos;
		private ACImage() 
		{
		}
		public ACImage( int pos, Icon icon )
		{
			_icon= icon;
			_pos	 = pos;
		}
		/// <summary>
		///		Destructor.
		/// </summary>
		~ACImage()
		{
			dispose( false );
		}

		/// <summary>
		///		IDisposable interface implementation.
		/// </summary>
		public override void Dispose()
		{
			dispose(true);
		}

		/// <summary>
		///		Protected version of Dispose
		/// </summary>
		/// <param name="disposing">true if this method is called from Dispose, false otherwise</param>
		protected virtual void dispose( bool disposing )
		{
			if ( _disposed ) return;
			if ( disposing )
			{
				if ( _bmp != null ) _bmp.Dispose();
				if ( _bmpS != null ) _bmpS.Dispose();
				GC.SuppressFinalize(this);
			}
			_disposed = true;
		}
		public override int	QIX
		{
			// Always 0; the setter ignores the value.
			get { return 0; }
			set {;}
		}
		/// <summary>
		///		Clone the current object.
		/// </summary>
		public override Object Clone()
		{
			// The clone shares the icon and position but has no bitmaps, so Image and ImageS stay
			// null until CreateImage runs on it.
			return new ACImage() { _icon = this._icon, _pos = this._pos };
		}
		/// <summary>
		///		The 0-based position of this image (in characters)
		/// </summary>
		public override int Pos
		{
			get { return _pos; }
			set { _pos = value; }
		}
		/// <summary>
		///		Returns the image
		/// </summary>
		public override Bitmap Image
		{
			get
			{
				return _bmp;
			}
		}
		/// <summary>
		///		Returns the selected image
		/// </summary>
		public override Bitmap ImageS
		{
			get
			{
				return _bmpS;
			}
		}
		/// <summary>
		///		Override. Used to see if an image is numbered
		/// </summary>
		public override bool Numbered
		{
			get { return false; }
		}
		/// -------------------------------------------------------------------------------
		///	<summary>
		///		Draws images based on the bitmap size.
		/// -------------------------------------------------------------------------------
		///	</summary>
		private void _DrawImages()
		{
			// The icon is inset 3 pixels on each side, with a floor of 4 pixels for very small
			// lines. For a 20x20 bitmap the icon is 14x14 at left 3; for 8x8 it is 4x4 at left 2.
			int width = Math.Max( 4, _bmp.Width - 6 );
			int height = Math.Max( 4, _bmp.Height- 6 );
			int left = ( _bmp.Width - width ) / 2;
			int top = ( _bmp.Width - height ) / 2;

			Rectangle	rect;
			// With no icon both bitmaps stay as created, fully transparent in 32bpp ARGB.
			if ( _icon != null )
			{
				//		Draw image
				using( Graphics g = Graphics.FromImage( _bmp ) )
				{
					rect = new Rectangle( left, top, width, height );
					g.DrawIcon( _icon, rect );
				}

				//		Draw selected image
				using( Graphics g = Graphics.FromImage(_bmpS) )
				{
					rect = new Rectangle( left, top, width, height );
					g.DrawIcon( _icon, rect );
				}
			}
		}
		/// <summary>
		///		Override. Recreates the image maps to reflect changes in options.
		/// </summary>
		public override void	ReCreateImage(EditBoxOptions options)
		{
			// Redraws into the existing bitmaps at their current size, and only after CreateImage
			// has run.
			if ( _bmp != null && _bmpS != null )
			{
				_DrawImages();
			}
		}
		/// <summary>
		///		Override. Creates the image 
		/// </summary>
		/// <param name="g">Graphics object</param>
		/// <param name="fontFace">Font name</param>
		/// <param name="height">Line height</param>
		/// <param name="options">EditBox options</param>
		public override int	CreateImage(Graphics g, string fontFace, int height, bool RTL, EditBoxOptions options)
		{
			// Called again whenever the line height changes, so the old bitmaps are released
			// before being replaced.
			if ( _bmp != null ) _bmp.Dispose();
			if ( _bmpS != null ) _bmpS.Dispose();

			int		width;
			// The image is a square the size of the line height.
			width = height;

			_bmp = new Bitmap(width, height, PixelFormat.Format32bppArgb);
			_bmpS = new Bitmap(width, height, PixelFormat.Format32bppArgb);
			_DrawImages();
			// The reported advance is 1.5 times the image width, leaving room after the icon. A
			// height of 16 gives a 16x16 image and an advance of 24.
			return width * 3/2;
		}

		#region URDisplayText
		public override string URDisplayText
		{
			get { return "*"; }
		}
		#endregion	//	URDisplayText

	}
	/// -------------------------------------------------------------------------------
	///	<summary>
	///		AutoCorrect item
	///	</summary>
	/// -------------------------------------------------------------------------------
	internal class ACItem
	{
		/// <summary>
		/// All values are set only here and cannot change afterwards.
		/// </summary>
		internal ACItem(int origS, int origE, EditContent ecOriginal, EditContent ecReplace, EditContent ecDisplay)
		{
			OrigS = origS;
			OrigE = origE;

			Original = ecOriginal;
			Replacement = ecReplace;
			Display = ecDisplay;
		}
		internal int OrigS
		{
			get;
			private set;
		}
		internal int OrigE
		{
			get;
			private set;
		}
		internal EditContent Original
		{
			get;
			private set;
		}
		internal EditContent Replacement
		{
			get;
			private set;
		}

		internal EditContent Display
		{
			get;
			private set;
		}
	}	//	ACItem
};
