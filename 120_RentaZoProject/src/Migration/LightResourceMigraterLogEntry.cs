using System;

using RentaZo.Common;

namespace RentaZo.Project.Migration
{
	/// <summary>
	/// Contains data about migrated light resources.
	/// </summary>
	public class LightResourceMigraterLogEntry
	{
		private string type;
		private string oldConfigFileName;
		private string newConfigFileName;
		private string errorMessage;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="type">Light resource type.</param>
		/// <param name="oldConfigFileName">Path to old resource file.</param>
		/// <param name="newConfigFileName">Path to the migrated resource file.</param>
		public LightResourceMigraterLogEntry( string type, string oldConfigFileName, string newConfigFileName )
		{
			this.type              = type;
			this.oldConfigFileName = oldConfigFileName;
			this.newConfigFileName = newConfigFileName;
			this.errorMessage = null;
		}

		/// <summary>
		/// Constructor which adds an error to the message.
		/// </summary>
		/// <param name="type">Light resource type.</param>
		/// <param name="oldConfigFileName">Path to old resource file.</param>
		/// <param name="newConfigFileName">Path to the migrated resource file.</param>
		/// <param name="errorMessage">Error that occurred during the migration.</param>
		public LightResourceMigraterLogEntry( string type, string oldConfigFileName, string newConfigFileName, string errorMessage )
		{
			this.type              = type;
			this.oldConfigFileName = oldConfigFileName;
			this.newConfigFileName = newConfigFileName;
			this.errorMessage      = errorMessage;
		}

		/// <summary>
		/// Generates a log entry.
		/// </summary>
		/// <returns>String describing migrated light resource.</returns>
		public override string ToString()
		{
			String logEntry = null;

			if ( this.errorMessage == null )
			{
				String localizedType = RentaZoResourceManager.Instance.GetResFxString( string.Format( "ResourceCategory.{0}", this.type ) );
				logEntry = String.Format( "[{0}] {1} -> \"{2}\"", localizedType, this.oldConfigFileName, this.newConfigFileName );
			}
			else
			{
				string logFormat    = RentaZo.Common.RentaZoResourceManager.Instance.GetString( "Migration.ResourceConversion.Error" );
				String localizedType = RentaZo.Common.RentaZoResourceManager.Instance.GetResFxString( string.Format( "ResourceCategory.{0}", this.type ) );
				logEntry = String.Format( "[{0}] {1}", localizedType, String.Format( logFormat, this.oldConfigFileName, this.errorMessage ) );
			}

			return logEntry;
		}
	}
}
