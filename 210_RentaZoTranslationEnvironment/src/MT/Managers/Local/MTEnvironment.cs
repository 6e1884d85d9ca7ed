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

		public string GetResourceString(string pluginName, string key) {
			return RentaZoResourceManager.Instance.GetString(string.Format("MTPlugin.{0}.{1}", pluginName, key));
		}

		public void ShowHelp(string helpTopicId) {
			HelpHelper.ShowHelp(helpTopicId);
		}

		#endregion
	}
}
