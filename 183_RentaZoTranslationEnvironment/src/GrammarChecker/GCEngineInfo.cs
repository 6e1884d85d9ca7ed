/*
 * Holds grammar-checker data. GCEngineInfo pairs an engine with its sessions and plugin details,
 * and GCPluginInfo wraps a plugin director with an Enabled flag that starts true. GrammaticalError
 * places a plain-text error within a segment. Error offsets are in final plain text, so its
 * constructor converts them to a change-tracked range before cutting out the wrong text with its
 * tags.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Bridarix.Utils;
using RentaZo.CoreStructures;
using RentaZo.GCInterfaces;


namespace RentaZo.TranslationEnvironment.GrammarChecker
{
	public class GCEngineInfo
	{
		public IEngine Engine { get; set; }
		public List<ISession> Sessions { get; set; }
		public string PluginName { get; set; }
		public string PluginID { get; set; }

		public GCPluginInfo PluginInfo { get; private set; }

		public GCEngineInfo(GCPluginInfo pluginInfo)
		{
			Sessions = new List<ISession>();
			PluginInfo = pluginInfo;
		}
	}

	public class GCPluginInfo
	{
		public bool Enabled { get; set; }
		public IPluginDirector Director { get; set; }

		public GCPluginInfo(IPluginDirector director)
		{
			Enabled = true;
			Director = director;
		}
	}

	public class GrammaticalError
	{
		private PlainTextGrammaticalError error;
		private Segment segment;
		private IntRange range;

		public Segment Segment
		{
			get
			{
				return segment;
			}
		}

		public IntRange Range
		{
			get
			{
				return range;
			}
		}

		public ReadOnlyCollection<string> Suggestions
		{
			get
			{
				return error.Suggestions;
			}
		}

		private int activeSegmentPosition;

		public int ActiveSegmentPosition
		{
			get
			{
				return activeSegmentPosition;
			}
			set
			{
				activeSegmentPosition = value;
			}
		}

		private string wrongText;

		public string WrongText
		{
			get
			{
				return wrongText;
			}
		}

		/// <summary>
		/// Range keeps the plain-text offsets, while WrongText comes from the change-tracked
		/// conversion. If the segment or the error is null, WrongText is empty and Range starts at
		/// -1 with length 0.
		/// </summary>
		public GrammaticalError(Segment segment, PlainTextGrammaticalError error)
		{
			this.segment = segment;
			this.error = error;
			if (segment!=null && error != null)
			{
				CharRange r = segment.FinalPlainTextRange2ChangeTrackedRange(IntRange.CreateFromStartLength(error.Start, error.Length));
				wrongText = segment.ChangeTrackedSubsegment( r.Start, r.Length).FinalTextWithTags();
				range = IntRange.CreateFromStartLength(error.Start, error.Length);
			}
			else
			{
				wrongText = string.Empty;
				range = IntRange.CreateFromStartLength(-1, 0);
			}
		}
	}
}
