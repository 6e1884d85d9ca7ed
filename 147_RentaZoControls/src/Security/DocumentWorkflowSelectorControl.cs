/*
 * Lets the user choose how members of one role are assigned automatically: evenly among selected
 * users, to the first who accepts within a deadline in working hours, or by group sourcing.
 * UpdateContent copies an existing setting into the radio buttons and hour box, and GetContent
 * builds a new setting object from them. workFlowSelectionChanged keeps the hour box enabled only
 * for FirstAccept and raises WorkflowSettingsChanged. SetCaptionAndRoleID should run first, since
 * roleID stays 0 until then and is passed to both GetContent and the event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.Common;
using DesignHelper = RentaZo.Common.DesignHelper;

namespace RentaZo.Controls.Security
{
    /// <summary>
    /// Control for selecting a workflow mode for a language in DocumentWorkflowDialog
    /// </summary>
    public class DocumentWorkflowSelectorControl : UserControl
    {
        /// <summary>
        /// The role ID this DocumentWorkflowSelectorControl belongs to.
        /// </summary>
        private ushort roleID;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.RadioButton rb_SelectedUsers;
        private System.Windows.Forms.RadioButton rb_FirstAccept;
        private System.Windows.Forms.Label lblResponseTime;
        private System.Windows.Forms.NumericUpDown num_ResponsHours;
        private System.Windows.Forms.Label lblWorkingHours;
        private System.Windows.Forms.GroupBox gbWorkflow;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
        private System.Windows.Forms.RadioButton rb_GroupSourcing;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel;

        /// <summary>
        /// Raised with the current roleID and the mode read from the radio buttons. This includes
        /// changes made in code by UpdateContent.
        /// </summary>
        public delegate void WorkflowSettingsChangedDelegate(ushort roleID, ProjectMemberAutoAssignModes assignmode);
        public event WorkflowSettingsChangedDelegate WorkflowSettingsChanged;

        /// <summary>
        /// Initializes a new instance of <see cref="DocumentWorkflowSelectorControl"/>.
        /// </summary>
        public DocumentWorkflowSelectorControl()
        {
            InitializeComponent();
            // At design time, the texts set in InitializeComponent are kept and not localized.
            if (DesignHelper.IsDesigning())
            {
                return;
            }
            ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
        }

        /// <summary>
        /// Set the workflow's text and roleID
        /// </summary>
        /// <param name="text"></param>
        /// <param name="roleID"></param>
        public void SetCaptionAndRoleID(string text, ushort roleID)
        {
            this.gbWorkflow.Text = text;
            this.roleID = roleID;
        }

        /// <summary>
        /// Sets the visibility of GroupSourcing radio button.
        /// </summary>
        /// <param name="visible">Visibility.</param>
        public void SetGroupSourcingVisibility(bool visible)
        {
            // Only hides the button. A GroupSourcing setting loaded by UpdateContent still checks
            // it, and GetContent still returns it.
            rb_GroupSourcing.Visible = visible;
        }

        /// <summary>
        /// Loads data into the the window.
        /// </summary>
        public void UpdateContent(ProjectMemberAutoAssignInfoForRoleAndLang ai)
        {
            // Any mode other than the three handled ones throws. Checking a radio here fires
            // CheckedChanged, so subscribers of WorkflowSettingsChanged are notified.
            switch (ai.AutoAssignMode)
            {
                case ProjectMemberAutoAssignModes.DistributeEvenly:
                    this.rb_SelectedUsers.Checked = true;
                    break;
                case ProjectMemberAutoAssignModes.FirstAccept:
                    this.rb_FirstAccept.Checked = true;
                    break;
                case ProjectMemberAutoAssignModes.GroupSourcing:
                    this.rb_GroupSourcing.Checked = true;
                    break;
                default:
                    throw new Exception("Unexpected case");
            }

            if (ai.AutoAssignMode == ProjectMemberAutoAssignModes.FirstAccept)
            {
                // Relies on FirstAccept data being a ProjectUserFirstAcceptAutoAssignInfo;
                // otherwise the as cast yields null. NumericUpDown throws for values outside its 0
                // to 200 range. For other modes, the box keeps its previous value.
                this.num_ResponsHours.Value = (ai as ProjectUserFirstAcceptAutoAssignInfo).DeadlineInHours;
            }
        }

        /// <summary>
        /// Gets settings specified by the user via UI.
        /// This method doesn't set "TranslatorUsers", it's not filled in automatically when doc is assigned on Users' page, and
        /// it's up to the caller to do these actions.
        /// </summary>
        /// <param name="langCode">RFC-5646 language code</param>
        public ProjectMemberAutoAssignInfoForRoleAndLang GetContent(string langCode)
        {
            // No radio is checked after construction, so calling this before UpdateContent or a
            // user choice reaches the exception below.
            if (rb_SelectedUsers.Checked)
            {
                return new ProjectUserDistributeEvenlyAutoAssignInfo(langCode, roleID, (List<ProjectMemberInfo>)null);
            }
            else if (rb_FirstAccept.Checked)
            {
                // The hour box holds whole numbers from 0 to 200, which fit in ushort, so the cast
                // keeps the value.
                return new ProjectUserFirstAcceptAutoAssignInfo(langCode, roleID, (List<ProjectMemberInfo>)null, (ushort)this.num_ResponsHours.Value);
            }
            else if (rb_GroupSourcing.Checked)
            {
                return new ProjectUserGroupSourcingAutoAssignInfo(langCode, roleID, (List<ProjectMemberInfo>)null);
            }
            else
            {
                throw new Exception("Unexpected case");
            }
        }

        private void workFlowSelectionChanged(object sender, EventArgs e)
        {
            // Each radio's CheckedChanged runs this, so switching from one mode to another can
            // raise the event more than once.
            num_ResponsHours.Enabled = rb_FirstAccept.Checked;

            if (WorkflowSettingsChanged != null)
            {
                // DistributeEvenly is the fallback when neither FirstAccept nor GroupSourcing is
                // checked, including when no radio is checked at all.
                ProjectMemberAutoAssignModes mode = ProjectMemberAutoAssignModes.DistributeEvenly;
                if (this.rb_FirstAccept.Checked)
                {
                    mode = ProjectMemberAutoAssignModes.FirstAccept;
                }
                else if (this.rb_GroupSourcing.Checked)
                {
                    mode = ProjectMemberAutoAssignModes.GroupSourcing;
                }
                WorkflowSettingsChanged(roleID, mode);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// GroupSourcing sits in table row 4, below the hour row in row 3. All three radios share
        /// the workFlowSelectionChanged handler.
        /// </summary>
        private void InitializeComponent()
        {
            this.rb_SelectedUsers = new System.Windows.Forms.RadioButton();
            this.rb_FirstAccept = new System.Windows.Forms.RadioButton();
            this.lblResponseTime = new System.Windows.Forms.Label();
            this.num_ResponsHours = new System.Windows.Forms.NumericUpDown();
            this.lblWorkingHours = new System.Windows.Forms.Label();
            this.gbWorkflow = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.rb_GroupSourcing = new System.Windows.Forms.RadioButton();
            ((System.ComponentModel.ISupportInitialize)(this.num_ResponsHours)).BeginInit();
            this.gbWorkflow.SuspendLayout();
            this.tableLayoutPanel.SuspendLayout();
            this.flowLayoutPanel.SuspendLayout();
            this.SuspendLayout();

            this.rb_SelectedUsers.AutoSize = true;
            this.rb_SelectedUsers.Location = new Point(3, 3);
            this.rb_SelectedUsers.Name = "rb_SelectedUsers";
            this.rb_SelectedUsers.Size = new Size(95, 17);
            this.rb_SelectedUsers.TabIndex = 0;
            this.rb_SelectedUsers.TabStop = true;
            this.rb_SelectedUsers.Text = "Selected users";
            this.rb_SelectedUsers.UseVisualStyleBackColor = true;
            this.rb_SelectedUsers.CheckedChanged += new EventHandler(this.workFlowSelectionChanged);

            this.rb_FirstAccept.AutoSize = true;
            this.rb_FirstAccept.Location = new Point(3, 26);
            this.rb_FirstAccept.Name = "rb_FirstAccept";
            this.rb_FirstAccept.Size = new Size(78, 17);
            this.rb_FirstAccept.TabIndex = 1;
            this.rb_FirstAccept.TabStop = true;
            this.rb_FirstAccept.Text = "FirstAccept";
            this.rb_FirstAccept.UseVisualStyleBackColor = true;
            this.rb_FirstAccept.CheckedChanged += new EventHandler(this.workFlowSelectionChanged);

            this.lblResponseTime.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lblResponseTime.AutoSize = true;
            this.lblResponseTime.Location = new Point(20, 56);
            this.lblResponseTime.Margin = new Padding(20, 10, 3, 0);
            this.lblResponseTime.Name = "lblResponseTime";
            this.lblResponseTime.Size = new Size(173, 13);
            this.lblResponseTime.TabIndex = 2;
            this.lblResponseTime.Text = "Response deadline (working hours)";
            this.lblResponseTime.TextAlign = ContentAlignment.MiddleLeft;

            this.num_ResponsHours.Location = new Point(20, 3);
            this.num_ResponsHours.Margin = new Padding(20, 3, 3, 3);
            this.num_ResponsHours.Maximum = new decimal(new int[] { 200, 0, 0, 0 });
            this.num_ResponsHours.Name = "num_ResponsHours";
            this.num_ResponsHours.Size = new Size(49, 20);
            this.num_ResponsHours.TabIndex = 0;

            this.lblWorkingHours.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.lblWorkingHours.AutoSize = true;
            this.lblWorkingHours.Location = new Point(75, 0);
            this.lblWorkingHours.Name = "lblWorkingHours";
            this.lblWorkingHours.Size = new Size(73, 26);
            this.lblWorkingHours.TabIndex = 1;
            this.lblWorkingHours.Text = "working hours";
            this.lblWorkingHours.TextAlign = ContentAlignment.MiddleLeft;

            this.gbWorkflow.AutoSize = true;
            this.gbWorkflow.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.gbWorkflow.Controls.Add(this.tableLayoutPanel);
            this.gbWorkflow.Dock = DockStyle.Fill;
            this.gbWorkflow.Location = new Point(0, 0);
            this.gbWorkflow.Name = "gbWorkflow";
            this.gbWorkflow.Size = new Size(202, 143);
            this.gbWorkflow.TabIndex = 0;
            this.gbWorkflow.TabStop = false;
            this.gbWorkflow.Text = "Translator workflow";

            this.tableLayoutPanel.AutoSize = true;
            this.tableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel.ColumnCount = 1;
            this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            this.tableLayoutPanel.Controls.Add(this.rb_GroupSourcing, 0, 4);
            this.tableLayoutPanel.Controls.Add(this.rb_SelectedUsers, 0, 0);
            this.tableLayoutPanel.Controls.Add(this.rb_FirstAccept, 0, 1);
            this.tableLayoutPanel.Controls.Add(this.lblResponseTime, 0, 2);
            this.tableLayoutPanel.Controls.Add(this.flowLayoutPanel, 0, 3);
            this.tableLayoutPanel.Dock = DockStyle.Fill;
            this.tableLayoutPanel.Location = new Point(3, 16);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 5;
            this.tableLayoutPanel.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel.Size = new Size(196, 124);
            this.tableLayoutPanel.TabIndex = 0;

            this.flowLayoutPanel.AutoSize = true;
            this.flowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel.Controls.Add(this.num_ResponsHours);
            this.flowLayoutPanel.Controls.Add(this.lblWorkingHours);
            this.flowLayoutPanel.Location = new Point(3, 72);
            this.flowLayoutPanel.Name = "flowLayoutPanel";
            this.flowLayoutPanel.Size = new Size(151, 26);
            this.flowLayoutPanel.TabIndex = 3;

            this.rb_GroupSourcing.AutoSize = true;
            this.rb_GroupSourcing.Location = new Point(3, 104);
            this.rb_GroupSourcing.Name = "rb_GroupSourcing";
            this.rb_GroupSourcing.Size = new Size(96, 17);
            this.rb_GroupSourcing.TabIndex = 4;
            this.rb_GroupSourcing.TabStop = true;
            this.rb_GroupSourcing.Text = "GroupSourcing";
            this.rb_GroupSourcing.UseVisualStyleBackColor = true;
            this.rb_GroupSourcing.CheckedChanged += new EventHandler(this.workFlowSelectionChanged);

            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.gbWorkflow);
            this.Name = "DocumentWorkflowSelectorControl";
            this.Size = new Size(202, 143);
            ((System.ComponentModel.ISupportInitialize)(this.num_ResponsHours)).EndInit();
            this.gbWorkflow.ResumeLayout(false);
            this.gbWorkflow.PerformLayout();
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel.PerformLayout();
            this.flowLayoutPanel.ResumeLayout(false);
            this.flowLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
