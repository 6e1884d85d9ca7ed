/*
 * Shows a borderless splash image modally on a thread of its own during startup and closes it from
 * another thread. StartSplash starts that thread once, and the form records itself in SplashForm
 * when it is shown. StopSplash waits until the form has a window or the thread has ended, clears
 * the shared state under SplashLock, and closes the form through Invoke on its own thread. If no
 * form had been recorded, CloseRequested makes OnSplashShown close the form itself.
 */
using System.IO;
using System.Threading;
using System.Reflection;
using System.Windows.Forms;
using System.Drawing;
using RentaZo.Common.Localizer;

namespace RentaZo.Project
{
	/// <summary>
	/// Splash screen shown on its own thread during startup.
	/// </summary>
	public class Splash : System.Windows.Forms.Form
	{

        private System.ComponentModel.Container components = null;
		private static Thread SplashThread;
		private static Splash SplashForm = null;
		private static bool CloseRequested = false;
		private static readonly object SplashLock = new object();
		public Splash()
		{
			InitializeComponent();

            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

			Assembly assembly;
			Stream imStream;
			assembly= Assembly.GetExecutingAssembly();
			imStream = assembly.GetManifestResourceStream("RentaZo.Project.MiscResources.splash.gif");
			Bitmap bitmap = new Bitmap(imStream);
			this.BackgroundImage=bitmap;
		}
		private static void DoSplash()
		{
			Splash form=new Splash();
			form.Shown += new System.EventHandler(OnSplashShown);
			// ShowDialog runs the splash thread's message loop until the form closes.
			form.ShowDialog();
		}

		private static void OnSplashShown(object sender, System.EventArgs e)
		{
			lock (SplashLock)
			{
				// A stop that arrived before the form was shown is handled here, so the form
				// closes at once.
				if (CloseRequested)
				{
					CloseRequested = false;
					((Form)sender).Close();
				}
				else
					SplashForm = (Splash)sender;
			}
		}

		/// <summary>
		/// A static method to create the thread and
		/// launch the SplashScreen.
		/// </summary>
		static public void StartSplash()
		{
			lock (SplashLock)
			{
				// Only one splash thread at a time. StopSplash clears SplashThread, so a later
				// call can start another.
				if (SplashThread==null)
				{
					SplashThread=new Thread(new ThreadStart(Splash.DoSplash));
					SplashThread.Start();
				}
			}
		}

        static public void StopSplash(Form f)
        {
            // Waits while the splash thread is still creating the form and its window.
            while (SplashThread != null && SplashThread.IsAlive &&
                (SplashForm == null || !SplashForm.IsHandleCreated))
            {
                Thread.Sleep(10);
            }

            Splash form;
            lock (SplashLock)
            {
                form = SplashForm;
                SplashForm = null;
                if (form == null && SplashThread != null)
                    CloseRequested = true;
                SplashThread = null;
            }
            // Invoke is needed because the form belongs to the splash thread; the given form is
            // then activated to take the focus back.
            if (form != null)
            {
                // Synchronized invocation of close method
                form.Invoke(new SipmleDelegate(form.Close));
                if (f != null)
                   f.Activate();
            }
        }

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// Splash
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.ClientSize = new System.Drawing.Size(400, 300);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.MaximumSize = new System.Drawing.Size(400, 300);
			this.MinimumSize = new System.Drawing.Size(400, 300);
			this.Name = "Splash";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Splash";
			this.TransparencyKey = System.Drawing.Color.Transparent;
			this.ResumeLayout(false);

		}
		#endregion
	}
}
