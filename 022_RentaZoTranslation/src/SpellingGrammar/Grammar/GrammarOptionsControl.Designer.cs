namespace RentaZo.Translation.SpellingGrammar.Grammar
{
    partial class GrammarOptionsControl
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
            this.cbOnTheFlyGrammar = new System.Windows.Forms.CheckBox();
            this.lblInstalledGrammarChecker = new System.Windows.Forms.Label();
            this.cbCheckGrammarWithSpelling = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // cbOnTheFlyGrammar
            // 
            this.cbOnTheFlyGrammar.AutoSize = true;
            this.cbOnTheFlyGrammar.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
            this.cbOnTheFlyGrammar.Location = new System.Drawing.Point(15, 12);
            this.cbOnTheFlyGrammar.Name = "cbOnTheFlyGrammar";
            this.cbOnTheFlyGrammar.Size = new System.Drawing.Size(219, 20);
            this.cbOnTheFlyGrammar.TabIndex = 0;
            this.cbOnTheFlyGrammar.Text = "C&heck grammar as you type";
            this.cbOnTheFlyGrammar.UseVisualStyleBackColor = true;
            this.cbOnTheFlyGrammar.CheckedChanged += new System.EventHandler(this.cbOnTheFlyGrammar_CheckedChanged);
            // 
            // lblInstalledGrammarChecker
            // 
            this.lblInstalledGrammarChecker.Location = new System.Drawing.Point(12, 35);
            this.lblInstalledGrammarChecker.Name = "lblInstalledGrammarChecker";
            this.lblInstalledGrammarChecker.Size = new System.Drawing.Size(584, 32);
            this.lblInstalledGrammarChecker.TabIndex = 1;
            this.lblInstalledGrammarChecker.Text = "Grammar checking will only work if you have a grammar checker (separate from memo" +
    "Q) installed on your computer";
            // 
            // cbCheckGrammarWithSpelling
            // 
            this.cbCheckGrammarWithSpelling.AutoSize = true;
            this.cbCheckGrammarWithSpelling.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
            this.cbCheckGrammarWithSpelling.Location = new System.Drawing.Point(15, 71);
            this.cbCheckGrammarWithSpelling.Name = "cbCheckGrammarWithSpelling";
            this.cbCheckGrammarWithSpelling.Size = new System.Drawing.Size(224, 20);
            this.cbCheckGrammarWithSpelling.TabIndex = 2;
            this.cbCheckGrammarWithSpelling.Text = "Check &grammar with spelling";
            this.cbCheckGrammarWithSpelling.UseVisualStyleBackColor = true;
            this.cbCheckGrammarWithSpelling.CheckedChanged += new System.EventHandler(this.cbCheckGrammarWithSpelling_CheckedChanged);
            // 
            // GrammarOptionsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cbCheckGrammarWithSpelling);
            this.Controls.Add(this.lblInstalledGrammarChecker);
            this.Controls.Add(this.cbOnTheFlyGrammar);
            this.Name = "GrammarOptionsControl";
            this.Size = new System.Drawing.Size(603, 386);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.CheckBox cbOnTheFlyGrammar;
        private System.Windows.Forms.Label lblInstalledGrammarChecker;
        private System.Windows.Forms.CheckBox cbCheckGrammarWithSpelling;
    }
}
