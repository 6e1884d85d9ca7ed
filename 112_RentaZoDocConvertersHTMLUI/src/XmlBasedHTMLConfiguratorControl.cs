using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using static Bridarix.Utils.GUI.ControlLocalizerBase;

namespace RentaZo.DocConverters.HTML.UI
{
	/// <summary>
	/// The XML-based (inline tag) import options of the HTML filter (in no part; written from HTMLConfiguratorControl's calls
	/// and the options HTMLConverter reads in that mode), beside LegacyHTMLConfiguratorControl. Each checkbox writes straight
	/// into the shared configuration object it was given; the excluded tags are edited in ExcludedTagsEditForm.
	/// </summary>
	public class XmlBasedHTMLConfiguratorControl : UserControl
	{
		private readonly HTMLFilterConfiguration configuration;
		private readonly CheckBox cbImportEntitiesAsCharacters = new CheckBox();
		private readonly CheckBox cbExportEntitiesAsEntities = new CheckBox();
		private readonly CheckBox cbIgnoreDropDownContent = new CheckBox();
		private readonly CheckBox cbNbspAsEntity = new CheckBox();
		private readonly CheckBox cbBrAsInline = new CheckBox();
		private readonly CheckBox cbImportAccessKeys = new CheckBox();
		private readonly CheckBox cbNewLinesAsSegmentBreak = new CheckBox();
		private readonly CheckBox cbImportPhp = new CheckBox();
		private readonly CheckBox cbPhpTextAsHtml = new CheckBox();
		private readonly Button btnExcludedTags = new Button();

		public XmlBasedHTMLConfiguratorControl(HTMLFilterConfiguration configuration)
		{
			this.configuration = configuration;
			InitializeComponent();
			ControlLocalizer.SetAllTexts(Assembly.GetExecutingAssembly(), this);
			this.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			LoadOptionsFromConfiguration();
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			int y = 0;
			add(cbImportEntitiesAsCharacters, "cbImportEntitiesAsCharacters", "Import HTML &entities as characters", ref y);
			add(cbExportEntitiesAsEntities, "cbExportEntitiesAsEntities", "E&xport characters as HTML entities", ref y);
			add(cbIgnoreDropDownContent, "cbIgnoreDropDownContent", "Ignore content of &drop-down lists", ref y);
			add(cbNbspAsEntity, "cbNbspAsEntity", "Import non &breaking spaces as entities", ref y);
			add(cbBrAsInline, "cbBrAsInline", "Treat line breaks (<br>) as &inline tags", ref y);
			add(cbImportAccessKeys, "cbImportAccessKeys", "Import &access keys", ref y);
			add(cbNewLinesAsSegmentBreak, "cbNewLinesAsSegmentBreak", "Break segments at &new lines in preformatted text", ref y);
			add(cbImportPhp, "cbImportPhp", "Import &PHP strings", ref y);
			add(cbPhpTextAsHtml, "cbPhpTextAsHtml", "Interpret PHP &text as HTML", ref y);
			this.btnExcludedTags.Location = new Point(0, y + 4);
			this.btnExcludedTags.Name = "btnExcludedTags";
			this.btnExcludedTags.Size = new Size(160, 24);
			this.btnExcludedTags.Text = "Excluded &tags...";
			this.btnExcludedTags.Click += new EventHandler(this.btnExcludedTags_Click);
			this.Controls.Add(this.btnExcludedTags);
			this.Name = "XmlBasedHTMLConfiguratorControl";
			this.Size = new Size(472, y + 32);
			this.ResumeLayout(false);
		}

		private void add(CheckBox box, string name, string text, ref int y)
		{
			box.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			box.Location = new Point(0, y);
			box.Name = name;
			box.Size = new Size(464, 24);
			box.Text = text;
			box.CheckedChanged += new EventHandler(this.checkBox_CheckedChanged);
			this.Controls.Add(box);
			y += 24;
		}

		internal void LoadOptionsFromConfiguration()
		{
			// Assigning a different value raises CheckedChanged and so Changed, with nothing written back while the boxes load.
			// The parent calls ResetChanged after loading.
			loading = true;
			cbImportEntitiesAsCharacters.Checked = configuration.ImportHTMLEntitiesAsCharacters;
			cbExportEntitiesAsEntities.Checked = configuration.ExportHTMLEntitiesAsEntities;
			cbIgnoreDropDownContent.Checked = configuration.IgnoreDropDownContentXml;
			cbNbspAsEntity.Checked = configuration.ImportNonBreakingSpaceAsEntity;
			cbBrAsInline.Checked = configuration.TreatBRAsInline;
			cbImportAccessKeys.Checked = configuration.ImportAccessKeys;
			cbNewLinesAsSegmentBreak.Checked = configuration.TreatPreservedNewLinesAsSegmentBreak;
			cbImportPhp.Checked = configuration.ImportPhp;
			cbPhpTextAsHtml.Checked = configuration.InterpretPhpTextAsHtml;
			cbPhpTextAsHtml.Enabled = configuration.ImportPhp;
			loading = false;
		}

		private bool loading;

		private void checkBox_CheckedChanged(object sender, EventArgs e)
		{
			if (loading)
			{
				onChanged();
				return;
			}
			configuration.ImportHTMLEntitiesAsCharacters = cbImportEntitiesAsCharacters.Checked;
			configuration.ExportHTMLEntitiesAsEntities = cbExportEntitiesAsEntities.Checked;
			configuration.IgnoreDropDownContentXml = cbIgnoreDropDownContent.Checked;
			configuration.ImportNonBreakingSpaceAsEntity = cbNbspAsEntity.Checked;
			configuration.TreatBRAsInline = cbBrAsInline.Checked;
			configuration.ImportAccessKeys = cbImportAccessKeys.Checked;
			configuration.TreatPreservedNewLinesAsSegmentBreak = cbNewLinesAsSegmentBreak.Checked;
			configuration.ImportPhp = cbImportPhp.Checked;
			configuration.InterpretPhpTextAsHtml = cbPhpTextAsHtml.Checked;
			cbPhpTextAsHtml.Enabled = cbImportPhp.Checked;
			onChanged();
		}

		private void btnExcludedTags_Click(object sender, EventArgs e)
		{
			using (var form = new ExcludedTagsEditForm())
			{
				form.InitFromConfig(configuration);
				if (form.ShowDialog(this) == DialogResult.OK)
				{
					configuration.ExcludedTagnames = form.ExcludedTagNames;
					onChanged();
				}
			}
		}

		public event EventHandler Changed;

		private void onChanged()
		{
			if (Changed != null)
				Changed(this, null);
		}
	}
}
