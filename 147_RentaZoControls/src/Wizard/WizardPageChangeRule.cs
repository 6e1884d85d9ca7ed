/*
 * Bundles the delegates a wizard uses when leaving the trigger page: whether a conditional page
 * belongs after an anchor page, how to get both pages, and how to build the page on demand.
 * Holding getters lets pages be read when the rule runs, not when it is registered.
 */
using System;

namespace RentaZo.Controls.Wizard
{
    public class WizardPageChangeRule
    {
        public Action CreatePage;
        public Func<WizardPageControl> GetPage;
        public Func<WizardPageControl> GetPageBefore;
        public Func<WizardPageControl> GetTriggerPage;
        public Func<Boolean> Predicate;

        public WizardPageChangeRule
        (
            Func<WizardPageControl> getTriggerPage,
            Func<Boolean> predicate,
            Func<WizardPageControl> getPage,
            Func<WizardPageControl> getPageBefore,
            Action createPage
        )
        {
            GetTriggerPage = getTriggerPage;
            Predicate = predicate;
            GetPage = getPage;
            GetPageBefore = getPageBefore;
            CreatePage = createPage;
        }
    }
}
