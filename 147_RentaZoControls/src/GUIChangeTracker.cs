/*
 * Routes GUI refresh notifications to controls registered per category, through one shared
 * instance that Instance creates lazily under a lock. Controls register with AddListener for each
 * category they want, and FireGUIChangedEvent calls them when that category is raised. Firing All
 * raises each other category in turn. SuspendEvent and ResumeEvent bracket work during which a
 * category's events are skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Controls
{
    public class GUIChangeTracker
    {

        private static GUIChangeTracker instance;

        /// <summary>
        /// Indexed by a category's integer value. Each list holds a control at most once, because
        /// AddListener checks before adding.
        /// </summary>
        protected List<UpdatableOnEvent>[] listenerControls;

        /// <summary>
        /// Can hold the same category more than once, so two SuspendEvent calls need two
        /// ResumeEvent calls before that category fires again.
        /// </summary>
        private List<GUIRefreshCategories> suspendedCategories;

        public static GUIChangeTracker Instance
        {
            get
            {
                lock (syncRoot)
                {
                    if (instance == null)
                        instance = new GUIChangeTracker();
                    return instance;
                }
            }
        }

        public GUIChangeTracker()
        {
            // One list per category value.
            listenerControls = new List<UpdatableOnEvent>[Enum.GetValues(typeof(GUIRefreshCategories)).Cast<int>().Max() + 1];
            suspendedCategories = new List<GUIRefreshCategories>();

            // If the largest category value is 5, the array has six slots, and each gets an empty
            // list so later indexing never meets null.
            for (int i = 0; i < listenerControls.Length; i++)
                listenerControls[i] = new List<UpdatableOnEvent>();
        }

        public void AddListener(GUIRefreshCategories cat, UpdatableOnEvent ctrl)
        {
            if (listenerControls[(int)cat].Contains(ctrl))
                return;
            listenerControls[(int)cat].Add(ctrl);
        }

        /// <summary>
        /// Removes the control from every category and returns true if it was found in at least
        /// one.
        /// </summary>
        public bool RemoveListener(UpdatableOnEvent ctrl)
        {
            bool retVal = false;
            for (int i = 0; i < listenerControls.Length; i++)
            {
                if (listenerControls[i].Contains(ctrl))
                {
                    listenerControls[i].Remove(ctrl);
                    retVal = true;
                }
            }
            return retVal;
        }

        public void FireGUIChangedEvent(GUIRefreshCategories cat, Guid param = default(Guid), object eventArg = null)
        {
            // All fans out to every other distinct category, each checked against suspension on
            // its own, so suspending All does not stop this path.
            if (cat == GUIRefreshCategories.All)
            {
                foreach (GUIRefreshCategories each in Enum.GetValues(typeof(GUIRefreshCategories)).Cast<GUIRefreshCategories>().Distinct().Where(c => c != cat))
                    FireGUIChangedEvent(each, param, eventArg);
                return;
            }
            // Suspended events are dropped, not queued, so nothing is replayed on ResumeEvent.
            if (suspendedCategories.Contains(cat))
            {
                return;
            }

            // Listeners are called synchronously in registration order; the loop runs over a
            // snapshot, so a handler that adds or removes a listener for this same category
            // takes effect from the next event.
            foreach (UpdatableOnEvent control in listenerControls[(int)cat].ToList())
            {
                control.HandleUpdateGUIEvent(cat, param, eventArg);
            }
        }

        public void SuspendEvent(GUIRefreshCategories cat)
        {
            suspendedCategories.Add(cat);
        }

        public void ResumeEvent(GUIRefreshCategories cat)
        {
            suspendedCategories.Remove(cat);
        }

        /// <summary>
        /// Guards only the lazy creation in Instance. Listener and suspension lists are not locked.
        /// </summary>
        private static readonly object syncRoot = new object();

    }
}
