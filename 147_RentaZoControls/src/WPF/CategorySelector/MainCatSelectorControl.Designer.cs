namespace RentaZo.Controls.WPF.CategorySelector
{
    partial class MainCatSelectorControl
    {
        /// <summary>
        /// Kötelező tervezõi változó.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Befejezõdik a komponens gazdájaként használt fõ kód. Az eljárás felülírása a használt felhasználó felbontáshoz.
        /// </summary>
        /// <param name="disposing">Ha a registry értéke true, akkor az minden felhasznált erõforrást felszabadítja.</param>
        protected override void Dispose(bool disposing)
        {
            // The WPF child leaves its host before the child controls are disposed.
            if (disposing)
                disposeElementHost();
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// A tervezõ számára szükséges metódus - ne módosítsa
        /// ennek a metódusnak a tartalmát a kódszerkesztõben.
        /// </summary>
        private void InitializeComponent()
        {
            this.ehCategorySelector = new ElementHostWithKeyPreview();
            this.fillerPanel = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // ehCategorySelector
            // 
            this.ehCategorySelector.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(237)))), ((int)(((byte)(247)))));
            this.ehCategorySelector.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ehCategorySelector.Location = new System.Drawing.Point(0, 56);
            this.ehCategorySelector.Name = "ehCategorySelector";
            this.ehCategorySelector.Size = new System.Drawing.Size(198, 444);
            this.ehCategorySelector.TabIndex = 0;
            this.ehCategorySelector.Text = "ehCategorySelector";
            // 
            this.ehCategorySelector.Child = null;

            // fillerPanel
            // 
            this.fillerPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(237)))), ((int)(((byte)(247)))));
            this.fillerPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.fillerPanel.Location = new System.Drawing.Point(0, 0);
            this.fillerPanel.Name = "fillerPanel";
            this.fillerPanel.Size = new System.Drawing.Size(198, 56);
            this.fillerPanel.TabIndex = 1;
            // 
            // MainCatSelectorControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(237)))), ((int)(((byte)(247)))));
            this.Controls.Add(this.ehCategorySelector);
            this.Controls.Add(this.fillerPanel);
            this.Name = "MainCatSelectorControl";
            this.Size = new System.Drawing.Size(AbsoluteWidth, 500);
            this.ResumeLayout(false);
        }

        #endregion

        private ElementHostWithKeyPreview ehCategorySelector;
        private System.Windows.Forms.Panel fillerPanel;
    }
}
