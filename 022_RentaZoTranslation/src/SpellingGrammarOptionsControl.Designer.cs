namespace RentaZo.Translation
{
    partial class SpellingGrammarOptionsControl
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
            this.tabSpellingGrammar = new System.Windows.Forms.TabControl();
            this.tpSpelling = new System.Windows.Forms.TabPage();
            this.tpGrammar = new System.Windows.Forms.TabPage();
            this.spellingOptionsControl = new RentaZo.Translation.SpellingOptionsControl();
            this.grammarOptionsControl = new RentaZo.Translation.SpellingGrammar.Grammar.GrammarOptionsControl();
            this.tabSpellingGrammar.SuspendLayout();
            this.tpSpelling.SuspendLayout();
            this.tpGrammar.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabSpellingGrammar
            // 
            this.tabSpellingGrammar.Controls.Add(this.tpSpelling);
            this.tabSpellingGrammar.Controls.Add(this.tpGrammar);
            this.tabSpellingGrammar.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabSpellingGrammar.Location = new System.Drawing.Point(0, 0);
            this.tabSpellingGrammar.Name = "tabSpellingGrammar";
            this.tabSpellingGrammar.SelectedIndex = 0;
            this.tabSpellingGrammar.Size = new System.Drawing.Size(603, 410);
            this.tabSpellingGrammar.TabIndex = 0;
            // 
            // tpSpelling
            // 
            this.tpSpelling.Controls.Add(this.spellingOptionsControl);
            this.tpSpelling.Location = new System.Drawing.Point(4, 22);
            this.tpSpelling.Name = "tpSpelling";
            this.tpSpelling.Padding = new System.Windows.Forms.Padding(3);
            this.tpSpelling.Size = new System.Drawing.Size(595, 384);
            this.tpSpelling.TabIndex = 0;
            this.tpSpelling.Text = "Spelling";
            this.tpSpelling.UseVisualStyleBackColor = true;
            // 
            // tpGrammar
            // 
            this.tpGrammar.Controls.Add(this.grammarOptionsControl);
            this.tpGrammar.Location = new System.Drawing.Point(4, 22);
            this.tpGrammar.Name = "tpGrammar";
            this.tpGrammar.Padding = new System.Windows.Forms.Padding(3);
            this.tpGrammar.Size = new System.Drawing.Size(595, 384);
            this.tpGrammar.TabIndex = 1;
            this.tpGrammar.Text = "Grammar";
            this.tpGrammar.UseVisualStyleBackColor = true;
            // 
            // spellingOptionsControl
            // 
            this.spellingOptionsControl.AutoSave = false;
            this.spellingOptionsControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.spellingOptionsControl.DisplayedInSpellingForm = false;
            this.spellingOptionsControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.spellingOptionsControl.Location = new System.Drawing.Point(3, 3);
            this.spellingOptionsControl.Name = "spellingOptionsControl";
            this.spellingOptionsControl.Size = new System.Drawing.Size(589, 378);
            this.spellingOptionsControl.TabIndex = 0;
            // 
            // grammarOptionsControl
            // 
            this.grammarOptionsControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.grammarOptionsControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grammarOptionsControl.Location = new System.Drawing.Point(3, 3);
            this.grammarOptionsControl.Name = "grammarOptionsControl";
            this.grammarOptionsControl.Size = new System.Drawing.Size(589, 378);
            this.grammarOptionsControl.TabIndex = 0;
            // 
            // SpellingGrammarOptionsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tabSpellingGrammar);
            this.Name = "SpellingGrammarOptionsControl";
            this.Size = new System.Drawing.Size(603, 410);
            this.tabSpellingGrammar.ResumeLayout(false);
            this.tpSpelling.ResumeLayout(false);
            this.tpGrammar.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TabControl tabSpellingGrammar;
        private System.Windows.Forms.TabPage tpSpelling;
        private System.Windows.Forms.TabPage tpGrammar;
        private SpellingOptionsControl spellingOptionsControl;
        private SpellingGrammar.Grammar.GrammarOptionsControl grammarOptionsControl;
    }
}
