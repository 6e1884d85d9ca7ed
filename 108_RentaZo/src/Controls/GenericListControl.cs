/*
 * Wraps a GenericListBox in a user control that the designer can host. The list box is docked to
 * fill the control. Its SelectedIndexChanged and RowButtonClick events are raised again from this
 * control, and selection, item count, item data, add, remove, clear and item height calls are
 * passed straight through to it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace RentaZo.Controls
{
    [RentaZo.Utils.Gui.NonLocalized]
    public class GenericListControl<ControlType, DataType> : UserControl
        where ControlType : IInfoRowControl<ControlType, DataType>
        where DataType : class
    {
        /// <summary>
        /// Inner list that holds all rows and selection; this control keeps no item state of its
        /// own.
        /// </summary>
        GenericListBox<ControlType, DataType> lb;
        public GenericListControl()
        {
            // Designer setup runs before the list box is created and added, so the fixed designer
            // size is set first and the docked list then fills it.
            this.InitializeComponent();
            this.lb = new GenericListBox<ControlType, DataType>();

            this.lb.Location = new Point(0, 0);
            this.lb.Dock = DockStyle.Fill;

            this.lb.SelectedIndexChanged += new EventHandler(lb_SelectedIndexChanged);
            this.lb.RowButtonClick += new GenericListBox<ControlType, DataType>.RowActionHandler(lb_RowButtonClick);

            this.Controls.Add(this.lb);
        }

        /// <summary>
        /// Forces a layout pass on the inner list once the control is loaded, so the docked list
        /// takes its final size.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            lb.PerformLayout();
        }

        /// <summary>
        /// Passes on the row index that the inner list found for the clicked row.
        /// </summary>
        void lb_RowButtonClick(int ix)
        {
            if (this.RowButtonClick != null)
                this.RowButtonClick(ix);
        }

        /// <summary>
        /// Raised with this control as sender and null EventArgs, so handlers should not read the
        /// event arguments.
        /// </summary>
        void lb_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.SelectedIndexChanged != null)
                this.SelectedIndexChanged(this, null);
        }

        /// <summary>
        /// Hidden from the property grid and from designer serialization, since the index only has
        /// meaning at run time.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SelectedIndex
        {
            get
            {
                return this.lb.SelectedIndex;
            }
            set
            {
                this.lb.SelectedIndex = value;
            }
        }

        public int ItemCount
        {
            get
            {
                return this.lb.ItemCount;
            }
        }

        /// <summary>
        /// Returns null for an index out of range, as the inner list does.
        /// </summary>
        public DataType GetItemInfo(int ix)
        {
            return this.lb.GetItemInfo(ix);
        }

        public void Clear()
        {
            this.lb.Clear();
        }

        public event EventHandler SelectedIndexChanged;

        public delegate void RowActionHandler(int ix);
        public event RowActionHandler RowButtonClick;

        /// <summary>
        /// New items go to the top of the list and become selected.
        /// </summary>
        public void AddItem(DataType id)
        {
            this.lb.AddItem(id);
        }

        public void RemoveAt(int ix)
        {
            this.lb.RemoveAt(ix);
        }

        /// <summary>
        /// Item heights are read when items are measured, so call this before adding the items that
        /// should get the new height.
        /// </summary>
        public void UpdateItemHeight(int height)
        {
            this.lb.UpdateItemHeight(height);

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "JobListControl";
            this.Size = new System.Drawing.Size(405, 267);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
