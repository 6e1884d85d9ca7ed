/*
 * Shows a choice between keeping a project name and choosing another one, using two radio buttons
 * with explanatory labels, and exposes the choice through KeepTheName. At runtime the constructor
 * replaces the designer texts with localized ones, and it skips that step in the designer.
 */
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.Controls;
using System.Reflection;

namespace RentaZo.Project
{
	[Bridarix.Utils.GUI.RentaZoLocalizedAttribute()]
	public class NspLTChangeProjectNameControl
	: UserControl
	{
		private System.ComponentModel.IContainer components;
		private Label lblHint;
		private RadioButton rbKeepTheName;
		private RadioButton rbChangeTheName;
		private Label lblKeepTheNameDescription;
		private Label lblChangeTheNameDescription;

		public NspLTChangeProjectNameControl()
		{
			InitializeComponent();

			// Avoid executing the code below in designer mode
			if (DesignHelper.IsDesigning()) return;

			// Localize the control
			ControlLocalizer.Instance.SetAllTexts( Assembly.GetExecutingAssembly(), this );
		}

		/// <summary>
		/// True only when the keep option is checked. InitializeComponent checks neither button, so
		/// until the user picks one this returns false, the same answer as the change option.
		/// </summary>
		public bool KeepTheName
		{
			get { return rbKeepTheName.Checked; }
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if ( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Designer stuff
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblHint = new System.Windows.Forms.Label();
			this.rbKeepTheName = new System.Windows.Forms.RadioButton();
			this.rbChangeTheName = new System.Windows.Forms.RadioButton();
			this.lblKeepTheNameDescription = new System.Windows.Forms.Label();
			this.lblChangeTheNameDescription = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// lblHint
			// 
			this.lblHint.AutoSize = true;
			this.lblHint.Location = new System.Drawing.Point( 8, 8 );
			this.lblHint.Name = "lblHint";
			this.lblHint.Size = new System.Drawing.Size( 518, 13 );
			this.lblHint.TabIndex = 0;
			this.lblHint.Text = "A project with the same name already exists in Language Terminal. Please choose"+
				" from the following options.";
			// 
			// rbKeepTheName
			// 
			this.rbKeepTheName.Location = new System.Drawing.Point( 20, 32 );
			this.rbKeepTheName.Name = "rbKeepTheName";
			this.rbKeepTheName.Size = new System.Drawing.Size( 620, 17 );
			this.rbKeepTheName.TabIndex = 1;
			this.rbKeepTheName.TabStop = true;
			this.rbKeepTheName.Text = "Keep the name";
			this.rbKeepTheName.UseVisualStyleBackColor = true;
			// 
			// rbChangeTheName
			// 
			this.rbChangeTheName.Location = new System.Drawing.Point( 20, 92 );
			this.rbChangeTheName.Name = "rbChangeTheName";
			this.rbChangeTheName.Size = new System.Drawing.Size( 620, 17 );
			this.rbChangeTheName.TabIndex = 2;
			this.rbChangeTheName.TabStop = true;
			this.rbChangeTheName.Text = "Choose another name";
			this.rbChangeTheName.UseVisualStyleBackColor = true;
			// 
			// lblKeepTheNameDescription
			// 
			this.lblKeepTheNameDescription.AutoSize = true;
			this.lblKeepTheNameDescription.Location = new System.Drawing.Point( 40, 56 );
			this.lblKeepTheNameDescription.MaximumSize = new System.Drawing.Size( 600, 0 );
			this.lblKeepTheNameDescription.Name = "lblKeepTheNameDescription";
			this.lblKeepTheNameDescription.Size = new System.Drawing.Size(526, 13);
			this.lblKeepTheNameDescription.TabIndex = 3;
			this.lblKeepTheNameDescription.Text = "Use the information in Language Terminal for the new project, overriding the proper"+
    "ties you have entered here.";
			// 
			// lblChangeTheNameDescription
			// 
			this.lblChangeTheNameDescription.AutoSize = true;
			this.lblChangeTheNameDescription.Location = new System.Drawing.Point( 40, 116 );
			this.lblChangeTheNameDescription.MaximumSize = new System.Drawing.Size( 600, 0 );
			this.lblChangeTheNameDescription.Name = "lblChangeTheNameDescription";
			this.lblChangeTheNameDescription.Size = new System.Drawing.Size( 594, 13 );
			this.lblChangeTheNameDescription.TabIndex = 4;
			this.lblChangeTheNameDescription.Text = "You will be taken back to the previous page where the project name can be changed"+
				". Previously entered data is also saved.";
			// 
			// NspLTChangeProjectNameControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add( this.lblChangeTheNameDescription );
			this.Controls.Add( this.lblKeepTheNameDescription );
			this.Controls.Add( this.rbChangeTheName );
			this.Controls.Add( this.rbKeepTheName );
			this.Controls.Add( this.lblHint );
			this.Name = "NspLTChangeProjectNameControl";
			this.Size = new System.Drawing.Size( 653, 339 );
			this.ResumeLayout( false );
			this.PerformLayout();
		}
		#endregion
	}
}
