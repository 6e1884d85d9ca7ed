/*
 * Record pairing one Guid with a flag, compared by value.
 */
using System;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting;
using System.Runtime.InteropServices;

namespace RentaZo.Server.Api.Desktop.Model.Termbase.Common {
	public record EnableOfflineMode_REQUEST(System.Guid tbGuid, bool enable) {
		/// <summary>
		/// Default construction yields Guid.Empty with enable false.
		/// </summary>
		public EnableOfflineMode_REQUEST(): this(default(System.Guid), default(bool)) {
		}
	}
}
