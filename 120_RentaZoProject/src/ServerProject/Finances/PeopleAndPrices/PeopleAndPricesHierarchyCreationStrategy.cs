/*
 * Builds a two-level people-and-prices tree from flat raw rows by grouping them by language and
 * giving each group one root node. Each person fills the next free row of their role column.
 * Because the role counters start at 0, the root row itself holds the first person of each role,
 * and later people spill into new child rows. itemsForLanguage holds the rows of the group being
 * built and is cleared before the next language. Items is null until CreateTree runs; after that
 * it lists each root followed by its children.
 */
using RentaZo.Controls.WPF;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Project.ServerProject.Finances.PeopleAndPrices
{
    class PeopleAndPricesHierarchyCreationStrategy : IHierarchyCreationStrategy
    {
        /// <summary>
        /// Index into itemsForLanguage of the row that gets the next person of this role; index 0
        /// is the group's root.
        /// </summary>
        private int idxReviewer1 = 0;
        private int idxReviewer2 = 0;
        private int idxTranslator = 0;
        private List<PeopleAndPricesItemViewModel> items;
        private List<PeopleAndPricesItemViewModel> itemsForLanguage;
        private IEnumerable<PersonAndPriceRawDataItem> rawData;

        public PeopleAndPricesHierarchyCreationStrategy(IEnumerable<PersonAndPriceRawDataItem> rawData)
        {
            this.rawData = rawData;
            this.itemsForLanguage = new List<PeopleAndPricesItemViewModel>();
        }
        public List<PeopleAndPricesItemViewModel> Items
        {
            get { return this.items; }
        }

        public IEnumerable<HierarchicalListViewItemViewModelBase> CreateTree()
        {
            // Items is rebuilt on every call, so it reflects only the latest tree.
            this.items = new List<PeopleAndPricesItemViewModel>();
            List<PeopleAndPricesItemViewModel> roots = new List<PeopleAndPricesItemViewModel>();
            foreach (var groupedByLanguage in rawData.GroupBy(r => r.Language))
            {
                PeopleAndPricesItemViewModel tmp = new PeopleAndPricesItemViewModel(groupedByLanguage.Key);
                this.items.Add(tmp);
                roots.Add(tmp);
                this.itemsForLanguage.Add(tmp);
                foreach (var rawDataXItem in groupedByLanguage)
                {
                    // Each raw row adds at most one row. With one Reviewer1 and two translators,
                    // the first two land on the root at counter 0. The second translator needs
                    // index 1 while Count is 1, so one child row is appended and attached to the
                    // root.
                    int sizeBeforeAddItem = this.itemsForLanguage.Count;
                    this.createPerson(rawDataXItem);
                    if(this.itemsForLanguage.Count > sizeBeforeAddItem)
                    {
                        // The newly added row is always the last one, because makeRoomForPerson
                        // only appends.
                        tmp.AddItem(this.itemsForLanguage.Last());
                        this.items.Add(this.itemsForLanguage.Last());
                    }
                }
                this.itemsForLanguage.Clear();
                // Resetting the counters makes the next language start filling from its own root.
                this.idxReviewer1 = this.idxReviewer2 = this.idxTranslator = 0;
            }
            return roots;
        }

        private PersonAndPriceViewModel convertToVm(PersonAndPriceRawDataItem rawDataItem)
        {
            return new PersonAndPriceViewModel() {
                PriceAvailability = rawDataItem.PriceAvailability,
                UserId = rawDataItem.UserId,
                Username = rawDataItem.Username,
                VendorLTId = rawDataItem.VendorLTId,
                VendorLTType = rawDataItem.VendorLTType,
                PeopleAndPricesId = rawDataItem.PeopleAndPricesId,
                PricingStrategy = rawDataItem.PricingStrategy,
                IsFlatFee = rawDataItem.IsFlatFee,
                FlatFeeAmount = rawDataItem.FlatFeeAmount,
                FlatFeeCurrency = rawDataItem.FlatFeeCurrency
            };
        }
        private void createPerson(PersonAndPriceRawDataItem rawDataItem)
        {
            // Any role other than Reviewer1 or Reviewer2 goes into the translator column.
            if (rawDataItem.Role == PersonAndPriceRawDataItem.Roles.Reviewer1)
            {
                this.makeRoomForPerson(this.idxReviewer1, rawDataItem.Language);
                this.itemsForLanguage[this.idxReviewer1].Reviewer1 = convertToVm(rawDataItem);
                this.idxReviewer1++;
            }
            else if (rawDataItem.Role == PersonAndPriceRawDataItem.Roles.Reviewer2)
            {
                this.makeRoomForPerson(this.idxReviewer2, rawDataItem.Language);
                this.itemsForLanguage[this.idxReviewer2].Reviewer2 = convertToVm(rawDataItem);
                this.idxReviewer2++;
            }
            else
            {
                this.makeRoomForPerson(this.idxTranslator, rawDataItem.Language);
                this.itemsForLanguage[this.idxTranslator].Translator = convertToVm(rawDataItem);
                this.idxTranslator++;
            }
        }

        private void makeRoomForPerson(int index, string language)
        {
            PeopleAndPricesItemViewModel tmp = null;
            // Counters start at 0 and grow by one per person, so index never exceeds Count and a
            // single append makes it valid.
            if (index >= this.itemsForLanguage.Count)
            {
                tmp = new PeopleAndPricesItemViewModel(language);
                this.itemsForLanguage.Add(tmp);
            }
        }
    }
}
