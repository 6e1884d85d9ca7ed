using System;

namespace RentaZo.Utils.Gui
{
	/// <summary>
	/// Marks a class whose strings are to be localized but are not yet.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public class ToDoLocalize : Attribute
	{
	}
}
