using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Lifetime;

namespace RentaZo.Common.ResFx
{
	/// <summary>
	/// Base class for direct-edit handlers which will run in the rentaZo context.
	/// This class handles .NET remoting details, and the basics of exposing
	/// ResourceReleased to client process clients.
	///
	/// Ref. http://support.microsoft.com/default.aspx?scid=kb;EN-US;314885
	///
	/// </summary>
	public class LocalDirectEditHandlerBase : MarshalByRefObject, IDisposable, IResourceExclusivelyLockedHandler
	{
		private readonly Guid guid;
		protected  bool disposed;

		public LocalDirectEditHandlerBase(Guid guid)
		{
			this.guid = guid;
		}

		/// <summary>
		/// A registered object is renewed by the shared sponsor until UnregisterAtSponsor is called
		/// for it.
		/// </summary>
		public static void RegisterAtSponsor(MarshalByRefObject o)
		{
			clientSponsor.Register(o);
		}

		public static void UnregisterAtSponsor(MarshalByRefObject o)
		{
			clientSponsor.Unregister(o);
		}

		/// <summary>
		/// Lease settings can be changed only while the lease is still in its initial state. Later
		/// calls return the existing lease unchanged.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			ILease ilease = (ILease)base.InitializeLifetimeService();
			if (LeaseState.Initial == ilease.CurrentState)
			{
				// An idle handler lives 3 minutes, each remote call extends it to 3 minutes, and a
				// sponsor gets 2 minutes to answer a renewal request.
				ilease.InitialLeaseTime = TimeSpan.FromMinutes(3.0);
				ilease.SponsorshipTimeout = TimeSpan.FromMinutes(2.0);
				ilease.RenewOnCallTime = TimeSpan.FromMinutes(3.0);
			}
			return ilease;
		}

		public void Dispose()
		{
			dispose(true);
		}

		protected virtual void dispose(bool disposing)
		{
			// The flag makes repeated Dispose calls no-ops, so ResourceReleased fires at most
			// once.
			if (this.disposed)
				return;
			this.disposed = true;

			if (disposing)
			{
				GC.SuppressFinalize(this); // nothing to do in the finalizer since it calls us
				// The event is raised only on an explicit Dispose and never from the finalizer.
				if (this.ResourceReleased != null)
					this.ResourceReleased(this, null);
			}
		}

		~LocalDirectEditHandlerBase()
		{
			dispose(false);
		}

		#region IResourceExclusivelyLockedHandler Members

		public Guid ResourceGuid { get => guid; }

		public event EventHandler ResourceReleased;

		#endregion

		/// <summary>
		/// The sponsor renews registered leases by 2 minutes at a time.
		/// </summary>
		private static readonly ClientSponsor clientSponsor = new ClientSponsor(TimeSpan.FromMinutes(2.0));
	}
}
