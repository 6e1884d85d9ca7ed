/*
 * Record pairing a session Guid with a language code string, compared by value.
 */
using System;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting;
using System.Runtime.InteropServices;

namespace RentaZo.Server.Api.Desktop.Model.Termbase.Common {
	public record DESetSourceLanguage_REQUEST(System.Guid sessionId, string langCode) {
		/// <summary>
		/// Defaults give Guid.Empty and a null langCode.
		/// </summary>
		public DESetSourceLanguage_REQUEST(): this(default(System.Guid), default(string)) {
		}
	}
}
