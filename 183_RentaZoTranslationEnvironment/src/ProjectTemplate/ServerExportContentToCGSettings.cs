using System;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
	/// <summary>
	/// The settings of export content to CG.
	/// </summary>
	[Serializable]
	public class ServerExportContentToCGSettings : AutomatedActionSettingsBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ServerExportContentToCGSettings"/> class.
		/// </summary>
		public ServerExportContentToCGSettings() : this(AutomatedActionScopes.Documents)
		{
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="ServerExportContentToCGSettings"/> class.
		/// </summary>
		/// <param name="scope">The scope of the automated action that uses these settings for its execution.</param>
		public ServerExportContentToCGSettings(AutomatedActionScopes scope) : base(scope)
		{
		}
		
		/// <inheritdoc/>
		public override AutomatedActionSettingsBase Clone() => new ServerExportContentToCGSettings(Scope);
		
		/// <inheritdoc/>
		public override bool IsEmpty => true;
	}
}
