/*
 * Keeps a static registry that pairs each balloon tip manager with the form found for the
 * registering thread, and relays that form's Activated, Deactivate, LocationChanged and Resize
 * events to the managers paired with it. Register subscribes to a form only the first time it is
 * seen, tracking it in the forms set, then appends an observer. Show, Close and
 * RemoveObjectsWithId pass an object id to the registered managers. CleanUp detaches the handlers,
 * cleans up every manager and starts both collections empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace RentaZo.Controls.WPF.BalloonTip
{
    public static class BalloonTipManagerStore
    {
        public static void CleanUp()
        {
            // Handlers must be detached while forms still lists every subscribed form; replacing
            // the set first would leave them attached with no reference left to remove them.
            removeFormEventHandlers();

            forms = new HashSet<Form>();

            foreach (var observer in observers)
            {
                observer.Manager.CleanUp();
            }
            
            // The list is replaced after the loop rather than cleared inside it, because changing
            // a List during foreach throws.
            observers = new List<Observer>();
        }

        public static void Close(Guid objectId)
        {
            foreach (var observer in observers)
            {
                observer.Manager.Close(objectId);
            }
        }

        public static IBalloonTipManager GetManager(Guid objectId)
        {
            // SingleOrDefault returns null when no manager has the id and throws
            // InvalidOperationException when two or more do, so ids must be unique among
            // registered managers.
            return observers.SingleOrDefault(o => o.Manager.ObjectId == objectId)?.Manager;
        }

        public static void Register(IBalloonTipManager manager)
        {
            var parentForm = ThreadParentFormHelper.CurrentThreadsParentForm.AsForm();

            // Several managers on the same form share one set of handlers, since a form already in
            // forms is not subscribed again.
            registerWindowEventHandlers(parentForm);
            
            observers.Add(new Observer(parentForm, manager));
        }

        public static void RemoveObjectsWithId(Guid objectId)
        {
            // ToList copies the matches first, so observers can be modified inside the loop
            // without breaking enumeration.
            var removedManagers = observers.Where(o => o.Manager.ObjectId == objectId)
                                           .ToList();

            foreach (var removedManager in removedManagers)
            {
                removedManager.Manager.Close(objectId);
                removedManager.Manager.CleanUp();
                
                // Each removed manager is closed and cleaned up before it leaves the list.
                observers.Remove(removedManager);
            }
        }

        public static void Show(Guid objectId)
        {
            foreach (var observer in observers)
            {
                observer.Manager.Show(objectId);
            }
        }

        public static void Unregister(IBalloonTipManager manager)
        {
            // Throws if the same manager instance was registered more than once.
            var observer = observers.SingleOrDefault(o => o.Manager == manager);
            if (observer != null)
            {
                observers.Remove(observer);
            }
        }
        
        
        private static void onWindowActivated(object sender, EventArgs e)
        {
            // Only observers registered under the form that raised the event react, so the cast of
            // sender matches their Window.
            foreach (var observer in observers.Where(d => d.Window == sender))
            {
                observer.Manager.HandleWindowActivated((Form)sender);
            }
        }

        private static void onWindowDeactivated(object sender, EventArgs e)
        {
            foreach (var observer in observers.Where(d => d.Window == sender))
            {
                observer.Manager.HandleWindowDeactivated();
            }
        }

        private static void onWindowLocationChange(object sender, EventArgs e)
        {
            foreach (var observer in observers.Where(d => d.Window == sender))
            {
                observer.Manager.HandleWindowLocationChange();
            }
        }

        private static void onWindowResize(object sender, EventArgs e)
        {
            foreach (var observer in observers.Where(d => d.Window == sender))
            {
                observer.Manager.HandleWindowResize((Form)sender);
            }
        }

        private static void removeFormEventHandlers()
        {
            foreach (var form in forms)
            {
                form.Activated -= onWindowActivated;
                form.Deactivate -= onWindowDeactivated;
                form.LocationChanged -= onWindowLocationChange;
                form.Resize -= onWindowResize;
            }
        }

        private static void registerWindowEventHandlers(Form form)
        {
            if (forms.Contains(form))
            {
                return;                
            }
            
            form.Activated += onWindowActivated;
            form.Deactivate += onWindowDeactivated;
            form.LocationChanged += onWindowLocationChange;
            form.Resize += onWindowResize;

            forms.Add(form);
        }

        /// <summary>
        /// Every form subscribed so far, which removeFormEventHandlers walks to unsubscribe.
        /// </summary>
        private static HashSet<Form> forms = new HashSet<Form>();
        private static List<Observer> observers = new List<Observer>();

        private class Observer
        {
            public IBalloonTipManager Manager;
            public Form Window;

            public Observer(Form window, IBalloonTipManager manager)
            {
                Window = window;
                Manager = manager;
            }
        }
    }
}
