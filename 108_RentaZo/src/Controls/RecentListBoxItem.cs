/*
 * Stores an identifier, a title and a description for one list entry, and raises ItemChanged with
 * the item itself after each change. Each assignment through Title, Description or Guid, and each
 * call to Set, notifies listeners even when the value is unchanged; only Visible compares first.
 */
using System;

namespace RentaZo.Controls
{
    public class RecentListBoxItem
    {
        protected string description;

        protected Guid guid;

        protected string title;

        protected string resourceDescription;

        public event Action<RecentListBoxItem> ItemChanged;

        public Guid Guid
        {
            get
            {
                return guid;
            }
            set
            {
                guid = value;
                fireItemChangedEvent();
            }
        }

        public virtual string Description
        {
            get
            {
                return description;
            }
            set
            {
                description = value;
                fireItemChangedEvent();
            }
        }

        /// <summary>
        /// True when the title is null or empty, or when the guid is Guid.Empty; a title of "A"
        /// with a non-empty guid gives false.
        /// </summary>
        public virtual bool IsEmpty
        {
            get
            {
                if (!string.IsNullOrEmpty(title))
                {
                    return guid == default(Guid);
                }

                return true;
            }
        }

        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                title = value;
                fireItemChangedEvent();
            }
        }

        public bool Visible
        {
            get
            {
                return visible;
            }
            set
            {
                // Skips the event on an unchanged value, so setting true on a new item notifies no
                // one.
                if (visible != value)
                {
                    visible = value;
                    fireItemChangedEvent();
                }
            }
        }

        protected bool visible = true;

        /// <summary>
        /// Base version reports every command id as enabled; a subclass may override it.
        /// </summary>
        public virtual bool IsCommandEnabled(int id)
        {
            return true;
        }

        /// <summary>
        /// Writes the fields directly, bypassing the setters, so listeners get one event instead of
        /// three.
        /// </summary>
        public void Set(Guid guid, string name, string serverAddress)
        {
            this.guid = guid;
            title = name;
            description = serverAddress;
            fireItemChangedEvent();
        }

        protected void fireItemChangedEvent()
        {
            // Guards against having no subscribers, since invoking a null delegate throws.
            if (ItemChanged != null)
            {
                ItemChanged(this);
            }
        }
    }
}
