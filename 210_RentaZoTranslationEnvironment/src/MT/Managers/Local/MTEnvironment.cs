using System.Text;
using RentaZo.MTInterfaces;
using RentaZo.Common;
using RentaZo.TranslationEnvironment.MT.Managers.Local;
using RentaZo.Controls;

namespace RentaZo.TranslationEnvironment.MT.Managers.Local {
	public class MTEnvironment : RentaZo.TranslationEnvironment.PluginEnvironmentBase, IEnvironment2 {
		public MTEnvironment(string uilang) : base(uilang) {}

		#region IEnvironment2 Members

		public void PluginAvailabilityChanged() { }

		// A string no table holds comes back null (the resource manager hands back its name), so the plug-in's own text applies.
		public string GetResourceString(string pluginName, string key) {
			string name = string.Format("MTPlugin.{0}.{1}", pluginName, key);
			string text = RentaZoResourceManager.Instance.GetString(name);
			return text == name ? null : text;
		}

		public void ShowHelp(string helpTopicId) {
			HelpHelper.ShowHelp(helpTopicId);
		}

		#endregion
	}
}
