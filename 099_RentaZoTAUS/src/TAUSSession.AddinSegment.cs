/*
 * Looks up translation matches for one segment from a remote segment web service and returns them
 * as TM hits. Lookup builds a query URL from the session's language codes and the shared
 * TAUSHelper.Instance.Settings, fetches JSON over HTTP and parses it into a TAUSResponse of
 * TranslationResult entries. It then scores each returned source text against the query segment
 * with a temporary TM. Results that reach the threshold become hits, optionally taking the query's
 * whole-segment bold/italic/underline and its tags. Network failures become TMPluginException
 * carrying a localized message and an English one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Serialization;

using RentaZo.Addins.Common.DataStructures;
using RentaZo.Addins.Common.Utils;
using RentaZo.Common;
using RentaZo.TMInterfaces;
using RentaZo.TranslationMemory;
using Segment = RentaZo.Addins.Common.DataStructures.Segment;
using SegmentBuilder = RentaZo.Addins.Common.DataStructures.SegmentBuilder;

namespace RentaZo.TAUS
{
	internal class TAUSSession : SessionBase
	{
		readonly string srcLang;
		readonly string trgLang;
		/// <summary>
		/// Used only as the temporary TM's language; srcLang and trgLang are what go into the query
		/// URL.
		/// </summary>
		private readonly string rentaZoSrcLang;

		private bool disposed = false;

		public TAUSSession(string sourceLang, string targetLang, string memoqsrcLang)
		{
			this.srcLang = sourceLang;
			this.trgLang = targetLang;
            this.rentaZoSrcLang = memoqsrcLang;
		}

		public override TMPluginHit[] Lookup(Segment segment,
			Segment precedingSegment, Segment followingSegment, int matchThreshold)
		{
			// Whitespace-only text and missing credentials both return null rather than an empty
			// array, before any network call is made.
			if (string.IsNullOrEmpty(segment.PlainText.Trim()))
				return null;
            if (string.IsNullOrEmpty(TAUSHelper.Instance.Settings.UserName) ||
                string.IsNullOrEmpty(TAUSHelper.Instance.Settings.Password))
                return null;

			string jsonResponse = getJSONResponse(createQueryURL(segment.PlainText));

			JSONValue parsed = JSON.ParseJSON(jsonResponse);
			JSONObject root = (JSONObject)parsed;

			List<TMPluginHit> hits = new List<TMPluginHit>();
            TAUSResponse tausResponse;
			try
			{
                tausResponse = new TAUSResponse(root);
			}
			catch (KeyNotFoundException e)
			{
				// The resource string is fetched twice: once in English and once in the current
				// culture, which is passed as the first argument.
				string englishExceptionMessage = RentaZo.Common.RentaZoResourceManager.Instance.GetString("TAUS.Lookup.BadResponseFormat", RentaZoResourceManager.EnglishCulture);
				throw new TMPluginException(RentaZoResourceManager.Instance.GetString("TAUS.Lookup.BadResponseFormat"), englishExceptionMessage, e);
			}

			// The temporary TM holds only the query segment, so GetBestHit scores how close each
			// returned source is to the text being translated, independent of any score the
			// service sends. The TM is disposed when the block ends.
			using (TemporaryTM tmpTM = TranslationMemoryMgr.CreateTemporaryTM(rentaZoSrcLang, false))
			{
				tmpTM.AddSegment(RentaZo.TranslationEnvironment.Common.AddinAdapters.SegmentConverter.Convert(segment), null, null, null);				
				
				foreach (TranslationResult result in tausResponse.segment)
				{
					SegmentBuilder sb = new SegmentBuilder();
					// Rebuilding the source character by character yields a plain segment with no
					// formatting or tags, which is what gets scored and stored as the hit's
					// source.
					for (int i = 0; i < result.source.Length; i++)
						sb.AppendChar(result.source[i]);
					Segment plaintTAUSSegment = sb.ToSegment();

					// The temporary TM scores with the program's TM engine (the NGTM engine; GetBestHit names it).
					int matchRate = tmpTM.GetBestHit(RentaZo.TranslationMemory.Common.TMEngineType.NGTM, RentaZo.TranslationEnvironment.Common.AddinAdapters.SegmentConverter.Convert(plaintTAUSSegment), null, null, null).Score;
					// With a threshold of 70, a result scoring 68 is dropped and one scoring 85 is
					// kept with 85 as its match rate.
					if (matchRate >= matchThreshold)
					{
						bool bold = false, italic = false, underline = false;
						if (TAUSHelper.Instance.Settings.AdjustBIU)
							determineEntireSegmentFormatings(segment, out bold, out italic, out underline);
						sb = new SegmentBuilder();
						sb.AppendString(result.target, bold, italic, underline, false, false);

						if (TAUSHelper.Instance.Settings.InsertRequiredTags)
						{
							// Every tag is appended after the target text, in its original order,
							// so the hit carries the query's tags without placing them inside the
							// text.
							for (int i = 0; i < segment.Length; i++)
							{
								if (segment[i].IsInlineTag)
									sb.AppendInlineTag(segment.GetInlineTagAtPos(i));
								else if (segment[i].IsStructuralTag)
									sb.AppendStructuralTag();
							}
						}

						Segment plaintRentaZoSegment = sb.ToSegment();
						// The entry gets DateTime.MinValue as its date, an empty string between
						// content_type and product, and 0 as the last hit argument.
						TMPluginHit hit = new TMPluginHit(
							new TMPluginEntry(plaintTAUSSegment, plaintRentaZoSegment, DateTime.MinValue,
								result.provider, result.industry, result.content_type, "", result.product),
							matchRate, 0);
						hits.Add(hit);
					}
				}
			}

			return hits.ToArray();
		}

		/// <summary>
		/// A format is reported only if every non-marker character has it, and markers are skipped.
		/// For "ab" with both letters bold but only "b" italic, the result is bold true and italic
		/// false. An empty or all-marker segment leaves all three false.
		/// </summary>
		private static void determineEntireSegmentFormatings(RentaZo.Addins.Common.DataStructures.Segment seg, out bool bold, out bool italic, out bool underline)
		{
			bold = italic = underline = false;

			if (seg.Length == 0)
				return;

			int firstNonMarkerPos = -1;
			for (int i = 0; i < seg.Length; i++)
			{
				if (!seg[i].IsMarker)
				{
					firstNonMarkerPos = i;
					break;
				}
			}
			if (firstNonMarkerPos == -1)
				return;

			// Each flag starts true and is cleared by the first character lacking it; starting at
			// the first non-marker guarantees that at least one character is checked.
			bold = underline = italic = true;
			for (int i = firstNonMarkerPos; i < seg.Length; i++)
			{
				if (seg[i].IsMarker)
					continue;

				if (!seg[i].IsFmtBold)
					bold = false;
				if (!seg[i].IsFmtItalic)
					italic = false;
				if (!seg[i].IsFmtUnderline)
					underline = false;
			}
		}

		/// <summary>
		/// The result has the form ServiceUrl +
		/// "/segment.json?source_lang=..&amp;target_lang=..&amp;direction=forward&amp;direction=reverse&amp;direction=matrix&amp;limit=5&amp;auth_username=..&amp;auth_password=..&amp;q=..".
		/// Language codes go in as given, while credentials and text are escaped, so "a b&amp;c"
		/// becomes "a%20b%26c".
		/// </summary>
		string createQueryURL(string textToTranslate)
		{
			StringBuilder url = new StringBuilder();
			url.Append(TAUSHelper.Instance.Settings.ServiceUrl);
			url.Append("/segment.json?");
			url.Append("source_lang=" + srcLang);
			url.Append("&target_lang=" + trgLang);
			url.Append("&direction=forward&direction=reverse&direction=matrix");
			url.Append("&limit=" + 5.ToString());
            url.Append("&auth_username=" + Uri.EscapeDataString(TAUSHelper.Instance.Settings.UserName));
            url.Append("&auth_password=" + Uri.EscapeDataString(TAUSHelper.Instance.Settings.Password));
			url.Append("&q=" + Uri.EscapeDataString(textToTranslate));

			return url.ToString();
		}

		/// <summary>
		/// Returns the whole response body as one string. Only WebException is translated into
		/// TMPluginException, picking the resource key by failure status; other exceptions
		/// propagate unchanged.
		/// </summary>
		static string getJSONResponse(string query)
		{
			string result;

			WebResponse response = null;
			Stream responseStream = null;
			try
			{
				WebRequest settings = WebRequest.Create(query);
				settings.Headers.Add("X-TDA-App-Key", "YOUR_TAUS_APP_KEY");
                response = settings.GetResponse();
				responseStream = response.GetResponseStream();
				result = new StreamReader(responseStream).ReadToEnd();
			}
			catch (WebException e)
			{
				string localizedMessageStringName;
				string[] localizedInsertions = null;
                if (e.Status == WebExceptionStatus.ConnectFailure)
					localizedMessageStringName = "TAUS.Lookup.ConnectFailure";
				else if (e.Status == WebExceptionStatus.NameResolutionFailure)
					localizedMessageStringName = "TAUS.Lookup.NameResolutionFailure";
				else if (e.Status == WebExceptionStatus.Timeout)
					localizedMessageStringName = "TAUS.Lookup.Timeout";
				else if (e.Status == WebExceptionStatus.ProtocolError)
				{
					// A 401 maps to the bad-credentials message. Any other code fills the
					// ProtocolError format: for example, 500 with "Internal Server Error" supplies
					// {0} and {1}.
					HttpWebResponse httpResponse = (HttpWebResponse)e.Response;
					int statusCode = (int)httpResponse.StatusCode;
					string statusDescription = httpResponse.StatusDescription;
					httpResponse.Close();

					if (statusCode == 401) // TAUS explains this is for an unauthorized access - which most likely means bad username-password
						localizedMessageStringName = "TAUS.Login.BadUsernamePassword";
					else
					{
						localizedMessageStringName = "TAUS.Lookup.ProtocolError";
						localizedInsertions = new string[] { statusCode.ToString(), statusDescription };
					}
				}
				else
					localizedMessageStringName = "TAUS.Lookup.UnknownError";

				string localizedMessage = localizedInsertions == null ?
					RentaZoResourceManager.Instance.GetString(localizedMessageStringName, RentaZoResourceManager.EnglishCulture) :
					string.Format(RentaZoResourceManager.Instance.GetString(localizedMessageStringName, RentaZoResourceManager.EnglishCulture), localizedInsertions);
				string exceptionMessage = localizedInsertions == null ?
					RentaZoResourceManager.Instance.GetString(localizedMessageStringName) :
					string.Format(RentaZoResourceManager.Instance.GetString(localizedMessageStringName), localizedInsertions);
				throw new TMPluginException(exceptionMessage, localizedMessage, e);
			}
			finally
			{
				// Runs on both the success path and the throwing path, closing whichever of the
				// two objects were obtained.
				if (response != null)
					response.Close();
				if (responseStream != null)
					responseStream.Close();
			}

			return result;
		}

		/// <summary>
		/// Both Dispose and the finalizer route to dispose, which sets the disposed flag, so a
		/// later call finds it already set.
		/// </summary>
		public override void Dispose()
		{
			this.dispose(true);
			// This object will be cleaned up by the Dispose method.
			// Therefore, you should call GC.SupressFinalize to
			// take this object off the finalization queue
			// and prevent finalization code for this object
			// from executing a second time.
			GC.SuppressFinalize(this);
		}

		~TAUSSession()
		{
			dispose(false);
		}

		private void dispose(bool disposing)
		{
			// Check to see if Dispose has already been called.
			if (!this.disposed)
			{
				// If disposing equals true, dispose all managed
				// and unmanaged resources.
				if (disposing)
				{ // Dispose managed resources.
				}
			}
			disposed = true;
		}
	}

	public class TAUSSettings
	{
		/// <summary>
		/// XmlAnyElement gathers XML elements this class has no field for during deserialization
		/// and writes them back on serialization, so they survive a round trip.
		/// </summary>
		[XmlAnyElement]
		public System.Xml.XmlElement[] __forwardCompatibleElements;

		/// <summary>
		/// These initializers apply when stored settings omit an element: the plugin and BIU
		/// adjustment are on, and tag insertion is off.
		/// </summary>
		public bool PluginEnabled = true;
		public string UserName;
		public string Password;
		public bool AdjustBIU = true;
		public bool InsertRequiredTags;
		/// <summary>The TAUS Data API's address, which the lookup calls (a test points it at a stand-in on this machine).</summary>
		public string ServiceUrl = "https://data-app.taus.net/api";
	}

	class TranslationResult
	{
		public string source { get; private set; }
		public string target { get; private set; }
		
		public string provider { get; private set; }
		public string industry { get; private set; }
		public string content_type { get; private set; }
		public string product { get; private set; }

		/// <summary>
		/// These are the JSON key names; the property content_type keeps the underscore so that it
		/// matches its key.
		/// </summary>
		private static class Fields
		{
			public const string source = "source";
			public const string target = "target";
			
			public const string provider = "provider";
			public const string industry = "industry";
			public const string content_type = "content_type";
			public const string product = "product";
		}

		public TranslationResult(JSONObject parsed)
		{
			this.source = parsed.GetAsString(Fields.source);
			this.target = parsed.GetAsString(Fields.target);

			// provider, industry, content_type and product are nested objects. Provider and
			// product contribute only their "name".
			JSONObject sourceObject = parsed.GetValue<JSONObject>(Fields.provider);
			this.provider = sourceObject.GetAsString("name");

			JSONObject industryObject = parsed.GetValue<JSONObject>(Fields.industry);
			// The numeric id is truncated to int (12.0 becomes 12) and looked up in the localized
			// table; a null result falls back to the name the service sent.
			double tmp = industryObject.GetAsNumber("id");
			this.industry = TAUSHelper.Instance.GetLocalizedIndustry((int)tmp);
			if (this.industry == null)
				this.industry = industryObject.GetAsString("name");

			JSONObject content_type_Object = parsed.GetValue<JSONObject>(Fields.content_type);
			tmp = content_type_Object.GetAsNumber("id");
			this.content_type = TAUSHelper.Instance.GetLocalizedContentType((int)tmp);
			if (this.content_type == null)
				this.content_type = content_type_Object.GetAsString("name");

			JSONObject productObject = parsed.GetValue<JSONObject>(Fields.product);
			this.product = productObject.GetAsString("name");
		}
	}
}
