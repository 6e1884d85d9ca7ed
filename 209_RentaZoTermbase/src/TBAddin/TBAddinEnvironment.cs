using System;
using RentaZo.TBInterfaces;
using RentaZo.Addins.Common.DataStructures;
using RentaZo.Common;

using RentaZo.TranslationEnvironment.Common.AddinAdapters;
using RentaZo.CoreStructures;


namespace RentaZo.Termbase.TBAddin
{
	/// <summary>
	/// Host services offered to terminology plugins; UILang is fixed when the object is
	/// constructed.
	/// </summary>
	public class TBAddinEnvironment : IEnvironment
	{

		private string uiLang;

		public TBAddinEnvironment(string lang)
		{
			uiLang = lang;
		}

		public string UILang
		{
			get { return uiLang; }
		}

		public void PluginAvailabilityChanged()
		{
			// Notifications that arrive before the manager is initialized are dropped.
			if (TBAddinManager.Initialized ) {
				TBAddinManager.Instance.PluginAvailabilityChanged();
			}
		}

		public string GetResourceString(string pluginName, string key)
		{
			// Resource keys take the form TBPlugin.<plugin>.<key>. A string no table holds comes back null (the resource
			// manager hands back its name), so the plug-in's own text applies.
			string name = String.Format( "TBPlugin.{0}.{1}", pluginName, key );
			string text = RentaZo.Common.RentaZoResourceManager.Instance.GetString( name );
			return text == name ? null : text;
		}

		public RentaZo.Addins.Common.DataStructures.AnalyzedSegment BuildWordsOfSegment(RentaZo.Addins.Common.DataStructures.Segment seg)
		{
			// The segment is converted to the core type, words are built from its final view, and
			// the result is converted back against the original segment.
			var segment = SegmentConverter.Convert( seg );
			var anSegment = RentaZo.CoreStructures.AnalyzedSegment.BuildWordsForTM( segment.FinalView );

			return SegmentConverter.Convert( seg, anSegment );
		}
	}
}
