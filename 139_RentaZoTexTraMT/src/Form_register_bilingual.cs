/*
 * Shows a list of source and translation pairs in a grid and registers every pair into a bilingual
 * dictionary on the server, which the user picks from a drop-down. When the form is shown, it
 * labels the language pair, binds the pairs to the grid through GridInfo wrappers and asks the
 * server for dictionaries of that same language pair to fill the drop-down. The register button
 * checks the grid and the choice, asks for confirmation, then sends one request per row while a
 * FormProgress shows the percentage done; the first server error stops the loop. Edits made in the
 * grid write straight back to the TaiyakuInfo objects that were passed in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Windows.Forms;
using RentaZo.MTInterfaces;
using System.Text;

namespace RentaZo.TexTraMT
{
	[DesignerGenerated()]
	public partial class Form_register_bilingual : Form
	{
		/// <summary>
		/// Passed along with every server request.
		/// </summary>
		private readonly CommonInfo.Settings _settings;

		/// <summary>
		/// True once every row has been sent without error; check_regist then asks before sending
		/// the same rows again, and binding a new list resets it.
		/// </summary>
		private bool _registed;

		private ModuleConstants.Language _lang_org;
		private ModuleConstants.Language _lang_trans;

		/// <summary>
		/// Set after a full registration succeeds and never cleared here, so a caller can read it
		/// after the form closes.
		/// </summary>
		public bool succeed_registlation;

		private List<ModuleBean.TaiyakuInfo> _list_taiyaku_info;

		/// <summary>
		/// Setup shared with the public constructor; the help button receives the language code.
		/// </summary>
		private Form_register_bilingual(CommonInfo.Settings settings, string langCode)
		{
			InitializeComponent();
			this.ButtonHelp.LangCode = langCode;
			_settings = settings;
		}

		internal Form_register_bilingual(List<ModuleBean.TaiyakuInfo> list_taiyaku_info, ModuleConstants.Language lang_org, ModuleConstants.Language lang_trans, CommonInfo.Settings settings, string langCode) : this(settings, langCode)
		{
			_list_taiyaku_info = list_taiyaku_info;
			_lang_org = lang_org;
			_lang_trans = lang_trans;
		}

		private void Form_Form_register_bilingual_Shown(object sender, EventArgs e)
		{
			Label_lang1.Text = ModuleConstants.get_lang_name(_lang_org);
			Label_lang2.Text = ModuleConstants.get_lang_name(_lang_trans);

			GridViewTaiyaku.AutoGenerateColumns = false;
			// Sized once by hand; the handler ignores its arguments, so nulls are passed.
			GridViewTaiyaku_SizeChanged(null, null);

			// When is_empty reports the list as empty, the grid stays unbound, but the dictionary
			// list is still loaded.
			if (!(ModuleUtils.is_empty(_list_taiyaku_info)))
			{
				set_list_on_grid();
			}

			set_lang_dic();
		}

		private void set_lang_dic()
		{
			var pram = new ModuleBean.SearchTaiyakuDicInfo(_settings);
			pram.language_source = this._lang_org;
			pram.language_target = this._lang_trans;
			// 指定した言語ペアの対訳辞書を取得
			var res = ServerAccessor.search_dic_taiyaku(pram, _settings);

			// 該当する対訳文書がない場合は、メッセージを表示して終了
			if (res != null && res.code == "532") {
				MessageBox.Show(ModuleUtils.get_message(1714), ModuleUtils.get_message(1229), MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			// その他のエラーが発生した場合
			if (!ModuleUtils.show_error_message_from_server(null, ModuleUtils.get_message(1715), res))
				return;

			// 該当する対訳文書が取得でき、その数が0でない場合
			// 対訳文書のコンボを作成
			// 対訳辞書の取得
			var list_taiyaku = (List<ModuleBean.TaiyakuDicInfo>)res.value;

			// コンボボックスにアイテムをセット
			var combo_bunsho = this.ComboBoxBunsho;
			var items = new List<ModuleBean.ComboItem>();
			combo_bunsho.Items.Clear();
			foreach (var dic_info in list_taiyaku)
			{
				// Each item keeps the dictionary object as its id and shows its name;
				// ButtonRegist_Click and check_regist read the id back.
				var item = new ModuleBean.ComboItem(dic_info, dic_info.name);
				items.Add(item);
			}

			// Items are sorted by their shown text before binding, and the first one is selected
			// when there are any.
			items.Sort(new ModuleBean.ComboItem.TextComparer());
			combo_bunsho.DataSource = items;
			if (combo_bunsho.Items.Count > 0)
				combo_bunsho.SelectedIndex = 0;
		}

		private void ButtonRegist_Click(object sender, EventArgs e)
		{
			if (!check_regist())
				return;

			ModuleBean.TaiyakuDicInfo dic_info = (ModuleBean.TaiyakuDicInfo)((ModuleBean.ComboItem)ComboBoxBunsho.SelectedItem).id;

			// ここで確認を取る
			if (Microsoft.VisualBasic.MsgBoxResult.Ok != Interaction.MsgBox(ModuleUtils.get_message(1701, dic_info.name) + "\r\n\r\n" + ModuleUtils.get_message(1712), MsgBoxStyle.OkCancel | MsgBoxStyle.Information, null))
			{
				return;
			}

			// Cleared before sending, so a run that fails part-way never counts as registered.
			_registed = false;

			FormProgress frmProgress = new FormProgress();
			try
			{
				frmProgress.Show(this);
				frmProgress.title = get_title();
				frmProgress.progress = 0;

				int row_count = GridViewTaiyaku.Rows.Count;
				int progress = 0;

				foreach (DataGridViewRow grid_row in GridViewTaiyaku.Rows)
				{
					GridInfo grid_info = grid_row.DataBoundItem as GridInfo;
					ModuleBean.RegistTaiyaku params__1 = new ModuleBean.RegistTaiyaku(_settings);

					params__1.pid = dic_info.id;
					params__1.text_s = grid_info.source;
					params__1.text_t = grid_info.target;

					// One server call per row, in grid order. On an error the method returns and
					// the finally block closes the progress window; rows sent before the error are
					// not undone here, and _registed stays false.
					ServerAccessor.APIResponseBean response = ServerAccessor.regist_taiyaku(params__1, _settings);
					if (!ModuleUtils.show_error_message_from_server(null, ModuleUtils.get_message(1702), response))
						return;

					progress = progress + 1;
					// Integer percentage of rows done: with 3 rows it goes 33, 66, 100.
					// check_regist has already made sure row_count is not zero.
					frmProgress.progress = progress * 100 / row_count;
				}

				_registed = true;
				succeed_registlation = true;

				frmProgress.progress = 100;
				// Shown on the progress window's thread, so the message box belongs to that
				// window's thread and the call waits for the user's answer.
				frmProgress.show_message_on_dialog(ModuleUtils.get_message(1703), MsgBoxStyle.Information);
			}
			finally
			{
				frmProgress.close_progress_form();
			}
		}

		/// <summary>
		/// Returns false after warning the user when the grid is empty, when a repeat registration
		/// is declined, when no dictionary is chosen, or when any row's source or target is blank
		/// after trimming. The checks run in that order.
		/// </summary>
		private bool check_regist()
		{
			// 1行もなければ、抜ける
			if (GridViewTaiyaku.Rows.Count == 0)
			{
				MessageBox.Show(ModuleUtils.get_message(1704), ModuleUtils.get_message(1229), MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}

			if (_registed && MsgBoxResult.Yes != Interaction.MsgBox(ModuleUtils.get_message(1705), MsgBoxStyle.YesNo | MsgBoxStyle.Question, ModuleUtils.get_message(1229)))
			{
				return false;
			}

			// 対訳辞書が選択されていなければ、抜ける
			var combo_item = (ModuleBean.ComboItem)ComboBoxBunsho.SelectedItem;
			var dic_info = combo_item != null ? (ModuleBean.TaiyakuDicInfo)combo_item.id : null;
			if (dic_info == null)
			{
				MessageBox.Show(ModuleUtils.get_message(1706), ModuleUtils.get_message(1229), MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}
			ModuleConstants.Language lang_from_server = dic_info.source_language;
			ModuleConstants.Language lang_trans_from_server = dic_info.target_language;

			StringBuilder sb = new StringBuilder();
			StringBuilder sb_trans = new StringBuilder();
			foreach (DataGridViewRow grid_row in GridViewTaiyaku.Rows)
			{
				GridInfo grid_info = grid_row.DataBoundItem as GridInfo;

				if (string.IsNullOrWhiteSpace(ModuleText.trim(grid_info.source)) || string.IsNullOrWhiteSpace(ModuleText.trim(grid_info.target))) {
					// Selects the first cell of the offending row so the user can find it.
					grid_row.Cells[0].Selected = true;
					MessageBox.Show(ModuleUtils.get_message(1708), ModuleUtils.get_message(1229), MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return false;
				}

				// source,target値を決める
				sb.Append(ModuleText.trim(grid_info.source));
				sb_trans.Append(ModuleText.trim(grid_info.target));
			}

		    return true;
		}

		private void ButtonClose_Click(object sender, EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Gives the source and target columns 40% of the grid width each, and a third column, if
		/// present, 10%. For example, a 500-pixel grid gives 200, 200 and 50.
		/// </summary>
		private void GridViewTaiyaku_SizeChanged(object sender, EventArgs e)
		{
			DataGridView grid = GridViewTaiyaku;
			if (grid.Columns.Count < 2)
				return;
			grid.Columns[0].Width = (int)(grid.Width * 0.4);
		    grid.Columns[1].Width = (int)(grid.Width * 0.4);
			if (grid.Columns.Count > 2)
				grid.Columns[2].Width = (int)(grid.Width * 0.1);
		}

		/// <summary>
		/// Wraps each pair in a GridInfo so that the columns bound to source and target edit the
		/// original objects. Binding a new list also refreshes the title and clears _registed.
		/// </summary>
		private void set_list_on_grid(List<ModuleBean.TaiyakuInfo> list_taiyaku_info = null)
		{
			if (list_taiyaku_info == null)
				list_taiyaku_info = _list_taiyaku_info;

			List<GridInfo> list_grid_info = new List<GridInfo>();
			foreach (ModuleBean.TaiyakuInfo taiyaku in list_taiyaku_info)
			{
				list_grid_info.Add(new GridInfo(taiyaku));
			}

			GridViewTaiyaku.DataSource = list_grid_info;
			set_form_title();
			_registed = false;
		}

		private void set_column_lang(ModuleConstants.Language lang1 = ModuleConstants.Language.none, ModuleConstants.Language lang2 = ModuleConstants.Language.none)
		{
			var grid = GridViewTaiyaku;
			// The header is the base text, plus the formatted language name when a language other
			// than none is given.
			grid.Columns["原文"].HeaderText = ModuleUtils.get_message(28) + (lang1 != ModuleConstants.Language.none ? ModuleUtils.get_message(32, ModuleConstants.get_lang_name(lang1)) : "");
			grid.Columns["翻訳文"].HeaderText = ModuleUtils.get_message(29) + (lang2 != ModuleConstants.Language.none ? ModuleUtils.get_message(32, ModuleConstants.get_lang_name(lang2)) : "");
		}

		private void add_taiyaku_info_to_combo(ModuleBean.TaiyakuDicInfo dic_info)
		{
			ComboBox combo_boxBunsho = ComboBoxBunsho;
			// The item's shown text is prefixed with the dictionary's language direction in
			// brackets.
			string prefix = "[" + ModuleConstants.get_language_direction(dic_info.source_language, dic_info.target_language) + "] ";
			ModuleBean.ComboItem item = new ModuleBean.ComboItem(dic_info, prefix + dic_info.name);
			combo_boxBunsho.Items.Add(item);
			combo_boxBunsho.SelectedItem = item;
		}

		private void set_form_title()
		{
			string title = get_title();
			if (!(ModuleUtils.is_empty(_list_taiyaku_info)))
			{
				// Appends a count of the rows shown against the number of pairs passed in.
				title = title + " " + ModuleUtils.get_message(1716, GridViewTaiyaku.Rows.Count.ToString(), _list_taiyaku_info.Count.ToString());
			}
			this.Text = title;
		}

		private string get_title()
		{
			// Reads the title from resources rather than from Text, so repeated calls to
			// set_form_title do not stack the counts.
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(this.GetType());
			return resources.GetString("$this.Text");
		}

		/// <summary>
		/// Binding wrapper that exposes the source and target of one TaiyakuInfo; its setters write
		/// straight into that object.
		/// </summary>
		private class GridInfo
		{
			private ModuleBean.TaiyakuInfo _taiyaku_info;
			public string source
			{
				get
				{
					return _taiyaku_info.source;
				}
				set
				{
					_taiyaku_info.source = value;
				}
			}
			public string target
			{
				get
				{
					return _taiyaku_info.target;
				}
				set
				{
					_taiyaku_info.target = value;
				}
			}
			public GridInfo(ModuleBean.TaiyakuInfo taiyaku_info)
			{
				_taiyaku_info = taiyaku_info;
			}
		}
	}
}
