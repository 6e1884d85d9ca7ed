using RentaZo.Controls.WPF.CategorySelector;
using Xunit;

namespace RentaZo.Tests
{
    public class MainCatSelectorViewModelTests
    {
        // With Translations hidden, hiding the selected category moves the selection to a shown one, not to Translations.
        [Fact]
        public void HidingTheSelectedCategorySelectsAShownOne()
        {
            ProgramStart.Resources();
            var selector = new MainCatSelectorViewModel(MainCatSelectorType.LocalProjectManagement, previous => { }, () => { });
            selector.HideCategory(MainCatSelectorCategories.Translations);
            selector.SelectedCategory = MainCatSelectorCategories.People;
            selector.HideCategory(MainCatSelectorCategories.People);
            Assert.Equal(MainCatSelectorCategories.Overview, selector.SelectedCategory);
        }
    }
}
