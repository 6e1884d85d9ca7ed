namespace RentaZo.Project
{
	partial class ExportPathRulesControl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose( bool disposing )
		{
			if( disposing && ( components != null ) ) {
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.rbFolderRules = new System.Windows.Forms.RadioButton();
			this.rbFileRules = new System.Windows.Forms.RadioButton();
			this.bRemove = new System.Windows.Forms.Button();
			this.bSetAsDefault = new System.Windows.Forms.Button();
			this.bAdd = new System.Windows.Forms.Button();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.lvPathRules = new System.Windows.Forms.ListView();
			this.chRuleNames = new System.Windows.Forms.ColumnHeader();
			this.label1 = new System.Windows.Forms.Label();
			this.bLoad = new System.Windows.Forms.Button();
			this.tbRuleName = new System.Windows.Forms.TextBox();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.label2 = new System.Windows.Forms.Label();
			this.ruleEditControl = new RentaZo.Project.ExportRuleEditControl();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.rbFolderRules);
			this.groupBox1.Controls.Add(this.rbFileRules);
			this.groupBox1.Location = new System.Drawing.Point(3, 3);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(617, 71);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Export path rule type";
			// 
			// rbFolderRules
			// 
			this.rbFolderRules.AutoSize = true;
			this.rbFolderRules.Location = new System.Drawing.Point(7, 44);
			this.rbFolderRules.Name = "rbFolderRules";
			this.rbFolderRules.Size = new System.Drawing.Size(153, 17);
			this.rbFolderRules.TabIndex = 1;
			this.rbFolderRules.Text = "Export path rules for folders";
			this.rbFolderRules.UseVisualStyleBackColor = true;
			this.rbFolderRules.Click += new System.EventHandler(this.rbFolderRules_Click);
			// 
			// rbFileRules
			// 
			this.rbFileRules.AutoSize = true;
			this.rbFileRules.Checked = true;
			this.rbFileRules.Location = new System.Drawing.Point(7, 20);
			this.rbFileRules.Name = "rbFileRules";
			this.rbFileRules.Size = new System.Drawing.Size(140, 17);
			this.rbFileRules.TabIndex = 0;
			this.rbFileRules.TabStop = true;
			this.rbFileRules.Text = "Export path rules for files";
			this.rbFileRules.UseVisualStyleBackColor = true;
			this.rbFileRules.Click += new System.EventHandler(this.rbFileRules_Click);
			// 
			// bRemove
			// 
			this.bRemove.Location = new System.Drawing.Point(509, 19);
			this.bRemove.Name = "bRemove";
			this.bRemove.Size = new System.Drawing.Size(102, 23);
			this.bRemove.TabIndex = 3;
			this.bRemove.Text = "Remove";
			this.bRemove.UseVisualStyleBackColor = true;
			this.bRemove.Click += new System.EventHandler(this.bRemove_Click);
			// 
			// bSetAsDefault
			// 
			this.bSetAsDefault.Location = new System.Drawing.Point(509, 48);
			this.bSetAsDefault.Name = "bSetAsDefault";
			this.bSetAsDefault.Size = new System.Drawing.Size(102, 23);
			this.bSetAsDefault.TabIndex = 4;
			this.bSetAsDefault.Text = "Set as default";
			this.bSetAsDefault.UseVisualStyleBackColor = true;
			this.bSetAsDefault.Click += new System.EventHandler(this.bSetAsDefault_Click);
			// 
			// bAdd
			// 
			this.bAdd.Location = new System.Drawing.Point(534, 17);
			this.bAdd.Name = "bAdd";
			this.bAdd.Size = new System.Drawing.Size(75, 23);
			this.bAdd.TabIndex = 5;
			this.bAdd.Text = "Add";
			this.bAdd.UseVisualStyleBackColor = true;
			this.bAdd.Click += new System.EventHandler(this.bAdd_Click);
			// 
			// groupBox2
			// 
			this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
			this.groupBox2.Controls.Add(this.lvPathRules);
			this.groupBox2.Controls.Add(this.label1);
			this.groupBox2.Controls.Add(this.bLoad);
			this.groupBox2.Controls.Add(this.bRemove);
			this.groupBox2.Controls.Add(this.bSetAsDefault);
			this.groupBox2.Location = new System.Drawing.Point(3, 80);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(617, 132);
			this.groupBox2.TabIndex = 6;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Application level rules";
			// 
			// lvPathRules
			// 
			this.lvPathRules.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
			this.lvPathRules.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chRuleNames});
			this.lvPathRules.FullRowSelect = true;
			this.lvPathRules.HideSelection = false;
			this.lvPathRules.Location = new System.Drawing.Point(162, 20);
			this.lvPathRules.Name = "lvPathRules";
			this.lvPathRules.Size = new System.Drawing.Size(343, 97);
			this.lvPathRules.TabIndex = 7;
			this.lvPathRules.UseCompatibleStateImageBehavior = false;
			this.lvPathRules.View = System.Windows.Forms.View.Details;
			this.lvPathRules.SelectedIndexChanged += new System.EventHandler(this.lvPathRules_SelectedIndexChanged);
			// 
			// chRuleNames
			// 
			this.chRuleNames.Text = "Rule names";
			this.chRuleNames.Width = 300;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(7, 20);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(153, 60);
			this.label1.TabIndex = 6;
			this.label1.Text = "Export path rule list";
			// 
			// bLoad
			// 
			this.bLoad.Location = new System.Drawing.Point(509, 77);
			this.bLoad.Name = "bLoad";
			this.bLoad.Size = new System.Drawing.Size(101, 23);
			this.bLoad.TabIndex = 5;
			this.bLoad.Text = "Load";
			this.bLoad.UseVisualStyleBackColor = true;
			this.bLoad.Click += new System.EventHandler(this.bLoad_Click);
			// 
			// tbRuleName
			// 
			this.tbRuleName.Location = new System.Drawing.Point(162, 19);
			this.tbRuleName.Name = "tbRuleName";
			this.tbRuleName.Size = new System.Drawing.Size(370, 20);
			this.tbRuleName.TabIndex = 6;
			// 
			// groupBox3
			// 
			this.groupBox3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.groupBox3.Controls.Add(this.label2);
			this.groupBox3.Controls.Add(this.tbRuleName);
			this.groupBox3.Controls.Add(this.ruleEditControl);
			this.groupBox3.Controls.Add(this.bAdd);
			this.groupBox3.Location = new System.Drawing.Point(3, 218);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(617, 215);
			this.groupBox3.TabIndex = 7;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "Edit new rule";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(7, 22);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(58, 13);
			this.label2.TabIndex = 7;
			this.label2.Text = "Rule name";
			// 
			// ruleEditControl
			// 
			this.ruleEditControl.IncludeDriveTokens = true;
			this.ruleEditControl.IncludeExportDriveTokens = true;
			this.ruleEditControl.IncludeExportTokens = false;
			this.ruleEditControl.IncludeImportFolderTokens = false;
			this.ruleEditControl.Location = new System.Drawing.Point(6, 45);
			this.ruleEditControl.Name = "ruleEditControl";
			this.ruleEditControl.PathRule = "";
			this.ruleEditControl.Size = new System.Drawing.Size(603, 164);
			this.ruleEditControl.TabIndex = 1;
			// 
			// ExportPathRulesControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.groupBox3);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox1);
			this.Name = "ExportPathRulesControl";
			this.Size = new System.Drawing.Size(626, 440);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.groupBox3.ResumeLayout(false);
			this.groupBox3.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.RadioButton rbFolderRules;
		private System.Windows.Forms.RadioButton rbFileRules;
		private ExportRuleEditControl ruleEditControl;
		private System.Windows.Forms.Button bRemove;
		private System.Windows.Forms.Button bSetAsDefault;
		private System.Windows.Forms.Button bAdd;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Button bLoad;
		private System.Windows.Forms.TextBox tbRuleName;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ListView lvPathRules;
		private System.Windows.Forms.ColumnHeader chRuleNames;
	}
}
