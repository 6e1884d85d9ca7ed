/*
 * Supplies the colours a WinForms professional renderer uses for menus. Image margins and pressed
 * items are drawn in the flat light-grey background, borders in a fixed blue-grey, and check marks
 * on a mid-grey backing. One shared instance lets renderers reuse a single table.
 */
using System.Drawing;
using System.Windows.Forms;

namespace RentaZo
{
	public class RentaZoMenuStripColorTable : ProfessionalColorTable
	{
		public readonly Color MenuBackground = Color.FromArgb( 240, 240, 240 );
		public readonly Color MenuHover = Color.FromArgb( 175, 192, 205 );
		public readonly Color EnabledMenuTextColor = Color.FromArgb(0, 0, 20);
		public readonly Color DisabledMenuTextColor = Color.FromArgb( 130, 130, 130 );
		public readonly Color Separator = Color.FromArgb( 210, 210, 210 );
		/// <summary>
		/// Built once during type initialisation, but the public constructor still allows separate
		/// instances.
		/// </summary>
		private static RentaZoMenuStripColorTable instance = new RentaZoMenuStripColorTable();
		public static RentaZoMenuStripColorTable Instance
		{
			get
			{
				return instance;
			}
		}

		public RentaZoMenuStripColorTable() : base()
		{
			// Turning system colours off makes the renderer use these values instead of the
			// current Windows palette.
			this.UseSystemColors = false;
		}

		/// <summary>
		/// Begin, middle and end all return MenuBackground, so the gradient draws as a solid fill.
		/// </summary>
		public override Color ImageMarginGradientBegin
		{
			get
			{
				return MenuBackground;
			}
		}

		public override Color ImageMarginGradientMiddle
		{
			get
			{
				return MenuBackground;
			}
		}

		public override Color ImageMarginGradientEnd
		{
			get
			{
				return MenuBackground;
			}
		}

		public override Color MenuBorder
		{
			get
			{
				return Color.FromArgb( 100, 130, 155 );
			}
		}

		public override Color MenuItemBorder
		{
			get
			{
				return Color.FromArgb( 100, 130, 155 );
			}
		}

		/// <summary>
		/// Pressed items also get a flat fill in the menu background colour.
		/// </summary>
		public override Color MenuItemPressedGradientBegin
		{
			get
			{
				return MenuBackground;
			}
		}

		public override Color MenuItemPressedGradientMiddle
		{
			get
			{
				return MenuBackground;
			}
		}

		public override Color MenuItemPressedGradientEnd
		{
			get
			{
				return MenuBackground;
			}
		}

		public override Color CheckBackground
		{
			get
			{
				// This is the same grey as the Separator field, but it is written here as its own
				// literal.
				return Color.FromArgb( 210, 210, 210 );
			}
		}
	}
}
