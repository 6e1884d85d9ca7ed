using System;
using System.Collections.Generic;
using System.Drawing;

using RentaZo.CoreStructures;

namespace RentaZo.Controls
{
	/// <summary>
	/// A graphics provider, based on a simple artificial font cache.
	/// </summary>
	public class EditBoxGraphicsProvider : IGraphicsProvider, IDisposable
	{
		#region struct fdesc
		/// <summary>
		/// Value-type key for the font cache: two requests with the same face, size and style
		/// compare equal and share one Font instance.
		/// </summary>
		struct fdesc
		{
			internal String fface;
			internal float fsize;
			internal FontStyle fstyle;
		}
		#endregion

		bool disposed;
		Dictionary<fdesc, Font> fonts;
		CoreStructures.InlineTagShowState inlineTagShowState;
		bool showNonPrintable;

		string LGCfontFace;
		string CJKfontFace;
		float fontSize;

		/// <summary>
		/// The font to use for LatinGreekCyrillic text
		/// </summary>
		public string LGCFontFace { get { return LGCfontFace; } }

		/// <summary>
		/// The font to use for CJK text
		/// </summary>
		public string CJKFontFace { get { return CJKfontFace; } }

		/// <summary>
		/// The font size to use
		/// </summary>
		public float FontSize { get { return fontSize; } }

		/// <summary>
		/// Caches fonts on demand.
		/// </summary>
		/// <param name="LGCfontFace">The font to use for LatinGreekCyrillic text</param>
		/// <param name="CJKfontFace">The font to use for CJK text</param>
		/// <param name="fontSize">The font size to use</param>
		/// <param name="showNonPrintable">True if non-printable text shall be drawn in the corresponding color</param>
		/// <param name="inlineTagShowState">The style of showing inline tags</param>
		internal EditBoxGraphicsProvider( String LGCfontFace, String CJKfontFace, float fontSize, bool showNonPrintable,
			InlineTagShowState inlineTagShowState )
		{
			this.LGCfontFace = LGCfontFace;
			this.CJKfontFace = CJKfontFace;
			this.fontSize = fontSize;

			// Translates the Controls enum into the CoreStructures enum of the same name; an
			// unlisted value leaves the field at its default.
			switch ( inlineTagShowState )
			{
				case (RentaZo.Controls.InlineTagShowState.Filtered):
					this.inlineTagShowState = CoreStructures.InlineTagShowState.Filtered;
					break;

				case (RentaZo.Controls.InlineTagShowState.Long):
					this.inlineTagShowState = CoreStructures.InlineTagShowState.Long;
					break;

				case (RentaZo.Controls.InlineTagShowState.Medium):
					this.inlineTagShowState = CoreStructures.InlineTagShowState.Medium;
					break;

				case (RentaZo.Controls.InlineTagShowState.Short):
					this.inlineTagShowState = CoreStructures.InlineTagShowState.Short;
					break;

				default:
					break;
			}

			this.showNonPrintable = showNonPrintable;

			// Fonts are created lazily by GetDisplayFont, so construction allocates no GDI
			// objects.
			fonts = new Dictionary<fdesc,Font>();
		}

		#region IGraphicsProvider Members
		/// <summary>
		/// Returns a font of the specified style, for a specified character category.
		/// </summary>
		/// <param name="style">Font style</param>
		/// <param name="CJK">True if the font is to be used to render Asian characters</param>
		/// <param name="subOrSuper">True if the font is to be used to render a sub- or superscript</param>
		/// <returns>A font of the specified style</returns>
		public Font GetDisplayFont( FontStyle style, bool CJK, bool subOrSuper )
		{
			fdesc desc;

			desc.fface = CJK ? CJKfontFace : LGCfontFace;
			// Sub- and superscripts use 0.6 of the base size, e.g. a 10pt base gives a 6pt font,
			// cached under its own key.
			desc.fsize = subOrSuper ? ( fontSize * subSupRatio ) : fontSize;
			desc.fstyle = style;

			// Cached fonts are shared and owned by this provider; callers must not dispose them,
			// or later lookups return a disposed font.
			if ( fonts.ContainsKey( desc ) )
				return fonts[desc];

			Font font = new Font( desc.fface, desc.fsize, desc.fstyle );
			fonts[desc] = font;
			return font;
		}

		/// <summary>
		/// Creates and caches the regular Western font on first use if no one asked for it yet.
		/// </summary>
		public int BasicFontHeight { get { return GetDisplayFont( FontStyle.Regular, false, false ).Height; } }
		/// <summary>
		/// Offset is 0.4 of the basic height, rounded to nearest: a height of 15 gives (int)(6.0 +
		/// 0.5) = 6.
		/// </summary>
		public int SubScriptOffset { get { return (int) ( (float) BasicFontHeight * 0.39999998f + 0.5f ); } }

		public CoreStructures.InlineTagShowState InlineTagShowState { get { return inlineTagShowState; } }
		public bool ShowNonPrintable { get { return showNonPrintable; } }

		/// <summary>
		/// Disposes of all fonts cached.
		/// </summary>
		public void Dispose()
		{
			dispose( true );
		}

		const float subSupRatio = 0.6f;

		/// <summary>
		/// IDisposable Pattern Dispose
		/// </summary>
		protected virtual void dispose( bool disposing )

		{

			// Makes repeated Dispose calls harmless.
			if ( disposed )

				return;

			// Fonts are managed objects and are only touched on the explicit Dispose path; from
			// the finalizer they may already be finalized.
			if ( disposing )
			{
				foreach ( Font f in fonts.Values )
				{
					f.Dispose();
				}

				fonts.Clear();

				// Once the fonts are released, the finalizer has nothing left to do.
				GC.SuppressFinalize( this );
			}
			disposed = true;
		}

		/// <summary>
		/// Destructor to make sure we dispose of the fonts we created.
		/// </summary>
		~EditBoxGraphicsProvider()
		{

			// Finalizer path: passes false so no other managed object is accessed.
			dispose( false );

		}
		#endregion
	}
}
