/*
 * Shows a plug-in's settings dialog with the plug-in assembly loaded into a temporary AppDomain.
 * ShowPluginOptions creates the domain and runs ShowPlugin inside it through DoCallBack.
 * ShowPlugin loads the assembly from bytes, creates the class named by its ModuleAttribute, sets
 * up the per-domain statics the plug-in uses, runs EditOptions and leaves the result in the domain
 * data slot "PluginSettings". The caller reads that slot back, shows any failure in a message box
 * and returns null, and it unloads the domain in every case. DummyActivator is the activator
 * handed to that domain, and it answers only the product version.
 */
using System;
using System.Text;
using RentaZo.MTInterfaces;
using RentaZo.Addins.Common.Framework;
using System.Reflection;
using Bridarix.Utils;
using RentaZo.Common;
using System.Windows.Forms;
using RentaZo.Controls;
using Bridarix.Utils.Application;
using RentaZo.TranslationEnvironment.MT.Managers.Local;
using RentaZo.TranslationEnvironment.MT;
using RentaZo.Activator.Common;
using RentaZo.Common.Framework.Modules;
using RentaZo.Common.Activation;
using IModule = RentaZo.Addins.Common.Framework.IModule;

namespace RentaZo.TranslationEnvironment.MT.Plugins {
	/// <summary>
	/// Serializable because DoCallBack on an instance method copies this helper into the plug-in
	/// domain; the AppDomain and Form fields cross by reference as MarshalByRefObject types.
	/// </summary>
	[Serializable]
	public class RemotePluginEditSettingsHelper {
		private readonly AppDomain containerDomain;
		private readonly byte[] pluginByteArray;
		private readonly Form parentForm;
		public readonly PluginSettings pluginSettings;
		private readonly IActivator activator;

		public RemotePluginEditSettingsHelper(AppDomain containerDomain, byte[] pluginByteArray, Form parentForm, PluginSettings pluginSettings, IActivator activator) {
			this.containerDomain = containerDomain;
			this.pluginByteArray = pluginByteArray;
			this.parentForm = parentForm;
			this.pluginSettings = pluginSettings;
			this.activator = activator;
		}

		public void ShowPlugin() {
			// This runs inside the plug-in domain, so the assembly is loaded there from the raw
			// bytes.
			Assembly assembly = containerDomain.Load(pluginByteArray);
			// The assembly-level ModuleAttribute names the class to create; a missing attribute or
			// an unknown class raises a localized exception whose message ShowPluginOptions
			// displays.
			ModuleAttribute attrib = Attribute.GetCustomAttribute(assembly, typeof(ModuleAttribute)) as ModuleAttribute;
			if (attrib == null) {
				throw new Exception(RentaZoResourceManager.Instance.GetString("PluginParser.NoModuleAttribute"));
			}
			Type type = assembly.GetType(attrib.ClassName);
			if (type == null)
				throw new Exception(RentaZoResourceManager.Instance.GetString("PluginParser.NoClassFound"));

			// Reading Instance runs the resource manager's getter in this domain before the
			// plug-in object is constructed.
			_ = RentaZoResourceManager.Instance;

			// CreateInstance needs a public parameterless constructor, and the object must also be
			// a PluginDirectorBase and implement IModule.
			object obj = System.Activator.CreateInstance(type);
			PluginDirectorBase pdb = obj as PluginDirectorBase;
			if (pdb == null)
				throw new Exception(RentaZoResourceManager.Instance.GetString("PluginParser.NotPluginDirector2"));

			(obj as IModule).Initialize(new ModuleEnvironmentClient());
			// Static state is per AppDomain, so the main form, activator, help and log are set up
			// again here for the plug-in's code.
			ThreadParentFormHelper.RegisterApplicationMainForm(this.parentForm);
			ActivationHandler.Activator = activator;
			HelpHelper.Init();
			Log.Initialize("MT", "MT");

			pdb.Environment = new MTEnvironment(RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.CurrentUILanguage);

			RentaZo.Controls.WPF.Common.ShowGDPRWarningForMTHelper.ShowGDPRWarningForMTIfNeeded(parentForm);

			// EditOptions receives the current settings and returns the ones that are sent back to
			// the caller.
			PluginSettings pSettings = pdb.EditOptions(this.parentForm, this.pluginSettings);

			// The data slot is how the result leaves the plug-in domain; ShowPluginOptions reads
			// it with GetData after DoCallBack returns.
			containerDomain.SetData("PluginSettings", pSettings);
		}


		public static PluginSettings ShowPluginOptions(byte[] pluginByteArray, Form parentForm, PluginSettings settings) {
			// Null evidence makes the new domain use the current domain's evidence.
			AppDomain pluginDomain = AppDomain.CreateDomain("PluginAppDomain", null);
			try {
				// The product version is read here in the calling domain and carried into the
				// plug-in domain inside the serializable activator.
				DummyActivator dummyActivator = new DummyActivator(ActivationHandler.GetMainProductVersion());
				RemotePluginEditSettingsHelper helper = new RemotePluginEditSettingsHelper(pluginDomain, pluginByteArray, parentForm, settings, dummyActivator);
				// DoCallBack blocks until ShowPlugin finishes, and exceptions it throws surface in
				// the catch blocks below.
				pluginDomain.DoCallBack(helper.ShowPlugin);

				return (PluginSettings)pluginDomain.GetData("PluginSettings");
			} catch (System.Runtime.Remoting.RemotingException) {
				string header = RentaZoResourceManager.Instance.GetString("PluginParser.InvalidPlugin");
				MessageBox.Show(RentaZoResourceManager.Instance.GetString("PluginParser.AppdomainTimeout"), header, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return null;
			} catch (Exception ex) {
				string header = RentaZoResourceManager.Instance.GetString("PluginParser.InvalidPlugin");
				MessageBox.Show(ex.Message, header, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return null;
			} finally {
				// Unload errors are swallowed so they cannot replace the returned settings or the
				// exception already being handled.
				try {
					AppDomain.Unload(pluginDomain);
				}
				catch { }
			}
		}

		//Serializable because Dummy Activator is used as a parameter when creating an instance of RemotePluginEditSettingsHelper
		[Serializable]
		public class DummyActivator : IActivator {
			/// <summary>
			/// The only value this activator holds; it is set in the calling domain and returned
			/// unchanged.
			/// </summary>
			private readonly RentaZoVersion rentaZoVersion;

			public DummyActivator(RentaZoVersion rentaZoVersion) {
				this.rentaZoVersion = rentaZoVersion;
			}

			public RentaZoVersion GetMainProductVersion() {
				return rentaZoVersion;
			}

			#region NotImplemented methodds
			/// <summary>
			/// This member and every other member below throws, so code in the plug-in domain can
			/// ask the activator only for the main product version.
			/// </summary>
			public bool CompareActivationHash(string hashString) {
				throw new NotImplementedException();
			}

			public void DeleteLicense(string elmGuid) {
				throw new NotImplementedException();
			}

			public void Dispose() {
				throw new NotImplementedException();
			}

			public void GenerateAutoSerial(out string part1, out string part2, out string part3, out string part4) {
				throw new NotImplementedException();
			}

			public string GetActivationHash() {
				throw new NotImplementedException();
			}

			public RentaZoVersion GetActivatorVersion() {
				throw new NotImplementedException();
			}

			public int GetAuthCode(int functionNumber) {
				throw new NotImplementedException();
			}

			public CALLicenseInfo GetCALInfo() {
				throw new NotImplementedException();
			}

			public Credential GetCredentialForClient() {
				throw new NotImplementedException();
			}

			public StringAndCrc GetCredentialRequest(string serverUrl, string secondaryUrl, string miroNexUsageDescriptor, bool isCAL) {
				throw new NotImplementedException();
			}

			public Credential[] GetInvalidCredentials() {
				throw new NotImplementedException();
			}

			public LicenseInfo[] GetInvalidLicenses() {
				throw new NotImplementedException();
			}

			public string GetLicenseFile() {
				throw new NotImplementedException();
			}

			public StringAndCrc GetLocalData() {
				throw new NotImplementedException();
			}

			public StringAndCrc GetLocalDataAsIf(string serialPart1, string serialPart2, string serialPart3, string serialPart4) {
				throw new NotImplementedException();
			}

			public string GetMainProductName() {
				throw new NotImplementedException();
			}

			public string GetPcIdStr() {
				throw new NotImplementedException();
			}

			public void GetSerialInfo(SerialNumber serial) {
				throw new NotImplementedException();
			}

			public StringAndCrc GetSerializedCredentialForClient(RentaZoVersion clientActivatorVersion) {
				throw new NotImplementedException();
			}

			public Edition GetStrongestEdition(Product product) {
				throw new NotImplementedException();
			}

			public bool isStrongestEditionInGracePeriod(Product product) {
				throw new NotImplementedException();
			}

			public Credential[] GetValidCredentials() {
				throw new NotImplementedException();
			}

			public LicenseInfo[] GetValidLicenses() {
				throw new NotImplementedException();
			}

			public bool IsLastSeenCorrupt() {
				throw new NotImplementedException();
			}

			public bool IsSerialStored() {
				throw new NotImplementedException();
			}

			public bool IsSerialValid(SerialNumber serialNumber) {
				throw new NotImplementedException();
			}

			public void ProcessCALResponse(string serverResponse, int crc, string calUrl) {
				throw new NotImplementedException();
			}

			public void ProcessCredentialResponse(string serverResponse, int crc) {
				throw new NotImplementedException();
			}

			public void SetActivationHash(string hashString) {
				throw new NotImplementedException();
			}

			public void SetSerialInfo(SerialNumber serial) {
				throw new NotImplementedException();
			}

			public string StoreServerCredential(string serverResponse, int crc) {
				throw new NotImplementedException();
			}

			public bool TryResetLicenseFile(string newFileContent) {
				throw new NotImplementedException();
			}

			public void UpdateLicenses(string serverResponse, int crc, string elmUrl) {
				throw new NotImplementedException();
			}

			public string GetELMPrivKey() {
				throw new NotImplementedException();
			}

			#endregion
		}
	}
}
