using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using Bridarix.Utils;
using System;

namespace RentaZo.Controls
{
    /// <summary>
    /// Class to communicate with the main window.
    /// </summary>
    public static class ParentFormManager
    {
        /// <summary>
        /// Contains all forms, which has a parent
        /// </summary>
        private static ConcurrentDictionary<Guid, IParentForm> openedForms = new ConcurrentDictionary<Guid, IParentForm>();

        /// <summary>
        /// Used when closing all windows;
        /// </summary>
        private static AutoResetEvent allWindowClosed = new AutoResetEvent(false);

        /// <summary>
        /// Set to true when closing all windows
        /// </summary>
        private static bool closingAllWindows = false;

        private static IParentForm lastActivatedForm = null;

        /// <summary>
        /// Returns the last activated parent form
        /// </summary>
        public static IParentForm LastActivatedForm
        {
            get
            {
                return lastActivatedForm;
            }
        }

        /// <summary>
        /// Makes the form the last activated one now (it is being shown) and each time it is activated again.
        /// </summary>
        internal static void TrackActivation(IParentForm parentForm, Action<EventHandler> activated)
        {
            lastActivatedForm = parentForm;
            activated((sender, e) => lastActivatedForm = parentForm);
        }

        /// <summary>
        /// Returns the form registered with the specified id, or null if there is none.
        /// </summary>
        public static IParentForm GetOpenedForm(Guid id)
        {
            IParentForm f;
            if (openedForms.TryGetValue(id, out f))
            {
                return f;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Determines whether any windows are opened
        /// </summary>
        /// <returns>True, if any parent forms are opened, else false</returns>
        public static bool IsAnyParentFormOpen()
        {
            return openedForms.Count > 0;
        }

        /// <summary>
        /// Returns true, if a form with the specified id is registered.
        /// </summary>
        /// <param name="id">Parent ID</param>
        /// <returns></returns>
        public static bool IsFormOpenedOnUI(Guid id)
        {
            return openedForms.ContainsKey(id);
        }

        /// <summary>
        /// Selects the specified form. If the window was minimized, it gets restored first.
        /// </summary>
        public static void ActivateForm(Guid id)
        {
            // An unregistered id is ignored. The work is queued on the form's own thread, so this
            // returns before the window is restored or activated.
            if (IsFormOpenedOnUI(id))
            {
                IParentForm form = openedForms[id];

                form.AsyncInvoke(() =>
                {
                    // Restored before Activate so that a minimized window comes back into view
                    // when it is selected.
                    if (form.WindowState == FormWindowState.Minimized)
                    {
                        form.WindowState = FormWindowState.Normal;
                    }
                    form.Activate();
                });
            }
        }

        public static void CloseAllParentForms()
        {
            closingAllWindows = true;

            // Entries without a form are removed here, since no form would unregister them.
            foreach (KeyValuePair<Guid, IParentForm> entry in openedForms)
            {
                if (entry.Value == null)
                {
                    IParentForm removed;
                    openedForms.TryRemove(entry.Key, out removed);
                }
            }

            // Copied to a list so that entries removed by UnregisterForm while the forms close do
            // not disturb the loop.
            List<IParentForm> forms = new List<IParentForm>(openedForms.Values);
            foreach (IParentForm form in forms)
            {
                // An entry can be null when RegisterForm was given a null Form, because
                // CreateParentForm returns null for it.
                if (form != null)
                {
                    form.SyncInvoke(delegate
                    {
                        form.Close();
                    });
                }
            }
            // Blocks until UnregisterForm has removed the last entry; closing a form does not
            // release the wait by itself. It is skipped when nothing was registered, since no
            // signal would come.
            if (forms.Count > 0)
            {
                allWindowClosed.WaitOne();
            }
            closingAllWindows = false;
        }

        /// <summary>
        /// Registers a form so the form manager can manage it.
        /// </summary>
        /// <param name="form"></param>
        public static bool RegisterForm(Form form, Guid id)
        {
            IParentForm newForm = ParentForm.CreateParentForm(form, id);
            // Returns false when the id is already taken. The existing entry is kept and the new
            // wrapper is not stored.
            if (!openedForms.ContainsKey(id))
            {
                bool added = openedForms.TryAdd(id, newForm);                
                if (added) TrackActivation(newForm, h => form.Activated += h);
                return added;       
            }
            return false;
        }

        public static void UnregisterForm(Guid id)
        {
            IParentForm parentForm;
            // Unregistering an id that is not present throws, and that includes a second call for
            // the same id.
            if (!openedForms.TryRemove(id, out parentForm))
            {
                throw new ApplicationException("rentaZo was not able to remove a ParentForm.");
            }

            if (closingAllWindows)
            {
                if (openedForms.Count == 0)
                {
                    allWindowClosed.Set();
                }
            }

            // Once the last entry is gone and the main form is hidden, that form is closed on its
            // own thread through AsyncInvoke.
            if (openedForms.Count == 0 && !ThreadParentFormHelper.ApplicationMainForm.Visible)
            {
                ThreadParentFormHelper.ApplicationMainForm.AsyncInvoke(ThreadParentFormHelper.ApplicationMainForm.Close);
            }
        }

        /// <summary>
        /// Registers a window so the form manager can manage it.
        /// </summary>
        /// <param name="window"></param>
        public static bool RegisterForm(System.Windows.Window window, Guid id)
        {
            IParentForm newForm = new ParentWindow(window, id);
            if (!openedForms.ContainsKey(id))
            {
                bool added = openedForms.TryAdd(id, newForm);
                if (added) TrackActivation(newForm, h => window.Activated += h);
                return added;
            }
            return false;
        }
    }
}
