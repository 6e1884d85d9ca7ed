/*
 * Told, with the session object itself, when a corpus index session is disposed.
 */
using System;

namespace RentaZo.ReferenceDocuments.Common
{
	public interface ISessionLifetimeNotifier
	{
		void SessionDisposed(Object whichSession);
	}
}
