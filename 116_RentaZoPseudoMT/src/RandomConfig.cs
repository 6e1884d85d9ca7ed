/*
 * Holds the settings objects for several pseudo-translation text transforms, and each object can
 * compare itself by value and move its fields to and from XML. WordLengthChangerConfig stores its
 * expansion ratio as an integer from 0 to 100 and maps it onto an effective ratio from 0.2 to 12.0
 * on a logarithmic scale, so each effective value is quantized to one of 101 steps. The other
 * classes write sibling elements through an XmlTextWriter the caller supplies, and read by
 * scanning a fragment for element names anywhere in it. Values they find are copied into the
 * matching member of a passed-in PseudoMTConfiguration, which is then returned. Absent elements
 * leave that member as it was, and repeated elements overwrite earlier ones.
 */
using System;
using System.IO;
using System.Xml;
using System.Globalization;

namespace RentaZo.PseudoMT {
	public class WordLengthChangerConfig {
		public int MinNrOfChars;
		public int MaxNrOfChars;
        /// <summary>
        /// Starts at the midpoint (100 - 0) / 2 = 50, which maps to an effective ratio of about
        /// 1.549, the square root of 0.2 * 12.
        /// </summary>
        private int normalizedExpansionRatio = (MaximalNormalizedExpansionRatio - MinimalNormalizedExpansionRatio) / 2;
        /// <summary>
        /// These four bounds define both scales: effective 0.2 to 12.0 and normalized 0 to 100; the
        /// conversions below check input against them.
        /// </summary>
        private static double MinimalExpansionRatio = 0.2;
        public static double MaximalExpansionRatio = 12.0;
        private static int MinimalNormalizedExpansionRatio = 0;
        public static int MaximalNormalizedExpansionRatio = 100;
		public bool IsEnabled;
		
		public WordLengthChangerConfig() {
		}

        // Gets or sets the effective expansion ratio. This is a number in 0.2 - 12.0.
        // On the UI, external representation, we don't allow the effective values to be
        // set, we use normalized values instead. Internally the effective value is
        // always derived from the normalized one.
        public double EffectiveExpansionRatio {
            get
            {
                double value = GetEffectiveExpansionRateFromNormalizedRate(this.normalizedExpansionRatio);
                // Rounds to 5 decimals so that a value read back after a set compares stably in
                // Equals and GetHashCode.
                return Math.Round(value, 5, MidpointRounding.AwayFromZero); // due to more precise arethmetic we are not 100% the same.
            }
            set
            {
                // Values outside 0.2 to 12.0 throw ArgumentException from the conversion. Inside
                // that range the value is quantized, so setting 1.5 stores 49 and reads back as
                // about 1.487, not 1.5.
                this.UIExpansionRatio = GetNormalizedRateFromEffectiveExpansionRate(value);
            }
        }

        /// <summary>
        /// Interpolates in log space: 10^(log10 0.2 + n/100 * (log10 12 - log10 0.2)), which equals
        /// 0.2 * 60^(n/100). So 0 gives 0.2, 50 gives about 1.549 and 100 gives 12.0; anything
        /// outside 0 to 100 throws.
        /// </summary>
        public static double GetEffectiveExpansionRateFromNormalizedRate(int normalizedExpansionRatio)
        {
            if (normalizedExpansionRatio < MinimalNormalizedExpansionRatio || normalizedExpansionRatio > MaximalNormalizedExpansionRatio) {
                throw new ArgumentException();
            }

            return Math.Pow(10.0, Math.Log10(MinimalExpansionRatio) + (normalizedExpansionRatio / 100.0) * (Math.Log10(MaximalExpansionRatio) - Math.Log10(MinimalExpansionRatio)));
        }

        /// <summary>
        /// Inverse of the mapping above: the fraction of the log distance from 0.2 to 12 that the
        /// value covers, times 100, rounded with Math.Round's default round-half-to-even. For 1.5
        /// that is 0.875 / 1.778 * 100 ≈ 49.2, giving 49.
        /// </summary>
        public static int GetNormalizedRateFromEffectiveExpansionRate(double effectiveExpansionRatio)
        {
            if (effectiveExpansionRatio < MinimalExpansionRatio || effectiveExpansionRatio > MaximalExpansionRatio) {
                throw new ArgumentException();
            }

            double d = ((Math.Log10(effectiveExpansionRatio) - Math.Log10(MinimalExpansionRatio)) * 100.0) / (Math.Log10(MaximalExpansionRatio) - Math.Log10(MinimalExpansionRatio));
            return (int)Math.Round(d);
        }

		public int UIExpansionRatio
		{
			get { return this.normalizedExpansionRatio; }
			// Clamps rather than throwing, so 150 is stored as 100 and -5 as 0.
			set { this.normalizedExpansionRatio = Math.Max(Math.Min(value, MaximalNormalizedExpansionRatio), MinimalNormalizedExpansionRatio); }
		}

		/// <summary>
		/// The ratio goes through the EffectiveExpansionRatio setter, so it is quantized and an
		/// out-of-range value throws; min and max are stored without checks.
		/// </summary>
		public WordLengthChangerConfig ( int min, int max, double effectiveExpansionRatio, bool enable )
		{
			MinNrOfChars = min;
			MaxNrOfChars = max;
			this.EffectiveExpansionRatio = effectiveExpansionRatio;
			IsEnabled = enable;
		}
		
		/// <summary>
		/// Adjacent normalized steps differ by a factor of about 1.042 in effective ratio, so
		/// comparing the rounded effective ratio is the same as comparing the stored integer.
		/// </summary>
		public override bool Equals(object obj) {
			WordLengthChangerConfig eq = obj as WordLengthChangerConfig;
			if(eq == null) return false;
			if(MinNrOfChars != eq.MinNrOfChars) return false;
			if(MaxNrOfChars != eq.MaxNrOfChars) return false;
			if(EffectiveExpansionRatio != eq.EffectiveExpansionRatio) return false;
			return true;
		}
		/// <summary>
		/// Combines the same three fields Equals compares, so configs that compare equal produce
		/// equal hash codes.
		/// </summary>
		public override int GetHashCode() {
			int hashCode = 17;
			hashCode = hashCode*17 + MinNrOfChars.GetHashCode();
			hashCode = hashCode*17 + MaxNrOfChars.GetHashCode();
			hashCode = hashCode*17 + EffectiveExpansionRatio.GetHashCode();
			return hashCode;
		}
		
		/// <summary>
		/// Writes only attributes, so the caller must already have opened the element; ReadFromXML
		/// expects it to be named WordLengthChangerConfig. Booleans are written as "True"/"False",
		/// which Convert.ToBoolean parses back.
		/// </summary>
		public void WriteToXML(XmlTextWriter writer) {
			writer.WriteAttributeString("MinNrOfChars", MinNrOfChars.ToString());
			writer.WriteAttributeString("MaxNrOfChars", MaxNrOfChars.ToString());
            writer.WriteAttributeString("Value", EffectiveExpansionRatio.ToString(CultureInfo.InvariantCulture)); // When iterating this file the lib converts to double only with dotted decimal.
			writer.WriteAttributeString("Enabled", IsEnabled.ToString());
		}

		/// <summary>
		/// Returns a config built from the first WordLengthChangerConfig element found, or null if
		/// the fragment has none. A missing MinNrOfChars, MaxNrOfChars or Enabled attribute
		/// converts to 0 or false. A missing Value converts to 0.0, which is below 0.2, so the
		/// constructor throws.
		/// </summary>
		public static WordLengthChangerConfig ReadFromXML(string outerXML) {
			int min;
			int max;
            double value;
			bool enabled;

			using (XmlReader reader = XmlReader.Create(new StringReader(outerXML))) {
				while (reader.Read()) {
					if (reader.NodeType == XmlNodeType.Element) {
						switch (reader.Name) {
                            case "WordLengthChangerConfig":
                                min = Convert.ToInt32(reader["MinNrOfChars"]);
                                max = Convert.ToInt32(reader["MaxNrOfChars"]);
                                value = Convert.ToDouble(reader["Value"], CultureInfo.InvariantCulture);
                                enabled = Convert.ToBoolean(reader["Enabled"]);
                                return new WordLengthChangerConfig(min, max, value, enabled);
						}
					}
				}
			}
			return null;
		}
	}

    /// <summary>
    /// Defaults to changing segment length with "_" as the expansion text.
    /// </summary>
    public class LengthChangerSettings
    {
        public bool ChangeSegmentLength = true;
        public string ExpansionCharacters = "_";

        public LengthChangerSettings()
        {
        }

        public override bool Equals(object obj)
        {
            LengthChangerSettings eq = obj as LengthChangerSettings;
            if (eq == null) return false;
            if (ChangeSegmentLength != eq.ChangeSegmentLength)
            {
                return false;
            }
            if (!ExpansionCharacters.Equals(eq.ExpansionCharacters))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes two sibling elements into whatever element the caller has open: one holding the
        /// flag as an attribute, one holding the characters as text.
        /// </summary>
        public void WriteToXML(XmlTextWriter writer)
        {
            writer.WriteStartElement("ChangeSegmentLength");
            writer.WriteAttributeString("IsOnSegment", ChangeSegmentLength.ToString());
            writer.WriteEndElement();

            writer.WriteStartElement("ExpansionCharacters");
            writer.WriteString(ExpansionCharacters);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Fills config.LengthChangerSetting in place, so that member must already exist; the same
        /// config object is returned. Reading starts from the caller's current values.
        /// </summary>
        public static PseudoMTConfiguration ReadFromXML(string outerXML, PseudoMTConfiguration config)
        {
            
            using (XmlReader reader = XmlReader.Create(new StringReader(outerXML)))
            {
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        switch (reader.Name)
                        {
                            case "ChangeSegmentLength":
                                config.LengthChangerSetting.ChangeSegmentLength = Convert.ToBoolean(reader["IsOnSegment"]);
                                break;

                            case "ExpansionCharacters":
                                // ReadString returns the element's text content, so an empty
                                // element reads back as an empty string.
                                config.LengthChangerSetting.ExpansionCharacters =  reader.ReadString();
                                break;
                        }
                    }
                }
            }
            return config;
        }
    }

	/// <summary>
	/// Both flags default to false.
	/// </summary>
	public class SplitJoinSettings {
		public bool SplitWords;
		public bool JoinWords;
		
		public SplitJoinSettings() {
			
		}

		public override bool Equals(object obj) {
			SplitJoinSettings eq = obj as SplitJoinSettings;
			if (eq == null) return false;
            if (SplitWords != eq.SplitWords)
            {
				return false;
			}
            if (JoinWords != eq.JoinWords)
            {
				return false;
			}
			return true;
		}
		
		/// <summary>
		/// Each flag becomes its own empty element with an Enabled attribute, matching the names
		/// ReadFromXML looks for.
		/// </summary>
		public void WriteToXML(XmlTextWriter writer) {
			writer.WriteStartElement("Split");
			writer.WriteAttributeString("Enabled", SplitWords.ToString());
			writer.WriteEndElement();
			
			writer.WriteStartElement("Join");
			writer.WriteAttributeString("Enabled", JoinWords.ToString());
			writer.WriteEndElement();
		}
		
		/// <summary>
		/// Updates config.SplitJoin in place and returns the same config; an element missing its
		/// Enabled attribute reads as false.
		/// </summary>
		public static PseudoMTConfiguration ReadFromXML(string outerXML, PseudoMTConfiguration config) {
			using (XmlReader reader = XmlReader.Create(new StringReader(outerXML))) {
				while (reader.Read()) {
					if (reader.NodeType == XmlNodeType.Element) {
						switch (reader.Name) {
							case "Split":
								config.SplitJoin.SplitWords = Convert.ToBoolean(reader["Enabled"]);
                                break;
							case "Join":
								config.SplitJoin.JoinWords = Convert.ToBoolean(reader["Enabled"]);
                                break;
						}
					}
				}
			}
			return config;
		}
	}
	
	/// <summary>
	/// Both flags default to false.
	/// </summary>
	public class ReversionSettings {
		public bool SpellWordsBackwards;
		public bool ReverseWordOrder;
		
		public ReversionSettings() {
			
		}

		public override bool Equals(object obj) {
			ReversionSettings eq = obj as ReversionSettings;
			if (eq == null) return false;
            if (SpellWordsBackwards != eq.SpellWordsBackwards)
            {
				return false;
			}
            if (ReverseWordOrder != eq.ReverseWordOrder)
            {
				return false;
			}
			return true;
		}
		
		/// <summary>
		/// Written in the same shape as SplitJoinSettings: one empty element per flag carrying an
		/// Enabled attribute.
		/// </summary>
		public void WriteToXML(XmlTextWriter writer) {
			writer.WriteStartElement("SpellWordsBackwards");
			writer.WriteAttributeString("Enabled", SpellWordsBackwards.ToString());
			writer.WriteEndElement();
			
			writer.WriteStartElement("ReverseWordOrder");
			writer.WriteAttributeString("Enabled", ReverseWordOrder.ToString());
			writer.WriteEndElement();
		}
		
		/// <summary>
		/// Updates config.Reverse in place and returns the same config object.
		/// </summary>
		public static PseudoMTConfiguration ReadFromXML(string outerXML, PseudoMTConfiguration config) {
			using (XmlReader reader = XmlReader.Create(new StringReader(outerXML))) {
				while (reader.Read()) {
					if (reader.NodeType == XmlNodeType.Element) {
						switch (reader.Name) {
							case "SpellWordsBackwards":
								config.Reverse.SpellWordsBackwards = Convert.ToBoolean(reader["Enabled"]);
                                break;
							case "ReverseWordOrder":
								config.Reverse.ReverseWordOrder = Convert.ToBoolean(reader["Enabled"]);
                                break;
						}
					}
				}
			}
			return config;
		}
	}
	
	/// <summary>
	/// Both character strings start empty.
	/// </summary>
	public class CustomReplacement {
		public bool SubstituteCharacters;
		public bool AvoidAccentedCharacters;
		public string SourceChars = "";
		public string TargetChars = "";
		
		public CustomReplacement() {
			
		}

		/// <summary>
		/// AvoidAccentedCharacters does not take part in the comparison.
		/// </summary>
		public override bool Equals(object obj) {
			CustomReplacement eq = obj as CustomReplacement;
			if (eq == null) return false;
            if (SubstituteCharacters != eq.SubstituteCharacters)
            {
				return false;
			}
            if (SourceChars != eq.SourceChars)
            {
				return false;
			}
            if (TargetChars != eq.TargetChars)
            {
				return false;
			}
			return true;
		}
		
		/// <summary>
		/// Both attributes must be written before the child elements start, because XmlTextWriter
		/// can only add attributes while the start tag is still open.
		/// </summary>
		public void WriteToXML(XmlTextWriter writer) {
			writer.WriteStartElement("SubstituteCharacters");
			writer.WriteAttributeString("Enabled", SubstituteCharacters.ToString());
            writer.WriteAttributeString("AvoidAccentedCharacters", AvoidAccentedCharacters.ToString());

			writer.WriteStartElement("SourceChars"); 
			writer.WriteString(SourceChars); 
			writer.WriteEndElement();			
			writer.WriteStartElement("TargetChars"); 
			writer.WriteString(TargetChars); 
			writer.WriteEndElement();
			
			// Closes SubstituteCharacters, so SourceChars and TargetChars end up nested inside it.
			writer.WriteEndElement();
		}
		
		/// <summary>
		/// The reader matches by name, so it finds the nested SourceChars and TargetChars elements
		/// as well as their parent. It updates config.CustomReplace in place.
		/// </summary>
		public static PseudoMTConfiguration ReadFromXML(string outerXML, PseudoMTConfiguration config) {
			using (XmlReader reader = XmlReader.Create(new StringReader(outerXML))) {
				while (reader.Read()) {
					if (reader.NodeType == XmlNodeType.Element) {
						switch (reader.Name) {
							case "SubstituteCharacters":
								config.CustomReplace.SubstituteCharacters = Convert.ToBoolean(reader["Enabled"]);
                                config.CustomReplace.AvoidAccentedCharacters = Convert.ToBoolean(reader["AvoidAccentedCharacters"]);
                                break;

							case "SourceChars":
								config.CustomReplace.SourceChars = reader.ReadString();
                                break;

							case "TargetChars":
								config.CustomReplace.TargetChars = reader.ReadString();
                                break;
						}
					}
				}
			}
			return config;
		}
	}

    /// <summary>
    /// By default a segment gets "#" at the start and "$" at the end.
    /// </summary>
    public class MarkPseuzensaDexdSegment
    {
        public bool AddToStartOfSegment = true;
        public string TextToAddToStart = "#";
        public bool AddToEndOfSegment = true;
        public string TextToAddToEnd = "$";
        public MarkPseuzensaDexdSegment() {
		}

		public override bool Equals(object obj) {
			MarkPseuzensaDexdSegment eq = obj as MarkPseuzensaDexdSegment;
			if (eq == null) return false;
            if (AddToEndOfSegment != eq.AddToEndOfSegment)
            {
				return false;
			}
            if (TextToAddToEnd != eq.TextToAddToEnd)
            {
				return false;
			}
            if (AddToStartOfSegment != eq.AddToStartOfSegment)
            {
				return false;
			}
            if (TextToAddToStart != eq.TextToAddToStart)
            {
				return false;
			}
			return true;
		}

		/// <summary>
		/// Each marker is one element that carries its flag as an attribute and its text as
		/// content.
		/// </summary>
		public void WriteToXML(XmlTextWriter writer) {
			writer.WriteStartElement("AddToStartOfSegment");
			writer.WriteAttributeString("Enabled", AddToStartOfSegment.ToString());
			writer.WriteString(TextToAddToStart);
			writer.WriteEndElement();

			writer.WriteStartElement("AddToEndOfSegment");
			writer.WriteAttributeString("Enabled", AddToEndOfSegment.ToString());
			writer.WriteString(TextToAddToEnd);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Updates config.MarkPseudoTransSeg in place and returns the same config object.
		/// </summary>
		public static PseudoMTConfiguration ReadFromXML(string outerXML, PseudoMTConfiguration config) {
			using (XmlReader reader = XmlReader.Create(new StringReader(outerXML))) {
				while (reader.Read()) {
					if (reader.NodeType == XmlNodeType.Element) {
						switch (reader.Name) {
							case "AddToStartOfSegment":
                                // The attribute must be read before ReadString, because ReadString
                                // moves the reader past the element and attribute lookups would no
                                // longer refer to it.
                                config.MarkPseudoTransSeg.AddToStartOfSegment = Convert.ToBoolean(reader["Enabled"]);
                                config.MarkPseudoTransSeg.TextToAddToStart = reader.ReadString();
                                break;
							case "AddToEndOfSegment":
								config.MarkPseudoTransSeg.AddToEndOfSegment = Convert.ToBoolean(reader["Enabled"]);
								config.MarkPseudoTransSeg.TextToAddToEnd = reader.ReadString();
                                break;
						}
					}
				}
			}
			return config;
		}
	}
}
