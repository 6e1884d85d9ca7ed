/*
 * Decides which unsigned plugins may load. All of them load when the developer config allows
 * unsigned plugins. Otherwise one Yes/No prompt lists the names, one per line, with No as the
 * default. Yes returns every name and No returns null.
 */
using RentaZo.Common.Framework;
using RentaZo.Common.Framework.Modules;
using System.Collections.Generic;
using System.Windows.Forms;

namespace  RentaZo.Controls 
{
	public class UnsignedPluginApprove : IUnsignedPluginsApprove 
	{


		public IEnumerable<string> GetAllowedUnsignedPlugins(string[] names) {
			if (GlobalServiceManager.Instance.BaseServices.ClientDevConfig.LoadUnsignedPlugins)
				return names;

			var ns = string.Join(System.Environment.NewLine, names);
			var r = MessageBoxEx.ShowFromUIThread( string.Format(Common.RentaZoResourceManager.Instance.GetString("Plugins.Unsigned.LoadQuestion"), ns), 
				Common.AppDefines.AppName, MessageBoxButtons.YesNo, MessageBoxIcon.None, MessageBoxDefaultButton.Button2 );
			if (r == DialogResult.Yes)
				return names;
		
			return null;
		}
	}
}
