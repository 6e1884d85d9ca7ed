/*
 * Animates a GridLength-typed property, such as a row or column size, by interpolating linearly
 * between two plain doubles and wrapping the result in a GridLength of the chosen unit. WPF calls
 * GetCurrentValue on every tick with the animation clock. From, To and Unit are dependency
 * properties, so they can be set in XAML or bound.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace RentaZo.Controls.WPF.Common
{
    public class GridLengthAnimation : AnimationTimeline
    {
        public static readonly DependencyProperty FromProperty = DependencyProperty.Register("From", typeof(double), typeof(GridLengthAnimation));
        public static readonly DependencyProperty ToProperty = DependencyProperty.Register("To", typeof(double), typeof(GridLengthAnimation));
        public static readonly DependencyProperty UnitProperty = DependencyProperty.Register("Unit", typeof(GridUnitType), typeof(GridLengthAnimation), new PropertyMetadata(GridUnitType.Pixel));

        public override Type TargetPropertyType
        {
            get
            {
                return typeof(GridLength);
            }
        }
        /// <summary>
        /// Freezable requires this factory so WPF can clone and freeze the timeline.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new GridLengthAnimation();
        }

        public double From
        {
            get { return (double)GetValue(FromProperty); }
            set { SetValue(FromProperty, value); }
        }

        public double To
        {
            get { return (double)GetValue(ToProperty); }
            set { SetValue(ToProperty, value); }
        }

        public GridUnitType Unit
        {
            get { return (GridUnitType)GetValue(UnitProperty); }
            set { SetValue(UnitProperty, value); }
        }

        public override object GetCurrentValue(object defaultOriginValue, object defaultDestinationValue, System.Windows.Media.Animation.AnimationClock animationClock)
        {
            var from = this.From;
            var to = this.To;

            // Both branches compute from + progress * (to - from). For example, From 200 and To 50
            // at progress 0.4 gives 0.6 * 150 + 50 = 140 either way. The origin and destination
            // values WPF passes in are ignored, so an unset From or To means 0.
            if (from > to)
                return new GridLength((1 - animationClock.CurrentProgress.Value) * (from - to) + to, this.Unit);
            else
                return new GridLength(animationClock.CurrentProgress.Value * (to - from) + from, this.Unit);
        }
    }
}
