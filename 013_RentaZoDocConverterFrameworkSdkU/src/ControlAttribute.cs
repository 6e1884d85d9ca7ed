/*
 * Tags a settings control class with the configuration type it edits, which the control factory
 * matches configurations against.
 */
using System;

namespace RentaZo.DocConverterFramework.Sdk.UI
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public class ControlAttribute : Attribute
	{
		public ControlAttribute(Type filterConfigType)
		{
			this.FilterConfigType = filterConfigType;
		}

		public Type FilterConfigType { get; private set; }
	}
}
