using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Termbase.Common;

namespace RentaZo.Termbase.GUI
{
	/// <summary>
	/// The form that adds a term pair to the project's termbases (in no part: written from its caller,
	/// AddTBEntryFormManager.ShowNormalForm). It shows the source and target term and the project's termbases
	/// of the target language, the ones last chosen ticked; OK adds one entry with the two terms to each ticked
	/// termbase through ProjectTBManager and remembers the choice.
	/// </summary>
	public class CreateTBEntryForm : Form
	{
		private readonly LanguagePair languagePair;
		private readonly TextBox txtSource = new TextBox { Dock = DockStyle.Top };
		private readonly TextBox txtTarget = new TextBox { Dock = DockStyle.Top };
		private readonly CheckedListBox lstTBs = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };

		private CreateTBEntryForm(string srcText, string trgText, LanguagePair langPair, IEnumerable<Guid> selectedTBs)
		{
			languagePair = langPair;
			Text = RentaZoResourceManager.Instance.GetString("Termbase.GUI.CreateTBEntryForm.Title");
			txtSource.Text = srcText;
			txtTarget.Text = trgText;
			var selected = new HashSet<Guid>(selectedTBs ?? Enumerable.Empty<Guid>());
			foreach (TBProjectInfo info in ProjectTBManager.Instance.GetProjectInfos(langPair.Target.LangCode))
				if (!info.GlobalInfo.ReadOnly)
					lstTBs.Items.Add(new TBItemForList(info), selected.Contains(info.Guid));
			var ok = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
			ok.Click += (s, e) => addEntry();
			Controls.Add(lstTBs);
			Controls.Add(ok);
			Controls.Add(txtTarget);
			Controls.Add(txtSource);
			AcceptButton = ok;
		}

		/// <summary>
		/// Called by DuplicatedTBEntyControl when its duplicate search ends; this form hosts no duplicate list, so there
		/// is nothing to refresh.
		/// </summary>
		public void SearchFinished()
		{
		}

		public static CreateTBEntryForm CreateForCreateEntry(string srcText, string trgText, LanguagePair langPair, IEnumerable<Guid> selectedTBs) =>
			new CreateTBEntryForm(srcText, trgText, langPair, selectedTBs);

		private void addEntry()
		{
			var chosen = lstTBs.CheckedItems.Cast<TBItemForList>().Select(i => i.Info).ToList();
			foreach (TBProjectInfo info in chosen)
			{
				var entry = new TBEntry();
				foreach (var (lang, text) in new[] { (languagePair.Source.LangCode, txtSource.Text), (languagePair.Target.LangCode, txtTarget.Text) })
				{
					var item = new TBItem(lang);
					item.Terms.Add(new TBTerm(text.Trim()));
					entry.Languages.Add(item);
				}
				ProjectTBManager.Instance.AddEntry(entry, info);
			}
			AddTBEntryFormManager.StoreLastSelectedTBs(languagePair.Target.LangCode, chosen.Select(i => i.Guid).ToList());
			AddTBEntryFormManager.LastDialogOKed = AddTBEntryFormManager.CreateEntryDialogType.Normal;
			Close();
		}

		private sealed class TBItemForList
		{
			public readonly TBProjectInfo Info;
			public TBItemForList(TBProjectInfo info) { Info = info; }
			public override string ToString() => Info.GlobalInfo.Name;
		}
	}
}
