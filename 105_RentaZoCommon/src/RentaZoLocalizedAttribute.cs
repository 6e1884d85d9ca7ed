using System;

namespace RentaZo.Common
{
	/// <summary>
	/// Marks a form or control whose texts are localized.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public sealed class RentaZoLocalizedAttribute : Attribute
	{
	}
}
