using System;

using RentaZo.Addins.Common.DataStructures;

namespace RentaZo.MTInterfaces
{
	/// <summary>
	/// An instance of a machine translation (sentence translation) engine.
	/// </summary>
	public interface IEngine : IEngineCommon, IDisposable
	{
		/// <summary>
		/// Create a translation session. Translation will perform a set of translate calls, probably
		/// translating a single document.
		/// </summary>
		ISession CreateSession();
	}
}
