/*
 * Makes the type descriptor system report and create TBase wherever TAbstract is asked for, and
 * delegates all other calls to the provider already registered for TAbstract.
 */
using System;
using System.ComponentModel;

namespace RentaZo.Controls.Wizard
{
	internal class AbstractControlDescriptionProvider<TAbstract, TBase> : TypeDescriptionProvider
	{
		/// <summary>
		/// Wrapping the current provider lets unmatched types fall through to it.
		/// </summary>
		public AbstractControlDescriptionProvider()
			: base(TypeDescriptor.GetProvider(typeof(TAbstract)))
		{
		}

		public override Type GetReflectionType(Type objectType, object instance)
		{
			if (objectType == typeof(TAbstract))
				return typeof(TBase);
			return base.GetReflectionType(objectType, instance);
		}

		public override object CreateInstance(IServiceProvider provider, Type objectType, Type[] argTypes, object[] args)
		{
			if (objectType == typeof(TAbstract))
				objectType = typeof(TBase);
			return base.CreateInstance(provider, objectType, argTypes, args);
		}
	}
}
