/*
 * Record grouping a session Guid with a sort dimension, a sort order and a filter, so all three
 * travel together in one value-compared instance.
 */
using System;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting;
using System.Runtime.InteropServices;
using RentaZo.Termbase.Common;

namespace RentaZo.Server.Api.Desktop.Model.Termbase.Common {
	public record ExportChangeFilterSort_REQUEST(System.Guid sessionId, RentaZo.Termbase.Common.TBSortDimension sortDimension, RentaZo.Termbase.Common.TBSortOrder sortOrder, RentaZo.Termbase.Common.TBFilter filter) {
		/// <summary>
		/// Each member takes default(T): Guid.Empty for the session, zeroed values for value types
		/// and null for reference types.
		/// </summary>
		public ExportChangeFilterSort_REQUEST(): this(default(System.Guid), default(RentaZo.Termbase.Common.TBSortDimension), default(RentaZo.Termbase.Common.TBSortOrder), default(RentaZo.Termbase.Common.TBFilter)) {
		}
	}
}
