/*
 * Holds fixed, non-localizable resource command identifiers as shared static strings. The class is
 * abstract with a protected constructor, so it is used only through its static members or
 * subclasses.
 */
namespace RentaZo.Common.ResFx {
	public abstract class ResourceCommands {
		protected ResourceCommands() {}

		#region nonlocalizable commands

		public static readonly string New = "New";
		public static readonly string Delete = "Delete";
		public static readonly string Edit = "Edit";
		public static readonly string Properties = "Properties";
		public static readonly string Import = "Import";
		public static readonly string Export = "Export";
		public static readonly string Permissions = "Permissions";

		public static readonly string RemoveFromServer = "RemoveFromServer";
		public static readonly string ShareOnServer = "ShareOnServer";

		public static readonly string Publish = "Publish";
		public static readonly string Unpublish = "Unpublish";

		/// <summary>
		/// Shares its value with ProjectUse below, so the command string alone doesn't tell the two
		/// apart.
		/// </summary>
		public static readonly string ProjectUseRemove = "ProjectUse";

		// The resource lists' separate use-in-project and remove-from-project commands (147, 136, 209).
		public static readonly string ProjectUse = "ProjectUse";
		public static readonly string ProjectRemove = "ProjectRemove";

		public static readonly string GetLatest = "GetLatest";
		public static readonly string GetLatestForced = "GetLatestForced";

		#endregion
	}
}
