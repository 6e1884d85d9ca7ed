using System;
using System.Windows.Forms;

using RentaZo.Common;
using RentaZo.Common.LightResources.Stopwords;
using RentaZo.Common.ResFx;
using RentaZo.Controls.ResFx;
using RentaZo.TEX.Stopwords;

namespace RentaZo.TEX
{
	/// <summary>
	/// Adds words to a stopword list (in no part; written from its caller, TEXControl): the list opens in the
	/// stopword editor with the new words added, and OK saves it. The check box asks to filter the candidates
	/// on the last word afterwards.
	/// </summary>
	public class AddStopwordForm : TEXDialogBase
	{
		internal readonly StopwordsEditControl stopwordsEditControl = new StopwordsEditControl { Width = 400, Height = 250 };
		private readonly CheckBox chkFilterAfterClose = new CheckBox { AutoSize = true, Checked = true };
		private StopwordsData data;

		public AddStopwordForm()
			: base("TEX.AddStopword")
		{
			ClientSize = new System.Drawing.Size(420, 400);
			body.Controls.Add(stopwordsEditControl);
			chkFilterAfterClose.Text = RentaZoResourceManager.Instance.GetString("TEX.AddStopword.FilterAfterClose");
			body.Controls.Add(chkFilterAfterClose);
			AddButton("Common.Cancel", DialogResult.Cancel);
			AddButton("Common.OK", DialogResult.OK);
		}

		/// <summary>The stopword list the words go to.</summary>
		public ResourceInfo StopwordsResource { get; set; }

		/// <summary>The words to add.</summary>
		public string[] NewWords { get; set; }

		/// <summary>Whether the candidates are filtered on the last word after the dialog closes.</summary>
		public bool FilterAfterClose => chkFilterAfterClose.Checked;

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			string typedWord = stopwordsEditControl.txtWord.Text;
			ClientResourceManager.Instance.OpenResource(StopwordsResource.Url, "Stopwords", StopwordsResource.Guid);
			data = (StopwordsData)ClientResourceManager.Instance.GetData(StopwordsResource.Url, "Stopwords", StopwordsResource.Guid);
			stopwordsEditControl.StopwordsData = data;
			foreach (string word in NewWords ?? new string[0])
				stopwordsEditControl.AddNewWord(word);
			stopwordsEditControl.txtWord.Text = typedWord;
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			if (data != null)
			{
				if (DialogResult == DialogResult.OK && data.HasChanges)
					ClientResourceManager.Instance.SaveData(StopwordsResource.Url, "Stopwords", StopwordsResource.Guid, data);
				ClientResourceManager.Instance.CloseResource(StopwordsResource.Url, StopwordsResource.Guid);
			}
			base.OnFormClosed(e);
		}
	}
}
