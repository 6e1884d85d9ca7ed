/*
 * Gives views a bindable busy flag that drives their visual states. The static constructor
 * registers IsBusy and points the default style at ViewBase. When a template is applied, IsBusy is
 * bound two-way to the IsBusy property of the DataContext and the control is put into the Normal
 * state. Each later change of IsBusy moves the control to the Busy or Normal state. It then
 * briefly pumps the dispatcher so the new state can be drawn before the caller continues.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Data;
using RentaZo.Utils.Gui;

using System;

namespace RentaZo.Controls.WPF.Common
{
    [NonLocalized]
    public class ViewBase : ContentControl
    {
        public static readonly DependencyProperty IsBusyProperty;

        static ViewBase()
        {
            // The default is false, and bindings are two-way unless a binding says otherwise;
            // every change is routed through the static callback to the instance that changed.
            ViewBase.IsBusyProperty = DependencyProperty.Register("IsBusy", typeof(bool), typeof(ViewBase), (PropertyMetadata)new FrameworkPropertyMetadata((object)false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(ViewBase.isBusyPropertyChangedCallback)));
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ViewBase), (PropertyMetadata)new FrameworkPropertyMetadata((object)typeof(ViewBase)));
        }

        public bool IsBusy
        {
            get
            {
                return (bool)this.GetValue(ViewBase.IsBusyProperty);
            }
            set
            {
                this.SetValue(ViewBase.IsBusyProperty, (object)value);
            }
        }

        private static void isBusyPropertyChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            ((ViewBase)(object)sender).onIsBusyChanged(args);
        }

        private void onIsBusyChanged(DependencyPropertyChangedEventArgs args)
        {
            string stateName = (bool)args.NewValue ? "Busy" : "Normal";
            VisualStateManager.GoToState((FrameworkElement)this, stateName, true);
            doEvents();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            this.SetBinding(ViewBase.IsBusyProperty, (BindingBase)new System.Windows.Data.Binding()
            {
                Path = new PropertyPath("IsBusy", new object[0]),
                Mode = System.Windows.Data.BindingMode.TwoWay
            });
            // No transitions are used here, so a freshly templated view jumps straight to Normal
            // instead of animating into it.
            VisualStateManager.GoToState((FrameworkElement)this, "Normal", false);
        }

        private void doEvents()
        {
            try
            {
                // The queued callback runs at Background priority, below input and rendering. The
                // nested frame started by PushFrame therefore ends only after pending
                // higher-priority work, such as drawing the new visual state, has run.
                DispatcherFrame frame = new DispatcherFrame();
                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, (Delegate)new DispatcherOperationCallback(f =>
                {
                    ((DispatcherFrame)f).Continue = false;
                    return (object)null;
                }), (object)frame);
                Dispatcher.PushFrame(frame);
            }
            catch (InvalidOperationException)
            {
            }
        }
    }
}
