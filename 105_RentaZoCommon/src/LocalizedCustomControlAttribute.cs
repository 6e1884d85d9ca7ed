using System;

namespace RentaZo.Common
{
	/// <summary>
	/// This attribute tells the <see cref="CustomControlLocalizationHelper" /> not to
	/// resource anything in the control that has this attribute, and not to dig deeper;
	/// the control itself should localize itself when the time comes.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	public class LocalizedCustomControlAttribute : Attribute
	{
		public LocalizedCustomControlAttribute()
		{
		}
	}
}
