/*
 * Keeps one process-wide, lock-guarded list of text messages and the two windows that show them: a
 * small popup that announces new messages and a full reader form. Adding or removing messages
 * raises MailBoxStatusChanged and, while the reader is visible, resizes and repositions it on its
 * own thread. Both windows sit at the bottom-left of the owning main window, above its status
 * strip, and follow it through Resize and LocationChanged handlers. The popup is not shown while a
 * reader form exists, and closing the popup clears IsAnyNewMessage.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using RentaZo.Common.Interfaces;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Common;
using System.Drawing;

namespace RentaZo.Controls.MailBox
{
	public class MailBox : IMailBox
	{
		private static MailBox instance;

		static MailBox()
		{
			instance = new MailBox();
		}

		public static MailBox Instance
		{
			get { return instance; }
		}
		/// <summary>
		/// Set by every add and cleared only when the list becomes empty. It is read without taking
		/// the lock.
		/// </summary>
		private bool isAnyUnread;
		private MailReaderForm mailBoxForm;
		private MailBoxPopupForm popupForm;
		private int statusStripHeight;

		public event EventHandler MailBoxStatusChanged;

		public void AddNewMessage(string text)
		{
			lock (syncObject)
			{
				messages.Add(new MailBoxItem(DateTime.Now, text));
				isAnyUnread = true;
				// Stays true until the popup closes, see popupForm_Closed.
				IsAnyNewMessage = true;
			}
			// The event is raised after the lock is released.
			fireMailBoxStatusChanged();
		}

		public void RemoveAll()
		{
			lock (syncObject)
			{
				messages.Clear();
				isAnyUnread = false;
			}
			// The popup fades out rather than disappearing at once.
			if (popupForm != null && popupForm.Visible) popupForm.FadeOutAndClose();
			fireMailBoxStatusChanged();
		}

		public void RemoveElements(int count)
		{
			lock (syncObject)
			{
				// Removes the oldest messages first. A count larger than the list makes RemoveAt
				// throw ArgumentOutOfRangeException partway, after some items are gone.
				for (int i = 0; i < count; i++)
				{
					messages.RemoveAt(0);
				}
				if (messages.Count == 0) isAnyUnread = false;
			}
			fireMailBoxStatusChanged();
		}

		public void RemoveElement(int index)
		{
			lock (syncObject)
			{
				messages.RemoveAt(index);
				if (messages.Count == 0) isAnyUnread = false;
			}
			fireMailBoxStatusChanged();
		}

		public bool IsAnyUnread()
		{
			return isAnyUnread;
		}

		/// <summary>
		/// Returns the number of all stored messages, read or not.
		/// </summary>
		public int UnreadMessageCount
		{
			get 
			{
				lock (syncObject) return messages.Count; 
			}
		}

		public bool IsAnyNewMessage
		{
			get;
			private set;
		}

		private List<MailBoxItem> messages = new List<MailBoxItem>();
		private object syncObject = new object();

		public MailBoxItem[] GetMessages()
		{
			lock (syncObject)
			{
				MailBoxItem[] result = new MailBoxItem[messages.Count];
				messages.CopyTo(result);
				return result;
			}
		}

		private void fireMailBoxStatusChanged()
		{
			// Copying the delegate first keeps a concurrent unsubscribe from nulling it between
			// the check and the call.
			EventHandler temp = MailBoxStatusChanged;
			if (temp != null)
			{
				temp(this, EventArgs.Empty);
			}
			if (mailBoxForm != null && mailBoxForm.Visible)
			{
				MethodInvoker update = delegate
				{
					mailBoxForm.UpdateHeight();
					setFormLocation(null);
					mailBoxForm.ResetTimer();
				};
				// Changes can come from any thread, so the layout update is posted to the form's
				// thread when needed.
				if (mailBoxForm.InvokeRequired) mailBoxForm.BeginInvoke(update);
				else update();
			}
		}

		public void CloseMailBox(bool removeMessages = true)
		{
			if (mailBoxForm != null && mailBoxForm.Visible)
			{
				mailBoxForm.Close(removeMessages);
			}
		}

		public void ShowMailBox(Form mainWindow, int statusStripHeight)
		{
			// A closed reader form is disposed, so a new instance is created for the next show.
			if (mailBoxForm == null || mailBoxForm.IsDisposed)
			{
				mailBoxForm = new MailReaderForm();
			}
			if (mailBoxForm.Visible) return;  //Már meg van jelenítve az üzenetek ablaka.

			if (popupForm != null && popupForm.Visible)
			{
				popupForm.Close();
			}

			this.statusStripHeight = statusStripHeight;

			mailBoxForm.TopLevel = true;
			mailBoxForm.Owner = mainWindow;
			mailBoxForm.UpdateHeight();
			setFormLocation(mainWindow);
			// Removing the handlers before adding them keeps repeated Show calls from attaching
			// them twice.
			mainWindow.Resize -= mainWindow_Resize;
			mainWindow.LocationChanged -= mainWindow_LocationChanged;
			mainWindow.Resize += mainWindow_Resize;
			mainWindow.LocationChanged += mainWindow_LocationChanged;
			mailBoxForm.Show(mainWindow);
		}

		public void ShowPopupForm(Form mainWindow, int statusStripHeight)
		{
			if (!UserApplicationData.Instance.ShowMailBoxPopup) return;

			//Ha meg van nyitva az üzeneteket megjelenítő ablak, nem jeleníthetünk meg a kis "popupot".
			if (mailBoxForm != null && !mailBoxForm.IsDisposed) return;

			if (popupForm == null || popupForm.IsDisposed)
			{
				popupForm = new MailBoxPopupForm();
				popupForm.Closed += popupForm_Closed;
			}

			this.statusStripHeight = statusStripHeight;
			setFormLocation(mainWindow);
			popupForm.TopLevel = true;

			popupForm.Owner = mainWindow;
			mainWindow.Resize -= mainWindow_Resize;
			mainWindow.LocationChanged -= mainWindow_LocationChanged;
			mainWindow.Resize += mainWindow_Resize;
			mainWindow.LocationChanged += mainWindow_LocationChanged;

			string message;
			lock (syncObject)
			{
				// One message is shown as its own text. Otherwise the localized format string gets
				// the message count.
				message = messages.Count == 1 ? messages[0].Text : String.Format(
					RentaZoResourceManager.Instance.GetString("RentaZo.Controls.MailBox.NewMessages"), messages.Count);
			}
			popupForm.ShowPopUp(mainWindow, message);
		}

		private void popupForm_Closed(object sender, EventArgs e)
		{
			/*A kis ablak csak egy arrol szol, hogy van uj mailunk 
			 * (ilyenkor IsAnyNewMessage igaz)
			 * Ha manualisan nyilik meg a mailbox, akkor ugyanigy le kell kerni, 
			 * az esemenyt mar nem biztos, hogy a kis uzenet okozta (valoban nem)
			 */
			IsAnyNewMessage = false;
		}

		public bool MailBoxIsDisplayed
		{
			get { return mailBoxForm != null && mailBoxForm.Visible; }
		}

		private void mainWindow_LocationChanged(object sender, EventArgs e)
		{
			setFormLocation((Form)sender);
		}

		private void mainWindow_Resize(object sender, EventArgs e)
		{
			setFormLocation((Form)sender);
		}

		/// <summary>
		/// Paramterz: Just in that case, when the mainWindow os passed over as a parameter!
		/// </summary>
		/// <param name="mainWindow"></param>
		private void setFormLocation(Form mainWindow)
		{
			// The reader height is scaled by DPI. For example, with DpiX 144 the divider is 1.5,
			// so a 25 px strip becomes 37 and the 7 px gap becomes 10. At 96 DPI, Bottom 800 and
			// form height 300 give y = 800 - 25 - 300 - 7 = 468, and x is always Left + 10.
			if (mailBoxForm != null && !mailBoxForm.IsDisposed)
			{
				if (mainWindow == null)
					mainWindow = mailBoxForm.Owner;
				double resolutionDivider;
				using (Graphics graphics = mailBoxForm.CreateGraphics())
					resolutionDivider = graphics.DpiX / 96;

				mailBoxForm.Location = new Point(mainWindow.Left + 10, mainWindow.Bottom - (int)(statusStripHeight * resolutionDivider) -
					mailBoxForm.Height - (int)(7 * resolutionDivider));
			}
			if (popupForm != null && !popupForm.IsDisposed)
			{
				if (mainWindow == null)
					mainWindow = mailBoxForm.Owner;
				// The popup uses the unscaled strip height and no gap, so its arrow rests on the
				// strip.
				popupForm.Location = new Point(mainWindow.Left + 10, mainWindow.Bottom - statusStripHeight - popupForm.Height);
			}
		}

	}
}
