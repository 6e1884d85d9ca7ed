using System.Windows.Forms;
using Bridarix.Utils.GUI;
using RentaZo.TranslationEnvironment.MT.GUI.MultiLanguageMTSelector;

namespace RentaZo.Project.Dialogs
{
	/// <summary>
	/// The lookup settings for runs that cannot use a subset of the project's resources: the lookup
	/// settings control with a per-language MT plugin selector below it, in place of the TM/corpora and
	/// MT plugin selector links. Written from its caller, PreTranslateAndStatisticsNewForm; no part holds it.
	/// </summary>
	[NonLocalized]
	public class PreTranslateLookupSettingsControlLegacy : PreTranslateLookupSettingsControl
	{
		public PreTranslateLookupSettingsControlLegacy(PreTranslateAndStatisticsNewFormViewModel viewModel)
			: base(viewModel)
		{
			viewModel.LookupSettingControlsDatas.PlSelectTMsAndCorporaIsVisible = false;
			viewModel.LookupSettingControlsDatas.LlSelectMTPluginsIsVisible = false;
			viewModel.LookupSettingControlsDatas.LbMTPluginsCountIsVisible = false;

			MultiLangMTSelector = new MultiLanguageMTSelector
			{
				Dock = DockStyle.Bottom,
				Height = 120,
				Visible = viewModel.LookupSettingControlsDatas.MultiLanguageMTSelectorControlIsVisible
			};
			Controls.Add(MultiLangMTSelector);
			viewModel.MultiLanguageMTSelector = MultiLangMTSelector;
			viewModel.OnRefreshLookupSettingByViewMoldel();
		}

		public MultiLanguageMTSelector MultiLangMTSelector { get; }
	}
}
