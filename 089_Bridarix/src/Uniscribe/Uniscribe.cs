using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using RentaZo.CoreStructures;

namespace Uniscribe
{
	#region UniscribeFont
	/// -------------------------------------------------------------------------------
	///	<summary>
	///		Represents Uniscribe font
	///	</summary>
	/// -------------------------------------------------------------------------------
	public class UniscribeFont
	{
		bool	_disposed;
		/// -------------------------------------------------------------------------------
		///	<summary>
		///		Font object
		///	</summary>
		/// -------------------------------------------------------------------------------
		public Font		font;
		/// -------------------------------------------------------------------------------
		///	<summary>
		///		Uniscribe ScriptCache object
		///	</summary>
		/// -------------------------------------------------------------------------------
		public IntPtr	scriptCache;
		public int		subScriptOffset;
		/// -------------------------------------------------------------------------------
		///	<summary>
		///		Constructor.
		///	</summary>
		/// -------------------------------------------------------------------------------
		public UniscribeFont( Font font, int subScriptOffset )
		{
			this.font = font;
			this.subScriptOffset = subScriptOffset;
			// The script cache starts empty; Uniscribe fills it on first use with this font.
			scriptCache = IntPtr.Zero;
		}
		/// -------------------------------------------------------------------------------
		///	<summary>
		///		Destructor.
		///	</summary>
		/// -------------------------------------------------------------------------------
		~UniscribeFont()
		{
			dispose( false );
		}

		/// <summary>
		///		Releases the script cache.
		/// </summary>
		public void Dispose()
		{
			dispose(true);
		}

		/// <summary>
		///		Protected version of Dispose
		/// </summary>
		/// <param name="disposing">true if this method is called from Dispose, false otherwise</param>
		protected virtual void dispose( bool disposing )
		{
			// Makes a second Dispose, or a finalizer run after Dispose, do nothing.
			if ( _disposed ) return;
			if ( disposing )
			{
				// Only the explicit Dispose path frees the Uniscribe cache; the finalizer path
				// just marks the object disposed.
				UniScribe.ScriptFreeCache(ref scriptCache);
				GC.SuppressFinalize(this);
			}
			_disposed = true;
		}
		/// <summary>
		///		Returns the line height of this font.
		/// </summary>
		public int LineHeight()
		{
			return font.Height;
		}
	} // UniscribeFont
	#endregion

	#region UscFonts
	/// -------------------------------------------------------------------------------
	///	<summary>
	///		Creates a UniscribeFont based on the font color, font face, bold, versal 
	///		attributes etc.
	///	</summary>
	/// -------------------------------------------------------------------------------
	public class UscFonts
	{
		private Dictionary<uint,UniscribeFont>	fonts;
		private IGraphicsProvider				gp;

		public UscFonts( IGraphicsProvider gp )
		{
			fonts = new Dictionary<uint,UniscribeFont>();
			this.gp = gp;
		}
		/// <summary>
		///		Disposes and removes all cached fonts.
		/// </summary>
		public void Dispose()
		{
			foreach(UniscribeFont f in fonts.Values )
				if ( f != null ) f.Dispose();
			// After clearing, the indexer builds fresh fonts on the next access.
			fonts.Clear();
		}
		/// <summary>
		///		Returns the UscFont with the specified fontKey. If no Uniscribe font
		///		exists for the key, this method will create a new one.
		/// </summary>
		public UniscribeFont this[ uint fontKey ]
		{
			get
			{
				// Fonts are built once per key and reused until Dispose.
				if ( fonts.ContainsKey( fontKey ) )
					return fonts[fontKey];
				// Starting from the defaults and setting only fontKey means every attribute the
				// font uses comes from the key alone.
				Attr attr = Attr.Default;
				attr.fontKey = fontKey;
				FontStyle style = FontStyle.Regular;
				if ( attr.bold ) style |= FontStyle.Bold;
				if ( attr.italic ) style |= FontStyle.Italic;
				if ( attr.underline ) style |= FontStyle.Underline;

				// Subscript and superscript both get the reduced display font, but only subscript
				// gets a vertical offset; superscript gets 0.
				UniscribeFont f = new UniscribeFont( gp.GetDisplayFont(style, attr.CJK, attr.sub || attr.super), attr.sub ? gp.SubScriptOffset : 0 );
				fonts[fontKey] = f;
				return f;
			}
		}
	} // UscFonts
    #endregion
};
