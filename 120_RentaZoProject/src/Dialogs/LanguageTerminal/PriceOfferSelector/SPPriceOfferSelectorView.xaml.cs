/*
 * Shows a list of price offers whose data and selection live in a view model created by
 * InitializePriceOffers and bound as DataContext. InitializePriceOffers must be called first:
 * before that, the getters return null and the setters do nothing. Keyboard focus moves to the
 * selected list item right after binding or, if its container does not exist yet, once the list's
 * item containers have been generated.
 */
using RentaZo.Controls;
using RentaZo.Networking.Common.LanguageTerminal.UC3;
using RentaZo.Security.LT;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace RentaZo.Project.Dialogs.LanguageTerminal.PriceOfferSelector
{
  public partial class SPPriceOfferSelectorView : UserControl
  {
    private SPPriceOfferSelectorViewModel viewModel;

    public SPPriceOfferSelectorView()
    {
      InitializeComponent();
      ControlLocalizer.Instance.SetAllWPFTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
      // Put the focus into the selected item.
      lvPriceOffers.ItemContainerGenerator.StatusChanged += new EventHandler(ItemContainerGenerator_StatusChanged);
    }

    /// <summary>
    /// Runs on each generator status change until containers are generated, then detaches itself,
    /// so this path sets focus at most once. Removing a new delegate for the same method and
    /// instance matches the one added in the constructor.
    /// </summary>
    private void ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
    {
      if (lvPriceOffers.ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
      {
        lvPriceOffers.ItemContainerGenerator.StatusChanged -= new EventHandler(ItemContainerGenerator_StatusChanged);
        int selectedItemIndex = lvPriceOffers.SelectedIndex;
        // SelectedIndex is -1 when nothing is selected, so there is no item to focus.
        if (selectedItemIndex < 0)
        {
          return;
        }
        // An item whose container is not realized yields null here, hence the check.
        ListViewItem listViewItem = lvPriceOffers.ItemContainerGenerator.ContainerFromIndex(selectedItemIndex) as ListViewItem;
        if (listViewItem != null)
        {
          Keyboard.Focus(listViewItem);
        }
      }
    }

    public void InitializePriceOffers(string serverUrl,
                                      List<PricingStrategy> pricingStrategies,
                                      Guid vendorLTId,
                                      LTUserType vendorLTType,
                                      UC3ProjectActivities activity,
                                      PricingStrategyLanguagePair languagePair,
                                      string keywords,
                                      string username,
                                      string defaultCurrency)
    {
      viewModel = new SPPriceOfferSelectorViewModel(
        serverUrl, pricingStrategies, vendorLTId, vendorLTType,
        activity, languagePair, keywords, username, defaultCurrency);
      // Binding the view model fills the list, so a selected item can exist only after this.
      DataContext = viewModel;
      if (lvPriceOffers.SelectedItem != null)
      {
        // Containers may not exist yet right after binding. In that case this yields null, and the
        // StatusChanged handler sets the focus later.
        ListViewItem selectedContainer = lvPriceOffers.ItemContainerGenerator.ContainerFromItem(lvPriceOffers.SelectedItem) as ListViewItem;
        if (selectedContainer != null)
        {
          Keyboard.Focus(selectedContainer);
        }
      }
    }

    public Guid? GetSelectedPriceOfferId()
    {
      // A gap anywhere in this chain means no offer is chosen, which is reported as null rather
      // than an empty Guid.
      if (viewModel == null || viewModel.Offer == null ||
          viewModel.Offer.PricingStrategy == null)
      {
        return null;
      }
      return viewModel.Offer.PricingStrategy.StrategyId;
    }

    public void SetSelectedPriceOfferId(Guid id)
    {
      if (viewModel != null)
      {
        viewModel.SetSelectedPriceOffer(id);
      }
    }

    public FlatFee GetFlatFeeOffer()
    {
      if (viewModel == null)
      {
        return null;
      }
      return viewModel.GetFlatFeeOffer();
    }

    public void SetFlatFeeOffer(FlatFee flatFee)
    {
      if (viewModel != null)
      {
        viewModel.SetFlatFeeOffer(flatFee);
      }
    }
  }
}
