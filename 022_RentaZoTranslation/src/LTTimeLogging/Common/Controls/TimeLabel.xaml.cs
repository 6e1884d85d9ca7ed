/*
 * Time display control that adds IsInvalid and InvalidMessage dependency properties to
 * BindableTimeControl. A binding or style can use them to mark the shown time as invalid and
 * supply a reason.
 */
using System.Windows;
using System.Windows.Controls;
using RentaZo.Utils.Gui;

namespace RentaZo.Translation.LTTimeLogging.Common.Controls
{
	[NonLocalized]
	public partial class TimeLabel : BindableTimeControl
	{
		/// <summary>
		/// Defaults to false, and InvalidMessage defaults to null, so a new label reads as valid
		/// with no message.
		/// </summary>
		public readonly static DependencyProperty IsInvalidProperty = DependencyProperty.Register("IsInvalid", typeof(bool), typeof(TimeLabel),
		                                                                                           new PropertyMetadata(false));

		public readonly static DependencyProperty InvalidMessageProperty = DependencyProperty.Register("InvalidMessage", typeof(string),
		                                                                                                typeof(TimeLabel), new PropertyMetadata(null));

		public bool IsInvalid
		{
			get { return (bool)GetValue(IsInvalidProperty); }
			set { SetValue(IsInvalidProperty, value); }
		}

		public string InvalidMessage
		{
			get { return (string)GetValue(InvalidMessageProperty); }
			set { SetValue(InvalidMessageProperty, value); }
		}
		
		public TimeLabel()
		{
			InitializeComponent();
		}
	}
}
