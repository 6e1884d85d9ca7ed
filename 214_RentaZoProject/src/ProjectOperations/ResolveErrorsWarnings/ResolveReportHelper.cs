/*
 * Reads the embedded ResolveReport.css resource from the executing assembly and returns its whole
 * text.
 */
using System.IO;
using System.Reflection;

namespace RentaZo.Project.ProjectOperations.ResolveErrorsWarnings
{
	public static class ResolveReportHelper
	{
		#region HTML

		#region Placeholders

		public static string GetReportCss()
		{
			var assembly = Assembly.GetExecutingAssembly();
			// If no resource has this exact manifest name, the stream is null and the StreamReader
			// constructor throws.
			using ( var mqStream = assembly.GetManifestResourceStream( @"RentaZo.Project.ProjectOperations.ResolveErrorsWarnings.ResolveReport.css" ) )
			{
				StreamReader reader = new StreamReader( mqStream );
				return reader.ReadToEnd();
			}
		} // FUNC

		#endregion
		#endregion
	} // CLASS
} // NS
