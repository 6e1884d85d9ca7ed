/*
 * Sortable, serializable list of UserInfo; lookups by name or Sid scan from the start and act on
 * the first match.
 */
using System;
using System.Collections.Generic;
using RentaZo.Common.Data;

namespace RentaZo.Networking.Common.Security
{
    [Serializable]
    public class UserInfoCollection : SortableBindingList<UserInfo>
    {
        /// <summary>
        /// Calls Clone on each item, in index order, to fill a new collection.
        /// </summary>
        public UserInfoCollection Clone()
        {
            UserInfoCollection collection = new UserInfoCollection();
            for (int idx = 0; idx < Count; ++idx)
                collection.Add(this[idx].Clone());
            return collection;
        }

        public UserInfo this[string username]
        {
            get
            {
                // Uses string ==, which is ordinal and case-sensitive; returns null when no name
                // matches.
                foreach (UserInfo ui in this)
                {
                    if (ui.UserName == username)
                        return ui;
                }
                return null;
            }
        }

        public bool Contains(Sid sid)
        {
            foreach (UserInfo ui in this)
            {
                if (ui.Sid == sid)
                    return true;
            }
            return false;
        }

        public void RemoveBySID(Sid sid)
        {
            foreach (UserInfo ui in this)
            {
                if (ui.Sid == sid)
                {
                    // Returning right after Remove keeps the foreach from moving on over the list
                    // it has just changed.
                    this.Remove(ui);
                    return;
                }
            }
        }

        public Sid[] GetSidList()
        {
            Sid[] ti = new Sid[Count];
            for (int count = 0; count < Count; ++count)
            {
                ti[count] = this[count].Sid;
            }
            return ti;
        }

        public void Append(UserInfoCollection userInfos)
        {
            // Adds items in order, with no Clone and no duplicate check.
            foreach (UserInfo v in userInfos)
            {
                Add(v);
            }
        }

        public void Remove(Predicate<UserInfo> predicate)
        {
            // idx advances only when nothing is removed, as RemoveAt shifts later items down: in
            // [a, b, c] with a and b matching, both go at idx 0, leaving [c].
            for (int idx = 0; idx < Count;)
            {
                if (predicate(this[idx]))
                    RemoveAt(idx);
                else idx++;
            }
        }

        public UserInfoCollection()
        {
        }

        public UserInfoCollection(IEnumerable<UserInfo> users)
        {
            foreach (var user in users)
            {
                Add(user);
            }
        }
    }
}
