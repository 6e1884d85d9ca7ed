using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RentaZo.MTInterfaces;

namespace RentaZo.GoogleAdvancedMT
{
	/// <summary>
	/// This class contains all the hardcoded default texts in English. If a string not defined 
	/// in the plugin's resource file for a specific UI lang, the one returned here will be used instead.
	/// </summary>
	class GoogleAdvancedMTLocalizationHelper
	{
		private IEnvironment environment;
		/// <summary>
		/// Singleton. SetEnvironment must be called before any lookup, or the lookups fail on a
		/// null environment.
		/// </summary>
		static GoogleAdvancedMTLocalizationHelper instance = new GoogleAdvancedMTLocalizationHelper();

		private GoogleAdvancedMTLocalizationHelper() { }

		public static GoogleAdvancedMTLocalizationHelper Instance => instance;

		public void SetEnvironment(IEnvironment environment)
		{
			this.environment = environment;
		}

		public string GetResourceString(string key)
		{
			var get = environment.GetResourceString("GoogleAdvancedMT", key);
			// The environment returns null (an older one "MTPlugin.GoogleAdvancedMT." + key) for a key
			// it lacks, and that is replaced by the English default. A key missing from defaultTexts
			// as well throws KeyNotFoundException.
			if (get == null || get.Equals("MTPlugin.GoogleAdvancedMT." + key))
			{
				get = defaultTexts[key];
			}

			return get;
		}

		/// <summary>
		/// Put this into your form's constructor, instead of `lbl.Text = GetResourceString(...)`, if your label
		/// 1) Displays a string read from the resources containing two strings like {link-start} and {link-end}.
		/// 2) Has a LinkLabel component with the same rectangle bounds 
		/// 
		/// Make sure that the LinkLabel is always 100% of the length between the two texts, using eg. the auto-size feature.
		/// </summary>
		public void SetResourceStringWithLinkArea(LinkLabel label, string key)
		{
			// Uses the same missing-key fallback as GetResourceString.
			var get = environment.GetResourceString("GoogleAdvancedMT", key);
			if (get == null || get.Equals("MTPlugin.GoogleAdvancedMT." + key))
			{
				get = defaultTexts[key];
			}

			string t1 = "{link-start}";
			string t2 = "{link-end}";

			string displayText = get;
			// Both markers must be present, with {link-start} first. A missing marker gives
			// IndexOf -1, and Remove then throws.
			displayText = displayText.Remove(displayText.IndexOf(t1), t1.Length);
			displayText = displayText.Remove(displayText.IndexOf(t2), t2.Length);

			// The indices come from the unmodified text. The start index is unaffected, while the
			// end shifts left by the start marker's length. Example: "Go
			// {link-start}here{link-end}." gives start 3 and end 19-12=7. The result is "Go here."
			// with LinkArea(3, 4) over "here".
			int linkLabelIndexStart = get.IndexOf(t1);
			int linkLabelIndexEnd = get.IndexOf(t2) - t1.Length;

			label.Text = displayText;
			label.LinkArea = new LinkArea(linkLabelIndexStart, linkLabelIndexEnd - linkLabelIndexStart);
		}


		/// <summary>
		/// English default texts, used when the resource file does not define a key.
		/// </summary>
		Dictionary<string, string> defaultTexts = new Dictionary<string, string>
		{
			{ "title", "Google Cloud Translation Advanced plugin settings" },
			{ "auth_grBox", "Authentication" },

			{ "auth_faild_lbl", "Authentication failed." },
			{ "auth_success_lb", "Authentication successful." },

			{ "json_tb", "No file selected" },
			{ "browse_btn", "Browse..." },

			{ "regioLbl", "Regional endpoint" },
			{ "aut_lbl", "Select the service account's .json file you downloaded from Google Cloud Platform." },
			{ "addCertificateLink", "Select your public certificate (PEM format)" },
			{ "checkLogin_btn", "Verify" },

			{ "gloss_model_grBox", "AutoML custom models and glossary" },

			
			{ "noModels_lbl", "No quavaFen model available" },
			{ "noGlossary_lbl", "No glossary available"  },
			{ "glossary_description_lbl", "Choose a glossary from the list if needed." },

			{ "glossary_text", "Glossary:" },
			{ "languages", "languages" },
			{ "glossary_cbx", "- No glossary selected -" },

			{ "models_description_lbl", "Google will use the general model." },
			{ "models_description_lbl2", "Choose one MT model per language pair. If you don't choose, or there is no custom model for a language pair, Google will use the general model." },
			{ "model_ccb", "- No custom model selected -" },
			{ "model_ccb2", "- {0} models selected -" },
			{ "models_text", "Custom models:" },

			{ "formatting_grBox", "Insert required tags at the end of translation" },

			{ "xml_btn", "XML" },
			{ "html_btn", "HTML" },
			{ "fomatting_text_lbl", "Request format:" },
			{ "regex_text_lbl", "Do not translate segments that match the following regex:" },
			{ "insertTagAtTheEnd_chbx", "Insert required tags at the end of translation" },
			{ "tagUsageCbx1", "Use plain text only" },
			{ "tagUsageCbx2", "Use text and formatting" },
			{ "tagUsageCbx3", "Use both formattings and tags" },
			{ "help_btn", "&Help" },
			{ "cancel_btn", "&Cancel" },
			{ "ok_btn", "&OK" },

			{"glossaryCreationLinkWithLinkArea", "If you can’t find your glossary in the list, {link-start}create one.{link-end}" },
			{"GlossaryCreationForm.formTitle", "Create glossary resource" },
			{"GlossaryCreationForm.srcLangCbx", "- select source language -" },
			{"GlossaryCreationForm.trgLangCbx", "- select target language -" },
			{"GlossaryCreationForm.linkDescriptionLbl", "Make sure you created the glossary as described here:" },
			{"GlossaryCreationForm.projectIdLbl", "Project ID:" },
			{"GlossaryCreationForm.glossaryIdLbl", "Glossary ID (file name without extension):"},
			{"GlossaryCreationForm.GlossaryUriLbl", "Glossary URI (gsutil URI):" },
			{"GlossaryCreationForm.unidirectionalRbtn", "Unidirectional glossary" },
			{"GlossaryCreationForm.multiDirectionallRbtn", "Equivalent term sets glossary" },
			{"GlossaryCreationForm.SrcLanguageLbl", "Source language:" },
			{"GlossaryCreationForm.TrgLanguageLbl", "Target language:" },
			{"GlossaryCreationForm.errorMessagePart1", "Could not create glossary." },
			{"GlossaryCreationForm.errorMessagePart2", "Check your glossary file and settings, and try again." },
			{"GlossaryCreationForm.checkgrBox", "1. Check glossary file"},
			{"GlossaryCreationForm.createGrBox", "2. Create the glossary resource" },
			{"GlossaryCreationForm.glossaryTypeLbl", "Glossary type:" },
			{"GlossaryCreationForm.glossaryLaanguagesLbl", "Glossary’s languages:" },
			{"GlossaryCreationForm.createBtn", "Create" },
			{"GlossaryCreationForm.cancelBtn", "&Cancel"},
			{"GlossaryCreationForm.helpBtn", "&Help"},

			{"advancedTitle", "Advanced authentication" },
			{"select_lbl", "Select your public certificate (PEM format)" },
			{"certificate_tb", "Certificate path is confidential." },
			{"import_btn", "&Import" },
			{"remove_btn", "&Remove" },
			{"isCertificate_lbl", "Certificate is in use." },
			{"noCertificate_lbl", "Certificate is not in use." }
			

		};
	}
}
