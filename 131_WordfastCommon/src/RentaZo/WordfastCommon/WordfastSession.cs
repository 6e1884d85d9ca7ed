using System;
using System.Collections.Generic;
using System.Text;
using RentaZo.Addins.Common.DataStructures;
using System.Net;

namespace RentaZo.WordfastCommon
{
	/// <summary>
	/// Handles the relay server connection.
	/// </summary>
	public class WordfastSession: IDisposable
	{
		// Max. size of the response packet. Used with older Wordfast Pro Light versions.
		private const int ResponseBufferSize = 20000;

		// Separator.
		private const char TBSeparator = (char)0x10;
		private const int cmdSearchSegment = 5;
		private const int cmdSearchContext = 15;
		private const int cmdOpenSession = 22;
		private const int cmdCloseSession = 25;
		private const int cmdSetParam = 49;

		private WebClient connection = new WebClient();
		private string cookie;
		private string relayServerUrl;
		private bool isDisposed;

		public WordfastSession(string relayServerUrl, string username, string password, string wordfastServerUrl, bool isSupportTB)
		{
			this.relayServerUrl = relayServerUrl;

			string referer = Helper.GenerateRandomString(15);
			string para = string.IsNullOrEmpty(password)
				? username + "@" + wordfastServerUrl
				: username + ":" + password + "@" + wordfastServerUrl;
	
			string urlOpenSession = relayServerUrl + "?now=" + Helper.GenerateRandomString(7)
				+ "&cmd=" + cmdOpenSession + "&para=" + Uri.EscapeDataString(para);

			connection.Headers.Clear();
			connection.Headers[HttpRequestHeader.From] = referer;
			string response = connection.UploadString(urlOpenSession, "");

			// Every later request sends this cookie back through prepareConnection, so all calls
			// share the session opened here.
			cookie = connection.ResponseHeaders[HttpResponseHeader.SetCookie];

			// The open-session reply must start with "[1.22"; any other reply is treated as the
			// server's error text and is thrown after a best-effort close.
			if (response.StartsWith("[1.22"))
			{
				if (isSupportTB)
				{
					// The glossary search parameter is sent only when the session opened and term
					// base support was requested.
					urlOpenSession = this.prepareConnection() + "&cmd=" + cmdSetParam + "&para=" + Uri.EscapeDataString("TM&GlossarySearch=1");
					connection.DownloadString(urlOpenSession);
				}
			}
			else
			{
				try
				{
					// Close errors are swallowed so the caller sees the server's original reply,
					// not a secondary failure.
					this.CloseConnection();
				}
				catch
				{
				}
				connection.Dispose();
				throw new WordfastException(response);
			}
		}

		public void CloseConnection()
		{
			try
			{
				string urlWrite = this.prepareConnection() + "&cmd=" + cmdCloseSession;
				connection.DownloadString(urlWrite);
			}
			catch
			{ }
		}

		/// <summary>
		/// Search the TM for the given segment. Returns a raw Wordfast result.
		/// </summary>
		/// <param name="segment">Segment to lookup.</param>
		/// <returns></returns>
		public string LookupTM(Segment segment)
		{
			string sourceSegmentText = escapeSegment(segment);

			// Each lookup takes two round trips: the command request, then a getdata request that
			// fetches the result, capped at ResponseBufferSize.
			string urlWrite = prepareConnection() + "&cmd=" + cmdSearchSegment
				+ "&para=" + Uri.EscapeDataString(sourceSegmentText);
			connection.DownloadString(urlWrite);

			urlWrite = prepareConnection() + "&getdata=" + ResponseBufferSize;
			string response = connection.DownloadString(urlWrite);

			return response;
		}

		/// <summary>
		/// Search for a given term in the TM. Returns a raw Wordfast result.
		/// </summary>
		/// <param name="searchTerm">Term to lookup.</param>
		/// <returns></returns>
		public string ConcordanceSearch(string searchTerm)
		{
			string urlWrite = this.prepareConnection() + "&cmd=" + cmdSearchContext
				+ "&para=" + Uri.EscapeDataString(searchTerm);
			this.connection.DownloadString(urlWrite);

			urlWrite = this.prepareConnection() + "&getdata=" + ResponseBufferSize;
			string response = connection.DownloadString(urlWrite);
			return response;
		}

		/// <summary>
		/// Search the TB for the given segment. Returns a raw Wordfast result.
		/// </summary>
		/// <param name="segment">Segment to lookup.</param>
		/// <returns></returns>
		public string LookupTB(string segment)
		{
			string urlWrite = prepareConnection() + "&cmd=" + cmdSearchSegment
				+ "&para=" + Uri.EscapeDataString(segment);
			connection.DownloadString(urlWrite);

			urlWrite = prepareConnection() + "&getdata=" + ResponseBufferSize;
			string response = connection.DownloadString(urlWrite);

			// Cut off everything before and including the first separator
			return response.Substring(response.IndexOf(TBSeparator) + 1);
		}

		private string prepareConnection()
		{
			// Clearing the headers drops the From header set when the session opened; only the
			// cookie is sent again.
			connection.Headers.Clear();

			connection.Headers[HttpRequestHeader.Cookie] = cookie;
			// The random "now" value makes every request URL unique.
			return relayServerUrl + "?now=" + Helper.GenerateRandomString(7);
		}

		/// <summary>
		/// Process a segment so it can be sent to wordfast.
		/// </summary>
		/// <param name="segment">The segment being processed.</param>
		/// <returns>Segment text ready to be sent to wordfast.</returns>
		private string escapeSegment(Segment segment)
		{
			StringBuilder sourceSegmentText = new StringBuilder();
			int tagCount = 0;
			for (int i = 0; i < segment.Length; i++)
			{
				FormattedChar ch = segment[i];
				if (ch.IsInlineTag)
				{
					// Inline tags become "&tA;", "&tB;" and so on in order, and ParseSegment maps
					// them back by position. Example: the third inline tag is sent as "&tC;".
					sourceSegmentText.Append(string.Format("&t{0};", (char)('A' + tagCount)));
					tagCount++;
				}
				else if (!ch.IsStructuralTag)
				{
					sourceSegmentText.Append(ch.CharValue);
				}
			}
			return sourceSegmentText.ToString();
		}

		/// <summary>
		/// Parses the result sent by the relay server.
		/// </summary>
		/// <param name="text">Text sent by the relay server.</param>
		/// <param name="lineParser">Function for parsing a result line.
		/// Its arguments: (result line, list of inline tags).
		/// Arguments: (result text, inline tags)</param>
		/// <returns>null if the programmer wants to skip this line. Otherwise, return a result item.</returns>
		public static List<TResult> ParseResult<TResult>(string text, Func<string, List<InlineTag>, TResult> lineParser, List<InlineTag> inlineTags)
		{
			List<TResult> results = new List<TResult>();
			// Newlines are normalized first so CRLF and lone CR replies split into the same lines.
			text = text.Replace("\r\n", "\n").Replace("\r", "\n");
			string[] textLines = text.Split('\n');
			foreach (string resultText in textLines)
			{
				TResult result = lineParser(resultText, inlineTags);
				if (result != null)
				{
					results.Add(result);
				}
			}
			return results;
		}

		/// <summary>
		/// Translate the segment from Wordfast's &tx; tag system to RentaZo inline tags.
		/// </summary>
		/// <param name="segmentText"></param>
		/// <returns></returns>
		public static Segment ParseSegment(string sourceSegmentText, List<InlineTag> inlineTags)
		{
			int tagsUsed = 0;
			SegmentBuilder resultBuilder = new SegmentBuilder();
			for (int i = 0; i < sourceSegmentText.Length; i++)
			{
				if (sourceSegmentText[i] == '&')
				{
					// A four-character "&t?;" token needs i + 3 to be in range. Shorter tails, and
					// any "&" that does not start a recognised token, are copied to the output
					// as plain text.
					if (i + 3 < sourceSegmentText.Length && sourceSegmentText[i + 1] == 't')
					{
						char tagType = sourceSegmentText[i + 2];
						if (tagType == '1' || tagType == '2' || tagType == '9' || tagType == '#'
							|| (tagType >= 'A' && tagType <= (char)('A' + 100)))
						{
							if (sourceSegmentText[i + 3] == ';')
							{
								// Tags are matched by order, not by letter. When the reply holds
								// more tags than were supplied, a standalone "???" placeholder
								// fills each surplus one.
								if (tagsUsed < inlineTags.Count)
									resultBuilder.AppendInlineTag(inlineTags[tagsUsed]);
								else
									resultBuilder.AppendInlineTag(new InlineTag(InlineTagTypes.Empty, "???", null));
								tagsUsed++;
								i += 3;
								continue;
							}
						}
						else if (tagType == '=')
						{
							bool foundEnd = false;
							int attribLength = 2;
							// Scans for the ";" that ends an "&t=" token, skipping any ";" escaped
							// by a preceding backslash. If the text ends first, foundEnd is set
							// and only the "&" is kept.
							do
							{
								attribLength++;
								if (i + attribLength >= sourceSegmentText.Length)
								{
									foundEnd = true;
									break;
								}
							} while (sourceSegmentText[i + attribLength - 1] == '\\' || sourceSegmentText[i + attribLength] != ';');
							if (!foundEnd)
							{
								if (tagsUsed < inlineTags.Count)
									resultBuilder.AppendInlineTag(inlineTags[tagsUsed]);
								else
									resultBuilder.AppendInlineTag(new InlineTag(InlineTagTypes.Empty, "???", null));
								tagsUsed++;
								// Together with the loop's own increment, this moves past the
								// closing ";".
								i += attribLength;
							}
							else resultBuilder.AppendChar(sourceSegmentText[i]);
							continue;
						}
					}
					resultBuilder.AppendChar(sourceSegmentText[i]);
				}
				else
				{
					resultBuilder.AppendChar(sourceSegmentText[i]);
				}
			}
			return resultBuilder.ToSegment();
		}

		public static TException CreatePluginException<TException>(string localizedErrorMessage, string englishErrorMessage, Exception ex, Func<string, string, Exception, TException> exceptionCreator)
			where TException : Exception
		{
			string fullEnglishErrorMessage = string.Format("{0}: {1}", englishErrorMessage, ex.Message);
			string fullLocalizedErrorMessage = string.Format("{0}: {1}", localizedErrorMessage, ex.Message);
			return exceptionCreator(fullLocalizedErrorMessage, fullEnglishErrorMessage, ex);
		}



		#region IDisposable Members

		protected virtual void Dispose(bool disposing)
		{
			if (!isDisposed)
			{
				if (disposing)
				{
					CloseConnection();
					connection.Dispose();
				}
			}
			// The flag is set even when called with disposing false, so a later Dispose(true) no
			// longer closes the connection.
			isDisposed = true;
		}

		public void Dispose()
		{
			Dispose(true);
		}

		#endregion
	}
}
