/*
 * Two dialogs for the XML converter. The first takes a list of entities, groups their names by
 * character and shows one row per character with every name mapped to it. The second takes a run
 * of coloured text fragments whose last element is an index, and writes about 256 characters on
 * each side of the indexed fragment into a read-only rich text box. Both constructors call
 * InitializeComponent before localizing, because the localizer needs the controls to exist.
 */
using static Bridarix.Utils.GUI.ControlLocalizerBase;
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using RentaZo.Utils.Gui;


namespace RentaZo.DocConverters.XML
{

	/// <summary>
	/// Summary description for XMLInconsistentEntitiesAnounceForm.
	/// </summary>
	internal class XMLInconsistentEntitiesAnounceForm : System.Windows.Forms.Form
	{
        private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.ListView lvEntities;
		private System.Windows.Forms.ColumnHeader chChar;
		private System.Windows.Forms.ColumnHeader chUniVal;
		private System.Windows.Forms.ColumnHeader chNames;

		public XMLInconsistentEntitiesAnounceForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			//Localize
			ControlLocalizer.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
		}

		/// <summary>
		/// listing the inconsistent entities from the list
		/// </summary>
		/// <param name="entlist"></param>
		public XMLInconsistentEntitiesAnounceForm(System.Collections.Generic.List<XmlEntity_v2> entlist ) {
			InitializeComponent();
			//Localize
			ControlLocalizer.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

			// Keys are each entity's Character and values are ArrayLists of names. Several
			// entities for one character therefore collect in a single list, and a name that
			// appears twice in the input is listed twice.
			System.Collections.Hashtable inconsHT = new System.Collections.Hashtable();	//currently fillable hashtable with ArrayLists as the values
			foreach(XmlEntity_v2 ent in entlist) {
				if(!inconsHT.ContainsKey(ent.Character))
				{
					System.Collections.ArrayList al = new System.Collections.ArrayList();
					al.Add(ent.Name);				//if no arraylist yet for the character
					inconsHT.Add(ent.Character,al);
				}
				else
				{
					((System.Collections.ArrayList)(inconsHT[ent.Character])).Add(ent.Name);	//if an entity is already for the character the found one is added to it
				}

			}

			// Builds one row per distinct character, in Hashtable enumeration order rather than
			// input order. Example: entities "amp" and "ampersand", both with Character 38, give
			// the row "&", "38", "&amp; &ampersand; ".
			foreach(System.Collections.DictionaryEntry de in inconsHT) {
				System.Collections.ArrayList curval = (System.Collections.ArrayList)(de.Value);
				string[] subitems = new string[3];
				// The (int) unboxing only works if Character is a boxed int. Casting that to char
				// shows the glyph in the first column, and the next line shows the number.
				subitems[0] = ""+(char)((int)(de.Key));
				subitems[1] = de.Key.ToString();
				subitems[2] = "";
			   for(int i=0;i<curval.Count;i++) {
				   subitems[2] += "&"+curval[i]+"; ";						   
			   }
				lvEntities.Items.Add(new ListViewItem(subitems));
			
		   }
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
        protected override void Dispose(bool disposing)
		{
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
			base.Dispose(disposing);
		}


		
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.btnOK = new System.Windows.Forms.Button();
            this.lvEntities = new System.Windows.Forms.ListView();
            this.chChar = new System.Windows.Forms.ColumnHeader();
            this.chUniVal = new System.Windows.Forms.ColumnHeader();
            this.chNames = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(304, 132);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(79, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // lvEntities
            // 
            this.lvEntities.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lvEntities.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chChar,
            this.chUniVal,
            this.chNames});
            this.lvEntities.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lvEntities.Location = new System.Drawing.Point(4, 12);
            this.lvEntities.Name = "lvEntities";
            this.lvEntities.Size = new System.Drawing.Size(380, 115);
            this.lvEntities.TabIndex = 0;
            this.lvEntities.UseCompatibleStateImageBehavior = false;
            this.lvEntities.View = System.Windows.Forms.View.Details;
            // 
            // chChar
            // 
            this.chChar.Text = "Char";
            this.chChar.Width = 35;
            // 
            // chUniVal
            // 
            this.chUniVal.Text = "Unicode";
            this.chUniVal.Width = 55;
            // 
            // chNames
            // 
            this.chNames.Text = "Mapped names";
            this.chNames.Width = 259;
            // 
            // XMLInconsistentEntitiesAnounceForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(388, 159);
            this.Controls.Add(this.lvEntities);
            this.Controls.Add(this.btnOK);
            this.MinimumSize = new System.Drawing.Size(404, 198);
            this.Name = "XMLInconsistentEntitiesAnounceForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Multiple entities for a character";
            this.ResumeLayout(false);

		}
		#endregion
	}

	//this form shows the "View in context" part of the XMLConverter
	public class XmlViewInContextForm : System.Windows.Forms.Form
	{
        private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button btn_Ok;
		private System.Windows.Forms.RichTextBox rtb_ViewInContext;


		/// <summary>
		/// colortexts holds ColorText items followed by one int, which is the index of the fragment
		/// to centre the view on.
		/// </summary>
		public XmlViewInContextForm(System.Collections.ArrayList colortexts)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			//Localize
			ControlLocalizer.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);


			//the ViewInContext event was sent, meaning the last entry is the last item's iterator number
			int last_iterator = (int)(colortexts[colortexts.Count-1]);

			// Walks backward, adding fragment lengths until at least 256 characters are gathered
			// or index 0 is reached. Example: with last_iterator 10 and fragments of 100
			// characters, it stops at 7 with len 300.
			int curiterator = last_iterator;
			int last_iterator_ending=last_iterator;
			int len = 0;
			while((len<256)&&(curiterator > 0)) {
				curiterator--;
				len += ((ColorText)(colortexts[curiterator])).Text.Length;
			}
			// Moves the start further back past fragments of colour 1, so the view does not start
			// partway through a red run. It stops at index 0.
			while((curiterator > 0) && ((ColorText)(colortexts[curiterator])).Color == 1)
			{
				curiterator--;
			}

			len = 0;
			// Walks forward the same way, capped at Count-2, the last ColorText, because Count-1
			// holds the int index.
			while((len<256) && last_iterator_ending < colortexts.Count-2)
			{
				last_iterator_ending++;
				len+=((ColorText)(colortexts[last_iterator_ending])).Text.Length;
			}
			

			// Setting SelectionColor and then SelectedText appends each fragment at the caret in
			// its own colour. The range covers the start, the indexed fragment and the end
			// inclusively.
			for(int i=curiterator;i<=last_iterator_ending;i++) {				
				ColorText curtxt = (ColorText)(colortexts[i]);
				this.rtb_ViewInContext.SelectionColor = transformColors(curtxt.Color);
				this.rtb_ViewInContext.SelectedText = curtxt.Text;
			}

		}

		/// <summary>
		/// Maps colour codes 0, 1, 2 and -1 to blue, red, green and black. Any other code throws,
		/// which aborts the constructor.
		/// </summary>
		private System.Drawing.Color transformColors(int c) {
			switch(c)
			{
				case 0:{ return Color.Blue; }
				case 1:{ return Color.Red; }
				case 2:{ return Color.Green; }
				case -1:{ return Color.Black; }
				default:{ throw new Exception("Invalid VIC colorcode to transform"); }
			}
		}

		/// <summary>
		/// Disposing the form closes it. The button is also the form's CancelButton with
		/// DialogResult Cancel, so Escape triggers the same handler.
		/// </summary>
		private void btn_Ok_Click(object sender, System.EventArgs e)
		{			
			this.Dispose();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
        protected override void Dispose(bool disposing)
		{
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.btn_Ok = new System.Windows.Forms.Button();
            this.rtb_ViewInContext = new System.Windows.Forms.RichTextBox();
            this.SuspendLayout();
            // 
            // btn_Ok
            // 
            this.btn_Ok.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_Ok.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btn_Ok.Location = new System.Drawing.Point(390, 277);
            this.btn_Ok.Name = "btn_Ok";
            this.btn_Ok.Size = new System.Drawing.Size(83, 23);
            this.btn_Ok.TabIndex = 1;
            this.btn_Ok.Text = "&Close";
            this.btn_Ok.UseVisualStyleBackColor = true;
            this.btn_Ok.Click += new System.EventHandler(this.btn_Ok_Click);
            // 
            // rtb_ViewInContext
            // 
            this.rtb_ViewInContext.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.rtb_ViewInContext.BackColor = System.Drawing.SystemColors.Window;
            this.rtb_ViewInContext.Location = new System.Drawing.Point(8, 8);
            this.rtb_ViewInContext.Name = "rtb_ViewInContext";
            this.rtb_ViewInContext.ReadOnly = true;
            this.rtb_ViewInContext.Size = new System.Drawing.Size(466, 261);
            this.rtb_ViewInContext.TabIndex = 0;
            this.rtb_ViewInContext.Text = "";
            // 
            // XmlViewInContextForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btn_Ok;
            this.ClientSize = new System.Drawing.Size(480, 306);
            this.Controls.Add(this.rtb_ViewInContext);
            this.Controls.Add(this.btn_Ok);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(496, 345);
            this.Name = "XmlViewInContextForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "View in context";
            this.TopMost = true;
            this.ResumeLayout(false);
		}
		#endregion
	}
}
