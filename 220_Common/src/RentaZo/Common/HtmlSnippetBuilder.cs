/*
 * Builds HTML fragments from template files embedded in the resources assembly. GetSnippet loads
 * the template for the current resource language, with a fallback to the neutral one. It then
 * makes three passes in a fixed order: val tags are filled from snippetVars, then sub tags and
 * then att tags are replaced by what the overridable emitters return. A subclass fills snippetVars
 * and overrides the emitters before it calls GetSnippet. The tag patterns are static and shared,
 * while each builder instance has its own variable dictionary.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using RentaZo.Common.ResFx;
using System.Globalization;
using System.Text.RegularExpressions;
using RentaZo.Languages;
using Bridarix.Utils.WebTools;

namespace RentaZo.Common
{
	public class HtmlSnippetBuilder
	{
		/// <summary>
		/// Each pattern matches "&lt;?", at least one space or tab, the kind prefix, a name without
		/// blanks or question marks, optional blanks and "?&gt;". Group 2 holds the name. A tag
		/// written without the leading blank, such as "&lt;?att:x?&gt;", does not match and stays
		/// in the output as written.
		/// </summary>
		private static Regex reAtts = new Regex(@"(<\?[ \t]+att:([^ \t\?]+)[ \t]*\?>)", RegexOptions.Compiled);
        private static Regex reSubs = new Regex(@"(<\?[ \t]+sub:([^ \t\?]+)[ \t]*\?>)", RegexOptions.Compiled);
        private static Regex reValue = new Regex(@"(<\?[ \t]+val:([^ \t\?]+)[ \t]*\?>)", RegexOptions.Compiled);

		/// <summary>
		/// Values for val tags, keyed by tag name. A null value counts as missing. An extra entry
		/// named "&lt;tag&gt;Id" supplies the id attribute of the span that wraps the value.
		/// </summary>
		protected Dictionary<string, Object> snippetVars = new Dictionary<string,object>();

		/// <summary>
		/// Both default emitters return an empty string, so att and sub tags are removed from the
		/// output unless a subclass overrides these methods.
		/// </summary>
		protected virtual string EmitAttSnippet(string attSnippetName)
		{
			return string.Empty;
		}
		protected virtual string EmitSubSnippet(string subSnippetName)
		{
			return string.Empty;
		}

		/// <summary>
		/// Reads the embedded "RentaZo.Resources.HtmlSnippets.&lt;name&gt;.html". With a culture
		/// it reads the satellite assembly for that culture; if the assembly or the resource is
		/// absent, this throws instead of returning null.
		/// </summary>
		public static string LoadSnippet(string snippetName, CultureInfo cultureInfo = null)
		{
			string html;
			string resName = "RentaZo.Resources.HtmlSnippets." + snippetName + ".html";
            Assembly assemblyToRead = (cultureInfo == null) ? Assembly.Load("RentaZo.Resources") : Assembly.Load(new AssemblyName() { Name = "RentaZo.Resources.resources", CultureInfo = cultureInfo });
            // GetManifestResourceStream returns null for an unknown name, and the StreamReader
            // constructor then throws ArgumentNullException.
            Stream snippetStream = assemblyToRead.GetManifestResourceStream(resName);
			using (StreamReader sr = new StreamReader(snippetStream))
			{
				html = sr.ReadToEnd();
			}
			return html;
		}

		protected string GetSnippet(string snippetName)		
		{
			string html = loadSnippet(snippetName);

			// The order matters. A DirectHtml value that contains sub or att tags gets those tags
			// expanded by the later passes. Val tags inside emitted sub or att text are not
			// replaced, because the val pass has already run.
			html = replaceVariables(html);
			html = emitSubSnippets(html);
			html = emitAttSnippets(html);

			return html;
		}

		protected string loadSnippet(string snippetName)
		{
			// Maps the resource language to a satellite culture name: "zh-CN" and "zh-Hans" become
			// "zh-Hans", and anything else is cut to two letters, so "de-DE" becomes "de" and
			// "zh-TW" becomes "zh". The language string must have at least two characters, or
			// Substring throws.
			string resourceLang = RentaZoResourceManager.Instance.ResLanguage;
			if (resourceLang == "zh-Hans" || resourceLang == "zh-CN")
			{
				resourceLang = "zh-Hans";
			}
			else
			{
				resourceLang = resourceLang.Substring(0, 2);
			}

			string html = null;
			if (resourceLang != "en")
			{
				// Any failure here is swallowed, such as a missing satellite assembly or an
				// untranslated snippet, so the neutral template is used instead.
				try
				{
					html = HtmlSnippetBuilder.LoadSnippet(snippetName, new CultureInfo(resourceLang));
				}
				catch { }
			}
			// Also falls back when the translated resource exists but is empty. The neutral load
			// is not guarded and throws if that snippet is missing too.
			if (string.IsNullOrEmpty(html))
			{
				html = HtmlSnippetBuilder.LoadSnippet(snippetName);
			}

			return html;
		}

        /// <summary>
        /// Example: "asd &lt;? att:ClassName ?&gt; qwe"
        /// This method looks for these, and replaces them with what "EmitAttSnippet" gives back.
        /// The same for &lt;? sub:name ?&gt; and &lt;? val:name ?&gt;
        /// </summary>
        /// <param name="snippet"> The (partially) substituted snippet. </param>
        /// <returns> The final snippet. </returns>
		private string emitAttSnippets(string snippet)
		{
			MatchCollection mc = reAtts.Matches(snippet);

			// Matches carry indexes into the original string, so shift adds up the length change
			// of earlier replacements. Example: a 20-character tag at index 5 replaced by 8
			// characters makes shift -12, so a match found at index 40 is edited at 28.
			int shift = 0;
			foreach (Match m in mc)
			{
				string attSnippet = EmitAttSnippet(m.Groups[2].Value);

				snippet = snippet.Remove(m.Index + shift, m.Length);
				snippet = snippet.Insert(m.Index + shift, attSnippet);

				shift = shift + attSnippet.Length - m.Length;
			}
			return snippet;
		}
		private string emitSubSnippets(string snippet)
		{
            MatchCollection mc = reSubs.Matches(snippet);

			int shift = 0;
			foreach (Match m in mc)
			{
				string subSnippet = EmitSubSnippet(m.Groups[2].Value);

				snippet = snippet.Remove(m.Index + shift, m.Length);
				snippet = snippet.Insert(m.Index + shift, subSnippet);

				shift = shift + subSnippet.Length - m.Length;
			}
			return snippet;
		}

        /// <summary>
        /// Reads the "&lt;? val:xxx ?&gt;" tags from the snippet, and looks up the proper
        /// values from the snippet variables.
        /// </summary>
		private string replaceVariables(string snippet)
		{
			MatchCollection mc = reValue.Matches(snippet);

			int shift = 0;
			foreach (Match m in mc)
			{
				string value = "";
				string cssClass = null;
                bool directHtml = false;

				// Type dispatch: a string keeps its text, a bool becomes the localized True or
				// False text from the Tricky table, TextAndStyle supplies text plus a CSS class,
				// DirectHtml is used verbatim, and any other object uses ToString.
				if (snippetVars.ContainsKey(m.Groups[2].Value) && snippetVars[m.Groups[2].Value] != null)
				{
					if (snippetVars[m.Groups[2].Value] is string)
					{
						value = snippetVars[m.Groups[2].Value] as string;
					}
					if (snippetVars[m.Groups[2].Value] is bool)
					{
						if ((bool) snippetVars[m.Groups[2].Value])
						{
                            value = RentaZoResourceManager.Instance.GetTrickyString("HtmlSnippetBuilder.Boolean.True");
						}
						else
						{
                            value = RentaZoResourceManager.Instance.GetTrickyString("HtmlSnippetBuilder.Boolean.False");
						}
					}
                    else if (snippetVars[m.Groups[2].Value] is TextAndStyle)
					{
                        value = (snippetVars[m.Groups[2].Value] as TextAndStyle).Text;
                        cssClass = (snippetVars[m.Groups[2].Value] as TextAndStyle).CssClass;
					}
                    else if (snippetVars[m.Groups[2].Value] is HtmlSnippetBuilder.DirectHtml)
                    {
                        value = (snippetVars[m.Groups[2].Value] as HtmlSnippetBuilder.DirectHtml).Html;
                        directHtml = true;
                    }
                    else
                    {
                        value = snippetVars[m.Groups[2].Value].ToString();
                    }
				}
				else
				{
                    // A missing or null variable renders as the visible text "val:" plus the tag
                    // name, so an unfilled tag shows up in the output.
                    value = "val:" + m.Groups[2].Value.EscapeHtml();
				}

                // don't wrap directHtml
                if (!directHtml)
                {
                    // A CSS class from TextAndStyle takes precedence. The "<tag>Id" lookup applies
                    // only when no class is set, so a styled value never gets an id.
                    if (string.IsNullOrEmpty(cssClass))
                    {
                        if (snippetVars.ContainsKey(m.Groups[2].Value + "Id"))
                        {
                            // Boolean labels come back unescaped and are escaped once here.
                            value = "<span id='" + snippetVars[m.Groups[2].Value + "Id"] + "'>" + value.EscapeHtml() + "</span>";
                        }
                        else
                        {
                            value = "<span>" + value.EscapeHtml() + "</span>";
                        }
                    }
                    else
                    {
                        value = "<span class='" + cssClass + "'>" + value.EscapeHtml() + "</span>";
                    }
                }

				snippet = snippet.Remove(m.Index + shift, m.Length);
				snippet = snippet.Insert(m.Index + shift, value);

				// Same offset bookkeeping as in emitAttSnippets, here using the length of the
				// final wrapped value.
				shift = shift + value.Length - m.Length;
			}
			return snippet;
		}

		/// <summary>
		/// Value whose wrapping span gets the given CSS class in place of an id.
		/// </summary>
		protected class TextAndStyle
		{
			public string Text;
			public string CssClass;

			public TextAndStyle(string text, string cssClass)
			{
				CssClass = cssClass;
				Text = text;
			}
		}

        /// <summary>
        /// Value that is inserted exactly as given, with no escaping and no span.
        /// </summary>
        protected class DirectHtml
        {
            public string Html;

            public DirectHtml(string html)
            {
                Html = html;
            }
        }
    }
}
