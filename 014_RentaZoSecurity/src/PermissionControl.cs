/*
 * Pairs a numeric permission id with its display string, and collects such pairs in a list that
 * offers itself for data binding through IListSource and also allows lookup by id.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;


namespace RentaZo.Security
{
    public class PermissionWithString
    {
        private int            permissionId;
        private string         permissionString;

        public PermissionWithString(int permissionId,string permissionString)
        {
            this.permissionId     = permissionId;
            this.permissionString = permissionString;
        }

        public int PermissionId
        {
            get
            {
                return permissionId;
            }
            set
            {
                permissionId = value;
            }
        }

        public string PermissionString
        {
            get
            {
                return permissionString;
            }
        }
    }

    public class PermissionWithStringList : IListSource
    {
        List<PermissionWithString> items = new List<PermissionWithString>();

        public void Add(PermissionWithString item)
        {
            items.Add(item);
        }

        /// <summary>
        /// Indexes by permission id, not by position. It scans the items in insertion order and
        /// returns the first with a matching id, so a later duplicate is never reached. It throws
        /// ApplicationException when no item matches.
        /// </summary>
        public PermissionWithString this[int permissionId]
        {
            get
            {
                foreach ( PermissionWithString item in items )
                {
                    if ( item.PermissionId == permissionId )
                    {
                        return item;
                    }
                }
                throw new ApplicationException("Permission not found: " + permissionId.ToString());
            }
        }

        #region IListSource

        public bool ContainsListCollection
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Hands out the internal list itself, so changes made through it change this collection.
        /// </summary>
        public System.Collections.IList GetList()
        {
            return items;
        }
        #endregion
    }
}
