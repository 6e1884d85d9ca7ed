/*
 * Sends segment text to a Systran translation web service and turns the reply back into segments.
 * The constructor fills a shared ten-slot option array with login, language pair, profile, marker
 * and filter settings. Each translate call points its request at that same array and writes its
 * input into slot 9 before calling the service. Replies are scanned for error, errno and output
 * options, and any failure is returned inside the result rather than thrown.
 */
extern alias MiCore;
using System;
using MiCore::RentaZo.Addins.Common.DataStructures;
using RentaZo.MTInterfaces;
using RentaZo.Common;
using RentaZo.SystranMT.Systran;
using Segment = MiCore::RentaZo.Addins.Common.DataStructures.Segment;

namespace RentaZo.SystranMT
{
	public class Session : ISession, IDisposable
	{
		private SystranTranslationWebService ws;

		/// <summary>
		/// Slots 0 to 8 can be filled here because the options field initializer runs before the
		/// constructor body, whatever its position in the class. For example, source "en" and
		/// target "fr" give the lp value "en_fr".
		/// </summary>
		internal Session(string srcLangCode, string trgLangCode, Options sessionOptions)
		{
			ws = new SystranTranslationWebService();
			ws.Url = sessionOptions.GeneralSettings.Url;
			options[0] = new Option();
			options[0].name="login.name";
			options[0].value=sessionOptions.GeneralSettings.User;
			options[1] = new Option();
			options[1].name="login.password";
			options[1].value=sessionOptions.SecureSettings.Password;
			options[2] = new Option();
			options[2].name="lp";
			options[2].value=srcLangCode+"_"+trgLangCode;
			options[3] = new Option();
			options[3].name="profile";
			options[3].value=sessionOptions.GeneralSettings.Profiles[sessionOptions.GeneralSettings.ActiveProfile].Code.ToString();
			options[4] = new Option();
			options[4].name="tr.altmeaning_marker";
			options[4].value="";
			options[5] = new Option();
			options[5].name="tr.nfw_marker";
			options[5].value="";
			options[6] = new Option();
			options[6].name="tr.ud_marker";
			options[6].value="";
			options[7] = new Option();
			options[7].name="tr.tm_marker";
			options[7].value="";
			options[8] = new Option();
			options[8].name="text_filter_pars";
			options[8].value="line";
		}

		/// <summary>
		/// Slot 9 is left empty here; each translate call overwrites it with the input for that
		/// request.
		/// </summary>
		private Option[] options = new Option[10];

		#region ISession Members
		public TranslationResult TranslateCorrectSegment(Segment segm,
			Segment tmSource, Segment tmTarget)
		{
			TranslationResult result;
			result = new TranslationResult();
			Request r;
			r = new Request();
			// This assigns the field's own array, not a copy, so setting slot 9 below changes the
			// session's options for later calls too.
			r.option = options;
			r.option[9] = new Option();
			r.option[9].name="input_text";
			r.option[9].value=segm.PlainText;
			try {
				Response res;
				res = ws.Translate(r);
				string translation=null;
				bool error=false;
				string errorValue=null;
				string errno=null;
				foreach(Option o in res.option) {
					if (o.name=="error") {
						error=true;
						errorValue=o.value;
					} else if (o.name=="errno") {
						errno=o.value;
					} else if (o.name=="output_text") {
						translation=o.value;
					}
				}
				// The exception is caught by this method's own catch below, so callers receive it
				// wrapped in an MTException on the result instead of as a throw; errno shows as
				// "n/a" when the reply has none.
				if (error) {
					throw new Exception(string.Format("Systran MT error: [{0}] {1}", errno??"n/a", errorValue));
				} else {
					SegmentBuilder builder = new SegmentBuilder();
					builder.AppendString(translation);
					// Inline tags are appended after the whole translated text, in their source
					// order.
					foreach (InlineTag t in segm.ITags) {
						builder.AppendInlineTag(t);
					}
					result.Translation=builder.ToSegment();
				}
			} catch (Exception e) {
				result.Exception=new MTException(
					RentaZoResourceManager.Instance.GetString("SystranMT.Translation.Error"),
					RentaZoResourceManager.Instance.GetString("SystranMT.Translation.Error", RentaZoResourceManager.EnglishCulture), e);
			}
			return result;
		}

		public TranslationResult[] TranslateCorrectSegment(Segment[] segs,
			Segment[] tmSources, Segment[] tmTargets)
		{
			TranslationResult[] ret = new TranslationResult[segs.Length];
			for (int i=0; i<ret.Length; i++) {
				ret[i]=new TranslationResult();
			}
			string[] segm = new string[segs.Length];
			for (int i=0;i<segs.Length;i++) {
				// CRLF is replaced first so it becomes one space rather than two. With no line
				// breaks left inside a segment, joining on "\n" and splitting the reply on '\n'
				// maps line i back to segment i. For example, "a\r\nb" and "c" are sent as "a
				// b\nc".
				segm[i]=segs[i].PlainText.Replace("\r\n", " ").Replace('\n', ' ').Replace('\r', ' ');
			}
			Request r;
			r = new Request();
			r.option = options;
			r.option[9] = new Option();
			r.option[9].name="input_file_data";
			// The joined text goes out UTF-8 encoded as Base64 file data, so the whole batch takes
			// one request.
			r.option[9].value=System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(string.Join("\n", segm)));
			try {
				Response res;
				res = ws.Translate(r);
				string[] trans=null;
				bool error=false;
				string errorValue=null;
				string errno=null;
				foreach(Option o in res.option) {
					if (o.name=="error") {
						error=true;
						errorValue=o.value;
					} else if (o.name=="errno") {
						errno=o.value;
					}
					if (o.name=="output_file_data") {
						trans=System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(o.value)).Split('\n');
					}
				}
				if (error) {
					throw new Exception(string.Format("Systran MT error: [{0}] {1}", errno??"n/a", errorValue));
				} else {
					// A line count that differs from the segment count raises an MTException,
					// which the catch below turns into a failure on every result.
					if (trans.Length!=segs.Length)
						throw new MTException(
							RentaZoResourceManager.Instance.GetString("SystranMT.Translation.Error"),
							RentaZoResourceManager.Instance.GetString("SystranMT.Translation.Error", RentaZoResourceManager.EnglishCulture), null);

					for (int i=0; i<segs.Length; i++) {
						SegmentBuilder builder = new SegmentBuilder();
						builder.AppendString(trans[i]);
						foreach (InlineTag t in segs[i].ITags) {
							builder.AppendInlineTag(t);
						}
						ret[i].Translation=builder.ToSegment();
					}
				}
			} catch (Exception e) {
				// One failure marks every result in the batch, since all segments share a single
				// request.
				foreach(TranslationResult result in ret) {
					result.Exception=new MTException(
						RentaZoResourceManager.Instance.GetString("SystranMT.Translation.Error"),
						RentaZoResourceManager.Instance.GetString("SystranMT.Translation.Error", RentaZoResourceManager.EnglishCulture), e);
				}
			}
			return ret;
		}

		#endregion

		public void Dispose()
		{
		}
	}
}
