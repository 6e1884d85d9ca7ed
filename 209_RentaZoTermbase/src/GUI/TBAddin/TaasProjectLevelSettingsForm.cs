using System.Reflection;
using System.Windows.Forms;
using RentaZo.Controls;
using RentaZo.Termbase.Common;

namespace RentaZo.Termbase.GUI.TBAddin;

/// <summary>
/// Edits the project's termbase-service settings that TaasProjectLevelManager holds: the collection new terms go to,
/// the lookup domain and the kinds of collection looked up (held by no part; written from its caller, TBResourceControl).
/// OK stores them in the manager.
/// </summary>
public class TaasProjectLevelSettingsForm : Form
{
	private readonly ProjectLevelTaasSettings settings = TaasProjectLevelManager.Instance.GetSettings() ?? ProjectLevelTaasSettings.CreateDefault();
	private readonly TextBox textTargetCollection = new TextBox { Name = "textTargetCollection" }, textLookupDomain = new TextBox { Name = "textLookupDomain" };
	private readonly CheckBox cbEuroTermBank = check("cbEuroTermBank", "Look up in &EuroTermBank"),
		cbPrivate = check("cbPrivate", "Look up in &private collections"), cbPublic = check("cbPublic", "Look up in p&ublic collections");

	public TaasProjectLevelSettingsForm()
	{
		TableLayoutPanel table = new TableLayoutPanel { ColumnCount = 2 };
		table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
		table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
		table.Controls.Add(new Label { Text = "&Collection for new terms", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 0);
		table.Controls.Add(textTargetCollection, 1, 0);
		table.Controls.Add(new Label { Text = "Lookup &domain", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 1);
		table.Controls.Add(textLookupDomain, 1, 1);
		table.Controls.Add(cbEuroTermBank, 1, 2);
		table.Controls.Add(cbPrivate, 1, 3);
		table.Controls.Add(cbPublic, 1, 4);
		textTargetCollection.Dock = textLookupDomain.Dock = DockStyle.Fill;
		textTargetCollection.Text = settings.NewTermTargetCollectionId;
		textLookupDomain.Text = settings.LookupDomain;
		cbEuroTermBank.Checked = settings.LookupInEuroTermBank;
		cbPrivate.Checked = settings.LookupInPrivateCollections;
		cbPublic.Checked = settings.LookupInPublicCollections;
		Button btnOK = DialogButtons.Add(this, table);
		btnOK.Click += (s, e) => save();
		// The collection id is read as a number (GetTargetCollectionId); empty means none is configured.
		textTargetCollection.TextChanged += (s, e) => btnOK.Enabled = textTargetCollection.Text.Trim().Length == 0 || int.TryParse(textTargetCollection.Text.Trim(), out _);
		Name = "TaasProjectLevelSettingsForm";
		Text = "Term service settings";
		ClientSize = new System.Drawing.Size(460, 200);
		FormBorderStyle = FormBorderStyle.FixedDialog;
		MaximizeBox = MinimizeBox = ShowInTaskbar = false;
		StartPosition = FormStartPosition.CenterParent;
		ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
	}

	private void save()
	{
		settings.NewTermTargetCollectionId = textTargetCollection.Text.Trim();
		settings.LookupDomain = textLookupDomain.Text;
		settings.LookupInEuroTermBank = cbEuroTermBank.Checked;
		settings.LookupInPrivateCollections = cbPrivate.Checked;
		settings.LookupInPublicCollections = cbPublic.Checked;
		TaasProjectLevelManager.Instance.SetSettings(settings);
	}

	private static CheckBox check(string name, string text)
	{
		return new CheckBox { Name = name, Text = text, AutoSize = true };
	}
}
