using System;
using System.Collections.Generic;

namespace Bridarix.Utils.Utils
{
	/// <summary>
	/// Maps an interface to the class that implements it; Resolve makes a new instance of the class
	/// registered for the interface, or answers null when none is.
	/// </summary>
	public class IocContainer
	{
		public static IocContainer Instance { get; } = new IocContainer();

		private readonly Dictionary<Type, Type> registrations = new Dictionary<Type, Type>();

		public void Register<TInterface, TImplementation>() where TImplementation : TInterface, new()
		{
			lock (registrations)
				registrations[typeof(TInterface)] = typeof(TImplementation);
		}

		public T Resolve<T>() where T : class
		{
			Type implementation;
			lock (registrations)
				if (!registrations.TryGetValue(typeof(T), out implementation))
					return null;
			return (T)Activator.CreateInstance(implementation);
		}
	}
}
