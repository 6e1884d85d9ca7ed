using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Bridarix.Utils.GUI;

namespace RentaZo.DocConverters.MuLiXML.UI
{
	/// <summary>
	/// Tells which characters have more than one custom entity name (in no part of the first commit; written from
	/// MuLiXMLConfigControl's call, as the XML filter's XMLInconsistentEntitiesAnounceForm does it): a row a character,
	/// with its code and its entity names.
	/// </summary>
	public class MuLiXMLInconsistentEntitiesAnounceForm : Form
	{
		private ListView lvEntities;
		private Button btnOK;

		public MuLiXMLInconsistentEntitiesAnounceForm(List<XmlEntity_v2> entities)
		{
			InitializeComponent();
			ControlLocalizerBase.ControlLocalizer.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
			foreach (IGrouping<int, XmlEntity_v2> character in entities.GroupBy(e => e.Character))
			{
				lvEntities.Items.Add(new ListViewItem(new[] { ((char)character.Key).ToString(), character.Key.ToString(),
					string.Join(" ", character.Select(e => "&" + e.Name + ";")) }));
			}
		}

		private void InitializeComponent()
		{
			lvEntities = new ListView();
			btnOK = new Button();
			SuspendLayout();
			lvEntities.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			lvEntities.Columns.Add("chChar", "Char", 60);
			lvEntities.Columns.Add("chUniVal", "Unicode", 80);
			lvEntities.Columns.Add("chNames", "Mapped names", 260);
			lvEntities.FullRowSelect = true;
			lvEntities.Location = new Point(12, 12);
			lvEntities.Name = "lvEntities";
			lvEntities.Size = new Size(420, 200);
			lvEntities.TabIndex = 0;
			lvEntities.View = View.Details;
			btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btnOK.DialogResult = DialogResult.OK;
			btnOK.Location = new Point(357, 222);
			btnOK.Name = "btnOK";
			btnOK.Size = new Size(75, 23);
			btnOK.TabIndex = 1;
			btnOK.Text = "&OK";
			btnOK.UseVisualStyleBackColor = true;
			AcceptButton = btnOK;
			AutoScaleDimensions = new SizeF(6f, 13f);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(444, 257);
			Controls.Add(btnOK);
			Controls.Add(lvEntities);
			MinimizeBox = false;
			Name = "MuLiXMLInconsistentEntitiesAnounceForm";
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Inconsistent entities";
			ResumeLayout(false);
		}
	}
}
