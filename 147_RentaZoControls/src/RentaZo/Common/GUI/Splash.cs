/*
 * Shows a borderless startup splash window on its own STA thread and lets other threads post
 * status and loaded-assembly text to it. StartSplash starts the thread, which builds the form and
 * runs it modally. The static helpers read the shared SplashForm field and either store text in
 * volatile fields, which a 200 ms timer copies into the labels, or queue calls onto the splash
 * thread with BeginInvoke while pumping their own messages. StopSplash waits for the window
 * handle, closes and disposes the form on its own thread, clears SplashForm and can then activate
 * the main form. The background image and the window size follow the screen resolution and DPI.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using RentaZo.Controls;
using Bridarix.Utils;
using System.Reflection;
using RentaZo.Utils.Gui;
using RentaZo.Common.Activation;
using RentaZo.Common;

namespace RentaZo.Common.GUI
{
	[NonLocalized]
	public class Splash : Form
	{
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Kept so StopSplash can tell whether the splash thread is still alive and building the
		/// form.
		/// </summary>
		private static Thread SplashThread = null;

		private System.Windows.Forms.Label lblStatusText;
		private System.Windows.Forms.Label lblAssemblyLoaded;
		private System.Windows.Forms.Timer uiUpdateTimer;
		private static bool showLoadedAssemblies = true;

		/// <summary>
		/// Shared across threads: it is assigned on the splash thread in DoSplash and cleared in
		/// StopSplash. Each static helper copies it to a local first, so the checks and the call
		/// use the same instance.
		/// </summary>
		private static Splash SplashForm = null;
		SplashScreenSettings settings;

		/// <summary>
		/// Gets called from a new thread
		/// </summary>
		private static void DoSplash()
		{
			SplashForm = new Splash();
			ThreadParentFormHelper.StartSplash( SplashForm );
			// ShowDialog runs this thread's message loop and returns only when StopSplash closes
			// the form.
			SplashForm.ShowDialog();
		}

		public static void StartSplash()
		{
			// SplashForm is assigned later, on the new thread, so it stays null until the form has
			// been constructed.
			if (SplashForm == null)
			{
				SplashThread = new Thread( DoSplash );
				// A thread that hosts Windows Forms windows must use a single-threaded apartment.
				SplashThread.SetApartmentState( ApartmentState.STA );
				SplashThread.Start();
			}
		}

		/// <summary>
		/// Returns the form only while it is a live, visible window with a handle, and null
		/// otherwise.
		/// </summary>
		public static Form TheSplashForm
		{
			get
			{
				Splash splash = SplashForm;

				if ( null == splash || splash.IsDisposed || false == splash.Visible || false == splash.IsHandleCreated  )
				{
					return null;
				}
				return splash;
			}
		}

		public static void EnableUpdateOfLabelShowingLoadedAssemblies( bool enable )
		{
			showLoadedAssemblies = enable;
		}

		public static void SetSplashStatusText( string statusText )
		{
			Splash splash = SplashForm;
			
			// Before the window handle exists the text is dropped, not queued.
			if ( null == splash || false == splash.IsHandleCreated  )
			{
				return;
			}

			// This only stores the text in a field, and the timer on the splash thread shows it,
			// so no control is touched from the calling thread.
			splash.setStatusText( statusText );
		}

		public static void SetAssemblyLoadedText( string assemblyName )
		{
			Splash splash = SplashForm;

			// Also dropped when EnableUpdateOfLabelShowingLoadedAssemblies(false) was called.
			if ( null == splash || false == splash.IsHandleCreated || false == showLoadedAssemblies  )
			{
				return;
			}

			splash.setAssemblyLoadedText( assemblyName );
		}

		private delegate void MsgBoxDelegate( string text, string caption, MessageBoxButtons btns, MessageBoxIcon icon );

		public static void ShowMessageBox( string text, string caption, MessageBoxButtons btns, MessageBoxIcon icon )
		{
			Splash mySplash = SplashForm;

			if ( null == mySplash || false == mySplash.IsHandleCreated  )
			{
				return;
			}

			InvokeHelper.SyncInvoke( mySplash, new Action( () =>
			{
				mySplash.showMessageBox( text, caption, btns, icon );
			} ) );
		}

		public static void ActivateSplash()
		{
			Splash mySplash = SplashForm;

			if ( mySplash == null || false == mySplash.IsHandleCreated )
			{
				return;
			}

			var helper = mySplash.BeginInvoke( new Bridarix.Utils.Delegates.SimpleDelegate( mySplash.Activate ) );

			//Avoid dead-locking: Activate() is sometimes blocked by a native wait until some Messagebox (PreTranslate warning)
			while( false == helper.IsCompleted )
			{
				System.Windows.Forms.Application.DoEvents();
			}

			// Called only after completion, so EndInvoke does not block, and it surfaces any
			// exception thrown by Activate.
			mySplash.EndInvoke( helper );
		}		

		public static void StopSplash( bool activateParentForm = true )
		{
			try
			{
				// Waits while the splash thread is still creating the form and its window.
				while ( SplashThread != null && SplashThread.IsAlive &&
					( SplashForm == null || false == SplashForm.IsHandleCreated ) )
				{
					// Polls every 10 ms and stops waiting if the thread ends before it creates a
					// handle.
					Thread.Sleep( 10 );
				}

				Splash mySplash = SplashForm;
				// If the thread ended without a window there is nothing to close, but the finally
				// block still clears SplashForm.
				if ( mySplash == null || false == mySplash.IsHandleCreated )
				{
					return;
				}

				var helper = mySplash.BeginInvoke( new Bridarix.Utils.Delegates.SimpleDelegate( delegate
				{
					// Closing ends ShowDialog, so DoSplash returns and the splash thread finishes.
					// Dispose stops the update timer through the override below.
					mySplash.Close();
					mySplash.Dispose();
				} ) );

				//Avoid dead-locking: Close() is sometimes blocked by a native wait until some Messagebox (PreTranslate warning)
				while( false == helper.IsCompleted )
				{
					System.Windows.Forms.Application.DoEvents();
				}
				mySplash.EndInvoke( helper );
			}
			finally
			{
				// Runs even on an early return or an exception, so later helper calls see no form
				// and StartSplash can create a new one.
				SplashForm = null;
			}

			IParentForm mf = ThreadParentFormHelper.ApplicationMainForm;
			if ( activateParentForm && null != mf && false == mf.IsDisposed && IntPtr.Zero != mf.Handle )
			{
				mf.Activate();
			}
		}

		public Splash()
		{
			InitializeComponent();

			Text = AppDefines.AppName; 

			// This must follow InitializeComponent, because it calls CreateGraphics and
			// Screen.FromControl on this form.
			settings = initSplashScreenSettings();

			// in this way we can use the custom designed background image to
			System.Reflection.Assembly myAssembly = System.Reflection.Assembly.GetExecutingAssembly();
			System.IO.Stream myStream = myAssembly.GetManifestResourceStream( settings.ImageResx );
			Bitmap img = new Bitmap( myStream );

			var imgSize = img.Size;
			BackgroundImage = img;
			BackgroundImageLayout = ImageLayout.Stretch;

			// The size is always the 400x300 base scaled by DPI, whichever image was chosen, and
			// the image is stretched to fit. At 144 DPI this gives 600x450.
			MinimumSize = MaximumSize = Size = new Size( settings.SplashWidth, settings.SplashHeight );

			TransparencyKey = Color.AliceBlue;
			//
			// Init texts
			//
			lblStatusText.Text = lblAssemblyLoaded.Text = "";

			var mainProductVersion = ActivationHandler.GetMainProductVersion();

			// The text refreshes at most five times a second, and the setters only overwrite, so
			// intermediate values may never be shown.
			uiUpdateTimer.Interval = 200;
			uiUpdateTimer.Tick += new EventHandler( uiUpdateTimer_Tick );
		}

		protected override void OnLoad( EventArgs e )
		{
			base.OnLoad( e );

			// The labels span the full splash width with centered text, and the assembly label
			// sits directly below the status label. At 144 DPI, Y is 402.
			lblStatusText.Location = new Point( 0, settings.LoadingTextPosY );
			lblAssemblyLoaded.Location = new Point( 0, lblStatusText.Bottom );

			lblStatusText.TextAlign = ContentAlignment.MiddleCenter;
			lblAssemblyLoaded.TextAlign = ContentAlignment.TopCenter;

			lblStatusText.Width = lblAssemblyLoaded.Width = settings.SplashWidth;

			uiUpdateTimer.Start();
		}

		private void showMessageBox( string text, string caption, MessageBoxButtons btns, MessageBoxIcon icon )
		{
			Activate();
			MessageBox.Show( null, text, caption, btns, icon );
		}

		/// <summary>
		/// Written from any thread and read by the timer on the splash thread. A null value shows
		/// as an empty label.
		/// </summary>
		private volatile string statusText = null;
		private volatile string assemblyName = null;

		private void uiUpdateTimer_Tick( object sender, EventArgs e )
		{
			// Each field is read once into a local, so one tick works with a single value of each.
			string statusText = this.statusText;
			string assemblyName = this.assemblyName;

			lblStatusText.Text = statusText != null ? statusText : string.Empty;

			if ( assemblyName != null )
			{
				// The localized string is a format pattern that receives the assembly name as
				// argument {0}.
				var tmmsg = RentaZoResourceManager.Instance.GetString( "SplashScreen.LoadedLibrary" );
				tmmsg = string.Format( tmmsg, assemblyName );

				lblAssemblyLoaded.Text = tmmsg;
			}
			else
			{
				lblAssemblyLoaded.Text = string.Empty;
			}
		}

		private void setStatusText( string statusText )
		{
			this.statusText = statusText;
		}

		private void setAssemblyLoadedText( string assemblyName )
		{
			this.assemblyName = assemblyName;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if ( null != uiUpdateTimer )
				{
					// Stops the timer so no Tick touches the labels after they are disposed.
					uiUpdateTimer.Stop();
					uiUpdateTimer.Dispose();
				}
				if ( null != components )
					components.Dispose();
			}

			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( Splash ) );
			this.lblStatusText = new System.Windows.Forms.Label();
			this.lblAssemblyLoaded = new System.Windows.Forms.Label();
			this.uiUpdateTimer = new System.Windows.Forms.Timer( this.components );
			this.SuspendLayout();
			// 
			// lblStatusText
			// 
			this.lblStatusText.AutoEllipsis = true;
			this.lblStatusText.BackColor = System.Drawing.Color.Transparent;
			this.lblStatusText.Font = new System.Drawing.Font( "Segoe UI", 6.7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
			this.lblStatusText.ForeColor = System.Drawing.Color.White;
			this.lblStatusText.Location = new System.Drawing.Point( 0, 214 );
			this.lblStatusText.Name = "lblStatusText";
			this.lblStatusText.Size = new System.Drawing.Size( 259, 16 );
			this.lblStatusText.TabIndex = 0;
			this.lblStatusText.Text = "Something's going on...";
			// 
			// lblAssemblyLoaded
			// 
			this.lblAssemblyLoaded.AutoEllipsis = true;
			this.lblAssemblyLoaded.BackColor = System.Drawing.Color.Transparent;
			this.lblAssemblyLoaded.Font = new System.Drawing.Font( "Segoe UI", 6.7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
			this.lblAssemblyLoaded.ForeColor = System.Drawing.Color.White;
			this.lblAssemblyLoaded.Location = new System.Drawing.Point( 146, 234 );
			this.lblAssemblyLoaded.Name = "lblAssemblyLoaded";
			this.lblAssemblyLoaded.Size = new System.Drawing.Size( 256, 16 );
			this.lblAssemblyLoaded.TabIndex = 2;
			this.lblAssemblyLoaded.Text = "Loaded DLL: SomeThing.dll";
			// 
			// Splash
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size( 400, 300 );
			this.Controls.Add( this.lblAssemblyLoaded );
			this.Controls.Add( this.lblStatusText );
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Icon = ( (System.Drawing.Icon)( resources.GetObject( "$this.Icon" ) ) );
			this.MaximumSize = new System.Drawing.Size( 400, 300 );
			this.MinimumSize = new System.Drawing.Size( 400, 300 );
			this.Name = "Splash";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.TransparencyKey = System.Drawing.Color.Transparent;
			this.ResumeLayout( false );
		}

		#endregion

		private SplashScreenSettings initSplashScreenSettings()
		{
			float dpiX, dpiY;
			using ( var graphics = CreateGraphics() )
			{
				dpiX = graphics.DpiX;
				dpiY = graphics.DpiY;
			}


			SplashScreenSettings settings;
			var screen = Screen.FromControl( this );
			// The tiers are checked in order. 1366x768 gets the 400x300 image, 1920x1080 gets
			// 600x450 and 2560x1440 gets 800x600. 3840x2160 gets 1200x900 because the third tier
			// uses strict less-than, and 1280x1024 lands in the second tier because its height
			// exceeds 768.
			if ( 768 >= screen.Bounds.Height && 1366 >= screen.Bounds.Width )
			{
				settings = new SplashScreenSettings( dpiX, dpiY, "splash-screen-400x300.png" );
			}
			else if ( 1080 >= screen.Bounds.Height  && 1920 >= screen.Bounds.Width )
			{
				settings = new SplashScreenSettings( dpiX, dpiY, "splash-screen-600x450.png" );
			}
			else if( 2160 > screen.Bounds.Height && 3840 > screen.Bounds.Width )
			{
				settings = new SplashScreenSettings( dpiX, dpiY, "splash-screen-800x600.png" );
			}
			else
			{
				settings = new SplashScreenSettings( dpiX, dpiY, "splash-screen-1200x900.png" );
			}

			return settings;
		}

		/// <summary>
		/// Holds layout values derived from a 96 DPI base and scaled by the measured DPI.
		/// </summary>
		class SplashScreenSettings
		{
			public readonly string ImageResx;
			public readonly int LoadingTextPosX;
			public readonly int LoadingTextPosY;
			public readonly int LoadingTextWidth;
			public readonly float DpiX, DpiY;
			public readonly int SplashHeight;
			public readonly int SplashWidth;

			public SplashScreenSettings( float dpiX, float dpiY, string imageResx )
			{
				DpiX = dpiX;
				DpiY = dpiY;

				// Manifest resource names carry the namespace prefix, so the file name alone would
				// not be found.
				ImageResx  = $"RentaZo.Controls.Resources.{imageResx}";

				const int LOADING_POSITION_X = 144;
				const int LOADING_POSITION_Y = 268;
				const int LOADING_POSITION_X_PADDING = 10;
				// The int cast truncates. At 120 DPI, 268 * 120 / 96 gives 335, and 144 becomes
				// 180.
				LoadingTextPosX = (int)( LOADING_POSITION_X * DpiX / 96  );
				LoadingTextPosY =  (int)( LOADING_POSITION_Y * DpiY / 96 );

				SplashHeight =  (int)( 300 * DpiY / 96  );
				SplashWidth = (int)( 400 * DpiX / 96  );
				LoadingTextWidth = SplashWidth;
			}

		}
	}
}
