using System;
using System.IO;

namespace RentaZo.Security.Sspi
{
	/// <summary>
	/// The client side of the rentaZo SSPI protocol, used for AD authentication and SSO login.
	/// As a user of this class, you only need to create an instance of it and repeatedly
	/// call <see cref="EstablishSession"/>, feeding in the response of the server until
	/// the <see cref="IsEstablished"/> property becomes true,
	/// i.e. until the client and server sides finish their negotation.
	/// </summary>
	public sealed class RentazoSspiClientSession : IDisposable
	{
		private const byte StatusInitial = 0;
		private const byte StatusContinueNeeded = 1;
		private const byte StatusEstablished = 3;

		private readonly NegotiateContext _context = new NegotiateContext(server: false);

		/// <summary>
		/// Returns true if the session is established, i.e. client and server finished their negotiation.
		/// </summary>
		public bool IsEstablished { get; private set; }

		/// <summary>
		/// The main entry point of this class.
		/// Call the first time with an empty input stream to begin the SSPI handshake, then
		/// repeatedly call forwarding the server response until <see cref="IsEstablished"/> becomes true.
		/// </summary>
		public Stream EstablishSession(Stream input, bool connectionLevel)
		{
			if (IsEstablished)
			{
				return null;
			}

			byte[] inputBytes = ReadAll(input);

			// First call: input empty -> send first token
			if (inputBytes.Length == 0)
			{
				byte[] firstOut = _context.Step(null);
				return new MemoryStream(SspiFraming.EncodeToken(StatusInitial, firstOut));
			}

			// Decode server status + token
			SspiFraming.Decode(inputBytes, out byte clientStatus, out byte[] clientToken);

			switch (clientStatus)
			{
				case StatusContinueNeeded:
					// Server sent a token; continue negotiation
					byte[] outBytes = _context.Step(clientToken);
					if (outBytes == null || outBytes.Length == 0)
					{
						// Negotiation complete, no further token to send
						IsEstablished = true;
						return new MemoryStream(SspiFraming.EncodeEstablished());
					}

					return new MemoryStream(SspiFraming.EncodeToken(StatusContinueNeeded, outBytes));

				case StatusEstablished:
					// Server finished; negotiation complete
					IsEstablished = true;
					return null;

				default:
					throw new InvalidOperationException("Unexpected SSPI packet status from server: " + clientStatus);
			}
		}

		public void Dispose()
		{
			_context.Dispose();
		}

		private static byte[] ReadAll(Stream input)
		{
			// System.IO.Stream.Null signals that there is nothing to read; in this case we return an empty array.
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
