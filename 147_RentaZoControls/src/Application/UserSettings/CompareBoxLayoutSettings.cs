/*
 * Defines XML-serialised appearance settings for the compare display: text styles for changed,
 * inserted and deleted text, a notification preference and the choice of view. Each
 * ChangedTextStyle keeps its colours as strings, which are what XmlSerializer writes. The Color
 * and number properties are XmlIgnore views that parse and rebuild those strings on every access.
 * Defaults come from field initialisers, so a loaded file only overrides the elements it contains.
 */
using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

namespace RentaZo.Controls.Application.UserSettings;

public class CompareBoxLayoutSettings
{
	public enum TextDecorationStyles
	{
		Normal,
		Bold,
		Italic,
		Strikethrough,
		Underlined
	}

	public class ChangedTextStyle
	{
		private string backgroundColorString;

		private string foregroundColorString;

		/// <summary>
		/// Matches only a '#' followed by exactly six hex digits, that is, a colour code without an
		/// alpha part.
		/// </summary>
		private static readonly Regex shortColorCodeRegex = new Regex("^#([0-9A-Fa-f]{6})$", RegexOptions.Compiled);

		[XmlAnyElement]
		public System.Xml.XmlElement[] __forwardCompatibleElements;

		[XmlIgnore]
		public Color BackgroundColor
		{
			get
			{
				return Color.FromArgb(BackgroundColorNumber);
			}
			set
			{
				BackgroundColorString = toColorString(value.ToArgb());
			}
		}

		[XmlIgnore]
		public int BackgroundColorNumber
		{
			get
			{
				return toColorNumber(BackgroundColorString);
			}
			set
			{
				BackgroundColorString = toColorString(value);
			}
		}

		[XmlElement("BackgroundColor")]
		public string BackgroundColorString
		{
			get
			{
				return backgroundColorString;
			}
			set
			{
				backgroundColorString = normalizeColorString(value);
			}
		}

		[XmlIgnore]
		public Color ForegroundColor
		{
			get
			{
				return Color.FromArgb(ForegroundColorNumber);
			}
			set
			{
				ForegroundColorString = toColorString(value.ToArgb());
			}
		}

		[XmlIgnore]
		public int ForegroundColorNumber
		{
			get
			{
				return toColorNumber(ForegroundColorString);
			}
			set
			{
				ForegroundColorString = toColorString(value);
			}
		}

		[XmlElement("ForegroundColor")]
		public string ForegroundColorString
		{
			get
			{
				return foregroundColorString;
			}
			set
			{
				foregroundColorString = normalizeColorString(value);
			}
		}

		[XmlIgnore]
		public TextDecorationStyles TextStyle { get; set; }

		[XmlElement("TextStyle")]
		public string TextStyleString
		{
			get
			{
				return TextStyle.ToString();
			}
			set
			{
				// A value that does not parse leaves TextStyle unchanged. This overload is
				// case-sensitive and also accepts numeric strings such as "2".
				if (Enum.TryParse<TextDecorationStyles>(value, out var result))
				{
					TextStyle = result;
				}
			}
		}

		public ChangedTextStyle()
		{
		}

		public ChangedTextStyle(string backgroundColor, string foregroundColor, TextDecorationStyles textStyle)
		{
			BackgroundColorString = backgroundColor;
			ForegroundColorString = foregroundColor;
			TextStyle = textStyle;
		}

		/// <summary>
		/// Widens a six-digit code to eight digits by adding an opaque FF alpha byte, so "#FF0000"
		/// becomes "#FFFF0000". Eight-digit codes and any other string are returned unchanged.
		/// </summary>
		private string normalizeColorString(string value)
		{
			Match match = shortColorCodeRegex.Match(value);
			if (!match.Success || match.Length < 2)
			{
				return value;
			}
			return $"#FF{match.Groups[1]}";
		}

		/// <summary>
		/// Parses the stored code as hex after dropping the '#'. "#FFFF0000" gives 0xFFFF0000,
		/// which int.Parse accepts as a negative value and Color.FromArgb reads as opaque red. A
		/// string that is not hex makes the getter throw FormatException.
		/// </summary>
		private int toColorNumber(string colorString)
		{
			return int.Parse(colorString.TrimStart('#'), System.Globalization.NumberStyles.HexNumber);
		}

		/// <summary>
		/// Negative ARGB values are formatted as their two's-complement bits, so -65536 becomes
		/// "#FFFF0000" and round-trips through toColorNumber.
		/// </summary>
		private string toColorString(int colorNumber)
		{
			// Always eight hex digits, so the alpha byte is kept and a transparent colour is
			// not widened to opaque on assignment.
			return $"#{colorNumber:x8}".ToUpper();
		}
	}

	public class NotificationPreferences
	{
		private DateTime lastTimeShown;

		private bool showNextTime;

		public DateTime LastTimeShown
		{
			get
			{
				return lastTimeShown;
			}
			set
			{
				lastTimeShown = value;
			}
		}

		public bool ShowNextTime
		{
			get
			{
				return showNextTime;
			}
			set
			{
				showNextTime = value;
			}
		}

		public NotificationPreferences()
		{
		}

		/// <summary>
		/// Stamps the current UTC time as the last time shown.
		/// </summary>
		public NotificationPreferences(bool showNextTime)
		{
			this.showNextTime = showNextTime;
			lastTimeShown = DateTime.UtcNow;
		}

		public NotificationPreferences(bool showNextTime, DateTime lastTimeShown)
		{
			this.showNextTime = showNextTime;
			this.lastTimeShown = lastTimeShown;
		}
	}

	/// <summary>
	/// XmlSerializer does not write static fields, so these font sizes are fixed values rather than
	/// saved settings.
	/// </summary>
	public static readonly float CcjkFontSize = 10f;

	public static readonly float FontSize = 9f;

	/// <summary>
	/// Starts with ShowNextTime true and LastTimeShown at DateTime.MinValue, which is earlier than
	/// any real timestamp.
	/// </summary>
	private NotificationPreferences customizeCompareBoxMessagePreferences = new NotificationPreferences(showNextTime: true, DateTime.MinValue);

	private bool showTraditionalCompareView;

	/// <summary>
	/// These defaults are built through the constructor, so their six-digit codes are stored in
	/// normalised eight-digit form.
	/// </summary>
	private ChangedTextStyle trackChangesViewDeletion = new ChangedTextStyle("#FFFFFF", "#FF0000", TextDecorationStyles.Strikethrough);

	private ChangedTextStyle trackChangesViewInsertion = new ChangedTextStyle("#FFFFFF", "#FF0000", TextDecorationStyles.Underlined);

	private ChangedTextStyle traditionalViewChanges = new ChangedTextStyle("#FFFFFF", "#FF0000", TextDecorationStyles.Normal);

	private ChangedTextStyle traditionalViewDifferentCase = new ChangedTextStyle("#FFFFFF", "#B90CD1", TextDecorationStyles.Normal);

	private ChangedTextStyle traditionalViewInsertion = new ChangedTextStyle("#FFFFFF", "#0000FF", TextDecorationStyles.Normal);

	/// <summary>
	/// XML elements this class does not map land here on load and are written back on save, so they
	/// are not lost.
	/// </summary>
	[XmlAnyElement]
	public System.Xml.XmlElement[] __forwardCompatibleElements;

	public NotificationPreferences CustomizeCompareBoxMessagePreferences
	{
		get
		{
			return customizeCompareBoxMessagePreferences;
		}
		set
		{
			customizeCompareBoxMessagePreferences = value;
		}
	}

	public bool ShowTraditionalCompareView
	{
		get
		{
			return showTraditionalCompareView;
		}
		set
		{
			showTraditionalCompareView = value;
		}
	}

	public ChangedTextStyle TrackChangesViewDeletion
	{
		get
		{
			return trackChangesViewDeletion;
		}
		set
		{
			trackChangesViewDeletion = value;
		}
	}

	public ChangedTextStyle TrackChangesViewInsertion
	{
		get
		{
			return trackChangesViewInsertion;
		}
		set
		{
			trackChangesViewInsertion = value;
		}
	}

	public ChangedTextStyle TraditionalViewChanges
	{
		get
		{
			return traditionalViewChanges;
		}
		set
		{
			traditionalViewChanges = value;
		}
	}

	public ChangedTextStyle TraditionalViewDifferentCase
	{
		get
		{
			return traditionalViewDifferentCase;
		}
		set
		{
			traditionalViewDifferentCase = value;
		}
	}

	public ChangedTextStyle TraditionalViewInsertion
	{
		get
		{
			return traditionalViewInsertion;
		}
		set
		{
			traditionalViewInsertion = value;
		}
	}
}
