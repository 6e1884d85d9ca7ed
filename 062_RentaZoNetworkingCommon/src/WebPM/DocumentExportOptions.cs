/*
 * Picks one of three export modes. Each constructor sets the mode and fills only the option field
 * that matches it, so the other option fields stay null. Callers should check ExportMode before
 * they read any option field.
 */
using System;

namespace RentaZo.Networking.Common.WebPM
{
	[Serializable]
	public class DocumentExportOptions
	{
		public enum ExportModes
		{
			Normal,
			Mqxliff,
			TwoColumnRtf
		}

		public readonly ExportModes ExportMode;
		/// <summary>
		/// Set only by the Normal-mode constructor; it is typed as object, so any value is
		/// accepted, null included.
		/// </summary>
		public readonly object UnfinishedExportBehavior;
		public readonly MqxliffExportOptions MqxliffOptions;
		public readonly TwoColumnRtfExportOptions TwoColumnRtfOptions;
		public DocumentExportOptions(object unfinishedExportBehavior)
		{
			ExportMode = ExportModes.Normal;
			UnfinishedExportBehavior = unfinishedExportBehavior;
		}

		public DocumentExportOptions(MqxliffExportOptions mqxliffOptions)
		{
			this.ExportMode = ExportModes.Mqxliff;
			this.MqxliffOptions = mqxliffOptions;
		}

		public DocumentExportOptions(TwoColumnRtfExportOptions twoColumnRtfOptions)
		{
			ExportMode = ExportModes.TwoColumnRtf;
			TwoColumnRtfOptions = twoColumnRtfOptions;
		}
	}
}
