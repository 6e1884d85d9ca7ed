/*
 * Queries the TAUS segment API for translations of one segment and turns the replies into scored
 * plugin hits. Lookup builds a GET URL from the language pair, result limit, credentials and
 * escaped text, fetches the JSON body through getJSONResponse and wraps it in a TAUSResponse. It
 * then scores each returned source against a temporary memory that holds only the queried segment.
 * Results at or above the threshold get a target segment, optionally given the query's
 * whole-segment bold, italic or underline and followed by its tags. Network and format failures
 * are raised as TMPluginException carrying both a localized and an English message, and every
 * setting is read from the shared TAUSHelper instance.
 */
using System;
using System.Collections.Generic;
using System.Text;
using RentaZo.TMInterfaces;
using RentaZo.CoreStructures;
using System.Net;
using System.IO;
using RentaZo.TranslationMemory;
using RentaZo.Common;
using Bridarix.Utils;

namespace RentaZo.TAUS
{
	internal class TAUSSession: SessionBase
	{
		#region Constants
		/// <summary>
		/// Base of every request; createQueryURL appends the segment path and query string to it.
		/// </summary>
		private const string endpointPrefix = "https://www.tausdata.org/api";
		/// <summary>
		/// Sent as the limit parameter, so one lookup yields at most this many candidate results
		/// before threshold filtering.
		/// </summary>
		private const int NumberOfResults = 5;
		/// <summary>
		/// Sent as the X-TDA-App-Key header on every request in getJSONResponse.
		/// </summary>
		private const string ApplicationPublicKey = "YOUR_TAUS_APP_KEY";
		#endregion

		#region Private fields
		/// <summary>
		/// Language codes placed in the query string exactly as passed, with no escaping.
		/// </summary>
		private readonly string srcLang;
		private readonly string trgLang;
		/// <summary>
		/// Language of the temporary memory that Lookup uses to score returned sources.
		/// </summary>
		private readonly string rentaZoSrcLang;
		/// <summary>
		/// Set when dispose runs, whether from Dispose or from the finalizer.
		/// </summary>
		private bool disposed;
		#endregion

		#region Constructors
		public TAUSSession(string sourceLang, string targetLang, string memoqsrcLang)
		{
			srcLang = sourceLang;
			trgLang = targetLang;
			rentaZoSrcLang = memoqsrcLang;
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Create a query URL out of the input segment,
		/// send a GET request, receive and parse the reponse into a TAUSResponse.
		/// Create a temporary tm out of the input segment, then create a rentaZoHit out
		/// of every TranslationResult where the score (obtained by matching the result's
		/// source against the temporary tm) is at least the matchThreshold.
		/// </summary>
		public override TMPluginHit[] Lookup(Segment segment, Segment precedingSegment, Segment followingSegment, int matchThreshold)
		{
			// A whitespace-only segment returns null rather than an empty array, so callers must
			// handle both.
			if (String.IsNullOrEmpty(segment.PlainText.Trim()))
				return null;

			// With no user name or password no request is sent and null is returned.
			if (String.IsNullOrEmpty(TAUSHelper.Instance.Settings.UserName) ||
				String.IsNullOrEmpty(TAUSHelper.Instance.Settings.Password))
				return null;

			string url = createQueryURL(segment.PlainText);
			string jsonResult = getJSONResponse(url);

			// The cast assumes the top-level JSON value is an object.
			JSONObject parsed = (JSONObject)JSON.ParseJSON(jsonResult);
			List<TMPluginHit> retvalList = new List<TMPluginHit>();
			TAUSResponse resp;
			// TAUSResponse raises KeyNotFoundException when an expected field is missing, and that
			// is turned into a plugin exception with a localized message.
			try
			{
				resp = new TAUSResponse(parsed);
			}
			catch (KeyNotFoundException ex)
			{
				// En-US used for logging
				string enExMessage = RentaZoResourceManager.Instance.GetString(
					"TAUS.Lookup.BadResponseFormat", RentaZoResourceManager.EnglishCulture);

				// current locale used for user feedback
				string exMessage = RentaZoResourceManager.Instance.GetString(
					"TAUS.Lookup.BadResponseFormat");

				throw new TMPluginException(exMessage, enExMessage, ex);
			}
			
			// The memory holds only the query segment, so GetBestHit measures how close each TAUS
			// source is to the query; the using block disposes it after scoring.
			using (TemporaryTM memoQTM = TranslationMemoryMgr.CreateTemporaryTM(rentaZoSrcLang, false))
			{
				memoQTM.AddSegment(segment, null, null, null);
				SegmentBuilder sb;
				foreach (TranslationResult tr in resp.segment)
				{
					sb = new SegmentBuilder();
					// Characters are appended one by one with no formatting, so srcSeg carries
					// neither tags nor bold, italic or underline.
					for (int i = 0; i < tr.source.Length; i++)
					{
						sb.AppendChar(tr.source[i]);
					}
					Segment srcSeg = sb.ToSegment();
					
					TemporaryTM.TemporaryMemoryHit tmpHit =
						memoQTM.GetBestHit(srcSeg, null, null, null);

					// The cast truncates, so a score of 84.9 becomes 84 and fails a threshold of
					// 85.
					int score = (int)tmpHit.Score;
					if (score >= matchThreshold)
					{
						bool bold = false, italic = false, underline = false;
						// Each flag stays set only when every non-marker character of the query
						// has that format.
						if (TAUSHelper.Instance.Settings.AdjustBIU)
							determineEntireSegmentFormatings(segment, out bold, out italic, out underline);

						sb = new SegmentBuilder();
						sb.AppendString(tr.target, bold, italic, underline, false/*lockTags*/, false/*selected*/);

						// The query's inline and structural tags are appended after the translated
						// text, in their original order, not placed inside it.
						if (TAUSHelper.Instance.Settings.InsertRequiredTags)
						{
							for (int i = 0; i < segment.Text.Length; i++)
							{
								if (segment[i].IsInlineTag)
									sb.AppendInlineTag(segment.GetInlineTagAtPos(i));
								else if (segment[i].IsStructuralTag)
									sb.AppendStructuralTag();
							}
						}

						Segment tgtSeg = sb.ToSegment();

						// The TAUS provider, industry, content type and product travel with the
						// entry as its metadata.
						TMPluginEntry e = new TMPluginEntry(
							srcSeg,
							tgtSeg,
							DateTime.MinValue,
							tr.provider,
							tr.industry,
							tr.content_type,
							String.Empty,
							tr.product);
						TMPluginHit h = new TMPluginHit(e, score, 0);
						retvalList.Add(h);
					}
				}
			}
			// When no result reaches the threshold this is an empty array, unlike the null of the
			// early exits.
			return retvalList.ToArray();
		}

		/// <summary>
		/// Skips marker characters, starts with all three flags set from the first non-marker
		/// character and clears a flag on any later non-marker character lacking it. For example,
		/// "ab" with a bold and b bold plus italic gives bold true and italic false. An empty or
		/// all-marker segment leaves all three flags false.
		/// </summary>
		private static void determineEntireSegmentFormatings(Segment seg, out bool bold, out bool italic, out bool underline)
		{
			bold = italic = underline = false;

			if (seg.Text.Length == 0)
				return;

			int firstNonMarkerPos = -1;
			for (int i = 0; i < seg.Text.Length; i++)
			{
				if (!seg.Text[i].IsMarker)
				{
					firstNonMarkerPos = i;
					break;
				}
			}

			if (firstNonMarkerPos == -1)
				return;

			bold = italic = underline = true;
			for (int i = firstNonMarkerPos; i < seg.Text.Length; i++)
			{
				if (!seg.Text[i].IsMarker)
				{
					if (!seg.Text[i].IsFmtBold) bold = false;
					if (!seg.Text[i].IsFmtItalic) italic = false;
					if (!seg.Text[i].IsFmtUnderline) underline = false;
				}
			}
		}

		#endregion

		#region Private methods
		private string createQueryURL(string textToTranslate)
		{
			System.Text.StringBuilder sb = new StringBuilder();
			sb.Append(endpointPrefix);
			sb.Append("/segment.json?");
			sb.Append("source_lang=" + this.srcLang);
			sb.Append("&target_lang=" + this.trgLang);
			// The repeated direction parameter asks for forward, reverse and matrix results in one
			// request.
			sb.Append("&direction=forward&direction=reverse&direction=matrix");
			sb.Append("&limit=" + NumberOfResults);
			// Only the credentials and the text are escaped; the null fallback matters only for
			// callers that skip Lookup's credential check.
			sb.Append("&auth_username=" + Uri.EscapeDataString(TAUSHelper.Instance.Settings.UserName ?? String.Empty));
			sb.Append("&auth_password=" + Uri.EscapeDataString(TAUSHelper.Instance.Settings.Password ?? String.Empty));
			sb.Append("&q=" + Uri.EscapeDataString(textToTranslate ?? String.Empty));
			return sb.ToString();	
		}

		/// <exception cref="TMPluginException">Thrown if the server responded
		/// with a non-OK status.</exception>
		private static string getJSONResponse(string query)
		{
			// perform GET
			WebRequest request = null;
			WebResponse response = null;
			Stream stm = null;
			StreamReader reader = null;
			string result = null;
			try
			{
				// A synchronous GET whose whole response body is read into one string.
				request = WebRequest.Create(query);
				request.Headers.Add("X-TDA-App-Key", ApplicationPublicKey);
				response = request.GetResponse();
				stm = response.GetResponseStream();
				reader = new StreamReader(stm);
				result = reader.ReadToEnd();
			}
			catch (WebException ex)
			{
				string exMessageCode;
				string[] exMessageArgsCode = null;
				// The WebException status chooses a resource key, and only a non-401 protocol
				// error also supplies format arguments.
				if (ex.Status == WebExceptionStatus.ConnectFailure)
				{
					exMessageCode = "TAUS.Lookup.ConnectFailure";
				}
				else if (ex.Status == WebExceptionStatus.NameResolutionFailure)
				{
					exMessageCode = "TAUS.Lookup.NameResolutionFailure";
				}
				else if (ex.Status == WebExceptionStatus.Timeout)
				{
					exMessageCode = "TAUS.Lookup.Timeout";
				}
				else if (ex.Status == WebExceptionStatus.ProtocolError)
				{
					// For a 503, the arguments become "503" and the server's status description.
					HttpWebResponse httpResponse = (HttpWebResponse)ex.Response;
					int status = (int)httpResponse.StatusCode;
					string statusDescription = httpResponse.StatusDescription;
					// The error response is closed here because the finally block only sees the
					// normal response variable.
					httpResponse.Close();

					if (status == 401)
					{
						// unauthorized
						exMessageCode = "TAUS.Login.BadUsernamePassword";
					}
					else
					{
						exMessageCode = "TAUS.Lookup.ProtocolError";
						exMessageArgsCode = new string[2];
						exMessageArgsCode[0] = status.ToString();
						exMessageArgsCode[1] = statusDescription;
					}
				}
				else
				{
					exMessageCode = "TAUS.Lookup.UnknownError";
				}

				// en-US for logging
				string enExMessage = exMessageArgsCode == null ?
					RentaZoResourceManager.Instance.GetString(exMessageCode, RentaZoResourceManager.EnglishCulture) :
					String.Format(RentaZoResourceManager.Instance.GetString(exMessageCode, RentaZoResourceManager.EnglishCulture), exMessageArgsCode);

				// current locale used for end-user feedback
				string exMessage = exMessageArgsCode == null ?
					RentaZoResourceManager.Instance.GetString(exMessageCode) :
					String.Format(RentaZoResourceManager.Instance.GetString(exMessageCode), exMessageArgsCode);

				// The original WebException is kept as the inner exception.
				throw new TMPluginException(exMessage, enExMessage, ex);
			}
			finally
			{
				// Runs on both success and failure, closing the response and its stream.
				if (response != null)
					response.Close();
				if (stm != null)
					stm.Close();
			}
			return result;
		}
		#endregion

		#region Destructors
		/// <summary>
		/// Suppressing finalization stops the finalizer from calling dispose a second time.
		/// </summary>
		public override void Dispose()
		{
			dispose(true);
			GC.SuppressFinalize(this);
		}

		~TAUSSession()
		{
			dispose(false);
		}

		private void dispose(bool disposing)
		{
			disposed = true;
		}
		#endregion
	}
}
