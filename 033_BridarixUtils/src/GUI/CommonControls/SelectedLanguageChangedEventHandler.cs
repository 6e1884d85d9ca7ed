namespace Bridarix.Utils.GUI.CommonControls
{
	public delegate void SelectedLanguageChangedEventHandler(object sender, Language newLanguage);
}
