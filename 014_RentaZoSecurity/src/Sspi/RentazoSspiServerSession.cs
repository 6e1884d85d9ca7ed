using System;
using System.IO;
using System.Security.Principal;

namespace RentaZo.Security.Sspi
{
	/// <summary>
	/// The server side of the rentaZo SSPI protocol, used for legacy AD authentication and SSO login.
	/// As a user of this class, you only need to create an instance of it and repeatedly
	/// call <see cref="EstablishSession"/>, feeding in the request of the client until
	/// the <see cref="IsEstablished"/> property becomes true,
	/// i.e. until the client and server sides finish their negotation.
	/// </summary>
	public sealed class RentazoSspiServerSession : IDisposable
	{
		private const byte StatusInitial = 0;
		private const byte StatusContinueNeeded = 1;
		private const byte StatusEstablished = 3;

		private readonly NegotiateContext _context = new NegotiateContext(server: true);

		/// <summary>
		/// Returns true if the session is established, i.e. client and server finished their negotiation.
		/// </summary>
		public bool IsEstablished { get; private set; }

		/// <summary>
		/// The resolved Windows identity. Only available after <see cref="IsEstablished"/> is true.
		/// Dispose this when done.
		/// </summary>
		public WindowsIdentity WindowsIdentity => _context.GetWindowsIdentity();

		/// <summary>
		/// The main entry point of this class.
		/// Call it repeatedly until <see cref="IsEstablished"/> is true.
		/// On every request from the client, call <see cref="EstablishSession"/> with the request stream.
		/// Send back the <see cref="System.IO.Stream"/> that it returns to the client.
		/// As soon as it has returned null, the client and server sides are in sync and the <see cref="WindowsIdentity"/>
		/// can be retrieved.
		/// </summary>
		public Stream EstablishSession(Stream input, bool connectionLevel)
		{
			if (IsEstablished)
			{
				return null;
			}

			byte[] inputBytes = ReadAll(input);

			// Decode client status + token
			SspiFraming.Decode(inputBytes, out byte clientStatus, out byte[] clientToken);

			switch (clientStatus)
			{
				case StatusInitial:
				case StatusContinueNeeded:
					// Client sent a token; continue negotiation
					byte[] outBytes = _context.Step(clientToken);
					if (outBytes == null || outBytes.Length == 0)
					{
						// Negotiation complete, no further token to send
						IsEstablished = true;
						return new MemoryStream(SspiFraming.EncodeEstablished());
					}

					return new MemoryStream(SspiFraming.EncodeToken(StatusContinueNeeded, outBytes));
				case StatusEstablished:
					// Client finished; server can now expose identity once its own context has finished too
					if (!_context.IsComplete)
						throw new InvalidOperationException("The client reported the SSPI session established before the server's negotiation finished.");
					IsEstablished = true;
					return null;
				default:
					throw new InvalidOperationException("Unexpected SSPI packet status from client: " + clientStatus);
			}
		}

		public void Dispose()
		{
			_context.Dispose();
		}

		private static byte[] ReadAll(Stream input)
		{
			if (input == null || System.IO.Stream.Null == input)
			{
				return Array.Empty<byte>();
			}

			using (var ms = new MemoryStream())
			{
				input.CopyTo(ms);
				return ms.ToArray();
			}
		}
	}
}
