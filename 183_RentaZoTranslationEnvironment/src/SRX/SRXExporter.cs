/*
 * Writes language rules and map rules as an SRX XML document. A caller sets the header flags and
 * the LanguageRules and MapRules collections on the shared Instance, then calls CreateSRXFile to
 * open the writer. It then calls Export, which derives a languagemap for each language rule it
 * keeps, writes the header, languagerules and maprules, closes the writer and clears both
 * collections. Because the setters keep the caller's collection references, the removals and the
 * final clearing act on the caller's collections. Header flags and DetailedExport are not reset
 * and carry over to the next export.
 */
using System;
using System.IO;
using System.Xml;
using RentaZo.Languages;

namespace RentaZo.TranslationEnvironment.SRX
{
	/// <summary>
	/// Summary description for SRXExporter.
	/// </summary>
	public class SRXExporter
	{
	    /// <summary>
	    /// Single shared exporter, so every caller sees the same settings and collections.
	    /// </summary>
	    private static SRXExporter instance;
		private string srxVersion="1.0";
		
		// header properties
		private bool segmentSubFlows=true;
		/// <summary>
		/// Defaults written into the three formathandle elements: start not included, end and
		/// isolated included.
		/// </summary>
		private bool includeStart=false;
		private bool includeEnd=true;
		private bool includeIsolated=true;

        /// <summary>
        /// Opened by CreateSRXFile and closed at the end of Export, so each Export needs its own
        /// CreateSRXFile call before it.
        /// </summary>
        private XmlTextWriter writer;

        /// <summary>
        /// Only selects the SRXTYPE comment written after the DOCTYPE; the rules are written the
        /// same way either way.
        /// </summary>
        public bool DetailedExport;

        private LanguageRuleCollection languageRules = new LanguageRuleCollection();
        private MapRuleCollection maprules = new MapRuleCollection();
		
		#region Setters/Getters
        public static SRXExporter Instance
        {
            get
            {
                // Created lazily on first access.
                if (SRXExporter.instance == null)
                    SRXExporter.instance = new SRXExporter();
                return SRXExporter.instance;
            }
        }

		public string SRXVersion
		{
			set
			{
				this.srxVersion=value;
			}
		}

		public bool SegmentSubFlows
		{
			set
			{
				this.segmentSubFlows=value;
			}
		}
		public bool IncludeStart
		{
			set
			{
				this.includeStart=value;
			}
		}

		public bool IncludeEnd
		{
			set
			{
				this.includeEnd=value;
			}
		}

		public bool IncludeIsolated
		{
			set
			{
				this.includeIsolated=value;
			}
		}

		/// <summary>
		/// Stores the reference, not a copy.
		/// </summary>
		public LanguageRuleCollection LanguageRules
		{
			set
			{
				this.languageRules=value;
			}
		}

		public MapRuleCollection MapRules
		{
			set
			{
				this.maprules=value;
			}
		}
		/// <summary>
		/// SRX attributes take yes and no rather than true and false.
		/// </summary>
		private string boolToString(bool b)
		{
			if(b)
				return "yes";
			else
				return "no";
		}
		#endregion
		
		/// <summary>
		/// Creates the path's missing directory first; a path with no directory part resolves
		/// against the current directory. The XmlTextWriter creates the file, or overwrites an
		/// existing one, and writes UTF-8.
		/// </summary>
		public void CreateSRXFile(string url)
		{
		    string dir = Path.GetDirectoryName(url);
            if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
		        Directory.CreateDirectory(dir);
            
            try {
				writer=new XmlTextWriter(url,System.Text.Encoding.UTF8);
			}catch
			{
				// If the constructor throws, the field still holds any writer from an earlier
				// call, and that writer is closed before the exception is rethrown.
				if(writer != null)
					writer.Close();
				throw;
			}
		}
        
        public void Reset() {
            maprules.Clear();
            languageRules.Clear();
        }
        
        /// <summary>
        /// Adds one languagemap per language rule to the first maprule: pattern ".*" for "Default",
        /// and the two-letter code plus ".*" for a rule named like a language's DisplayName. A rule
        /// matching neither is removed from languageRules and so is not exported. The maps go after
        /// any that the first maprule already holds.
        /// </summary>
        private void createMapRulesFromLanguageRules()
        {
            // Ensures that maprules[0] exists; a MapRule created here is named "Default".
            if (maprules.Count == 0) // Add "Default" language
                maprules.Add(new MapRule());

            int l = 0;
            // l advances only when a rule stays, because RemoveAt moves the next rule to index l.
            while (l < languageRules.Count)
            {
                if (languageRules[l].LanguageRulename != "Default")
                {
                    // Find language name...
                    bool foundMatch = false;
                    Language currentLanguage;
                    for (int i = 0; i < LanguageData.Languages.Length; i++)
                    {
                        currentLanguage = new Language(LanguageData.Languages[i]);

                        if (currentLanguage.DisplayName == this.languageRules[l].LanguageRulename)
                        {
                            // Make a generic languagemap for the language
                            LanguageMap languageMap = new LanguageMap();
                            languageMap.LanguageRuleName = this.languageRules[l].LanguageRulename;
                            // A language whose code maps to the two-letter code "xx" gets the
                            // pattern "xx.*".
                            languageMap.LanguagePattern = LanguageData.GetIsoCode2LetterFromIsoCode3Letter(currentLanguage.LangCode) + ".*";
                            maprules[0].LanguageMaps.Add(languageMap);

                            foundMatch = true;
                            break;
                        }
                    }

                    if (foundMatch)
                    {
                        l++;
                    }
                    else
                    {
                        languageRules.RemoveAt(l);
                    }
                }
                else
                {
                    // Make a generic languagemap for the language
                    LanguageMap languageMap = new LanguageMap();
                    languageMap.LanguagePattern = ".*";
                    languageMap.LanguageRuleName = this.languageRules[l].LanguageRulename;
                    maprules[0].LanguageMaps.Add(languageMap);

                    l++;
                }
            }
        }
        
		/// <summary>
		/// Writes the document top-down, with tab and CRLF indentation added by hand through
		/// WriteRaw. WriteString escapes names and patterns, so regex characters such as &lt; or
		/// &amp; are written as entities.
		/// </summary>
		public void Export()
		{
            // Must run before the languagerules are written, since it can remove rules that have
            // no language.
            createMapRulesFromLanguageRules();
            // The declaration and DOCTYPE are written raw, so no encoding attribute is emitted.
            writer.WriteRaw("<?xml version=\"1.0\"?>\r\n");
            writer.WriteRaw("<!DOCTYPE srx PUBLIC \"-//SRX//DTD SRX//EN\" \"srx.dtd\">\r\n");
            writer.WriteComment("CREATOR:RENTAZO");
			if (DetailedExport)
                writer.WriteComment("SRXTYPE:DETAILED");
			else
                writer.WriteComment("SRXTYPE:OPTIMIZED");
            writer.WriteRaw("\r\n");
  			writer.WriteStartElement("srx");				// <srx
			writer.WriteStartAttribute("version", string.Empty);				//   version=
			writer.WriteString("1.0");							//   "1.0"	
			writer.WriteEndAttribute();							//   >
			writer.WriteRaw("\r\n");
				writer.WriteStartElement("header");			// <header	
				writer.WriteStartAttribute("segmentsubflows", string.Empty);			//   segmentsubflows=				
				writer.WriteString(boolToString(this.segmentSubFlows));		//   "yes" |"no"					
				writer.WriteEndAttribute();						//   >
				writer.WriteRaw("\r\n");
				writer.WriteRaw("\t");
					writer.WriteStartElement("formathandle");			// <formathandle
					writer.WriteStartAttribute("type", string.Empty);				//   type=
					writer.WriteString("start");								//   "start" |"end" |"isolated"}
					writer.WriteEndAttribute();							//   
					writer.WriteStartAttribute("include", string.Empty);			//   include=					
					writer.WriteString(boolToString(this.includeStart));	//   "yes" |"no"	
					writer.WriteEndAttribute();							//   >
					writer.WriteEndElement();							// </formathandle>
					writer.WriteRaw("\r\n");
				writer.WriteRaw("\t");
					writer.WriteStartElement("formathandle");			// <formathandle
					writer.WriteStartAttribute("type", string.Empty);				//   type=
					writer.WriteString("end");								//   "start" |"end" |"isolated"}
					writer.WriteEndAttribute();							//   
					writer.WriteStartAttribute("include", string.Empty);			//   include=					
					writer.WriteString(boolToString(this.includeEnd));	//   "yes" |"no"	
					writer.WriteEndAttribute();							//   >
					writer.WriteEndElement();							// </formathandle>
					writer.WriteRaw("\r\n");
				writer.WriteRaw("\t");				
					writer.WriteStartElement("formathandle");			// <formathandle
					writer.WriteStartAttribute("type", string.Empty);				//   type=
					writer.WriteString("isolated");							//   "start" |"end" |"isolated"}
					writer.WriteEndAttribute();							//   
					writer.WriteStartAttribute("include", string.Empty);			//   include=					
					writer.WriteString(boolToString(this.includeIsolated));	//   "yes" |"no"	
					writer.WriteEndAttribute();							//   >
					writer.WriteEndElement();							// </formathandle>
					writer.WriteRaw("\r\n");
				writer.WriteEndElement();							// </header>
				writer.WriteRaw("\r\n");
				writer.WriteStartElement("body");					// <body>
				writer.WriteRaw("\r\n");
				writer.WriteStartElement("languagerules");			//  <languagerules>
				writer.WriteRaw("\r\n");
				// Rules are written in stored order, which keeps exception rules ahead of the
				// break rule they belong to, as ToSegmentationRulesData reads them back.
				for(int i=0;i<languageRules.Count;i++)
				{
                    writer.WriteStartElement("languagerule");		//   <languagerule
					writer.WriteStartAttribute("languagerulename", string.Empty);	//    languagerulename=
					writer.WriteString(languageRules[i].LanguageRulename);					
					writer.WriteEndAttribute();						//   >
					writer.WriteRaw("\r\n");
					for(int j=0;j<languageRules[i].Rules.Count;j++)
					{
						writer.WriteRaw("\t");
                        writer.WriteStartElement("rule");	    	//     <rule
						writer.WriteStartAttribute("break", string.Empty);			//		break=
						writer.WriteString(boolToString(languageRules[i].Rules[j].Break));										//		"yes" |"no"
						writer.WriteEndAttribute();					//		>
						writer.WriteRaw("\r\n");
						writer.WriteRaw("\t\t");
						writer.WriteStartElement("beforebreak");	//		 <beforebreak>
						writer.WriteString(languageRules[i].Rules[j].BeforeBreak);
						writer.WriteEndElement();					//		 </beforebreak>
						writer.WriteRaw("\r\n");
						writer.WriteRaw("\t\t");
						writer.WriteStartElement("afterbreak");		//		 <afterbreak> 
						writer.WriteString(languageRules[i].Rules[j].AfterBreak);
						writer.WriteEndElement();					//		 </afterbreak>
						writer.WriteRaw("\r\n");
						writer.WriteRaw("\t");
						writer.WriteEndElement();					//	   </rule>
						writer.WriteRaw("\r\n");
					}
					writer.WriteEndElement();						//   </languagerule>
					writer.WriteRaw("\r\n");
				}
				writer.WriteEndElement();							//  </languagerules>
				writer.WriteRaw("\r\n");
				writer.WriteStartElement("maprules");				//  <maprules>
				writer.WriteRaw("\r\n");
				// The first maprule holds the maps derived above plus any it already had.
				for(int i=0;i<maprules.Count;i++)
				{
				    writer.WriteRaw("\t");
				    writer.WriteStartElement("maprule");			//   <maprule
					// The maprulename comes from MapRule and is "Default" for a MapRule created
					// here.
					writer.WriteStartAttribute("maprulename", string.Empty);		//    maprulename=				
					writer.WriteString(maprules[i].MapRuleName);				//    "string"
					writer.WriteEndAttribute();						//   >
					writer.WriteRaw("\r\n");
					for(int j=0;j<maprules[i].LanguageMaps.Count;j++)
					{
						writer.WriteRaw("\t\t");
						writer.WriteStartElement("languagemap");		//     <languagemap 
						writer.WriteStartAttribute("languagepattern", string.Empty);		//		languagepattern=					
						writer.WriteString(maprules[i].LanguageMaps[j].LanguagePattern); //	"[a-zA-Z].*" | ".*"
						writer.WriteEndAttribute();						//	   
						writer.WriteStartAttribute("languagerulename", string.Empty);		//		languagerulename=					
						writer.WriteString(maprules[i].LanguageMaps[j].LanguageRuleName);
						writer.WriteEndAttribute();						//		>
						writer.WriteEndElement();						//	   </languagemap>
						writer.WriteRaw("\r\n");
					}
					writer.WriteEndElement();						//   </maprule>
					writer.WriteRaw("\r\n");
				}
				writer.WriteEndElement();							//  </maprules>	
				writer.WriteRaw("\r\n");
			writer.WriteEndElement(); 							// </body>
			writer.WriteRaw("\r\n");
		writer.WriteEndElement(); 								// </srx>
        // Closing flushes the document to the file. Reset then empties both collections, which
        // belong to the caller if they were passed in through the setters.
        if (writer != null)
            writer.Close();
        Reset();
		}
	}
}
