using System;
using System.Windows.Forms;
using System.Drawing;
using RentaZo.Controls;
using RentaZo.Utils.Gui;

namespace RentaZo.Translation
{
	/// <summary>
	/// Implements a button which looks
	/// like an error provider icon.
	/// On click, shows the help topic
	/// about regular expressions.
	/// </summary>
	[ParentLocalizedObsolete]
	public class CustomErrorProviderButton : Button
	{
		public CustomErrorProviderButton()
			:
			base()
		{
			Size = new Size( 16, 16 );
			FlatStyle = FlatStyle.Flat;
			FlatAppearance.BorderSize = 0;
			// The ErrorProvider is created only to borrow its standard icon; it is disposed right
			// after the bitmap copy is made.
			using ( ErrorProvider ep = new ErrorProvider() )
				BackgroundImage = ep.Icon.ToBitmap();
			BackgroundImageLayout = ImageLayout.Center;
			Text = "";
			// Starts hidden; owners show it when there is an error to flag.
			Visible = false;
		}

		protected override void OnClick( EventArgs e )
		{
			// Help opens before base.OnClick, so Click handlers run after the topic is shown.
			HelpHelper.ShowHelp( "regular-expressions.html" );

			base.OnClick( e );
		}
	}
}
