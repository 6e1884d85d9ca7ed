/*
 * Start panel for creating a project, with a single-column and a two-column layout; switching
 * between them moves the template buttons between spDefault and spSecond. The checkout button
 * hides both panels, shows a freshly built server checkout view over both columns and sets
 * CheckoutMode, which raises CheckoutModeChanged. When that view finishes, it is removed and the
 * panels return. Owners should call Cleanup so that the last checkout view model releases its
 * servers.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Grid = System.Windows.Controls.Grid; // not RentaZo.Controls.Grid (the old rich text box grid)
using RentaZo.Activator.Common;
using RentaZo.Controls;
using RentaZo.Controls.ServerSelector;
using RentaZo.Controls.WPF.ServerSelector;
using RentaZo.Controls.WPF.Common;
using RentaZo.Common;
using RentaZo.Common.Activation;
using RentaZo.TranslationMemory.Common;
using RentaZo.Common.Framework;
using RentaZo.Application;
using RentaZo.Utils.Gui;

namespace RentaZo.Project;

[NonLocalized]
public partial class ProjectCreationView : UserControl
{
    private CheckoutFromServerView checkoutView;
    private CheckoutFromServerViewModel checkoutViewModel;

    /// <summary>
    /// Changes go to propertyChanged, which rebuilds the layout.
    /// </summary>
    public static readonly DependencyProperty TwoColumnModeProperty =
            DependencyProperty.Register("TwoColumnMode", typeof(bool), typeof(ProjectCreationView),
                new PropertyMetadata(propertyChanged));

    public static readonly DependencyProperty CheckoutModeProperty =
        DependencyProperty.Register("CheckoutMode", typeof(bool), typeof(ProjectCreationView), new FrameworkPropertyMetadata(false, onCheckoutModePropertyChanged));


    public ProjectCreationView()
    {
        this.InitializeComponent();

        if (this.TwoColumnMode)
        {
            setTwoColumnModeLayout();
        }
    }

    private static void propertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (e.Property.Name == "TwoColumnMode")
        {
            if (e.OldValue != e.NewValue)
            {
                ((ProjectCreationView)d).setLayout((bool)e.NewValue);
            }
        }
    }

    public bool TwoColumnMode
    {
        get { return (bool)GetValue(TwoColumnModeProperty); }
        set { SetValue(TwoColumnModeProperty, value); }
    }

    public bool CheckoutMode
    {
        get { return (bool)GetValue(CheckoutModeProperty); }
        set { SetValue(CheckoutModeProperty, value); }
    }

    public event Action CheckoutModeChanged;

    private void fireCheckoutMode()
    {
        if (CheckoutModeChanged != null)
            CheckoutModeChanged();
    }

    private static void onCheckoutModePropertyChanged(DependencyObject d,
        DependencyPropertyChangedEventArgs e)
    {
        ((ProjectCreationView)d).fireCheckoutMode();
    }

    /// <summary>
    /// Reads the property rather than the argument; when called from the change callback, the
    /// property already holds the new value.
    /// </summary>
    private void setLayout(bool twoColumnMode)
    {
        if (this.TwoColumnMode)
        {
            setTwoColumnModeLayout();
        }
        else
        {
            setSingleColumnModeLayout();
        }
    }

    private void setTwoColumnModeLayout()
    {
        Grid.SetColumnSpan(this.spDefault, 1);
        // In checkout mode the second panel stays hidden beneath the checkout view.
        if (!(CheckoutMode))
        {
            this.spSecond.Visibility = Visibility.Visible;
        }
        // Each button is removed before it is added, since a WPF element can have only one logical
        // parent.
        this.spDefault.Children.Remove(this.btnNoTemplate);
        this.spDefault.Children.Remove(this.btnTemplate);
        this.spSecond.Children.Add(this.btnNoTemplate);
        this.spSecond.Children.Add(this.btnTemplate);
    }

    private void setSingleColumnModeLayout()
    {
        // Hidden rather than Collapsed, so the panel keeps its layout space.
        this.spSecond.Visibility = Visibility.Hidden;
        Grid.SetColumnSpan(this.spDefault, 2);
        this.spSecond.Children.Remove(this.btnNoTemplate);
        this.spSecond.Children.Remove(this.btnTemplate);
        this.spDefault.Children.Add(this.btnNoTemplate);
        this.spDefault.Children.Add(this.btnTemplate);
    }

    private void btnCheckout_Click(object sender, RoutedEventArgs e)
    {
        // The panels are hidden first; on any failure they are restored, CheckoutMode is reset and
        // the exception is rethrown to the caller.
        this.spDefault.Visibility = Visibility.Hidden;
        this.spSecond.Visibility = Visibility.Hidden;
        try
        {
            createCheckoutView();
            gridRoot.Children.Add(checkoutView);
            CheckoutMode = true;
        }
        catch
        {
            restoreLayoutBeforeCheckout();
            CheckoutMode = false;
            throw;
        }
    }

    private void createCheckoutView()
    {
        // Checkout needs an activated edition; the exception reaches the catch in
        // btnCheckout_Click.
        Edition edition = ActivationHandler.GetStrongestEdition(new Product(Product.ProductTypes.prRentaZo));
        if (edition == null)
        {
            throw new NotActivatedException();
        }

        // A view model from an earlier checkout is detached and cleaned up before it is replaced,
        // which releases its servers.
        if (checkoutViewModel != null)
        {
            cleanupCheckoutView();
        }

        checkoutView = new CheckoutFromServerView();
        // This control is the view whose Dispatcher the server selector uses; the shared reserved
        // login registry counts server references.
        checkoutViewModel = new CheckoutFromServerViewModel(this, ReservedLoginRegistry.Instance);
        checkoutViewModel.Finished += checkoutViewModel_Finished;
        checkoutView.DataContext = checkoutViewModel;
        // Spanning both columns lets the checkout view cover the area of both panels.
        Grid.SetColumnSpan(checkoutView, 2);
        checkoutView.Margin = new Thickness(3, 0, 6, 0);
    }


    /// <summary>
    /// The result is ignored, so success and cancel restore the layout alike. The view model itself
    /// is cleaned up only by the next checkout or by Cleanup.
    /// </summary>
    private void checkoutViewModel_Finished(bool result)
    {
        gridRoot.Children.Remove(checkoutView);
        restoreLayoutBeforeCheckout();
        CheckoutMode = false;
    }

    private void restoreLayoutBeforeCheckout()
    {
        spDefault.Visibility = Visibility.Visible;
        // spSecond is shown only in two-column mode, matching the layout methods.
        if (TwoColumnMode)
        {
            spSecond.Visibility = Visibility.Visible;
        }
        else
        {
            spSecond.Visibility = Visibility.Hidden;
        }
    }


    public void Cleanup()
    {
        cleanupCheckoutView();
    }

    private void cleanupCheckoutView()
    {
        // Guards the case where no checkout was ever started.
        if (checkoutViewModel != null)
        {
            checkoutViewModel.Finished -= checkoutViewModel_Finished;
            checkoutViewModel.Cleanup();
        }
    }
}
