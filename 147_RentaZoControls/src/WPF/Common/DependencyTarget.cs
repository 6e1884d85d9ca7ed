/*
 * Hands a fixed target object and property to code that asks an IServiceProvider for
 * IProvideValueTarget, such as MarkupExtension.ProvideValue when it is called from code.
 */
using System;
using System.Windows;
using System.Windows.Markup;

namespace RentaZo.Controls.WPF.Common
{
    public struct DependencyTarget : IServiceProvider, IProvideValueTarget
    {
        private readonly DependencyObject targetObject;
        private readonly DependencyProperty targetProperty;

        public DependencyTarget(DependencyObject targetObject, DependencyProperty targetProperty)
        {
            this.targetObject = targetObject;
            this.targetProperty = targetProperty;
        }

        public object GetService(Type serviceType)
        {
            // Any other service type yields null; returning this boxes a copy of the struct, whose
            // readonly fields hold the same references.
            if (serviceType == typeof(IProvideValueTarget))
                return this;
            return null;
        }
        object IProvideValueTarget.TargetObject { get { return targetObject; } }
        object IProvideValueTarget.TargetProperty { get { return targetProperty; } }
    }
}
