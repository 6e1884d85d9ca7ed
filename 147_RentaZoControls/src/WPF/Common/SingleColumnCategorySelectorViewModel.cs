/*
 * Builds the fixed, ordered list of settings categories shown by the single-column selector, each
 * with an id, inactive and active icons, and a localized display name. It also fills a static map
 * from display name to list index. The view uses that map to find the list item for the selected
 * or hovered category name and toggle its IsActive flag. The list must be filled before the map,
 * because the map is built from the list's order.
 */
using System.Collections.Generic;
using RentaZo.Common;

namespace RentaZo.Controls.WPF.Common
{
    public class SingleColumnCategorySelectorViewModel
    {
        /// <summary>
        /// Order matters: an item's index here is the position the view reads back through
        /// CategoryNamesAndTheirPositions and the index SetDefaultCategory selects.
        /// </summary>
        public List<CategoryListElementModel> ListOfCategories { get; private set; } = new List<CategoryListElementModel>();
        /// <summary>
        /// Static, so one map is shared by every instance and lasts for the process. Keys are the
        /// localized names, not the ids. A later instance whose names differ adds new keys beside
        /// the old ones rather than replacing them.
        /// </summary>
        public static Dictionary<string, int> CategoryNamesAndTheirPositions = new Dictionary<string, int>();
        public SingleColumnCategorySelectorViewModel()
        {
            // The list is filled first; reversing these two calls would leave the map empty and
            // make the view's name lookups throw.
            fillCategoyListWithCategories();
            fillCategoryNamesPositions();
        }
        private void fillCategoryNamesPositions()
        {
          for(int i = 0; i< ListOfCategories.Count; i++)
            {
                // If two categories share a display name, only the first keeps an entry. An
                // existing key is also never updated, so the first instance's positions win.
                if (CategoryNamesAndTheirPositions.ContainsKey(ListOfCategories[i].Name)){
                   continue;
                }
                // For example, TM maps to 0, TB to 1 and RD to 2. Across the 21 entries below, the
                // indices run from 0 to 20.
                CategoryNamesAndTheirPositions.Add(ListOfCategories[i].Name, i);
            }
        }
        private void fillCategoyListWithCategories()
        {
            // Each entry passes the id, the inactive icon, the active icon, the localized name and
            // two flags. For "tm", the icons come from the Cats-tm-base.png and Cats-tm-active.png
            // resources, and either may be null if the resource is absent.
            ListOfCategories.Add(new CategoryListElementModel("TM", ImageFactory.Instance.CreateImage("tm", false), ImageFactory.Instance.CreateImage("tm", true), RentaZoResourceManager.Instance.GetString("ResourceConsole.Categories.TM"),false, true));
            // TM starts active. This matches the view's default SelectedCategoryId of "TM" and the
            // SetDefaultCategory call that selects index 0.
            ListOfCategories[0].IsActive = true;
            ListOfCategories.Add(new CategoryListElementModel("TB", ImageFactory.Instance.CreateImage("tb", false), ImageFactory.Instance.CreateImage("tb", true), RentaZoResourceManager.Instance.GetString("ResourceConsole.Categories.TB"), false, true));
            ListOfCategories.Add(new CategoryListElementModel("RD", ImageFactory.Instance.CreateImage("rd", false), ImageFactory.Instance.CreateImage("rd", true), RentaZoResourceManager.Instance.GetString("ResourceConsole.Categories.RD"), false, true));
            ListOfCategories.Add(new CategoryListElementModel("Muse", ImageFactory.Instance.CreateImage("muse", false), ImageFactory.Instance.CreateImage("muse", true), RentaZoResourceManager.Instance.GetString("ResourceConsole.Categories.Muse"),true, true));
            ListOfCategories.Add(new CategoryListElementModel("VeldeVik", ImageFactory.Instance.CreateImage("veldevik", false), ImageFactory.Instance.CreateImage("veldevik", true), RentaZoResourceManager.Instance.GetString("ResourceConsole.Categories.VeldeVik"), false, true));
            ListOfCategories.Add(new CategoryListElementModel("AutoCorrect", ImageFactory.Instance.CreateImage("autocorrect", false), ImageFactory.Instance.CreateImage("autocorrect", true), RentaZoResourceManager.Instance.GetString("ResourceConsole.Categories.AutoCorrect"),false, true));
            ListOfCategories.Add(new CategoryListElementModel("NonTrans", ImageFactory.Instance.CreateImage("nontrans", false), ImageFactory.Instance.CreateImage("nontrans", true), RentaZoResourceManager.Instance.GetString("ResourceConsole.Categories.NonTrans"), false, true));
            ListOfCategories.Add(new CategoryListElementModel("IgnoreLists", ImageFactory.Instance.CreateImage("ignorelists", false), ImageFactory.Instance.CreateImage("ignorelists", true), RentaZoResourceManager.Instance.GetString("ResourceConsole.Categories.IgnoreLists"), true, true));
            ListOfCategories.Add(new CategoryListElementModel("SegRules", ImageFactory.Instance.CreateImage("segrules", false), ImageFactory.Instance.CreateImage("segrules", true), RentaZoResourceManager.Instance.GetString("ResourceConsole.Categories.SegRules"), false, true));
            ListOfCategories.Add(new CategoryListElementModel("FilterConfigs", ImageFactory.Instance.CreateImage("filterconfigs", false), ImageFactory.Instance.CreateImage("filterconfigs", true), RentaZoResourceManager.Instance.GetString("ResourceConsole.Categories.FilterConfigs"),false, true));
            ListOfCategories.Add(new CategoryListElementModel("PathRules", ImageFactory.Instance.CreateImage("pathrules", false), ImageFactory.Instance.CreateImage("pathrules", true), RentaZoResourceManager.Instance.GetString("ResourceConsole.Categories.PathRules"), false, true));
            // The icon base name here is "qa", not the id in lower case, so it loads
            // Cats-qa-base.png and Cats-qa-active.png.
            ListOfCategories.Add(new CategoryListElementModel("QASettings", ImageFactory.Instance.CreateImage("qa", false), ImageFactory.Instance.CreateImage("qa", true), RentaZoResourceManager.Instance.GetString("ResourceConsole.Categories.QASettings"),true, true));
            ListOfCategories.Add(new CategoryListElementModel("TMSettings", ImageFactory.Instance.CreateImage("tmsettings", false), ImageFactory.Instance.CreateImage("tmsettings", true), RentaZoResourceManager.Instance.GetString("ResourceConsole.Categories.TMSettings"), false, true));
            ListOfCategories.Add(new CategoryListElementModel("CorpusSettings", ImageFactory.Instance.CreateImage("corpussettings", false), ImageFactory.Instance.CreateImage("corpussettings", true), RentaZoResourceManager.Instance.GetString("ResourceConsole.Categories.CorpusSettings"), true, true));
            ListOfCategories.Add(new CategoryListElementModel("Stopwords", ImageFactory.Instance.CreateImage("stopwords", false), ImageFactory.Instance.CreateImage("stopwords", true), RentaZoResourceManager.Instance.GetString("ResourceConsole.Categories.Stopwords"), false, true));
            // The id, the icon base name "shortcuts" and the resource key "KeyboardShortcuts" all
            // differ from each other here. The view reports this id, not the key.
            ListOfCategories.Add(new CategoryListElementModel("KeyboardShortcuts2", ImageFactory.Instance.CreateImage("shortcuts", false), ImageFactory.Instance.CreateImage("shortcuts", true), RentaZoResourceManager.Instance.GetString("ResourceConsole.Categories.KeyboardShortcuts"),false, true));
            ListOfCategories.Add(new CategoryListElementModel("WebSearch", ImageFactory.Instance.CreateImage("websearch", false), ImageFactory.Instance.CreateImage("websearch", true), RentaZoResourceManager.Instance.GetString("ResourceConsole.Categories.Websearch"), false, true));
            ListOfCategories.Add(new CategoryListElementModel("LQA", ImageFactory.Instance.CreateImage("lqa", false), ImageFactory.Instance.CreateImage("lqa", true), RentaZoResourceManager.Instance.GetString("ResourceConsole.Categories.LQA"), false, true));
            ListOfCategories.Add(new CategoryListElementModel("FontSubstitution", ImageFactory.Instance.CreateImage("fontsubstitution", false), ImageFactory.Instance.CreateImage("fontsubstitution", true), RentaZoResourceManager.Instance.GetString("ResourceConsole.Categories.FontSubstitution"),false, true));
            ListOfCategories.Add(new CategoryListElementModel("ProjectTemplate", ImageFactory.Instance.CreateImage("projecttemplate", false), ImageFactory.Instance.CreateImage("projecttemplate", true), RentaZoResourceManager.Instance.GetString("ResourceConsole.Categories.ProjectTemplate"), false, true));
            ListOfCategories.Add(new CategoryListElementModel("MTSettings", ImageFactory.Instance.CreateImage("mtsettings", false), ImageFactory.Instance.CreateImage("mtsettings", true), RentaZoResourceManager.Instance.GetString("ResourceConsole.Categories.MTSettings"), false, true));
        }

    }
}
