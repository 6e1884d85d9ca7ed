/*
 * Edits a filter configuration inside the shared resource edit form. The resource data, change
 * detection, resource-info change flag and validation all come from converterConfigPanel, so that
 * panel must be assigned before the base form reads any of these members. MakeReadonly turns the
 * form into a view-only dialog.
 */
using RentaZo.Common;
using RentaZo.Common.Framework;
using RentaZo.Controls.ResFx;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework.Sdk.UI;
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Security.Permissions;

namespace RentaZo.DocConverterConfiguration.ResFx
{
#pragma warning disable CS0618 // Type or member is obsolete
    [DesignerCategory("Form")]
	public class FilterConfigEditForm : ResourceEditFormBase
	{
		private readonly Lazy<IDocumentConverterControlFactory> controlFactory = new Lazy<IDocumentConverterControlFactory>(FilterFactories.CreateConverterControlFactory);
		IDocumentConverter conv;
		ConverterConfiguratorControlBase converterConfigPanel;
		private IContainer components;
		private System.Windows.Forms.Panel panel1;
		private CascadeFilterControl cascadeFilterControl;

		/// <summary>
		/// The edited configuration object from the panel is what the base form saves.
		/// </summary>
		public override IDataWithTimestamp ResourceData => converterConfigPanel.Configuration;
		protected override bool HasChanges()
		{
			return converterConfigPanel.HasChanges;
		}

		public override bool ResourceInfoChanged => converterConfigPanel.ResourceInfoHasChanged;

		private void cascadeFilterControl_ConverterSelected(object sender, EventArgs e)
		{
			throw new Exception("This has been disabled by jdoe");
		}

		protected override bool validateContent()
		{
			return converterConfigPanel.ValidateContent();
		}

		/// <summary>
		/// Disables the filter selector, OK and Help, then walks the panel's control tree.
		/// </summary>
		public void MakeReadonly()
		{
			cascadeFilterControl.Enabled = false;
			btnOK.Enabled = btnHelp.Enabled = false;
			
			// The walk is breadth-first with a queue rather than recursion.
			var queue = new System.Collections.Generic.Queue<System.Windows.Forms.Control>();
			queue.Enqueue(converterConfigPanel);
			while(queue.Count > 0)
			{
				var item = queue.Dequeue();
				// Containers stay enabled and only their descendants are queued, so only controls
				// with no children are disabled.
				if( item.HasChildren)
				{
					foreach(System.Windows.Forms.Control child in item.Controls)
					{
						queue.Enqueue(child);
					}
				}
				else
				{
					item.Enabled = false;
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.panel1 = new System.Windows.Forms.Panel();
			this.cascadeFilterControl = new CascadeFilterControl();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom
				| System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.panel1.Location = new System.Drawing.Point(12, 46);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(506, 550);
			this.panel1.TabIndex = 0;
			// 
			// cascadeFilterControl
			// 
			this.cascadeFilterControl.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left
				| System.Windows.Forms.AnchorStyles.Right;
			this.cascadeFilterControl.Location = new System.Drawing.Point(12, 12);
			this.cascadeFilterControl.Margin = new System.Windows.Forms.Padding(0);
			this.cascadeFilterControl.Name = "cascadeFilterControl";
			this.cascadeFilterControl.Size = new System.Drawing.Size(506, 26);
			this.cascadeFilterControl.TabIndex = 3;
			// 
			// FilterConfigEditForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(530, 637);
			this.Controls.Add(this.cascadeFilterControl);
			this.Controls.Add(this.panel1);
			this.MinimumSize = new System.Drawing.Size(546, 676);
			this.Name = "FilterConfigEditForm";
			this.Text = "Edit filter configuration";
			this.Controls.SetChildIndex(this.panel1, 0);
			this.Controls.SetChildIndex(this.cascadeFilterControl, 0);
			this.ResumeLayout(false);
		}
	}
#pragma warning restore CS0618 // Type or member is obsolete
}
