/*
 * General plugin settings written with XmlSerializer: region, request format, tag handling, and
 * the selected glossary and models. Enum-valued tag usage is stored as an integer through a hidden
 * property. The exclusion regex is stored as a pattern and compiled lazily on first use. Timeouts
 * and block-detection lengths are internal, so they are not serialized and start from the static
 * defaults.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

namespace RentaZo.GoogleAdvancedMT
{
	public class GoogleAdvancedMTOptionsGeneral
	{
		public enum Region : int
		{
			EU = 0,
			US = 1,
			Global = 2
		}

		public enum RequestFormattingOption : int
		{
			HTML = 0,
			XML = 1
		}
		public enum FormattingAndTagUsageOption : int
		{
			Plaintext = 0,
			OnlyFormatting = 1,
			BothFormattingAndTag = 2,
			// the session's name for Plaintext (the value is stored as an integer, never by name)
			OnlyText = Plaintext
		}
		public string Referer
		{
			get { return this.referer; }
			set { this.referer = value; }
		}
		public bool InsertRequiredTags
		{
			get { return insertRequiredTags; }
			set { insertRequiredTags = value; }
		}
		public RequestFormattingOption RequestFromatting
		{
			get { return requestFormatting; }
			set { requestFormatting = value; }
		}


		/// <summary>
		/// Hidden from XML; the Int32 property below is serialized instead, under the element name
		/// FormattingAndTagUsage.
		/// </summary>
		[XmlIgnore]
		public FormattingAndTagUsageOption FormattingAndTagUsage
		{
			get { return this.formattingAndTagUsage; }
			set { this.formattingAndTagUsage = value; }
		}

		/// <summary>
		/// The value is cast without a range check, so 2 reads back as BothFormattingAndTag, and an
		/// undefined number is kept as is.
		/// </summary>
		[XmlElement("FormattingAndTagUsage")]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		[System.ComponentModel.Browsable(false)]
		public int FormattingAndTagUsageInt32 { get { return (int)FormattingAndTagUsage; } set { this.FormattingAndTagUsage = (FormattingAndTagUsageOption)value; } }

		public Region RegionID = Region.Global;
		public string SelectedRegion = string.Empty;
		public GoogleCloudGlossary SelectedGlossary;
		/// <summary>
		/// Read by the field initializers when each instance is created, so changing them affects
		/// only instances created later.
		/// </summary>
		public static int DefaultTimeoutSec = 15;
		public static int DefaultMinTextLenForBlockDetection = 3;
		public static int DefaultMaxTextLenForBlockDetection = 200;
		private string referer = "localhost";
		private bool insertRequiredTags = true;
		private RequestFormattingOption requestFormatting;
		private FormattingAndTagUsageOption formattingAndTagUsage;
		private int timeoutSec = DefaultTimeoutSec;
		private int minTextLenForBlockDetection = DefaultMinTextLenForBlockDetection;
		private int maxTextLenForBlockDetection = DefaultMaxTextLenForBlockDetection;
		/// <summary>
		/// Internal, so XmlSerializer neither writes nor reads it, and a deserialized object starts
		/// at DefaultTimeoutSec (15).
		/// </summary>
		internal int TimeoutSec
		{
			get { return timeoutSec; }
			set { this.timeoutSec = value; }
		}
		public List<GoogleCloudModel> SelectedModelsList;

		internal int MinTextLenForBlockDetection
		{
			get { return minTextLenForBlockDetection; }
			set { this.minTextLenForBlockDetection = value; }
		}

		internal int MaxTextLenForBlockDetection
		{
			get { return maxTextLenForBlockDetection; }
			set { this.maxTextLenForBlockDetection = value; }
		}
		private Regex exclusionRegex;
		private string exclusionRegexPattern;
		/// <summary>
		/// Not serialized; only the pattern is stored.
		/// </summary>
		[XmlIgnore]
		public Regex ExclusionRegex
		{
			get
			{
				// Built on the first read after the pattern is set and then reused. A null or
				// empty pattern gives null, and an invalid pattern throws ArgumentException on
				// that read.
				if (exclusionRegex == null && !string.IsNullOrEmpty(this.exclusionRegexPattern))
				{
					exclusionRegex = new Regex(this.exclusionRegexPattern);
				}
				return exclusionRegex;
			}
			set
			{
				this.exclusionRegex = value;
			}
		}
		public string ExclusionRegexPattern
		{
			get
			{
				return this.exclusionRegexPattern;
			}
			set
			{
				this.exclusionRegexPattern = value;
				// Clearing the cached Regex makes the next read of ExclusionRegex rebuild it from
				// the new pattern.
				this.exclusionRegex = null;
			}
		}
	}
}
