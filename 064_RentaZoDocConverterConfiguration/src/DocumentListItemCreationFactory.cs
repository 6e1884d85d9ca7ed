/*
 * Declares a factory for import document list items. Three CreateViewModel overloads wrap an
 * ImportDocumentListItemModel, optionally with the language code list plus either a ConfigWrapper
 * or ViewModelInformation. Two CreateModel overloads build a model, one from an ImportTask and
 * config wrapper and one from a group name, extension and item type.
 */
using System.Collections.ObjectModel;
using RentaZo.DocConverterFramework.Sdk;
namespace RentaZo.DocConverterConfiguration
{
  public interface DocumentListItemCreationFactory
  {
    ImportDocumentListItemViewModel CreateViewModel(ImportDocumentListItemModel item, ObservableCollection<LanguageItemViewModel> allLanguageCodes, ConfigWrapper configWrapper);
    ImportDocumentListItemViewModel CreateViewModel(ImportDocumentListItemModel item, ObservableCollection<LanguageItemViewModel> allLanguageCodes, ViewModelInformation viewModelInformation);

    ImportDocumentListItemViewModel CreateViewModel(ImportDocumentListItemModel item);

    ImportDocumentListItemModel CreateModel(ImportTask itask, ConfigWrapper configWrapper, bool firstTimeInit);

    ImportDocumentListItemModel CreateModel(string groupName, string extension, ImportDocumentListItemModel.ImportDocumentListItemType listItemType);
  }
}
