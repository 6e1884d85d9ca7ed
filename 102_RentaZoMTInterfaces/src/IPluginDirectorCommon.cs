/*
 * Identity and mode flags shared by plug-in directors; the host injects its environment through a
 * write-only property.
 */
using System;
using System.Drawing;

namespace RentaZo.MTInterfaces
{
	public interface IPluginDirectorCommon
	{
		IEnvironment Environment { set; }

		Image DisplayIcon { get; }
		string FriendlyName { get; }
		string PluginID { get; }
		string CopyrightText { get; }
		bool BatchSupported { get; }
		bool InteractiveSupported { get; }
	}
}
