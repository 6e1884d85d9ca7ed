/*
 * Lets the user edit two grammar-checking preferences kept in the shared user application data.
 * The constructor loads the stored values into the check boxes, and each check box change raises
 * SettingsChanged. OnApply writes both values back and saves them only when at least one differs.
 * OnLoad restacks the label and the second check box below the first.
 */
using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using Bridarix.Utils;

namespace RentaZo.Translation.SpellingGrammar.Grammar
{
	[DesignerCategory("UserControl")]
	public partial class GrammarOptionsControl : UserControl
	{
		public event Action SettingsChanged;

		public GrammarOptionsControl()
		{
			InitializeComponent();
			// At design time this returns before localizing texts or reading user settings.
			if (DesignHelper.IsDesigning())
				return;
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
			cbOnTheFlyGrammar.Checked = UserApplicationData.Instance.CheckGrammarAsYouType;
			cbCheckGrammarWithSpelling.Checked = UserApplicationData.Instance.CheckGrammarWithSpelling;
		}

		public bool OnApply()
		{
			bool oldCheckGrammarAsYouType = UserApplicationData.Instance.CheckGrammarAsYouType;
			bool oldCheckGrammarWithSpelling = UserApplicationData.Instance.CheckGrammarWithSpelling;
			// Writes and saves only on a real change; when both values match, stored data is
			// untouched.
			if (cbOnTheFlyGrammar.Checked != oldCheckGrammarAsYouType || cbCheckGrammarWithSpelling.Checked != oldCheckGrammarWithSpelling)
			{
				UserApplicationData.Instance.CheckGrammarAsYouType = cbOnTheFlyGrammar.Checked;
				UserApplicationData.Instance.CheckGrammarWithSpelling = cbCheckGrammarWithSpelling.Checked;
				UserApplicationData.Instance.saveUserAppData();
			}
			return true;
		}

		protected override void OnLoad(System.EventArgs e)
		{
			base.OnLoad(e);
			// Stacks the controls 4 pixels apart by their actual bottoms; with the designer's
			// first check box bottom of 32, the label top becomes 36.
			lblInstalledGrammarChecker.Top = cbOnTheFlyGrammar.Bottom + 4;
			cbCheckGrammarWithSpelling.Top = lblInstalledGrammarChecker.Bottom + 4;
			lblInstalledGrammarChecker.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
		}

		private void cbOnTheFlyGrammar_CheckedChanged(object sender, EventArgs e)
		{
			// The constructor sets Checked before any handler can subscribe, so those initial
			// values raise nothing here.
			if (SettingsChanged != null)
				SettingsChanged();
		}

		private void cbCheckGrammarWithSpelling_CheckedChanged(object sender, EventArgs e)
		{
			if (SettingsChanged != null)
				SettingsChanged();
		}
	}
}
