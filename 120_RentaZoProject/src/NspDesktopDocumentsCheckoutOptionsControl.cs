/*
 * Holds four checkout options for desktop documents, fills them with per-type defaults and lets
 * the caller lock the split/join option. The owner calls SetDefaultsForProjectType when the
 * project type changes and reads the result as a DesktopDocCheckoutOptions snapshot through
 * CheckoutOptions.
 */
namespace RentaZo.Project
{
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	using RentaZo.Common;
	using RentaZo.Controls;
	using RentaZo.Project.ServerProject.PublishProject;

	using Bridarix.Utils.GUI;

	public class NspDesktopDocumentsCheckoutOptionsControl : UserControl
	{
		private System.Windows.Forms.CheckBox cbCreateOfflineTMTBCopies;
		public System.Windows.Forms.CheckBox cbCanSplitJoin;
		private System.Windows.Forms.CheckBox cbIncludeSkeleton;
		private System.Windows.Forms.CheckBox cbIncludePreview;
		private System.ComponentModel.IContainer components;

		public NspDesktopDocumentsCheckoutOptionsControl()
		{
			this.InitializeComponent();
			RentaZo.Controls.ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
		}

		/// <summary>
		/// Ties the box's state to whether it can be edited: false unchecks and locks it so
		/// CanSplitJoin reads false, and true checks it and lets the user change it.
		/// </summary>
		public void EnableUserSplitJoin(bool enabled)
		{
			this.cbCanSplitJoin.Checked = enabled;
			this.cbCanSplitJoin.Enabled = enabled;
		}
		
		/// <summary>
		/// Only the first true flag applies, tested in the order no-web, live, with-web, and with
		/// all three false nothing changes. Both desktop types get the same values, while live
		/// documents clear all four boxes. A later call can check the split/join box again even
		/// after EnableUserSplitJoin(false) has locked it.
		/// </summary>
		public void SetDefaultsForProjectType(bool desktopDocumentsNoWeb, bool liveDocuments, bool desktopDocumentsWithWeb)
		{
			if (desktopDocumentsNoWeb)
			{
				this.cbCreateOfflineTMTBCopies.Checked = false;
				this.cbCanSplitJoin.Checked = true;
				this.cbIncludeSkeleton.Checked = true;
				this.cbIncludePreview.Checked = true;
			}
			else if (liveDocuments)
			{
				this.cbCreateOfflineTMTBCopies.Checked = false;
				this.cbCanSplitJoin.Checked = false;
				this.cbIncludeSkeleton.Checked = false;
				this.cbIncludePreview.Checked = false;
			}
			else if (desktopDocumentsWithWeb)
			{
				this.cbCreateOfflineTMTBCopies.Checked = false;
				this.cbCanSplitJoin.Checked = true;
				this.cbIncludeSkeleton.Checked = true;
				this.cbIncludePreview.Checked = true;
			}
		}

		/// <summary>
		/// Builds a new object on each read, so later checkbox changes don't alter one already
		/// returned.
		/// </summary>
		public DesktopDocCheckoutOptions CheckoutOptions
		{
			get
			{
				return new DesktopDocCheckoutOptions()
				{
					CreateOfflineTMTBCopies = this.CreateOfflineTMTBCopies,
					CanSplitJoin = this.CanSplitJoin,
					IncludeSkeleton = this.IncludeSkeleton,
					IncludePreview = this.IncludePreview
				};
			}
		}

		public bool CreateOfflineTMTBCopies { get { return this.cbCreateOfflineTMTBCopies.Checked; } }

		public bool CanSplitJoin { get { return this.cbCanSplitJoin.Checked; } }

		public bool IncludeSkeleton { get { return this.cbIncludeSkeleton.Checked; } }

		public bool IncludePreview { get { return this.cbIncludePreview.Checked; } }

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.cbCreateOfflineTMTBCopies = new System.Windows.Forms.CheckBox();
			this.cbCanSplitJoin = new System.Windows.Forms.CheckBox();
			this.cbIncludeSkeleton = new System.Windows.Forms.CheckBox();
			this.cbIncludePreview = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			//
			// cbCreateOfflineTMTBCopies
			//
			this.cbCreateOfflineTMTBCopies.Location = new System.Drawing.Point(8, 8);
			this.cbCreateOfflineTMTBCopies.Name = "cbCreateOfflineTMTBCopies";
			this.cbCreateOfflineTMTBCopies.Size = new System.Drawing.Size(656, 20);
			this.cbCreateOfflineTMTBCopies.TabIndex = 0;
			this.cbCreateOfflineTMTBCopies.Text = "Cr&eate offline copies of TMs and TBs at checkout";
			this.cbCreateOfflineTMTBCopies.UseVisualStyleBackColor = true;
			//
			// cbCanSplitJoin
			//
			this.cbCanSplitJoin.Checked = true;
			this.cbCanSplitJoin.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbCanSplitJoin.Location = new System.Drawing.Point(8, 32);
			this.cbCanSplitJoin.Name = "cbCanSplitJoin";
			this.cbCanSplitJoin.Size = new System.Drawing.Size(656, 20);
			this.cbCanSplitJoin.TabIndex = 1;
			this.cbCanSplitJoin.Text = "Users ca&n join and split segments";
			this.cbCanSplitJoin.UseVisualStyleBackColor = true;
			//
			// cbIncludeSkeleton
			//
			this.cbIncludeSkeleton.Checked = true;
			this.cbIncludeSkeleton.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbIncludeSkeleton.Location = new System.Drawing.Point(8, 56);
			this.cbIncludeSkeleton.Name = "cbIncludeSkeleton";
			this.cbIncludeSkeleton.Size = new System.Drawing.Size(656, 20);
			this.cbIncludeSkeleton.TabIndex = 2;
			this.cbIncludeSkeleton.Text = "Include &skeleton for final export in local copy of documents";
			this.cbIncludeSkeleton.UseVisualStyleBackColor = true;
			//
			// cbIncludePreview
			//
			this.cbIncludePreview.Checked = true;
			this.cbIncludePreview.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbIncludePreview.Location = new System.Drawing.Point(8, 80);
			this.cbIncludePreview.Name = "cbIncludePreview";
			this.cbIncludePreview.Size = new System.Drawing.Size(656, 24);
			this.cbIncludePreview.TabIndex = 3;
			this.cbIncludePreview.Text = "Inclu&de preview files in local copy of documents";
			this.cbIncludePreview.UseVisualStyleBackColor = true;
			//
			// NspDesktopDocumentsCheckoutOptionsControl
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.cbIncludePreview);
			this.Controls.Add(this.cbIncludeSkeleton);
			this.Controls.Add(this.cbCanSplitJoin);
			this.Controls.Add(this.cbCreateOfflineTMTBCopies);
			this.Name = "NspDesktopDocumentsCheckoutOptionsControl";
			this.Size = new System.Drawing.Size(676, 296);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
