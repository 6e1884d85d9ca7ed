/*
 * Positional record holding a session Guid and a sort order, with equality that compares these
 * members by value.
 */
using System;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting;
using System.Runtime.InteropServices;
using RentaZo.Termbase.Common;

namespace RentaZo.Server.Api.Desktop.Model.Termbase.Common {
	public record DESetSortOrder_REQUEST(System.Guid sessionId, RentaZo.Termbase.Common.TBSortOrder sortOrder) {
		/// <summary>
		/// Parameterless form yields Guid.Empty and the default sort order.
		/// </summary>
		public DESetSortOrder_REQUEST(): this(default(System.Guid), default(RentaZo.Termbase.Common.TBSortOrder)) {
		}
	}
}
