// The muse GUI's message texts (in no part), written from their caller (MuseProjectManager's local lookup): a message
// is the program's string of the name "Muse.<message>" (216's string table), its {0}... filled with the arguments.
using RentaZo.Common;

namespace RentaZo.Muse.GUI
{
	internal static class MuseRes
	{
		/// <summary>A local muse could not be read during a lookup; {0} is the muse's name.</summary>
		public static readonly MuseResMessage LocalResourceNotAccessible = new MuseResMessage("Muse.LocalResourceNotAccessible");
	}

	internal sealed class MuseResMessage
	{
		private readonly string stringName;

		public MuseResMessage(string stringName)
		{
			this.stringName = stringName;
		}

		public string GetMessage(string[] args)
		{
			string text = RentaZoResourceManager.Instance.GetString(stringName);
			return args == null || args.Length == 0 ? text : string.Format(text, args);
		}
	}
}
