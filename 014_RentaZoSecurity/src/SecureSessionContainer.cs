/*
 * Delays creating the client SecureSession until SecureSession is first read, and disposes it only
 * if it was ever created.
 */
#region using

using System;
using RentaZo.Common;

#endregion using

namespace RentaZo.Security
{
	public class SecureSessionContainer : IDisposable
	{ 
		Lazy<SecureSession> secureSession; 
		
		public SecureSessionContainer()
		{
			secureSession = new Lazy<SecureSession>(SecureSession.CreateForClient);
		}

		public void Dispose()
		{
			if (secureSession.IsValueCreated)
				secureSession.Value.Dispose();
		}

		public SecureSession SecureSession
		{
			get { return secureSession.Value; }
		} 
	}
}
