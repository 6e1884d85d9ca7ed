using System;

namespace RentaZo.Security.Sspi
{
	/// <summary>
	/// Wire framing for SSPI authentication.
	///
	/// Every frame starts with ConnectionLevelMarker and a status byte, optionally followed by
	/// a length-prefixed token.
	/// </summary>
	public static class SspiFraming
	{
		public const byte ConnectionLevelMarker = 0;

		public const byte InitializeFromScratch = 0;
		public const byte ContinueAuthentication = 1;
		public const byte ForceInitialization = 2;
		public const byte SessionEstablished = 3;
		public const byte ExceptionThrown = 4;

		/// <summary>
		/// Encodes a framed token message. token may be null or empty for token-less messages.
		///
		/// Layout: ConnectionLevelMarker (byte) + status (byte) + token length (int32 LE) + token bytes.
		/// </summary>
		public static byte[] EncodeToken(byte status, byte[] token)
		{
			int tokenLength = token != null ? token.Length : 0;
			// 6 header bytes: marker, status, 4-byte little-endian length. A 3-byte token gives a
			// 9-byte frame with bytes 2..5 = 03 00 00 00.
			byte[] result = new byte[6 + tokenLength];
			result[0] = ConnectionLevelMarker;
			result[1] = status;
			result[2] = (byte)(tokenLength & 0xFF);
			result[3] = (byte)((tokenLength >> 8) & 0xFF);
			result[4] = (byte)((tokenLength >> 16) & 0xFF);
			result[5] = (byte)((tokenLength >> 24) & 0xFF);
			if (tokenLength > 0)
				Buffer.BlockCopy(token, 0, result, 6, tokenLength);
			return result;
		}

		/// <summary>
		/// Encodes a SessionEstablished frame carrying no token payload (2 bytes total).
		/// </summary>
		public static byte[] EncodeEstablished()
		{
			// Only this short form skips the length; a token frame with an empty token is still 6
			// bytes.
			return new byte[] { ConnectionLevelMarker, SessionEstablished };
		}

		/// <summary>
		/// Splits a frame into (status, token) parts. frame[0] is the marker byte, frame[1] the status;
		/// a 2-byte frame carries no token, otherwise a length-prefixed token follows.
		/// </summary>
		public static void Decode(byte[] frame, out byte status, out byte[] token)
		{
			if (frame == null || frame.Length < 2)
				throw new ArgumentException("SSPI frame too short (need at least marker + status byte).", nameof(frame));

			status = frame[1];

			// Exactly 2 bytes means no token, and token comes back null rather than empty.
			if (frame.Length == 2)
			{
				token = null;
				return;
			}
			if (frame.Length < 6)
				throw new ArgumentException("SSPI frame has a truncated token-length prefix.", nameof(frame));

			// Bytes are assembled little-endian; a high bit in frame[5] makes the value negative,
			// which the next check rejects.
			int tokenLength = frame[2]
				| (frame[3] << 8)
				| (frame[4] << 16)
				| (frame[5] << 24);

			int expected = 6 + tokenLength;
			// The length must account for the whole frame, so trailing or missing bytes are both
			// errors.
			if (tokenLength < 0 || expected != frame.Length)
				throw new ArgumentException("SSPI frame token length does not match the frame size.", nameof(frame));

			// A 6-byte frame with length 0 yields an empty array, unlike the null from a 2-byte
			// frame.
			token = new byte[tokenLength];
			if (tokenLength > 0)
				Buffer.BlockCopy(frame, 6, token, 0, tokenLength);
		}
	}
}
