/*
 * Attribute for properties that holds a column type plus read-only and resizable flags; all three
 * are set once in the constructor and exposed only through getters.
 */
using System;

namespace RentaZo.Project
{
    [AttributeUsage(AttributeTargets.Property)]
    public class GridColumnAttribute : Attribute
    {
        private ColumnType type;
        private bool readOnly;
        private bool resizeable;
        
        /// <summary>
        /// With this two-argument form the column is always resizable; use the three-argument form
        /// with false to turn resizing off.
        /// </summary>
        public GridColumnAttribute(ColumnType type, bool readOnly)
        {
            this.type = type;
            this.readOnly = readOnly;
            this.resizeable = true;
        }

        public GridColumnAttribute(ColumnType type, bool readOnly, bool resizeable)
        {
            this.type = type;
            this.readOnly = readOnly;
            this.resizeable = resizeable;
        }

        public ColumnType Type
        {
            get { return this.type; }
        }
        public bool ReadOnly
        {
            get { return this.readOnly; }
        }
        public bool Resizeable
        {
            get { return this.resizeable; }
        }
    }
}
