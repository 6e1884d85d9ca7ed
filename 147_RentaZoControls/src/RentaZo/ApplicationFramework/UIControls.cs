/*
 * Shows an undo or redo drop-down of an IUndoable's most recent actions, at most twenty rows. The
 * rows are drawn with a fixed pool of reused labels. Hovering highlights a leading run of rows,
 * and a click reports how many rows it covers through UndoRedoMany. Two host classes embed the
 * same UserControl, one in a DevExpress popup container and one in a tool strip. UpdateList fills
 * and sizes the control before it is shown.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.XtraBars;

using RentaZo.Common;

using Bridarix.Utils;

namespace RentaZo.ApplicationFramework
{
    internal class RibbonUndoRedoDropDown : PopupControlContainer
    {
        private UndoRedoDropDown undoRedoDropDown;
        public UndoRedoDropDown UndoRedoDropDown
        {
            get { return undoRedoDropDown; }
        }

        public RibbonUndoRedoDropDown()
        {
            undoRedoDropDown = new UndoRedoDropDown();
            this.Controls.Add(undoRedoDropDown);
        }

        /// <summary>
        /// Call after UpdateList: this copies the size UpdateList just fixed onto the popup and
        /// pins the drop-down at the origin so it fills the popup.
        /// </summary>
        public void UpdateUI()
        {
            this.Size = undoRedoDropDown.Size;
            undoRedoDropDown.Location = new Point(0, 0);
        }
    }

    internal class ToolStripUndoRedoDropDown : ToolStripControlHost
    {
        public UndoRedoDropDown UndoRedoDropDown
        {
            get { return this.Control as UndoRedoDropDown; }
        }
        public ToolStripUndoRedoDropDown()
            : base(new UndoRedoDropDown())
        {
        }
    }

    [RentaZo.Utils.Gui.NonLocalized]
    public partial class UndoRedoDropDown : UserControl
    {
        public delegate void UndoRedoManyHandler(int count);
        public event UndoRedoManyHandler UndoRedoMany;
        /// <summary>
        /// Holds the pool labels shown by the last UpdateList in display order, with the most
        /// recent action first. Click and hover both work from their index here.
        /// </summary>
        private List<Label> labels = new List<Label>();
        private bool redo = false;
        /// <summary>
        /// Number of leading rows highlighted, which is also the count shown in lblInfo.
        /// </summary>
        private int hiliteCount = 0;
        private const int width = 350;

        public bool Redo
        {
            set
            {
                redo = value;
            }
        }
        
        public UndoRedoDropDown()
        {
            InitializeComponent();
            this.initReusedLabels();
            // The pool labels and their fonts are released when the control is disposed.
            this.Disposed += (s, e) => this.cleanUpReusedLabels();
        }

        private const int MaxShownLabelCount = 20;
        private Label[] reusedLabelItems;
        private void initReusedLabels()
        {
            this.reusedLabelItems = new Label[MaxShownLabelCount];
            for (int i = 0; i < MaxShownLabelCount; i++)
            {
                Label lbl = new Label();
                lbl.Font = new Font("Segoe UI", this.Font.Size);
                lbl.MouseMove += lbl_MouseMove;
                lbl.Click += lbl_Click;
                lbl.Width = width;
                // Each row gets 20% extra height over its preferred height, and this height also
                // sets the row spacing in UpdateList.
                lbl.Height = (int)(lbl.PreferredHeight * 1.2);
                reusedLabelItems[i] = lbl;
            }
        }
        private void cleanUpReusedLabels()
        {
            for (int i = 0; i < MaxShownLabelCount; i++)
            {
                Label lbl = reusedLabelItems[i];
                Font font = lbl.Font;
                lbl.MouseMove -= lbl_MouseMove;
                lbl.Click -= lbl_Click;
                lbl.Dispose();
                // The font was created for this label in initReusedLabels, so it is disposed after
                // the label.
                font.Dispose();
                reusedLabelItems[i] = null;
            }
        }

        public void UpdateList(IUndoable ctrl)
        {
            // Detaching the previous call's labels lets the same pool entries be placed again
            // without being added twice.
            foreach (Label label in labels)
                this.Controls.Remove(label);
            labels.Clear();

            int labelCount = redo ? ctrl.RedoListLength : ctrl.UndoListLength;

            int top = 0;
            int displayedItems = 0;
            // Walks from the last index down, so the first row is the most recent action. For
            // example, 25 undo items show indexes 24 down to 5.
            for (int i = labelCount - 1; i >= 0 && displayedItems < MaxShownLabelCount; i--, displayedItems++)
            {
                Label lbl = reusedLabelItems[displayedItems];

                lbl.Text = redo ? ctrl.GetRedoListItem(i).DisplayText : ctrl.GetUndoListItem(i).DisplayText;
                
                if (i == labelCount - 1)
                {
                    lbl.BackColor = SystemColors.Highlight;
                    lbl.ForeColor = SystemColors.HighlightText;
                }
                else
                {
                    lbl.BackColor = SystemColors.Window;
                    lbl.ForeColor = SystemColors.WindowText;
                }

                labels.Add(lbl);
                this.Controls.Add(lbl);
                lbl.Location = new Point(0, top);
                top += lbl.Height;
            }

            string msg;
            if (!redo)
            {
                msg = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.UndoNActions");
            }
            else
            {
                msg = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.RedoNActions");
            }
            // A freshly opened list highlights only the first row, so the message counts 1, or 0
            // when the list is empty.
            hiliteCount = labelCount > 0 ? 1 : 0;
            msg = String.Format(msg, hiliteCount);
            lblInfo.Text = msg;

            lblInfo.Width = width;
            // Equal minimum and maximum sizes fix the size, with lblInfo below the stacked rows.
            // For example, three rows of height h give 3h plus lblInfo's height.
            this.MaximumSize = this.MinimumSize = new Size(width, lblInfo.Height + top);
            this.Size = this.MinimumSize;
            lblInfo.Location = new Point(0, this.Height - lblInfo.Height);
        }

        private void lbl_Click(object sender, EventArgs e)
        {
            if (UndoRedoMany == null)
                return;
            // pos is the 1-based row of the clicked label, which is the number of actions passed
            // on. Clicking the third row passes 3.
            int pos = 1;
            foreach (Label lbl in labels)
            {
                if (lbl == sender)
                    break;
                pos++;
            }
            UndoRedoMany(pos);
        }

        private void lbl_MouseMove(object sender, MouseEventArgs e)
        {
            int i;
            for (int k = 0; k != this.labels.Count; k++)
            {
                if (sender == labels[k])
                {
                    hiliteCount = k + 1;
                    break;
                }
            }

            // Starts at 1 because row 0 keeps the highlight set in UpdateList. Hovering the third
            // row gives hiliteCount 3, highlights rows 1 and 2, and resets the rest.
            for (i = 1; i < labels.Count && i < hiliteCount; i++)
            {
                labels[i].BackColor = SystemColors.Highlight;
                labels[i].ForeColor = SystemColors.HighlightText;
            }
            for (; i < labels.Count; i++)
            {
                labels[i].BackColor = SystemColors.Window;
                labels[i].ForeColor = SystemColors.WindowText;
            }

            string msg;
            if (!redo)
            {
                msg = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.UndoNActions");
            }
            else
            {
                msg = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.RedoNActions");
            }
            msg = String.Format(msg, hiliteCount);
            lblInfo.Text = msg;
        }
    }
}
