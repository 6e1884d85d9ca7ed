/*
 * Adds clone, use and set-as-primary command identifiers to the base resource command set; these
 * strings are not localized.
 */
namespace RentaZo.Common.ResFx {
	public abstract class LightResourceCommands : ResourceCommands {
		protected LightResourceCommands() {}

		#region nonlocalizable commands

		public static readonly string Clone = "Clone";
		public static readonly string NewUse = "NewUse";
		public static readonly string CloneUse = "CloneUse";
		public static readonly string SetAsPrimary = "SetAsPrimary";

		#endregion
	}
}
