using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
	/// <summary>
	/// Settings of a send to aligned original action.
	/// </summary>
	[Serializable]
	public class SendToAOSettings : AutomatedActionSettingsBase
	{
		/// <summary>
		/// Language pair specific settings.
		/// </summary>
		public List<SendToAOSettingsForLanguagePair> SettingsForLanguagePairs;

		/// <summary>
		/// Initializes a new instance of the <see cref="SendToAOSettings"/> class.
		/// </summary>
		public SendToAOSettings() : this(AutomatedActionScopes.Documents)
		{
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="SendToAOSettings"/> class.
		/// </summary>
		/// <param name="scope">The scope of the automated action that uses these
		/// settings for its execution.</param>
		public SendToAOSettings(AutomatedActionScopes scope) : base(scope)
		{
			// The list starts empty rather than null, so Clone, IsTheSame and GetDefaultSettings
			// can enumerate it without a null check.
			SettingsForLanguagePairs = new List<SendToAOSettingsForLanguagePair>();
		}

		/// <summary>
		/// Creates a clone of current settings object.
		/// </summary>
		/// <returns>The cloned object.</returns>
		public override AutomatedActionSettingsBase Clone()
		{
			// Each pair is cloned, so editing a pair in the copy never changes the original list.
			SendToAOSettings clonedSettings = new SendToAOSettings(Scope)
			{
				SettingsForLanguagePairs = SettingsForLanguagePairs.Select((s) => s.Clone()).ToList()
			};
			
			return clonedSettings;
		}

		/// <summary>
		/// Compares the current instance to the specified instance.
		/// </summary>
		/// <param name="originalData">The instance to compare to.</param>
		public override bool IsTheSame(AutomatedActionSettingsBase originalData)
		{
			SendToAOSettings originalSettings = originalData as SendToAOSettings;

			// Equal counts plus "every pair in either list has an equal pair in the other" make the order
			// irrelevant. Duplicates are not matched one to one: a list holding A twice and a list
			// holding A and B compare unequal only because B has no match in the first list, while
			// A,A against A,A is equal.
			return originalSettings != null &&
				   SettingsForLanguagePairs.Count == originalSettings.SettingsForLanguagePairs.Count &&
				   !SettingsForLanguagePairs.Any(s => !originalSettings.SettingsForLanguagePairs.Any(os => s.IsTheSame(os))) &&
				   !originalSettings.SettingsForLanguagePairs.Any(os => !SettingsForLanguagePairs.Any(s => s.IsTheSame(os)));
		}

		/// <inheritdoc/>
		public override bool IsEmpty => false;

		/// <summary>
		/// Gets <see cref="SendToAOSettings"/> with all available language pairs from project template.
		/// </summary>
		/// <param name="scope"><see cref="AutomatedActionScopes"/>.</param>
		/// <param name="projectLanguages"><see cref="TemplateProjectLanguages"/>.</param>
		public static SendToAOSettings GetDefaultSettings(AutomatedActionScopes scope, TemplateProjectLanguages projectLanguages)
		{
			var sendToAOSettings = new SendToAOSettings(scope);

			// One pair per target language, all sharing the template source language; with no
			// target languages the result has an empty list.
			foreach(string targetLanguage in projectLanguages.TargetLanguages)
			{
				sendToAOSettings.SettingsForLanguagePairs.Add(new SendToAOSettingsForLanguagePair(projectLanguages.SourceLanguage, targetLanguage));
			}

			return sendToAOSettings;
		}
	}
}
