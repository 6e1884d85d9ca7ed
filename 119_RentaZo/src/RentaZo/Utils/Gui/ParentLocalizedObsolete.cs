using System;

namespace RentaZo.Utils.Gui
{
	/// <summary>
	/// Marks a class that takes its (not localized) strings from its parent object.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public class ParentLocalizedObsolete : Attribute
	{
	}
}
