/*
 * Builds HTML from snippet templates embedded in the resources assembly, choosing the satellite
 * for the current resource language. GetSnippet loads a template, then makes three passes in fixed
 * order: val markers are filled from snippetVars, then sub markers, then att markers are replaced
 * by what the virtual hooks return. Each pass matches against the previous pass's output, so sub
 * output may carry att markers that still get expanded, while val markers in it stay as written.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using Bridarix.Utils;
using System.Reflection;
using System.IO;
using System.Globalization;
using Bridarix.Utils.WebTools;

namespace RentaZo.Common {
	public class HtmlSnippetBuilder {
		#region Constructor & attributes

	    /// <summary>
	    /// Called once per att marker with its name; the base returns empty, so markers simply
	    /// disappear. The result must not be null, since its Length is read and it is inserted.
	    /// </summary>
	    protected virtual string EmitAttSnippet(string attSnippetName) {
	        return String.Empty;
	    }

	    /// <summary>
	    /// Same contract as EmitAttSnippet, for sub markers; this pass runs before the att pass.
	    /// </summary>
	    protected virtual string EmitSubSnippet(string subSnippetName) {
	        return String.Empty;
	    }

        /// <summary>
        /// Keyed by the name in a val marker; a further key of that name plus "Id" supplies the
        /// span id.
        /// </summary>
        protected Dictionary<string, object> snippetVars = new Dictionary<string, object>();
	    #endregion

	    /// <summary>
	    /// Matches "&lt;?", one or more spaces or tabs, "att:", a name without blanks or '?',
	    /// optional blanks, then "?&gt;"; group 2 is the name, e.g. "&lt;? att:logo ?&gt;" gives
	    /// "logo". The next two differ only in prefix.
	    /// </summary>
	    private static Regex reAtts = new Regex(@"(<\?[ \t]+att:([^ \t\?]+)[ \t]*\?>)", RegexOptions.Compiled);
	    private static Regex reSubs = new Regex(@"(<\?[ \t]+sub:([^ \t\?]+)[ \t]*\?>)", RegexOptions.Compiled);
	    private static Regex reValue = new Regex(@"(<\?[ \t]+val:([^ \t\?]+)[ \t]*\?>)", RegexOptions.Compiled);

		/// <summary>
		/// With a culture, reads from that culture's satellite assembly, otherwise from the neutral
		/// one. A missing resource gives a null stream, which StreamReader rejects with an
		/// exception.
		/// </summary>
		public static string LoadSnippet(string snippetName, CultureInfo cultureInfo = null) {
			var resourceName = "RentaZo.Resources.HtmlSnippets." + snippetName + ".html";
			var myAssembly = cultureInfo == null ? Assembly.Load("RentaZo.Resources")
					: Assembly.Load(new AssemblyName {Name= "RentaZo.Resources.resources", CultureInfo = cultureInfo});
            var stream = myAssembly.GetManifestResourceStream(resourceName);
			string result;
			using (var reader = new StreamReader(stream)) {
				result = reader.ReadToEnd();
			}
			return result;
		}

		protected string GetSnippet(string snippetName) {
		    string result = loadSnippet(snippetName);
		    result = replaceVariables(result);
		    result = emitSubSnippets(result);
		    result = emitAttSnippets(result);
		    return result;
		}

		protected string loadSnippet(string snippetName) {
            // zh-Hans and zh-CN both map to zh-Hans, any other code is cut to two letters, e.g.
            // "de-AT" becomes "de". English, a failed load or an empty result falls back to the
            // neutral template.
            var language = RentaZoResourceManager.Instance.ResLanguage;
		    if (language == "zh-Hans" || language == "zh-CN") {
		        language = "zh-Hans";
		    } else {
		        language = language.Substring(0, 2);
		    }
			string res = null;
			if (language != "en") {
				try {
					res = LoadSnippet(snippetName, new CultureInfo(language));
				} catch {
					//ignore errors, use default
				}
			}
			if (String.IsNullOrEmpty(res))
				res = LoadSnippet(snippetName);
		    return res;
		}

	    private string emitAttSnippets(string snippet) {
	        var attMatches = reAtts.Matches(snippet);
            // Matches were found on the unchanged string, so indexOffset adds up how far earlier
            // replacements moved later positions: a 14-character marker replaced by 3 characters
            // shifts every later match 11 to the left.
            int indexOffset = 0;
	        foreach (Match attMatch in attMatches) {
	            string attSnippet = EmitAttSnippet(attMatch.Groups[2].Value);
	            snippet = snippet.Remove(attMatch.Index + indexOffset, attMatch.Length);
	            snippet = snippet.Insert(attMatch.Index + indexOffset, attSnippet);
	            indexOffset += attSnippet.Length - attMatch.Length;
	        }
            return snippet;
	    }

	    private string emitSubSnippets(string snippet) {
	        var subMatches = reSubs.Matches(snippet);
            int indexOffset = 0;
	        foreach (Match subMatch in subMatches) {
	            string val = EmitSubSnippet(subMatch.Groups[2].Value);
	            snippet = snippet.Remove(subMatch.Index + indexOffset, subMatch.Length);
	            snippet = snippet.Insert(subMatch.Index + indexOffset, val);
	            indexOffset += val.Length - subMatch.Length;
	        }
            return snippet;
	    }

	    /// <summary>
	    /// A missing or null variable shows as "val:" plus its name, a bool as the localized True
	    /// or False label, a TextAndStyle as its text with a class, any other value via ToString.
	    /// Only DirectHtml is inserted without a span.
	    /// </summary>
	    private string replaceVariables(string snippet) {
	        var matches = reValue.Matches(snippet);
            int indexOffset = 0;
	        foreach (Match match in matches) {
	            string val = "";
	            string cssClass = null;
                bool rawHtml = false;
	            if (snippetVars.ContainsKey(match.Groups[2].Value) && snippetVars[match.Groups[2].Value] != null) {
	                if (snippetVars[match.Groups[2].Value] is string) val = snippetVars[match.Groups[2].Value] as string;
	                if (snippetVars[match.Groups[2].Value] is bool) {
	                    if ((bool)snippetVars[match.Groups[2].Value]) {
	                        // The label is escaped once, when it is wrapped in a span below.
	                        val = RentaZoResourceManager.Instance.GetTrickyString("HtmlSnippetBuilder.Boolean.True");
	                    } else {
                            val = RentaZoResourceManager.Instance.GetTrickyString("HtmlSnippetBuilder.Boolean.False");
	                    }
	                } else if (snippetVars[match.Groups[2].Value] is TextAndStyle) {
	                    val = (snippetVars[match.Groups[2].Value] as TextAndStyle).Text;
	                    cssClass = (snippetVars[match.Groups[2].Value] as TextAndStyle).CssClass;
	                } else if (snippetVars[match.Groups[2].Value] is DirectHtml) {
                        val = (snippetVars[match.Groups[2].Value] as DirectHtml).Html;
                        rawHtml = true;
                    } else {
                        val = snippetVars[match.Groups[2].Value].ToString();
	                }
	            } else {
	                val = "val:" + match.Groups[2].Value.EscapeHtml();
	            }
	            // Only the text passes EscapeHtml; the class and the Id value go into the
	            // attribute as given. A non-empty CssClass takes precedence over an Id entry.
	            if (!rawHtml) {
					if (String.IsNullOrEmpty(cssClass)) {
						if (snippetVars.ContainsKey(match.Groups[2].Value + "Id")) {
							val = "<span id='" + snippetVars[match.Groups[2].Value + "Id"] + "'>" + val.EscapeHtml() + "</span>";
						} else {
							val = "<span>" + val.EscapeHtml() + "</span>";
						}
					} else {
						val = "<span class='" + cssClass + "'>" + val.EscapeHtml() + "</span>";
					}
				}
	            snippet = snippet.Remove(match.Index + indexOffset, match.Length);
	            snippet = snippet.Insert(match.Index + indexOffset, val);
	            indexOffset += val.Length - match.Length;
	        }
            return snippet;
	    }

        protected class TextAndStyle {
            public string Text;
            public string CssClass;
            public TextAndStyle(string text, string cssClass) {
                CssClass = cssClass;
                Text = text;
            }
        }

        /// <summary>
        /// Inserted verbatim, so any sub or att markers inside it are expanded by the later passes.
        /// </summary>
        protected class DirectHtml {
            public string Html;
            public DirectHtml(string html) { Html = html; }
        }
	}
}
