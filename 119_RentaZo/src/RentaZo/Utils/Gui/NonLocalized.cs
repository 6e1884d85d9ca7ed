using System;

namespace RentaZo.Utils.Gui
{
	/// <summary>
	/// Marks a class whose strings are not to be localized.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public class NonLocalized : Attribute
	{
	}
}
