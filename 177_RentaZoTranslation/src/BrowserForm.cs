// BrowserForm: the form 177's TranslationPreviewControl loads a preview page in (no part holds it).
// Written from that caller: the constructor loads the page before it returns (or gives up after a
// time-out), ErrorMessage tells why a load failed, HadTimeOut that it did not finish, and webBrowser1
// is the browser holding the loaded document.
using System;
using System.Threading;
using System.Windows.Forms;

namespace RentaZo.Translation
{
	public class BrowserForm : Form
	{
		private const int LoadTimeoutMilliseconds = 30000;

		public WebBrowser webBrowser1;

		public BrowserForm(string url, bool rightToLeft)
		{
			this.webBrowser1 = new WebBrowser();
			this.webBrowser1.Dock = DockStyle.Fill;
			this.webBrowser1.ScriptErrorsSuppressed = true;
			this.RightToLeft = rightToLeft ? RightToLeft.Yes : RightToLeft.No;
			this.ShowInTaskbar = false;
			this.Controls.Add(this.webBrowser1);

			bool completed = false;
			this.webBrowser1.DocumentCompleted += (sender, e) => completed = true;
			try
			{
				this.webBrowser1.Navigate(url);
				DateTime deadline = DateTime.Now.AddMilliseconds(LoadTimeoutMilliseconds);
				while (!completed && DateTime.Now < deadline)
				{
					System.Windows.Forms.Application.DoEvents();
					Thread.Sleep(10);
				}
				this.HadTimeOut = !completed;
			}
			catch (Exception ex)
			{
				this.ErrorMessage = ex.Message;
			}
		}

		public string ErrorMessage { get; private set; }

		public bool HadTimeOut { get; private set; }
	}
}
