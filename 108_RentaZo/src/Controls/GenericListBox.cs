/*
 * Shows a list of hosted row controls, one per data object, on top of an owner-drawn ListBox whose
 * own items are empty strings. AddItem creates a row control from the data, inserts it at index 0
 * and keeps infoRows index-aligned with Items. On each draw, OnDrawItem moves the matching row
 * control onto that item's rectangle. Selection is kept in sync both ways: activating a row sets
 * SelectedIndex, and changing SelectedIndex marks and focuses the matching row. Row button clicks
 * are turned into RowButtonClick with the row index.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Bridarix.Utils;

namespace RentaZo.Controls
{
    internal class GenericListBox<ControlType, DataType> : ListBox
        where ControlType : IInfoRowControl<ControlType, DataType>
        where DataType : class
    {
        /// <summary>
        /// Hidden row control built with a null data object; OnMeasureItem uses its height as the
        /// height of every item.
        /// </summary>
        ControlType riMeasure;

        /// <summary>
        /// Row controls in the same order as Items, so an index means the same row in both lists;
        /// newest rows are at index 0.
        /// </summary>
        List<ControlType> infoRows = new List<ControlType>();
        public GenericListBox()
        {
            // At design time the constructor stops here, so riMeasure stays null and DrawMode is
            // not set.
            if (DesignHelper.IsDesigning()) return;

            this.DrawMode = DrawMode.OwnerDrawVariable;
            // ConstructionHelper is given the DataType constructor signature and a single null
            // argument for the template row.
            this.riMeasure = (ControlType)ConstructionHelper.ConstructObject(typeof(ControlType), new Type[] { typeof(DataType) }, new object[] { null });
            (this.riMeasure as Control).BackColor = Color.Red;
            this.Controls.Add(this.riMeasure as Control);
            (this.riMeasure as Control).Visible = false;
        }



        /// <summary>
        /// Always reports OwnerDrawVariable and ignores the value it is given, because positioning
        /// the row controls depends on OnMeasureItem and OnDrawItem being raised.
        /// </summary>
        public override DrawMode DrawMode
        {
            get { return DrawMode.OwnerDrawVariable; }
            set { base.DrawMode = DrawMode.OwnerDrawVariable; }
        }

        public int ItemCount
        {
            get
            {
                return this.infoRows.Count;
            }
        }

        /// <summary>
        /// Returns null for an index out of range instead of throwing.
        /// </summary>
        public DataType GetItemInfo(int ix)
        {
            if (ix < 0 || ix >= this.infoRows.Count) return null;

            return this.infoRows[ix].Info;
        }

        /// <summary>
        /// Unhooks the row's events before removing and disposing it, so a disposed row no longer
        /// calls back into this list.
        /// </summary>
        void wireDownInfoRow(ControlType irc)
        {
            irc.Activated -= new RowEventHandler<ControlType>(irc_Activated);
            irc.ButtonClicked -= new RowEventHandler<ControlType>(irc_ButtonClicked);

            this.Controls.Remove(irc as Control);
            (irc as Control).Dispose();
        }

        public void Clear()
        {
            this.Items.Clear();
            foreach (ControlType irc in this.infoRows)
                wireDownInfoRow(irc);

            this.infoRows.Clear();
        }

        public delegate void RowActionHandler(int ix);
        public event RowActionHandler RowButtonClick;

        /// <summary>
        /// The row is removed from both lists at the same index to keep them aligned.
        /// </summary>
        public void RemoveAt(int ix)
        {
            wireDownInfoRow(this.infoRows[ix]);

            this.infoRows.RemoveAt(ix);
            this.Items.RemoveAt(ix);

            // Selection moves to the row that slid into the removed slot or, if the last row was
            // removed, to the new last row. Example: with 3 rows, removing index 2 leaves 2 rows
            // and selects index 1. An emptied list gets no selection.
            if (ix < this.Items.Count)
                this.SelectedIndex = ix;
            else if (this.Items.Count > 0)
                this.SelectedIndex = this.Items.Count - 1;

            this.Invalidate();
        }

        public void AddItem(DataType id)
        {
            // The empty string only reserves an item slot; the row control supplies what the user
            // sees.
            this.Items.Insert(0, "");
            ControlType irc = (ControlType)ConstructionHelper.ConstructObject(typeof(ControlType), new Type[] { typeof(DataType) },
                new object[] { id });

            (irc as Control).TabStop = false;
            irc.Selected = false;
            this.Controls.Add(irc as Control);

            this.infoRows.Insert(0, irc);

            #region Event hooking

            irc.Activated += new RowEventHandler<ControlType>(irc_Activated);
            irc.ButtonClicked += new RowEventHandler<ControlType>(irc_ButtonClicked);

            #endregion

            // Selects and focuses the new row, which is now at index 0.
            this.irc_Activated(irc);

            this.Invalidate();
        }

        void irc_ButtonClicked(ControlType sender)
        {
            if (this.RowButtonClick == null) return;
            // Finds the sender's index by comparing references as Control, so the reported index
            // stays correct after inserts and removals.
            for (int i = 0; i != this.infoRows.Count; i++)
                if (this.infoRows[i] as Control == sender as Control)
                {
                    this.RowButtonClick(i);
                    break;
                }
        }

        /// <summary>
        /// Sets SelectedIndex to the activated row, then marks only that row as selected and gives
        /// it focus.
        /// </summary>
        void irc_Activated(ControlType sender)
        {
            int index = this.infoRows.IndexOf(sender);
            if (index != this.SelectedIndex)
                this.SelectedIndex = index;

            for (int i = 0; i != this.infoRows.Count; i++)
            {
                ControlType irc = this.infoRows[i];
                irc.Selected = (i == this.SelectedIndex);
            }

            //just in case if item selection changed before
            //irc is created
            (this.infoRows[this.SelectedIndex] as Control).Focus();
        }

        /// <summary>
        /// Covers selection changes made through the ListBox itself, such as keyboard navigation or
        /// setting SelectedIndex from code.
        /// </summary>
        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);

            for (int i = 0; i != this.infoRows.Count; i++)
            {
                ControlType irc = this.infoRows[i];
                irc.Selected = (i == this.SelectedIndex);
                if (i == this.SelectedIndex)
                {
                    (this.infoRows[this.SelectedIndex] as Control).Focus();
                }
            }
        }


        /// <summary>
        /// Does not paint the item; it places the row control over the item's rectangle, sizes it
        /// to the item's width and brings it to the front.
        /// </summary>
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            if (DesignHelper.IsDesigning()) return;

            base.OnDrawItem(e);
            if (e.Index < 0 || e.Index >= this.Items.Count) return;

            //only used to position the Control on customized item areas
            Rectangle r = this.GetItemRectangle(e.Index);
            (this.infoRows[e.Index] as Control).Location = r.Location;
            (this.infoRows[e.Index] as Control).Width = r.Width;

            (this.infoRows[e.Index] as Control).BringToFront();

            (this.infoRows[e.Index] as Control).Invalidate();
        }

        /// <summary>
        /// The template is given the list's width before its height is read, so every item gets the
        /// template's height.
        /// </summary>
        protected override void OnMeasureItem(MeasureItemEventArgs e)
        {
            base.OnMeasureItem(e);
            (this.riMeasure as Control).Width = this.Width;
            e.ItemHeight = (this.riMeasure as Control).Height;
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            for (int i = 0; i != this.infoRows.Count; i++)
            {
                (this.infoRows[i] as Control).Width = this.GetItemRectangle(i).Width;
            }
        }
        /// <summary>
        /// Changes the template height that OnMeasureItem reads; item heights are read when
        /// MeasureItem is raised, usually as items are added.
        /// </summary>
        public void UpdateItemHeight(int height)
        {
            riMeasure.Height = height;

        }
        const int WM_ERASEBKGND = 0x0014;
        const int WM_VSCROLL = 0x0115;
        /// <summary>
        /// Scrolling moves the item rectangles, so the list is invalidated to redraw and reposition
        /// the row controls in OnDrawItem.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_VSCROLL)
                this.Invalidate();
            base.WndProc(ref m);
        }

        /// <summary>
        /// Invalidates before wheel scrolling for the same reason as WM_VSCROLL in WndProc.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            this.Invalidate();
            base.OnMouseWheel(e);
        }
    }
}
