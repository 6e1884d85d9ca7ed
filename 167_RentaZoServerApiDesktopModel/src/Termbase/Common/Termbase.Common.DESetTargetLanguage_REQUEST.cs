/*
 * Value-compared record carrying a session Guid and a language code string.
 */
using System;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting;
using System.Runtime.InteropServices;

namespace RentaZo.Server.Api.Desktop.Model.Termbase.Common {
	public record DESetTargetLanguage_REQUEST(System.Guid sessionId, string langCode) {
		/// <summary>
		/// Parameterless construction leaves langCode null, so readers must handle its absence.
		/// </summary>
		public DESetTargetLanguage_REQUEST(): this(default(System.Guid), default(string)) {
		}
	}
}
