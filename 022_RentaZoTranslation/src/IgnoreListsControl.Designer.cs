namespace RentaZo.Translation
{
	partial class IgnoreListsControl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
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
			this.lblDicts = new System.Windows.Forms.Label();
			this.btnNew = new System.Windows.Forms.Button();
			this.btnDelete = new System.Windows.Forms.Button();
			this.btnEdit = new System.Windows.Forms.Button();
			this.lblCurrLangVal = new System.Windows.Forms.Label();
			this.lblCurrentLang = new System.Windows.Forms.Label();
			this.cbProjectDict = new System.Windows.Forms.ComboBox();
			this.lblProjectDict = new System.Windows.Forms.Label();
			this.ignoreListResourceControl = new RentaZo.Translation.IgnoreListResourceControl();
			this.cbIgnoreNonTranslatables = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// lblDicts
			// 
			this.lblDicts.Location = new System.Drawing.Point(0, 24);
			this.lblDicts.Name = "lblDicts";
			this.lblDicts.Size = new System.Drawing.Size(340, 20);
			this.lblDicts.TabIndex = 2;
			this.lblDicts.Text = "Ignore &lists";
			// 
			// btnNew
			// 
			this.btnNew.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnNew.Location = new System.Drawing.Point(344, 44);
			this.btnNew.Name = "btnNew";
			this.btnNew.Size = new System.Drawing.Size(104, 24);
			this.btnNew.TabIndex = 4;
			this.btnNew.Text = "&New";
			this.btnNew.UseVisualStyleBackColor = true;
			this.btnNew.Click += new System.EventHandler(this.BtnNew_Click);
			// 
			// btnDelete
			// 
			this.btnDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnDelete.Enabled = false;
			this.btnDelete.Location = new System.Drawing.Point(344, 72);
			this.btnDelete.Name = "btnDelete";
			this.btnDelete.Size = new System.Drawing.Size(104, 24);
			this.btnDelete.TabIndex = 5;
			this.btnDelete.Text = "&Delete";
			this.btnDelete.UseVisualStyleBackColor = true;
			this.btnDelete.Click += new System.EventHandler(this.BtnDelete_Click);
			// 
			// btnEdit
			// 
			this.btnEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnEdit.Enabled = false;
			this.btnEdit.Location = new System.Drawing.Point(344, 100);
			this.btnEdit.Name = "btnEdit";
			this.btnEdit.Size = new System.Drawing.Size(104, 24);
			this.btnEdit.TabIndex = 6;
			this.btnEdit.Text = "&Edit";
			this.btnEdit.UseVisualStyleBackColor = true;
			this.btnEdit.Click += new System.EventHandler(this.BtnEdit_Click);
			// 
			// lblCurrLangVal
			// 
			this.lblCurrLangVal.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
			this.lblCurrLangVal.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.lblCurrLangVal.Location = new System.Drawing.Point(172, 0);
			this.lblCurrLangVal.Name = "lblCurrLangVal";
			this.lblCurrLangVal.Size = new System.Drawing.Size(276, 20);
			this.lblCurrLangVal.TabIndex = 1;
			this.lblCurrLangVal.Text = "Language";
			// 
			// lblCurrentLang
			// 
			this.lblCurrentLang.Location = new System.Drawing.Point(0, 0);
			this.lblCurrentLang.Name = "lblCurrentLang";
			this.lblCurrentLang.Size = new System.Drawing.Size(172, 20);
			this.lblCurrentLang.TabIndex = 0;
			this.lblCurrentLang.Text = "Language";
			// 
			// cbProjectDict
			// 
			this.cbProjectDict.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
			this.cbProjectDict.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbProjectDict.FormattingEnabled = true;
			this.cbProjectDict.Location = new System.Drawing.Point(3, 186);
			this.cbProjectDict.Name = "cbProjectDict";
			this.cbProjectDict.Size = new System.Drawing.Size(333, 21);
			this.cbProjectDict.TabIndex = 8;
			this.cbProjectDict.SelectedIndexChanged += new System.EventHandler(this.CbProjectDict_SelectedIndexChanged);
			// 
			// lblProjectDict
			// 
			this.lblProjectDict.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
			this.lblProjectDict.Location = new System.Drawing.Point(0, 166);
			this.lblProjectDict.Name = "lblProjectDict";
			this.lblProjectDict.Size = new System.Drawing.Size(448, 20);
			this.lblProjectDict.TabIndex = 7;
			this.lblProjectDict.Text = "In the current project, &add new words to";
			// 
			// ignoreListResourceControl
			// 
			this.ignoreListResourceControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.ignoreListResourceControl.DisplayMode = RentaZo.Controls.ResFx.ResourceControlDisplayMode.ServerAndLocal;
			this.ignoreListResourceControl.Location = new System.Drawing.Point(0, 44);
			this.ignoreListResourceControl.Name = "ignoreListResourceControl";
			this.ignoreListResourceControl.Size = new System.Drawing.Size(336, 112);
			this.ignoreListResourceControl.TabIndex = 10;
			// 
			// cbIgnoreNonTranslatables
			// 
			this.cbIgnoreNonTranslatables.Location = new System.Drawing.Point(3, 225);
			this.cbIgnoreNonTranslatables.Name = "cbIgnoreNonTranslatables";
			this.cbIgnoreNonTranslatables.Size = new System.Drawing.Size(445, 17);
			this.cbIgnoreNonTranslatables.TabIndex = 9;
			this.cbIgnoreNonTranslatables.Text = "Ignore items in the non-&translatable lists added to the project";
			this.cbIgnoreNonTranslatables.UseVisualStyleBackColor = true;
			// 
			// IgnoreListsControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.ignoreListResourceControl);
			this.Controls.Add(this.cbIgnoreNonTranslatables);
			this.Controls.Add(this.cbProjectDict);
			this.Controls.Add(this.lblProjectDict);
			this.Controls.Add(this.lblCurrLangVal);
			this.Controls.Add(this.lblCurrentLang);
			this.Controls.Add(this.btnEdit);
			this.Controls.Add(this.btnDelete);
			this.Controls.Add(this.btnNew);
			this.Controls.Add(this.lblDicts);
			this.Name = "IgnoreListsControl";
			this.Size = new System.Drawing.Size(448, 252);
			this.ResumeLayout(false);

		}

		#endregion
		private System.Windows.Forms.Label lblDicts;
		private System.Windows.Forms.Button btnNew;
		private System.Windows.Forms.Button btnDelete;
		private System.Windows.Forms.Button btnEdit;
		private System.Windows.Forms.Label lblCurrLangVal;
		private System.Windows.Forms.Label lblCurrentLang;
		private System.Windows.Forms.ComboBox cbProjectDict;
		private System.Windows.Forms.Label lblProjectDict;
		private IgnoreListResourceControl ignoreListResourceControl;
		private System.Windows.Forms.CheckBox cbIgnoreNonTranslatables;
	}
}
