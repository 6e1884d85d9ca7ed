using System;

namespace RentaZo.TMInterfaces
{
	/// <summary>A TM plug-in's engine for one language pair; lookups run in its sessions.</summary>
	public interface IEngine : IDisposable
	{
		ISession CreateSession();
	}
}
