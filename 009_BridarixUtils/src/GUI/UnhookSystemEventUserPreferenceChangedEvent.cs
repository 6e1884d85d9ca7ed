namespace Bridarix.Utils.GUI
{
    using System.Collections.Generic;
    using System.Collections;
    using System.Windows.Forms;
    using System.Reflection;
    using System;
    using Microsoft.Win32;

    /// <summary>
    /// This class is a hack to remove dead GUI controls from stuck event
    /// leeching. SysEvents Dispatches all events to GUI Controls stores in 
    /// the system, but these events are stored in a static object so they 
    /// will never be garbage collected.
    /// The _UserPreferenceChangedList holds the invoke info entries of all
    /// the handlers that watch for the system UserPreferenceChanged event.
    /// </summary>
    public class UnhookSystemEventUserPreferenceChangedEvent
    {
        /// <summary>
        /// The list store
        /// </summary>
        private static System.Collections.IList _UserPreferenceChangedList;

        /// <summary>
        /// Removes the pObjectToUnhook from this map if exists
        /// </summary>
        /// <param name="pObjectToUnhook">GUI Control controller</param>
        public static void UnhookObject(object pObjectToUnhook)
        {
            // The list is looked up once and cached. If no UserPreferenceChanged handler was
            // registered at that time, it stays null and the lookup is retried on the next call.
            if (_UserPreferenceChangedList == null)
            {
                getUserPreferenceChangedList();
            }
            searchListAndRemoveEventHandlers(pObjectToUnhook);
        }

        /// <summary>
        /// Get the '_UserPreferenceChangedList' by the type of the list 
        /// elements in the _handlers using reflection
        /// </summary>
        private static void getUserPreferenceChangedList()
        {
            // _handlers and _delegate are non-public fields of SystemEvents and of its invoke info
            // entries, read by name through reflection. A runtime with other field names would not
            // find them.
            const string fieldToGetString = "_handlers";

            var fInfo = typeof(SystemEvents)
                .GetField
                (
                    fieldToGetString,
                    BindingFlags.NonPublic | BindingFlags.Static |
                    BindingFlags.FlattenHierarchy | BindingFlags.GetField
                );
            // Mono's SystemEvents keeps no handler table (it raises no UserPreferenceChanged): nothing to unhook.
            if (fInfo == null)
                return;

            // The dictionary keys are not public, so the list is recognised by the type of its
            // first delegate. An empty list cannot be recognised and is skipped.
            foreach (DictionaryEntry eventHandlerEntry
                    in fInfo.GetValue(null) as IDictionary)
            {
                // get the list of handlers for the event
                IList handlerList = eventHandlerEntry.Value as IList;
                var currentHandler = default(Delegate);

                // if there are no handlers, just go handle the next event, otherwise this would crash!
                if (handlerList.Count > 0 && handlerList[0] != null)
                {
                    // get the Delegate from the SystemEventInvokeInfo object
                    currentHandler = getDelegateFromSystemEventInvokeInfo(handlerList[0]);
                    // we found our event!
                    if (currentHandler is UserPreferenceChangedEventHandler)
                    {
                        _UserPreferenceChangedList = handlerList;
                    }
                }
                // get out if we already retrieved our list
                if (_UserPreferenceChangedList != null)
                {
                    return;
                }
            }        
        }

        /// <summary>
        /// If the pObjectToUnhook is not passed as argument, this funcion
        /// will remove all non static system UserPreferenceChanged event handlers.
        /// Else it just removes the target control from the list
        /// </summary>
        /// <param name="pObjectToUnhook">The target whose handlers are removed, or null for all</param>
        private static void searchListAndRemoveEventHandlers(object pObjectToUnhook)
        {
            if (_UserPreferenceChangedList == null)
            {
                return;
            }

            // Handlers are collected first and removed afterwards, because -= changes the very
            // list being enumerated, and changing it inside the foreach would invalidate the
            // enumeration.
            var listToRemove = new List<UserPreferenceChangedEventHandler>();
            foreach (var systemEventInvokeInfo in _UserPreferenceChangedList)
            {
                var preferenceChangedHandler = getDelegateFromSystemEventInvokeInfo
                        (systemEventInvokeInfo) as UserPreferenceChangedEventHandler;
                if (preferenceChangedHandler != null)
                {
                    // With a null argument every entry matches, including handlers of static
                    // methods, whose Target is null.
                    if (preferenceChangedHandler.Target == pObjectToUnhook || pObjectToUnhook == null)
                    {
                        listToRemove.Add(preferenceChangedHandler);
                    }
                }
            }
            foreach (UserPreferenceChangedEventHandler handler in listToRemove)
            {
                // Removing through the public event lets SystemEvents drop the matching entry from
                // its own list.
                SystemEvents.UserPreferenceChanged -= handler;
            }
        }

        /// <summary>
        /// Helper function to get the handler delegate
        /// </summary>
        /// <param name="pSystemEventInvokeInfo">The info object</param>
        /// <returns>The delegate stored in the info object</returns>
        private static Delegate getDelegateFromSystemEventInvokeInfo(object pSystemEventInvokeInfo)
        {
            return pSystemEventInvokeInfo.GetType().GetField
                        (
                    "_delegate",
                         // non static field, so instance
                      BindingFlags.NonPublic | BindingFlags.Instance |
                         // we are serching for it, so flatten the type
                      BindingFlags.FlattenHierarchy | BindingFlags.GetField
                        )
                        .GetValue(pSystemEventInvokeInfo) as Delegate;
        }
    }
}
