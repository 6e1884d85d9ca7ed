/*
 * Describes and drives the plugin for the host. It reports capabilities and display data, checks
 * whether a requested language pair matches the configured one, and builds engines from stored
 * settings. It also shows the options dialog and turns a flat VelroDexOptions settings file into
 * the general/secure PluginSettings pair. The environment received through the Environment setter
 * is kept for the options dialog and given to LocalizationHelper; EditOptions passes whatever has
 * been set, null if nothing has.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Addins.Common.DataStructures;
using RentaZo.Addins.Common.Framework;
using RentaZo.Addins.Common.Utils;
using RentaZo.MTInterfaces;
using RentaZo.VelroDex.Helpers;

namespace RentaZo.VelroDex
{
	public class VelroDexPluginDirector : PluginDirectorBase, IModule, IPluginSettingsMigrator
	{
		public const string PluginId = "VelroDex";
		IEnvironment environment;

		public VelroDexPluginDirector()
		{
		}

		public void Cleanup()
		{
		}

		public void Initialize(IModuleEnvironment env)
		{
		}

		public bool IsActivated => true;

		public override bool InteractiveSupported => true;

		public override bool BatchSupported => true;

		public override string PluginID => PluginId;

		public override string FriendlyName => "lorvalor machine translation";

		public override string CopyrightText => "(C) lorvalor";

		public override Image DisplayIcon
		{
			get
			{
				var assembly = Assembly.GetExecutingAssembly();
				return Image.FromStream(assembly.GetManifestResourceStream("RentaZo.VelroDex.Icon.bmp"));
			}
		}

		public override IEnvironment Environment
		{
			set
			{
				environment = value;
				LocalizationHelper.Instance.SetEnvironment(value);
			}
		}

		public override bool StoringTranslationSupported => true;

		/// <summary>
		/// Returns false when either configured language is empty. Otherwise both configured
		/// two-letter codes are turned into three-letter codes and compared with the requested
		/// codes, after GetMainLangCodeOrFullCodeForChinese is applied to each side.
		/// </summary>
		public override bool IsLanguagePairSupported(LanguagePairSupportedParams args)
		{
			VelroDexOptions settings = new VelroDexOptions(args.PluginSettings);
			if (string.IsNullOrEmpty(settings.GeneralSettings.SourceLanguage) || string.IsNullOrEmpty(settings.GeneralSettings.TargetLanguage))
			{
				return false;
			}

			var sourceCode = LanguageHelper.GetIsoCode3LetterFromIsoCode2Letter(settings.GeneralSettings.SourceLanguage);
			var targetCode = LanguageHelper.GetIsoCode3LetterFromIsoCode2Letter(settings.GeneralSettings.TargetLanguage);
			return LanguageHelper.GetMainLangCodeOrFullCodeForChinese(sourceCode) == LanguageHelper.GetMainLangCodeOrFullCodeForChinese(args.SourceLangCode) &&
				   LanguageHelper.GetMainLangCodeOrFullCodeForChinese(targetCode) == LanguageHelper.GetMainLangCodeOrFullCodeForChinese(args.TargetLangCode);
		}

		public override IEngine2 CreateEngine(CreateEngineParams args)
		{
			VelroDexOptions settings = new VelroDexOptions(args.PluginSettings);
			return new VelroDexEngine(args.SourceLangCode, args.TargetLangCode, settings);
		}

		public override PluginSettings EditOptions(IWin32Window parentForm, PluginSettings settings)
		{
			using (VelroDexOptionsForm optionsForm = new VelroDexOptionsForm(new VelroDexOptions(settings), environment))
			{
				// Cancel returns the incoming settings untouched; OK returns the form's edited
				// settings in serialized form.
				return optionsForm.ShowDialog(parentForm) == DialogResult.OK ? optionsForm.Settings.GetSerializedSettings() : settings;
			}
		}


		/// <summary>
		/// Returns null when deserialization yields null or the password decrypts to null or empty.
		/// </summary>
		public PluginSettings ReadSettingsFromFile(string pluginSettingsDirectory)
		{
			var filepath = Path.Combine(pluginSettingsDirectory, "VelroDexSettings.xml");
			var settings = SerializationHelper.DeserializeXMLFallbackToNullOnError<VelroDexOptions>(filepath);
			// DecryptedPassword is read only as a check; the secure part receives the
			// still-encrypted Password.
			if (settings != null && !string.IsNullOrEmpty(settings.DecryptedPassword))
			{
				var general = new VelroDexOptionsGeneral
				{
					AvailableDomains = settings.AvailableDomains,
					DomainDescription = settings.DomainDescription,
					DomainName = settings.DomainName,
					SendPlainTextOnly = settings.SendPlainTextOnly,
					ServerUrl = settings.ServerUrl,
					SourceLanguage = settings.SourceLanguage,
					TargetLanguage = settings.TargetLanguage,
					Username = settings.Username
				};

				var secure = new VelroDexOptionsSecure
				{
					Password = settings.Password
				};

				// Each part is serialized to its own XML string, general first and secure second.
				return new PluginSettings(SerializationHelper.SerializeAsXmlString(general), SerializationHelper.SerializeAsXmlString(secure));
			}

			return null;
		}
	}
}
