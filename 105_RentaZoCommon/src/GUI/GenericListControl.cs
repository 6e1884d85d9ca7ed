/*
 * Wraps a GenericListBox in a user control so it can be placed like any other control. The
 * constructor runs InitializeComponent, then builds the inner list and adds it. The list's
 * selection and row-button events are re-raised as this control's own events. The list members
 * pass every call straight through to the inner list, which holds all item state.
 */
using System;
using System.Windows.Forms;
using RentaZo.MTInterfaces;
using System.ComponentModel;
using System.Drawing;
using RentaZo.Controls;

namespace RentaZo.Common.GUI
{
    [RentaZoLocalized()]
    public class GenericListControl<ControlType, DataType> : UserControl
        where ControlType : RentaZo.Controls.IInfoRowControl<ControlType, DataType>
        where DataType : class
    {
        private GenericListBox<ControlType, DataType> lb;

        private IContainer components = null;

        public GenericListControl()
        {
            InitializeComponent();
            // The inner list sits at the origin and is docked to fill, so it always covers the
            // whole control and resizes with it.
            lb = new GenericListBox<ControlType, DataType>();
            lb.Location = new Point(0, 0);
            lb.Dock = DockStyle.Fill;
            lb.SelectedIndexChanged += new EventHandler(lb_SelectedIndexChanged);
            // A row-button click is re-raised with the same row index the inner list reported.
            lb.RowButtonClick += new GenericListBox<ControlType,DataType>.RowActionHandler(lb_RowButtonClick);
            Controls.Add(lb);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The base Load handlers run first, then the inner list is laid out.
            lb.PerformLayout();
        }

        void lb_RowButtonClick(int ix) {
            if (RowButtonClick != null) RowButtonClick(ix);
        }

        void lb_SelectedIndexChanged(object sender, EventArgs e) {
            // Handlers receive this control as sender, not the inner list, and a null EventArgs,
            // so they must not read e.
            if (SelectedIndexChanged != null) SelectedIndexChanged(this, null);
        }

        /// <summary>
        /// The index is hidden from the designer and the property grid and is not serialized into
        /// designer code, so it only changes at run time.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public int SelectedIndex { 
            get { return lb.SelectedIndex; }
            set { lb.SelectedIndex = value; }
        }

        public int ItemCount {
            get { return lb.ItemCount; }
        }

        public DataType GetItemInfo(int ix)
        {
            return lb.GetItemInfo(ix);
        }

        public void Clear() {
            lb.Clear();
        }

        public void AddItem(DataType id) {
            lb.AddItem(id);
        }

        public void RemoveAt(int ix) {
            lb.RemoveAt(ix);
        }

        protected override void Dispose(bool disposing)
        {
            // components stays null unless designer-created components are assigned, so the check
            // avoids disposing nothing.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "JobListControl";
            this.Size = new Size(405, 267);
            this.ResumeLayout(false);
        }

        public delegate void RowActionHandler(int ix);

        public event EventHandler SelectedIndexChanged;
        public event RowActionHandler RowButtonClick;
    }
}
