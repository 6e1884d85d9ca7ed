using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace RentaZo.DocConverters.XML
{
	internal class TTMLHelper
	{
		/// <summary>
		/// Static state shared by every file and thread. It stays set from the last tt root element
		/// until another one is seen.
		/// </summary>
		private static bool IsTTML = false;
		/// <summary>
		/// The standard video frame rate in frames per second, so frame 12 becomes 50 hundredths.
		/// </summary>
		private static double standardVideoFrameRate = 24.0d;
		
		public static void IsTTMLFile(ExITag tag)
		{
			// Only an opening tt tag with exactly the TTML namespace as its default xmlns marks
			// the file as TTML. Prefixed namespace declarations are not considered.
			if (tag.Name == "tt" && tag.Type == ExITagType.Open)
			{
				// We look for an attribute named "xmlns"
				var xmlnsAttr = tag.Attributes.FirstOrDefault(item => item.Name == "xmlns");
				string xmlnsValue = xmlnsAttr?.Value;
				
				IsTTML = xmlnsValue == "http://www.w3.org/ns/ttml";
			}
		}

		/// <summary>
		/// Automatic ids are created only for TTML p elements and only when no external preview
		/// settings are configured.
		/// </summary>
		private static bool ShouldCreateVideoPreviewId(ExITag tag, XmlFilterConfiguration_v2 filterconfig)
		{
			return IsTTML && tag.Type == ExITagType.Open && tag.Name == "p" && !filterconfig.HasExternalPreviewSettings;
		}
		
		public static void AddPreviewIdIfNeeded(ExITag tag, Stack stack, XmlFilterConfiguration_v2 filterconfig)
		{
			if (ShouldCreateVideoPreviewId(tag, filterconfig))
			{
				var beginAttr = tag.Attributes.FirstOrDefault(item => item.Name == "begin");
				string beginValue = beginAttr?.Value;
				
				var endAttr = tag.Attributes.FirstOrDefault(item => item.Name == "end");
				string endValue = endAttr?.Value;
				
				// The HH part should always contain exactly 2 digits
				Regex formatRegex = new Regex(@"^[0-9]{2}:[0-9]{2}:[0-9]{2}[:.][0-9]{2}$");
				
				// We need to make sure we are not null and that the values match the expected timestamp format
				if (beginValue != null && endValue != null && formatRegex.IsMatch(beginValue) && formatRegex.IsMatch(endValue))
				{
					// If the timestamps end in a frame count, convert it to a fractional part
					Regex frameRateRegex = new Regex(@"^[0-9]{2}:[0-9]{2}:[0-9]{2}[:][0-9]{2}$");
					// Both timestamps must use the frame form to be converted; a mixed pair is
					// kept as it is.
					if (frameRateRegex.IsMatch(beginValue) && frameRateRegex.IsMatch(endValue))
					{
						string[] beginValueSplit = beginValue.Split(':');
						string[] endValueSplit = endValue.Split(':');

						// The result is floored and capped at 99. Example: "00:00:01:30" gives 30
						// * 100 / 24 = 125, capped to 99, so the time becomes
						// "00:00:01.99", while frame 12 gives "00:00:01.50".
						string convertedStartMillis = Math.Min(Math.Floor(double.Parse(beginValueSplit[3]) * 100.0d / standardVideoFrameRate), 99).ToString();
						string convertedEndMillis = Math.Min(Math.Floor(double.Parse(endValueSplit[3]) * 100.0d / standardVideoFrameRate), 99).ToString();

						// Concatenate everything back together
						beginValue = $"{beginValueSplit[0]}:{beginValueSplit[1]}:{beginValueSplit[2]}" + "." + (convertedStartMillis.Length == 1 ? "0" + convertedStartMillis : convertedStartMillis);
						endValue = $"{endValueSplit[0]}:{endValueSplit[1]}:{endValueSplit[2]}" + "." + (convertedEndMillis.Length == 1 ? "0" + convertedEndMillis : convertedEndMillis);
					}
					
					// The preview id uses a plugin prefix followed by the begin and end times,
					// separated by pipes. It is set only when both times match the timestamp
					// format.
					stack.AddPreviewIdForContent("rentaZoSubtitlePlugin|" + beginValue + "|" + endValue);
				}
			}
		}

		/// <summary>
		/// Reading-speed and line-length settings are copied only for TTML files, and each one only
		/// when configured.
		/// </summary>
		public static void AddExternalPreviewInformation(ExternalPreviewInfo externalPreviewInfo, XmlFilterConfiguration_v2 filterconfig)
		{
			if (IsTTML && externalPreviewInfo != null)
			{
				// Add available info to the external preview data
				if (filterconfig.PreviewWpm.HasValue)
				{
					externalPreviewInfo.DocumentData["Wpm"] = filterconfig.PreviewWpm.ToString();
				}
				
				if (filterconfig.PreviewCps.HasValue)
				{
					externalPreviewInfo.DocumentData["Cps"] = filterconfig.PreviewCps.ToString();
				}
				
				if (filterconfig.PreviewLineLengthLimit.HasValue)
				{
					externalPreviewInfo.DocumentData["LineLengthLimit"] = filterconfig.PreviewLineLengthLimit.ToString();
				}
			}
		}
	}
}
