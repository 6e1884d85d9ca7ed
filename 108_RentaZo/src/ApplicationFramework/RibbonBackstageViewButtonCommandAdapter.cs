/*
 * Connects a backstage view button to a Command. The constructor subscribes to the button's click
 * and disposal events, loads glyphs from resources embedded in the RentaZo.Controls assembly, and
 * builds the caption and tooltip from a resource string. A click hides the application button
 * content and then executes the command. Connect is the only public way to create an adapter, and
 * the adapter stays reachable through the button's event handlers until the button is disposed.
 */
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraSplashScreen;
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Controls;
using MQ = RentaZo.Common.RentaZoResourceManager;

namespace RentaZo.ApplicationFramework.Legacy
{
	public class RibbonBackstageViewButtonCommandAdapter : CommandAdapter
	{
		private BackstageViewButtonItem button;
		/// <summary>
		/// Loaded once per process in the static constructor and shared by all adapters for
		/// resource lookups.
		/// </summary>
		private static Assembly resourceAssembly;

		static RibbonBackstageViewButtonCommandAdapter()
		{
			resourceAssembly = Assembly.Load("RentaZo.Controls");
		}

		protected RibbonBackstageViewButtonCommandAdapter(
			BackstageViewButtonItem button, Command command )
			: base( command )
		{
			this.button = button;

			button.ItemClick += new BackstageViewItemEventHandler( this.HandleUIEvent );
			button.Disposed += new EventHandler( button_Disposed );

			// Image loading errors are swallowed so the button still gets its caption and tooltip.
			try
			{
				Image largeImage = getCommandImage();
				Image smallImage = getCommandImage( true );
				if ( largeImage != null )
					button.Glyph = largeImage;
				if ( smallImage != null )
					button.Glyph = smallImage;
			}
			catch { }

			// The resource key is "Commands." plus the command ID; removing ampersands strips
			// mnemonic markers, so "&Open" becomes "Open".
			string itemName = string.Format( "Commands.{0}", command.ID );
			string commandText = MQ.Instance.GetTrickyString( itemName );
			commandText = commandText.Replace( "&", "" );
			button.Caption = commandText;

			// The tooltip keeps only the text before the first parenthesis, trimmed of trailing
			// spaces, so "Save As (Ctrl+S)" gives "Save As".
			int pos = commandText.IndexOf( '(' );
			if ( pos != -1 )
				commandText = commandText.Substring( 0, pos );

			button.SuperTip = new DevExpress.Utils.SuperToolTip();
			button.SuperTip.Items.Add( commandText.TrimEnd( new char[ ] { ' ' } ) );
		}

		/// <summary>
		/// Tries the extensions in order and returns the first resource found. For ID "Open" with
		/// smallImage true, the first name tried is
		/// "RentaZo.Controls.Resources.Commands.ApplicationMenu.Open_s.png". Returns null when none
		/// exist.
		/// </summary>
		private Image getCommandImage( bool smallImage = false )
		{
			string size = smallImage ? "s" : "l";
			string[] extensions = new string[ ] { "png", "bmp", "jpg", "gif", "jpeg" };

			foreach ( string extension in extensions )
			{
				string resourceName = string.Format( "{0}_{1}.{2}", command.ID, size, extension );
				Stream stream = resourceAssembly.GetManifestResourceStream( string.Format( "RentaZo.Controls.Resources.Commands.ApplicationMenu.{0}", resourceName ) );
				using ( stream )
				{
					// The image is copied into a new Bitmap because an Image from FromStream
					// depends on its stream, which the using block closes.
					if ( stream != null )
						using ( Image image = Image.FromStream( stream ) )
							return new Bitmap( image );
				}
			}
			return null;
		}

		private void HandleUIEvent( object sender, BackstageViewItemEventArgs e )
		{
			AppModel.Instance.RibbonControl.HideApplicationButtonContentControl();
			command.Execute();
		}

		private void button_Disposed( object sender, EventArgs e )
		{
			// Removing a newly created delegate works because delegates compare equal by target
			// and method.
			button.ItemClick -= new BackstageViewItemEventHandler( HandleUIEvent );
			Unsubscribe();
		}

		protected override void HandleEnableChangedEvent( object sender, Command.EnableChangedEventArgs e )
		{
			button.Enabled = e.IsEnabled;
		}

		protected override void HandleHiddenChangedEvent( object sender, Command.HiddenChangedEventArgs e )
		{
			button.Visible = !e.IsHidden;
		}

		/// <summary>
		/// Rebuilds the tooltip as caption text plus the shortcut in parentheses, for example "Open
		/// (Ctrl+O)", cutting any earlier parenthesised part so it is not repeated.
		/// </summary>
		protected override void HandleShortcutKeyTextChangedEvent( object sender, string shortcutKexText )
		{
			string commandText = button.Caption;

			int pos = commandText.IndexOf( '(' );
			if ( pos != -1 )
				commandText = commandText.Substring( 0, pos );

			button.SuperTip = new SuperToolTip();
			button.SuperTip.Items.Add( string.Format( "{0} ({1})", commandText.TrimEnd( new char[ ] { ' ' } ), shortcutKexText ) );
		}

		public static void Connect( BackstageViewButtonItem button, Command command )
		{
			new RibbonBackstageViewButtonCommandAdapter( button, command );
		}
	}
}
