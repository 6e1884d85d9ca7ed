using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using System.Reflection;

namespace RentaZo.Common.GUI.Legacy
{
	public class Splash : System.Windows.Forms.Form
	{
		// Static members
		private static Thread SplashThread;
		private static Splash SplashForm;

		private System.ComponentModel.Container components;

		/// <summary>
		/// Disposable controls
		/// </summary>
		private System.Windows.Forms.Label lblStatusText;
		private System.Windows.Forms.Label lblCopyRite;
		private System.Windows.Forms.Label lblAssemblyLoaded;

		private Size imgSize;

		/// <summary>
		/// Exposed outside to help blocking other form
		/// instances until splash screen is visible.
		/// </summary>
		public static Form TheSplashForm
		{
			get
			{
				if (SplashForm != null &&
					!SplashForm.IsDisposed &&
					SplashForm.Visible &&
					SplashForm.IsHandleCreated)
				{
					return SplashForm;
				}
				return null;
			}
		}

		/// <summary>
		/// Shows the splash screen.
		/// </summary>
		private static void DoSplash()
		{
			SplashForm = new Splash();
			SplashForm.ShowDialog();
		}

		/// <summary>
		/// Starts the splash screen.
		/// </summary>
		public static void StartSplash()
		{
			// Consider the static member to see if the form has been
			// created already.
			if (SplashForm == null)
			{
				// Run the form
				SplashThread = new Thread(new ThreadStart(DoSplash));
				SplashThread.Start();
			}
		}

		/// <summary>
		/// Sets the status text.
		/// </summary>
		/// <param name="statusText">The new status text</param>
		public static void SetSplashStatusText(string statusText)
		{
			if ( SplashForm != null && SplashForm.IsHandleCreated )
			{
				SplashForm.Invoke(new SetTextDelegate(SplashForm.setStatusText), new object[] {statusText});
			}
		}

		/// <summary>
		/// Sets the assembly loaded text.
		/// </summary>
		/// <param name="assemblyName">The name of the loaded assembly</param>
		public static void SetAssemblyLoadedText(string assemblyName)
		{
			if ( SplashForm != null && SplashForm.IsHandleCreated )
			{
				SplashForm.Invoke(new SetTextDelegate(SplashForm.setAssemblyLoadedText), new object[] {assemblyName});
			}
		}

		/// <summary>
		/// Shows a Windows message box, with taking care of handling splash screen properly.
		/// </summary>
		/// <param name="text">Message text.</param>
		/// <param name="caption">Title of message box.</param>
		/// <param name="btns">Message box buttons.</param>
		/// <param name="icon">Message box icon.</param>
		public static void ShowMessageBox(string text, string caption, MessageBoxButtons btns, MessageBoxIcon icon)
		{
			if ( SplashForm != null && SplashForm.IsHandleCreated )
			{
				SplashForm.Invoke(new MsgBoxDelegate(SplashForm.showMessageBox), new object[] {text, caption, btns, icon});
			}
			else
			{
				MessageBox.Show(null, text, caption, btns, icon);
			}
		}

		/// <summary>
		/// Activates the splash screen.
		/// </summary>
		public static void ActivateSplash()
		{
			if ( SplashForm != null && SplashForm.IsHandleCreated )
			{
				SplashForm.Invoke(new SimpleDelegate(SplashForm.Activate));
			}
		}

		/// <summary>
		/// Stops the splash screen.
		/// </summary>
		public static void StopSplash(Form f)
		{
			// Wait until the splash thread has created the form and its window.
			while ( SplashThread != null && SplashThread.IsAlive &&
				(SplashForm == null || !SplashForm.IsHandleCreated) )
			{
				Thread.Sleep(10);
			}

			if ( SplashForm != null)
			{
				// Make it go away.
				SplashForm.Invoke(new SimpleDelegate(SplashForm.Close));
				SplashForm = null;
			}

			// If an exiting form is specified, activate it.
			if ( f != null && f.Handle != IntPtr.Zero )
			{
				f.Activate();
			}
		}

		/// <summary>
		/// Default constructor.
		/// </summary>
		public Splash()
		{
			InitializeComponent();

			Text = AppDefines.AppName;

			// Load the bitmap of the splash screen.
			Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
			asm.GetManifestResourceNames();
			Stream st = asm.GetManifestResourceStream(
				"RentaZo.Common.Resources.splash.bmp"
			);
			Bitmap bmp = new Bitmap(st);
			imgSize = bmp.Size;
			BackgroundImage = bmp;

			MinimumSize = MaximumSize = Size = imgSize;

			// Setup other controls to have space equal with the image.
			int year = DateTime.Now.Year;
			if (year < 2010)
				year = 2010;
			string textCopyright = RentaZoResourceManager.Instance.GetString("SplashScreen.Copyright");
			textCopyright = String.Format(textCopyright, year);
			this.lblCopyRite.Text = textCopyright;

			this.lblStatusText.Text = "";
			this.lblAssemblyLoaded.Text = "";
		}

		/// <summary>
		/// Forces controls on corrected location after
		/// the controls are resized by IDE.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);

			this.lblCopyRite.Location = new Point(
				this.Width - this.lblCopyRite.Width - 6,
				this.Height - this.lblCopyRite.Height - 4);
			this.lblStatusText.Location = new Point(10, 152);
			this.lblAssemblyLoaded.Location = new Point(
				10,
				this.lblStatusText.Bottom
				);
			if (this.lblAssemblyLoaded.Bottom > this.lblCopyRite.Top)
			{
				// Move up the two labels to fit copyright text...
				int delta = this.lblAssemblyLoaded.Bottom - this.lblCopyRite.Top;
				this.lblStatusText.Top -= delta;
				this.lblAssemblyLoaded.Top -= delta;
			}
		}

		/// <summary>
		/// Thread-consistent Windows message box implementation.
		/// </summary>
		/// <param name="text">Message text.</param>
		/// <param name="caption">Title of message box.</param>
		/// <param name="btns">Message box buttons.</param>
		/// <param name="icon">Message box icon.</param>
		private void showMessageBox(string text, string caption, MessageBoxButtons btns, MessageBoxIcon icon)
		{
			this.Activate();
			MessageBox.Show(null, text, caption, btns, icon);
		}

		/// <summary>
		/// Sets the status text on the splash screen.
		/// </summary>
		/// <param name="statusText">The new status text</param>
		private void setStatusText(string statusText)
		{
			this.lblStatusText.Text = statusText;
		}

		/// <summary>
		/// Sets the "loaded assembly" text on the splash screen.
		/// </summary>
		/// <param name="assemblyName">The name of the loaded assembly</param>
		private void setAssemblyLoadedText(string assemblyName)
		{
			if (assemblyName == null)
			{
				this.lblAssemblyLoaded.Text = "";
				return;
			}
			string format = RentaZoResourceManager.Instance.GetString("SplashScreen.LoadedLibrary");
			format = String.Format(format, assemblyName);
			this.lblAssemblyLoaded.Text = format;
		}

		/// <summary>
		/// Disposes all components.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Splash));
			this.lblStatusText = new System.Windows.Forms.Label();
			this.lblCopyRite = new System.Windows.Forms.Label();
			this.lblAssemblyLoaded = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// lblStatusText
			// 
			this.lblStatusText.BackColor = System.Drawing.Color.Transparent;
			this.lblStatusText.Font = new System.Drawing.Font("Segoe UI", 8.25F);
			this.lblStatusText.Location = new System.Drawing.Point(16, 180);
			this.lblStatusText.Name = "lblStatusText";
			this.lblStatusText.Size = new System.Drawing.Size(376, 16);
			this.lblStatusText.TabIndex = 0;
			this.lblStatusText.Text = "Something\'s going on...";
			// 
			// lblCopyRite
			// 
			this.lblCopyRite.BackColor = System.Drawing.Color.Transparent;
			this.lblCopyRite.Font = new System.Drawing.Font("Segoe UI", 8.25F);
			this.lblCopyRite.Location = new System.Drawing.Point(208, 276);
			this.lblCopyRite.Name = "lblCopyRite";
			this.lblCopyRite.Size = new System.Drawing.Size(184, 16);
			this.lblCopyRite.TabIndex = 1;
			this.lblCopyRite.Text = "© Bridarix 2006-2010";
			this.lblCopyRite.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// lblAssemblyLoaded
			// 
			this.lblAssemblyLoaded.BackColor = System.Drawing.Color.Transparent;
			this.lblAssemblyLoaded.Font = new System.Drawing.Font("Segoe UI", 8.25F);
			this.lblAssemblyLoaded.Location = new System.Drawing.Point(16, 196);
			this.lblAssemblyLoaded.Name = "lblAssemblyLoaded";
			this.lblAssemblyLoaded.Size = new System.Drawing.Size(376, 16);
			this.lblAssemblyLoaded.TabIndex = 2;
			this.lblAssemblyLoaded.Text = "Loaded DLL: SomeThing.dll";
			// 
			// Splash
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.ClientSize = new System.Drawing.Size(400, 300);
			this.Controls.Add(this.lblAssemblyLoaded);
			this.Controls.Add(this.lblCopyRite);
			this.Controls.Add(this.lblStatusText);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximumSize = new System.Drawing.Size(400, 300);
			this.MinimumSize = new System.Drawing.Size(400, 300);
			this.Name = "Splash";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.TransparencyKey = System.Drawing.Color.Transparent;
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Delegate to support thread-consistent calls from other
		/// threads, like from the da factory.
		/// </summary>
		private delegate void SetTextDelegate(string text);
		private delegate void SimpleDelegate();
		private delegate void MsgBoxDelegate(string text, string caption, MessageBoxButtons btns, MessageBoxIcon icon);
	}
}
