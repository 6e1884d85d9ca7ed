/*
 * Shows a one-time WPF notification for an edit box, hosted in a WinForms ElementHost that is
 * added to the edit box's parent at the parent's top edge. On the first Show the host is
 * positioned and a 500 ms timer starts; its tick builds the animated balloon. After that, Show and
 * the window activation, resize and move handlers close the balloon and rebuild it without
 * animation at a freshly computed position. Close hides it, and CleanUp removes the host from the
 * parent. No balloon is built while the user setting is off, and once the view model reports it
 * handled, Show unregisters this manager from the store.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.EditBox;
using RentaZo.Controls.WPF.BalloonTip;

namespace RentaZo.Controls.WPF.Configuration.ToggleCase
{
    public class ToggleCaseNotificationManager : IBalloonTipManager
    {
        private Guid documentId;
        private IEditBox editBox;
        private Control editBoxControl;
        private ElementHost ehNotificationControl;
        /// <summary>
        /// Set after the timer has shown the balloon once; from then on Show rebuilds it at once
        /// instead of waiting for the timer.
        /// </summary>
        private bool hasBeenOpened;
        /// <summary>
        /// Gates reopenMessage: Close clears it so later activation or resize events do not bring
        /// the message back, while deactivation leaves it set.
        /// </summary>
        private bool isVisible;
        private ToggleCaseNotificationControl notificationControl;
        private Control parent;
        private Timer timer = new();

        public ToggleCaseNotificationManager(Guid documentId, IEditBox editBox)
        {
            this.documentId = documentId;
            this.editBox = editBox;
            // The edit box must be a Control that already has a parent, because the host is added
            // to that parent during construction.
            editBoxControl = editBox as Control;
            parent = editBoxControl.Parent;

            configureElementHost();
            configureTimer();
        }

        public Guid ObjectId
        {
            get
            {
                return documentId;
            }
        }

        public void CleanUp()
        {
            parent.Controls.Remove(ehNotificationControl);
        }

        public void Close(Guid objectId)
        {
            // Calls for other documents are ignored, so one manager only reacts to its own id.
            if (objectId == documentId)
            {
                notificationControl?.Close();
                isVisible = false;
            }
        }

        public void Show(Guid objectId)
        {
            // If the message has been confirmed in a previous session, unregister the ToggleCaseNotificationManager.
            if (notificationControl != null && notificationControl.ViewModel.IsHandled)
            {
                BalloonTipManagerStore.Unregister(this);
                return;
            }

            isVisible = true;

            if (objectId == documentId)
            {
                if (hasBeenOpened)
                {
                    reopenMessage();
                }
                else
                {
                    relocate();
                    // The first display is delayed by one 500 ms tick after the host has been
                    // placed.
                    timer.Start();
                }
            }
        }

        public void HandleWindowActivated(Form form)
        {
            closeOrReopenMessage(form);
        }

        public void HandleWindowDeactivated()
        {
            // Only the control is closed; isVisible stays true so the next activation rebuilds it.
            notificationControl?.Close();
        }

        public void HandleWindowLocationChange()
        {
            reopenMessage();
        }

        public void HandleWindowResize(Form form)
        {
            closeOrReopenMessage(form);
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            // Stopping first makes the timer one-shot, so the animated balloon is built only once.
            timer.Stop();
            showNotification();
        }

        private void configureTimer()
        {
            timer.Tick += timer_Tick;
            timer.Interval = 500;
        }

        private void configureElementHost()
        {
            ehNotificationControl = new();
            parent.Controls.Add(ehNotificationControl);
        }

        private void relocate()
        {
            // Example: edit box at X=40 in its parent and a notification point at X=120 puts the
            // host at (160, 0), so only the horizontal offset depends on the edit box.
            Point controlPos = new(editBoxControl.Location.X, parent.Location.Y);
            Point editBoxPos = editBox.GetNotificationPos();
            Point controlNewPos = new Point(controlPos.X + editBoxPos.X, 0);

            ehNotificationControl.Location = controlNewPos;
        }

        private void showNotification()
        {
            createBalloon(true);
            hasBeenOpened = true;
        }

        private void createBalloon(bool animate = false)
        {
            // When the setting is off no control is created, notificationControl stays null and
            // later reopen calls return early.
            if (!checkIfMessageHasToBeShown())
            {
                return;
            }

            var viewModel = new ToggleCaseNotificationViewModel();
            notificationControl = new(
                                      viewModel,
                                      animate
                                     );

            ehNotificationControl.Child = notificationControl;
        }

        private bool checkIfMessageHasToBeShown()
        {
            return UserApplicationData.Instance.ShowToggleCaseNotification;
        }

        private void closeOrReopenMessage(Form form)
        {
            // A minimized form, or one that is not the foreground window, only closes the balloon;
            // otherwise it is rebuilt in place.
            if (form.WindowState == FormWindowState.Minimized || !NativeMethods.IsActive(form.Handle))
            {
                notificationControl?.Close();
                return;
            }

            reopenMessage();
        }

        private void reopenMessage()
        {
            // A rebuild only happens for a balloon that is meant to be visible and is still
            // attached to the host.
            if (!isVisible || notificationControl == null || ehNotificationControl?.Child == null)
            {
                return;
            }

            try
            {
                notificationControl.Close();
                ehNotificationControl.Child = null;
                notificationControl = null;
            }
            catch (NullReferenceException)
            {
                // The user has probably clicked the confirmation button which causes the message to close.
            }

            // Rebuilt without animation and then repositioned, because the edit box or parent may
            // have moved or resized.
            createBalloon();
            relocate();
        }

        private static class NativeMethods
        {
            [DllImport("user32.dll")]
            private static extern IntPtr GetForegroundWindow();

            public static bool IsActive(IntPtr handle)
            {
                // Any other foreground window, including a child form of this one, makes this
                // false.
                IntPtr activeWindow = GetForegroundWindow();
                return activeWindow == handle;
            }
        }
    }
}
