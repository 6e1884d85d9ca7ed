using RentaZo.Languages;

namespace RentaZo.Utils.Gui.CommonControls
{
	public delegate void SelectedLanguageChangedEventHandler(object sender, Language newLanguage);
}
