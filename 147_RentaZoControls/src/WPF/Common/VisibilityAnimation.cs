/*
 * Fades elements in and out when their Visibility changes, for elements whose AnimationType is
 * Fade. A coercion callback added to the Visibility property descriptor intercepts each change of
 * a registered element, starts a one-second opacity animation and holds the element Visible until
 * the fade-out ends, then re-applies the real value. The static hookedElements map both registers
 * elements and stores a per-element flag that tells the first coercion of a change apart from the
 * second one made after the animation.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Animation;

namespace RentaZo.Controls.WPF.Common
{
    public class VisibilityAnimation
    {
        public enum AnimationType
        {
            None,
            Fade
        };

        /// <summary>
        /// Length of each fade in milliseconds, for showing and hiding alike.
        /// </summary>
        private const int animationDuration = 1000;

        /// <summary>
        /// A present key means the element animates; the value is true between the coercion that
        /// started a fade and the next coercion, which lets that next one pass through.
        /// </summary>
        private static readonly Dictionary<FrameworkElement, bool> hookedElements = new Dictionary<FrameworkElement, bool>();


        public static readonly DependencyProperty AnimationTypeProperty =
           DependencyProperty.RegisterAttached("AnimationType", typeof(AnimationType), typeof(VisibilityAnimation),
           new FrameworkPropertyMetadata(AnimationType.None, onAnimationTypePropertyChanged));

        static VisibilityAnimation()
        {
            var visibilityDependencyPropertyDescriptor = System.ComponentModel.DependencyPropertyDescriptor.FromProperty(UIElement.VisibilityProperty, typeof(FrameworkElement));

            // Delegate.Combine keeps any coercion already attached to the descriptor and adds this
            // one after it.
            visibilityDependencyPropertyDescriptor.DesignerCoerceValueCallback = (CoerceValueCallback)Delegate.Combine(visibilityDependencyPropertyDescriptor.DesignerCoerceValueCallback,
                new CoerceValueCallback(coerceVisibility));
        }

        public static AnimationType GetAnimationType(DependencyObject obj)
        {
            return (AnimationType)(obj.GetValue(AnimationTypeProperty));
        }

        public static void SetAnimationType(DependencyObject obj, AnimationType value)
        {
            obj.SetValue(AnimationTypeProperty, value);
        }

        private static void onAnimationTypePropertyChanged(
            DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            FrameworkElement frameworkElement = dependencyObject as FrameworkElement;
            if (frameworkElement == null)
            {
                return;
            }

            if (GetAnimationType(frameworkElement) != AnimationType.None)
            {
                hookVisibilityChanges(frameworkElement);
            }
            else
            {
                unHookVisibilityChanges(frameworkElement);
            }
        }

        private static object coerceVisibility(DependencyObject dependencyObject, object baseValue)
        {
            FrameworkElement frameworkElement = dependencyObject as FrameworkElement;
            if (frameworkElement == null)
            {
                return baseValue;
            }

            System.Windows.Visibility newVisibility = (System.Windows.Visibility)baseValue;
            if (newVisibility == frameworkElement.Visibility)
            {
                return baseValue;
            }

            if (!isHookedElement(frameworkElement))
            {
                return baseValue;
            }

            // Trace for Visible to Collapsed: the flag is false, so it turns true, a fade from 1
            // to 0 starts and Visible is returned; when the fade completes Collapsed is applied
            // again, this check sees true, resets it to false and lets Collapsed through.
            if (updateAnimationStartedFlag(frameworkElement))
            {
                return baseValue;
            }

            DoubleAnimation animation = new DoubleAnimation();
            animation.Duration = new Duration(TimeSpan.FromMilliseconds(animationDuration));
            animation.Completed += (sender, eventArgs) =>
            {
                if (newVisibility != Visibility.Visible)
                {
                    // Re-setting the same binding makes the source value pass through coercion
                    // again while keeping the binding; assigning Visibility directly would replace
                    // it with a local value.
                    if (BindingOperations.IsDataBound(frameworkElement, FrameworkElement.VisibilityProperty))
                    {
                        Binding binding = BindingOperations.GetBinding(frameworkElement, FrameworkElement.VisibilityProperty);
                        BindingOperations.SetBinding(frameworkElement, FrameworkElement.VisibilityProperty, binding);
                    }
                    else
                    {
                        frameworkElement.Visibility = newVisibility;
                    }
                }
                else
                {
                    // A fade-in needs no second coercion, because Visible was already returned, so
                    // the flag is reset here for the next change.
                    if (isHookedElement(frameworkElement))
                    {
                        hookedElements[frameworkElement] = false;
                    }
                }
            };

            if (newVisibility == Visibility.Collapsed || newVisibility == Visibility.Hidden)
            {
                animation.From = 1.0;
                animation.To = 0.0;
            }
            else
            {
                animation.From = 0.0;
                animation.To = 1.0;
            }

            frameworkElement.BeginAnimation(FrameworkElement.OpacityProperty, animation);

            // Visible is returned for fade-outs too, so the element stays visible while its
            // opacity falls.
            return Visibility.Visible;
        }

        private static void hookVisibilityChanges(FrameworkElement frameworkElement)
        {
            hookedElements.Add(frameworkElement, false);
        }

        private static bool isHookedElement(FrameworkElement frameworkElement)
        {
            return hookedElements.ContainsKey(frameworkElement);
        }

        private static void unHookVisibilityChanges(FrameworkElement frameworkElement)
        {
            if (hookedElements.ContainsKey(frameworkElement))
            {
                hookedElements.Remove(frameworkElement);
            }
        }

        /// <summary>
        /// Toggles the flag and returns its old value: false means a new change to animate, true
        /// means the follow-up coercion after a fade.
        /// </summary>
        private static bool updateAnimationStartedFlag(FrameworkElement frameworkElement)
        {
            bool previousValue = hookedElements[frameworkElement];
            hookedElements[frameworkElement] = !previousValue;

            return previousValue;
        }
    }
}
