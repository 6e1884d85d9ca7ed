/*
 * Drives one side of a Windows Negotiate (SSPI) handshake through secur32 calls. The constructor
 * acquires inbound credentials for a server or outbound credentials for a client, storing them in
 * unmanaged handle memory. Each Step passes the peer's token to AcceptSecurityContext or
 * InitializeSecurityContext and returns the token to send back, until IsComplete becomes true. A
 * nested holder builds the native SecBuffer structures for each call. Dispose or the finalizer
 * releases the SSPI handles and then the unmanaged memory.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Principal;

namespace RentaZo.Security.Sspi
{
	/// <summary>
	/// Wrapper around the Windows Negotiate security package via P/Invoke.
	/// Performs a single handshake step per call; callers handle the transport.
	/// </summary>
	internal sealed class NegotiateContext : IDisposable
	{
		/// <summary>
		/// Both handles are zeroed unmanaged blocks that SSPI fills in. They live as long as this
		/// object because each Step passes the context handle from the previous call back in.
		/// </summary>
		public NegotiateContext(bool server)
		{
			_server = server;
			_credHandle = AllocHandle();
			_contextHandle = AllocHandle();

			int use = server ? SECPKG_CRED_INBOUND : SECPKG_CRED_OUTBOUND;
			int status = AcquireCredentialsHandle(
				pszPrincipal: null,
				pszPackage: Package,
				fCredentialUse: use,
				pvLogonID: IntPtr.Zero,
				pAuthData: IntPtr.Zero,
				pGetKeyFn: IntPtr.Zero,
				pvGetKeyArgument: IntPtr.Zero,
				phCredential: _credHandle,
				ptsExpiry: IntPtr.Zero);
			// SSPI failure codes are negative as int; success and informational codes are zero or
			// positive.
			if (status < 0)
				throw new InvalidOperationException("AcquireCredentialsHandle failed: 0x" + status.ToString("X8"));
		}

		/// <summary>
		/// One handshake step.
		/// First call (initiator, no inputToken): pass null/empty → returns the initial client token.
		/// Subsequent calls: pass peer's reply → returns next outgoing token, or an empty array when there is none.
		/// </summary>
		public byte[] Step(byte[] inputToken)
		{
			// A null or empty token produces no input descriptor, which is what the initiator's
			// first call needs.
			using (var inBuf = inputToken != null && inputToken.Length > 0 ? SecBufferHolder.ForInput(inputToken) : null)
			using (var outBuf = SecBufferHolder.ForOutput())
			{
				var inDescPtr = inBuf != null ? inBuf.DescPtr : IntPtr.Zero;
				// A zero context pointer makes SSPI start a new context; later calls pass the
				// stored handle instead. Example: the client's Step(null) starts its context and
				// returns its first token, the server's Step(thatToken) starts its own, and the
				// client's next Step(reply) passes its stored handle.
				var ctxPtr = _contextInitialized ? _contextHandle : IntPtr.Zero;

				int status;
				int contextAttributes;
				// The allocate-memory request makes SSPI allocate the output token itself, which
				// is why ReadOutputAndFree releases it with FreeContextBuffer.
				if (_server)
				{
					status = AcceptSecurityContext(
						_credHandle, ctxPtr, inDescPtr,
						ASC_REQ_CONNECTION | ASC_REQ_ALLOCATE_MEMORY,
						SECURITY_NATIVE_DREP,
						_contextHandle, outBuf.DescPtr,
						out contextAttributes, IntPtr.Zero);
				}
				else
				{
					status = InitializeSecurityContext(
						_credHandle, ctxPtr, /*pTargetName*/ null,
						ISC_REQ_CONNECTION | ISC_REQ_ALLOCATE_MEMORY,
						0,
						SECURITY_NATIVE_DREP,
						inDescPtr, 0,
						_contextHandle, outBuf.DescPtr,
						out contextAttributes, IntPtr.Zero);
				}
				// Because this flag is set before the status check, Dispose also deletes the
				// context after a step that throws.
				_contextInitialized = true;

				// These statuses require CompleteAuthToken on the output before it is sent; both
				// codes are positive, so this runs only on success paths.
				if (status == SEC_I_COMPLETE_NEEDED || status == SEC_I_COMPLETE_AND_CONTINUE)
				{
					CompleteAuthToken(_contextHandle, outBuf.DescPtr);
				}

				if (status < 0)
				{
					var op = _server ? "AcceptSecurityContext" : "InitializeSecurityContext";
					throw new InvalidOperationException(op + " failed: 0x" + status.ToString("X8"));
				}
				// SEC_I_COMPLETE_NEEDED counts as finished because CompleteAuthToken has just run.
				// Continue statuses leave IsComplete false, and the returned token may be
				// non-empty even when complete.
				IsComplete = status == SEC_E_OK || status == SEC_I_COMPLETE_NEEDED;

				return outBuf.ReadOutputAndFree();
			}
		}

		/// <summary>
		/// True once the last step finished this side's security context.
		/// </summary>
		public bool IsComplete { get; private set; }

		/// <summary>
		/// Returns the authenticated WindowsIdentity after AcceptSecurityContext reports completion.
		/// Caller owns the returned identity (dispose when done).
		/// </summary>
		public WindowsIdentity GetWindowsIdentity()
		{
			// The token comes from the context handle, so a handshake must have finished on this
			// object first.
			int status = QuerySecurityContextToken(_contextHandle, out IntPtr hToken);
			if (status < 0)
				throw new InvalidOperationException("QuerySecurityContextToken failed: 0x" + status.ToString("X8"));
			try
			{
				return new WindowsIdentity(hToken);
			}
			finally
			{
				// Closed in finally whether or not construction succeeds; WindowsIdentity keeps
				// its own duplicate of the token.
				CloseHandle(hToken);
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// The finalizer passes false yet still frees everything, since every resource held here is
		/// unmanaged.
		/// </summary>
		~NegotiateContext() => Dispose(false);

		private void Dispose(bool disposing)
		{
			if (_disposed) return;
			_disposed = true;

			// The context is deleted only after a Step has run, because until then SSPI never
			// filled the handle.
			if (_contextInitialized && _contextHandle != IntPtr.Zero)
				DeleteSecurityContext(_contextHandle);
			if (_credHandle != IntPtr.Zero)
				FreeCredentialsHandle(_credHandle);

			if (_contextHandle != IntPtr.Zero) { Marshal.FreeHGlobal(_contextHandle); _contextHandle = IntPtr.Zero; }
			if (_credHandle != IntPtr.Zero) { Marshal.FreeHGlobal(_credHandle); _credHandle = IntPtr.Zero; }
		}

		private static IntPtr AllocHandle()
		{
			// CredHandle / CtxtHandle = SecHandle = { IntPtr dwLower; IntPtr dwUpper; }
			var p = Marshal.AllocHGlobal(IntPtr.Size * 2);
			Marshal.WriteIntPtr(p, 0, IntPtr.Zero);
			Marshal.WriteIntPtr(p, IntPtr.Size, IntPtr.Zero);
			return p;
		}

		/// <summary>
		/// Each holder owns one SecBufferDesc that describes exactly one SecBuffer; an input holder
		/// also owns a copy of the token bytes.
		/// </summary>
		private sealed class SecBufferHolder : IDisposable
		{
			public IntPtr DescPtr;
			private IntPtr _bufPtr;
			private IntPtr _dataPtr;

			private const int SecBufferSize = 16;
			private const int SecBufferDescSize = 16;

			public static SecBufferHolder ForInput(byte[] data)
			{
				var h = new SecBufferHolder();
				h._dataPtr = Marshal.AllocHGlobal(data.Length);
				Marshal.Copy(data, 0, h._dataPtr, data.Length);
				// SecBuffer as written: byte count at offset 0, buffer type at offset 4, data
				// pointer at offset 8, inside a 16-byte block.
				h._bufPtr = Marshal.AllocHGlobal(16);
				Marshal.WriteInt32(h._bufPtr, 0, data.Length);
				Marshal.WriteInt32(h._bufPtr, 4, SECBUFFER_TOKEN);
				Marshal.WriteIntPtr(h._bufPtr, 8, h._dataPtr);
				h.BuildDesc();
				return h;
			}

			/// <summary>
			/// The output buffer starts with zero length and a null pointer, and SSPI writes both
			/// during the call.
			/// </summary>
			public static SecBufferHolder ForOutput()
			{
				var h = new SecBufferHolder();
				h._dataPtr = IntPtr.Zero;
				h._bufPtr = Marshal.AllocHGlobal(16);
				Marshal.WriteInt32(h._bufPtr, 0, 0);
				Marshal.WriteInt32(h._bufPtr, 4, SECBUFFER_TOKEN);
				Marshal.WriteIntPtr(h._bufPtr, 8, IntPtr.Zero);
				h.BuildDesc();
				return h;
			}

			private void BuildDesc()
			{
				// SecBufferDesc as written: version at offset 0, buffer count of 1 at offset 4,
				// SecBuffer pointer at offset 8.
				DescPtr = Marshal.AllocHGlobal(16);
				Marshal.WriteInt32(DescPtr, 0, SECBUFFER_VERSION);
				Marshal.WriteInt32(DescPtr, 4, 1);
				Marshal.WriteIntPtr(DescPtr, 8, _bufPtr);
			}

			public byte[] ReadOutputAndFree()
			{
				int len = Marshal.ReadInt32(_bufPtr, 0);
				IntPtr dataPtr = Marshal.ReadIntPtr(_bufPtr, 8);

				byte[] result;
				if (len > 0 && dataPtr != IntPtr.Zero)
				{
					result = new byte[len];
					Marshal.Copy(dataPtr, result, 0, len);
					// The bytes are copied into managed memory before SSPI frees its buffer, and
					// the stored pointer is then cleared.
					FreeContextBuffer(dataPtr);
					Marshal.WriteIntPtr(_bufPtr, 8, IntPtr.Zero);
				}
				else
				{
					result = Array.Empty<byte>();
				}
				return result;
			}

			public void Dispose()
			{
				// An output holder's _dataPtr stays zero, so the SSPI-allocated token is released
				// only by ReadOutputAndFree, never here.
				if (_dataPtr != IntPtr.Zero) { Marshal.FreeHGlobal(_dataPtr); _dataPtr = IntPtr.Zero; }
				if (_bufPtr != IntPtr.Zero) { Marshal.FreeHGlobal(_bufPtr); _bufPtr = IntPtr.Zero; }
				if (DescPtr != IntPtr.Zero) { Marshal.FreeHGlobal(DescPtr); DescPtr = IntPtr.Zero; }
			}
		}

		private const string Package = "Negotiate";

		// Credential / context use flags
		private const int SECPKG_CRED_INBOUND = 0x00000001;
		private const int SECPKG_CRED_OUTBOUND = 0x00000002;

		// SecBufferDesc layout
		private const int SECURITY_NATIVE_DREP = 0x00000010;
		private const int SECBUFFER_TOKEN = 2;
		private const int SECBUFFER_VERSION = 0;

		// HRESULT success codes
		private const int SEC_E_OK = 0;
		private const int SEC_I_COMPLETE_NEEDED = 590611;
		private const int SEC_I_COMPLETE_AND_CONTINUE = 590612;

		// ISC/ASC request flags we care about
		private const int ISC_REQ_CONNECTION = 0x00000800;
		private const int ISC_REQ_ALLOCATE_MEMORY = 0x00000100;
		private const int ASC_REQ_CONNECTION = 0x00000800;
		private const int ASC_REQ_ALLOCATE_MEMORY = 0x00000100;

		#region P/INVOKE

		[DllImport("secur32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern int AcquireCredentialsHandle(
			string pszPrincipal,
			string pszPackage,
			int fCredentialUse,
			IntPtr pvLogonID,
			IntPtr pAuthData,
			IntPtr pGetKeyFn,
			IntPtr pvGetKeyArgument,
			IntPtr phCredential,
			IntPtr ptsExpiry);

		[DllImport("secur32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern int InitializeSecurityContext(
			IntPtr phCredential,
			IntPtr phContext,
			string pszTargetName,
			int fContextReq,
			int Reserved1,
			int TargetDataRep,
			IntPtr pInput,
			int Reserved2,
			IntPtr phNewContext,
			IntPtr pOutput,
			out int pfContextAttr,
			IntPtr ptsExpiry);

		[DllImport("secur32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern int AcceptSecurityContext(
			IntPtr phCredential,
			IntPtr phContext,
			IntPtr pInput,
			int fContextReq,
			int TargetDataRep,
			IntPtr phNewContext,
			IntPtr pOutput,
			out int pfContextAttr,
			IntPtr ptsExpiry);

		[DllImport("secur32.dll", SetLastError = true)]
		private static extern int CompleteAuthToken(IntPtr phContext, IntPtr pToken);

		[DllImport("secur32.dll", SetLastError = true)]
		private static extern int QuerySecurityContextToken(IntPtr phContext, out IntPtr phToken);

		[DllImport("secur32.dll", SetLastError = true)]
		private static extern int DeleteSecurityContext(IntPtr phContext);

		[DllImport("secur32.dll", SetLastError = true)]
		private static extern int FreeCredentialsHandle(IntPtr phCredential);

		[DllImport("secur32.dll", SetLastError = true)]
		private static extern int FreeContextBuffer(IntPtr pvContextBuffer);

		[DllImport("kernel32.dll", SetLastError = true)]
		private static extern bool CloseHandle(IntPtr hObject);

		#endregion

		private readonly bool _server;
		private IntPtr _credHandle;
		private IntPtr _contextHandle;
		private bool _contextInitialized;
		private bool _disposed;
	}
}
