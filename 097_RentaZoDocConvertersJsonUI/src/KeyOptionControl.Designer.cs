namespace RentaZo.DocConverters.Json.UI
{
    partial class KeyOptionControl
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
            this.cbComment = new System.Windows.Forms.CheckBox();
            this.cbContext = new System.Windows.Forms.CheckBox();
            this.gbConditionalTranslatability = new System.Windows.Forms.GroupBox();
            this.pTranslatability = new System.Windows.Forms.Panel();
            this.lbStringTranslatabilityExplanation = new System.Windows.Forms.Label();
            this.rbStrongTranslatable = new System.Windows.Forms.RadioButton();
            this.rbTranslatable = new System.Windows.Forms.RadioButton();
            this.rbNonTranslatable = new System.Windows.Forms.RadioButton();
            this.lbTranslatabilityStart = new System.Windows.Forms.Label();
            this.gbCommendContext = new System.Windows.Forms.GroupBox();
            this.lbContextOptionsSecondPart = new System.Windows.Forms.Label();
            this.lbContextOptionsFirstPart = new System.Windows.Forms.Label();
            this.rbAlways = new System.Windows.Forms.RadioButton();
            this.rbIfChildIsNotPresent = new System.Windows.Forms.RadioButton();
            this.rbIfChildIsPresent = new System.Windows.Forms.RadioButton();
            this.pKeyValue = new System.Windows.Forms.Panel();
            this.lbKey = new System.Windows.Forms.Label();
            this.lbValue = new System.Windows.Forms.Label();
            this.tbKey = new System.Windows.Forms.TextBox();
            this.tbValue = new System.Windows.Forms.TextBox();
            this.pCondition = new System.Windows.Forms.Panel();
            this.hlTranslatabilitySeparation = new RentaZo.Utils.Gui.CommonControls.HorizontalLine();
            this.gbConditionalTranslatability.SuspendLayout();
            this.pTranslatability.SuspendLayout();
            this.gbCommendContext.SuspendLayout();
            this.pKeyValue.SuspendLayout();
            this.pCondition.SuspendLayout();
            this.SuspendLayout();
            // 
            // hlTranslatabilitySeparation
            // 
            this.hlTranslatabilitySeparation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.hlTranslatabilitySeparation.Location = new System.Drawing.Point(13, 139);
            this.hlTranslatabilitySeparation.Name = "hlTranslatabilitySeparation";
            this.hlTranslatabilitySeparation.Size = new System.Drawing.Size(287, 10);
            this.hlTranslatabilitySeparation.TabIndex = 1;
            // 
            // cbComment
            // 
            this.cbComment.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbComment.Location = new System.Drawing.Point(13, 52);
            this.cbComment.Name = "cbComment";
            this.cbComment.Size = new System.Drawing.Size(297, 21);
            this.cbComment.TabIndex = 2;
            this.cbComment.Text = "Co&mment";
            this.cbComment.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
            this.cbComment.UseVisualStyleBackColor = true;
            this.cbComment.CheckedChanged += new System.EventHandler(this.cbComment_CheckedChanged);
            // 
            // cbContext
            // 
            this.cbContext.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbContext.Location = new System.Drawing.Point(13, 32);
            this.cbContext.Name = "cbContext";
            this.cbContext.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.cbContext.Size = new System.Drawing.Size(297, 21);
            this.cbContext.TabIndex = 1;
            this.cbContext.Text = "Conte&xt";
            this.cbContext.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
            this.cbContext.UseVisualStyleBackColor = true;
            this.cbContext.CheckedChanged += new System.EventHandler(this.cbContext_CheckedChanged);
            // 
            // gbConditionalTranslatability
            // 
            this.gbConditionalTranslatability.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbConditionalTranslatability.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.gbConditionalTranslatability.Controls.Add(this.hlTranslatabilitySeparation);
            this.gbConditionalTranslatability.Controls.Add(this.pCondition);
            this.gbConditionalTranslatability.Controls.Add(this.pTranslatability);
            this.gbConditionalTranslatability.Location = new System.Drawing.Point(0, 3);
            this.gbConditionalTranslatability.Name = "gbConditionalTranslatability";
            this.gbConditionalTranslatability.Size = new System.Drawing.Size(313, 290);
            this.gbConditionalTranslatability.TabIndex = 0;
            this.gbConditionalTranslatability.TabStop = false;
            this.gbConditionalTranslatability.Text = "Translatability";
            // 
            // pTranslatability
            // 
            this.pTranslatability.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pTranslatability.Controls.Add(this.lbStringTranslatabilityExplanation);
            this.pTranslatability.Controls.Add(this.rbStrongTranslatable);
            this.pTranslatability.Controls.Add(this.rbTranslatable);
            this.pTranslatability.Controls.Add(this.rbNonTranslatable);
            this.pTranslatability.Controls.Add(this.lbTranslatabilityStart);
            this.pTranslatability.Location = new System.Drawing.Point(0, 19);
            this.pTranslatability.Name = "pTranslatability";
            this.pTranslatability.Size = new System.Drawing.Size(313, 121);
            this.pTranslatability.TabIndex = 0;
            // 
            // lbStringTranslatabilityExplanation
            // 
            this.lbStringTranslatabilityExplanation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lbStringTranslatabilityExplanation.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point,
            ((byte)(0)));
            this.lbStringTranslatabilityExplanation.Location = new System.Drawing.Point(22, 86);
            this.lbStringTranslatabilityExplanation.Name = "lbStringTranslatabilityExplanation";
            this.lbStringTranslatabilityExplanation.Size = new System.Drawing.Size(288, 34);
            this.lbStringTranslatabilityExplanation.TabIndex = 4;
            this.lbStringTranslatabilityExplanation.Text = "Translatable even if its parent is not translatable";
            // 
            // rbStrongTranslatable
            // 
            this.rbStrongTranslatable.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rbStrongTranslatable.Location = new System.Drawing.Point(13, 62);
            this.rbStrongTranslatable.Name = "rbStrongTranslatable";
            this.rbStrongTranslatable.Size = new System.Drawing.Size(297, 22);
            this.rbStrongTranslatable.TabIndex = 3;
            this.rbStrongTranslatable.TabStop = true;
            this.rbStrongTranslatable.Text = "stro&ngly translatable";
            this.rbStrongTranslatable.UseVisualStyleBackColor = true;
            this.rbStrongTranslatable.CheckedChanged += new System.EventHandler(this.rbTranslatability_CheckedChanged);
            // 
            // rbTranslatable
            // 
            this.rbTranslatable.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rbTranslatable.Location = new System.Drawing.Point(13, 39);
            this.rbTranslatable.Name = "rbTranslatable";
            this.rbTranslatable.Size = new System.Drawing.Size(297, 22);
            this.rbTranslatable.TabIndex = 2;
            this.rbTranslatable.TabStop = true;
            this.rbTranslatable.Text = "&translatable";
            this.rbTranslatable.UseVisualStyleBackColor = true;
            this.rbTranslatable.CheckedChanged += new System.EventHandler(this.rbTranslatability_CheckedChanged);
            // 
            // rbNonTranslatable
            // 
            this.rbNonTranslatable.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rbNonTranslatable.Location = new System.Drawing.Point(13, 16);
            this.rbNonTranslatable.Name = "rbNonTranslatable";
            this.rbNonTranslatable.Size = new System.Drawing.Size(297, 22);
            this.rbNonTranslatable.TabIndex = 1;
            this.rbNonTranslatable.TabStop = true;
            this.rbNonTranslatable.Text = "&not translatable";
            this.rbNonTranslatable.UseVisualStyleBackColor = true;
            this.rbNonTranslatable.CheckedChanged += new System.EventHandler(this.rbTranslatability_CheckedChanged);
            // 
            // lbTranslatabilityStart
            // 
            this.lbTranslatabilityStart.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lbTranslatabilityStart.Location = new System.Drawing.Point(3, 0);
            this.lbTranslatabilityStart.Name = "lbTranslatabilityStart";
            this.lbTranslatabilityStart.Size = new System.Drawing.Size(307, 20);
            this.lbTranslatabilityStart.TabIndex = 0;
            this.lbTranslatabilityStart.Text = "The key\'s value is ...";
            // 
            // gbCommendContext
            // 
            this.gbCommendContext.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbCommendContext.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.gbCommendContext.Controls.Add(this.lbContextOptionsSecondPart);
            this.gbCommendContext.Controls.Add(this.cbContext);
            this.gbCommendContext.Controls.Add(this.cbComment);
            this.gbCommendContext.Controls.Add(this.lbContextOptionsFirstPart);
            this.gbCommendContext.Location = new System.Drawing.Point(0, 296);
            this.gbCommendContext.Name = "gbCommendContext";
            this.gbCommendContext.Size = new System.Drawing.Size(313, 101);
            this.gbCommendContext.TabIndex = 1;
            this.gbCommendContext.TabStop = false;
            this.gbCommendContext.Text = "Context and Comment";
            // 
            // lbContextOptionsSecondPart
            // 
            this.lbContextOptionsSecondPart.Location = new System.Drawing.Point(6, 74);
            this.lbContextOptionsSecondPart.Name = "lbContextOptionsSecondPart";
            this.lbContextOptionsSecondPart.Size = new System.Drawing.Size(298, 20);
            this.lbContextOptionsSecondPart.TabIndex = 3;
            this.lbContextOptionsSecondPart.Text = "... to its translatable siblings";
            // 
            // lbContextOptionsFirstPart
            // 
            this.lbContextOptionsFirstPart.Location = new System.Drawing.Point(6, 16);
            this.lbContextOptionsFirstPart.Name = "lbContextOptionsFirstPart";
            this.lbContextOptionsFirstPart.Size = new System.Drawing.Size(298, 20);
            this.lbContextOptionsFirstPart.TabIndex = 0;
            this.lbContextOptionsFirstPart.Text = "The key\'s value is ...";
            // 
            // rbAlways
            // 
            this.rbAlways.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rbAlways.Checked = true;
            this.rbAlways.Location = new System.Drawing.Point(13, 3);
            this.rbAlways.Name = "rbAlways";
            this.rbAlways.Size = new System.Drawing.Size(297, 24);
            this.rbAlways.TabIndex = 0;
            this.rbAlways.TabStop = true;
            this.rbAlways.Text = "al&ways";
            this.rbAlways.UseVisualStyleBackColor = true;
            this.rbAlways.CheckedChanged += new System.EventHandler(this.rbAlways_CheckedChanged);
            // 
            // rbIfChildIsNotPresent
            // 
            this.rbIfChildIsNotPresent.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rbIfChildIsNotPresent.Location = new System.Drawing.Point(13, 49);
            this.rbIfChildIsNotPresent.Name = "rbIfChildIsNotPresent";
            this.rbIfChildIsNotPresent.Size = new System.Drawing.Size(297, 22);
            this.rbIfChildIsNotPresent.TabIndex = 2;
            this.rbIfChildIsNotPresent.Text = "if it &doesn\'t have a child like this:";
            this.rbIfChildIsNotPresent.UseVisualStyleBackColor = true;
            this.rbIfChildIsNotPresent.CheckedChanged += new System.EventHandler(this.rbIfChildIsNotPresent_CheckedChanged);
            // 
            // rbIfChildIsPresent
            // 
            this.rbIfChildIsPresent.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rbIfChildIsPresent.Location = new System.Drawing.Point(13, 26);
            this.rbIfChildIsPresent.Name = "rbIfChildIsPresent";
            this.rbIfChildIsPresent.Size = new System.Drawing.Size(297, 22);
            this.rbIfChildIsPresent.TabIndex = 1;
            this.rbIfChildIsPresent.Text = "if it has a &child like this:";
            this.rbIfChildIsPresent.UseVisualStyleBackColor = true;
            this.rbIfChildIsPresent.CheckedChanged += new System.EventHandler(this.rbIfChildIsPresent_CheckedChanged);
            // 
            // pKeyValue
            // 
            this.pKeyValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pKeyValue.Controls.Add(this.tbValue);
            this.pKeyValue.Controls.Add(this.tbKey);
            this.pKeyValue.Controls.Add(this.lbValue);
            this.pKeyValue.Controls.Add(this.lbKey);
            this.pKeyValue.Location = new System.Drawing.Point(22, 73);
            this.pKeyValue.Name = "pKeyValue";
            this.pKeyValue.Size = new System.Drawing.Size(288, 53);
            this.pKeyValue.TabIndex = 3;
            this.pKeyValue.Visible = false;
            // 
            // lbKey
            // 
            this.lbKey.Location = new System.Drawing.Point(3, 2);
            this.lbKey.Name = "lbKey";
            this.lbKey.Size = new System.Drawing.Size(63, 20);
            this.lbKey.TabIndex = 0;
            this.lbKey.Text = "&Key";
            this.lbKey.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lbValue
            // 
            this.lbValue.Location = new System.Drawing.Point(3, 28);
            this.lbValue.Name = "lbValue";
            this.lbValue.Size = new System.Drawing.Size(63, 20);
            this.lbValue.TabIndex = 2;
            this.lbValue.Text = "&Value";
            this.lbValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tbKey
            // 
            this.tbKey.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbKey.Location = new System.Drawing.Point(72, 3);
            this.tbKey.Name = "tbKey";
            this.tbKey.Size = new System.Drawing.Size(213, 20);
            this.tbKey.TabIndex = 1;
            this.tbKey.TextChanged += new System.EventHandler(this.tbKey_TextChanged);
            // 
            // tbValue
            // 
            this.tbValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbValue.Location = new System.Drawing.Point(72, 29);
            this.tbValue.Name = "tbValue";
            this.tbValue.Size = new System.Drawing.Size(213, 20);
            this.tbValue.TabIndex = 3;
            this.tbValue.TextChanged += new System.EventHandler(this.tbValue_TextChanged);
            // 
            // pCondition
            // 
            this.pCondition.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pCondition.Controls.Add(this.pKeyValue);
            this.pCondition.Controls.Add(this.rbIfChildIsPresent);
            this.pCondition.Controls.Add(this.rbIfChildIsNotPresent);
            this.pCondition.Controls.Add(this.rbAlways);
            this.pCondition.Location = new System.Drawing.Point(0, 146);
            this.pCondition.Name = "pCondition";
            this.pCondition.Size = new System.Drawing.Size(313, 131);
            this.pCondition.TabIndex = 2;
            // 
            // KeyOptionControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.gbConditionalTranslatability);
            this.Controls.Add(this.gbCommendContext);
            this.Margin = new System.Windows.Forms.Padding(5);
            this.Name = "KeyOptionControl";
            this.Size = new System.Drawing.Size(313, 397);
            this.gbConditionalTranslatability.ResumeLayout(false);
            this.pTranslatability.ResumeLayout(false);
            this.gbCommendContext.ResumeLayout(false);
            this.pKeyValue.ResumeLayout(false);
            this.pKeyValue.PerformLayout();
            this.pCondition.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
        private System.Windows.Forms.CheckBox cbComment;
        private System.Windows.Forms.CheckBox cbContext;
        private System.Windows.Forms.GroupBox gbConditionalTranslatability;
        private System.Windows.Forms.GroupBox gbCommendContext;
        private System.Windows.Forms.Panel pTranslatability;
        private System.Windows.Forms.Label lbStringTranslatabilityExplanation;
        private System.Windows.Forms.RadioButton rbStrongTranslatable;
        private System.Windows.Forms.RadioButton rbTranslatable;
        private System.Windows.Forms.RadioButton rbNonTranslatable;
        private System.Windows.Forms.Label lbTranslatabilityStart;
        private RentaZo.Utils.Gui.CommonControls.HorizontalLine hlTranslatabilitySeparation;
        private System.Windows.Forms.Label lbContextOptionsSecondPart;
        private System.Windows.Forms.Label lbContextOptionsFirstPart;
        private System.Windows.Forms.Panel pCondition;
        private System.Windows.Forms.Panel pKeyValue;
        private System.Windows.Forms.TextBox tbValue;
        private System.Windows.Forms.TextBox tbKey;
        private System.Windows.Forms.Label lbValue;
        private System.Windows.Forms.Label lbKey;
        private System.Windows.Forms.RadioButton rbIfChildIsPresent;
        private System.Windows.Forms.RadioButton rbIfChildIsNotPresent;
        private System.Windows.Forms.RadioButton rbAlways;
    }
}
