/*
 * Record pairing a Guid array with a flag; equality compares the array by reference, so equal
 * contents in different arrays differ.
 */
using System;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting;
using System.Runtime.InteropServices;

namespace RentaZo.Server.Api.Desktop.Model.Termbase.Common {
	public record EnableOfflineModeEx_REQUEST(System.Guid[] resourceGuids, bool enable) {
		/// <summary>
		/// Defaults leave resourceGuids null and enable false.
		/// </summary>
		public EnableOfflineModeEx_REQUEST(): this(default(System.Guid[]), default(bool)) {
		}
	}
}
