namespace RentaZo.Project
{
	/// <summary>
	/// Names the project layer shares. Written from its caller (ExportPathResourceHandler): no part of the first
	/// commit holds it; the export path rules resource type is "PathRules", the name its handler and the resource
	/// lists use.
	/// </summary>
	public static class ProjectConstants
	{
		public const string RT_ExportPathRules = "PathRules";
	}
}
