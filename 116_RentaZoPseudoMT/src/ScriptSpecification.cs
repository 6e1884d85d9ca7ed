/*
 * Holds one script's character set, a map from base characters to accented replacements, and a
 * sample text. Instances are created only by LoadScriptSpecs, which reads an embedded XML
 * resource. SaveScriptSpecs writes the same element shape to a file: a root carrying a Name
 * attribute, a Characters element, Accent elements with Key and Value attributes, and SampleText.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.IO;
using System.Reflection;

namespace RentaZo.PseudoMT {
	class ScriptSpecification {
		private string name;
		private List<char> characters;
		/// <summary>
		/// Maps a letter or digit to the characters that may replace it.
		/// </summary>
		private Dictionary<char, char[]> accents;
		string sampleText;

		public string Name {
			get {
				return this.name;
			}
		}

		public List<Char> Characters {
			get {
				return this.characters;
			}
		}

		public Dictionary<char, char[]> Accents {
			get {
				return this.accents;
			}
		}

		public string SampleText {
			get {
				return sampleText;
			}
			set {
				this.sampleText = value;
			}
		}

		/// <summary>
		/// Private, so instances come only from LoadScriptSpecs.
		/// </summary>
		private ScriptSpecification() {
			characters = new List<char>();
			accents = new Dictionary<char, char[]>();
		}

		public void SaveScriptSpecs(string path) {
			string filePath = path;
			using (XmlTextWriter xmlWriter = new XmlTextWriter(filePath, Encoding.UTF8)) {
				xmlWriter.Formatting = Formatting.Indented;
				xmlWriter.WriteStartElement("RentazoPseudoMTScriptSpecification");
				xmlWriter.WriteAttributeString("Name", this.Name);
				xmlWriter.WriteStartElement("Characters");
				//concat all characters to one string
				xmlWriter.WriteString(new string(this.characters.ToArray()));
				xmlWriter.WriteEndElement();
				xmlWriter.WriteStartElement("Accents");
				foreach (KeyValuePair<char, char[]> accent in this.Accents) {
					xmlWriter.WriteStartElement("Accent");
					// Each key is written as a one-character string; loading reads only its first
					// character.
					xmlWriter.WriteAttributeString("Key", accent.Key.ToString());
					xmlWriter.WriteAttributeString("Value", new string(accent.Value));
					xmlWriter.WriteEndElement();
				}
				//Accents end
				xmlWriter.WriteEndElement();
				xmlWriter.WriteStartElement("SampleText");
				xmlWriter.WriteString(SampleText);
				xmlWriter.WriteEndElement();
				//end RentazoPseudoMTScriptSpecification
				xmlWriter.WriteEndElement();
			}

		}

		public static ScriptSpecification LoadScriptSpecs(PseudoMTConfiguration.Script s) {
			// The embedded resource name is built from the enum name, e.g. Script.Greek gives
			// "RentaZo.PseudoMT.ScriptSpecifications.Greek.xml".
			string resourceName = String.Format("RentaZo.PseudoMT.ScriptSpecifications.{0}.xml", s.ToString());
			ScriptSpecification spec = new ScriptSpecification();

			using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName)) {
				using (XmlTextReader xmlReader = new XmlTextReader(stream)) {
					// Elements are handled as they are met in the stream, so their order is free
					// and unknown elements are ignored.
					while (xmlReader.Read()) {
						if (xmlReader.NodeType == XmlNodeType.Element) {
							switch (xmlReader.Name) {
								case "RentazoPseudoMTScriptSpecification":
									spec.name = (string)xmlReader["Name"];
									break;
								case "Characters":
									//add chars to characters list
									spec.characters.AddRange(xmlReader.ReadString());
									break;
								case "Accent":
									String accKey = Convert.ToString(xmlReader["Key"]);
									char key = accKey[0];
									char[] accValue = xmlReader["Value"].ToCharArray();
									//filter accents
									StringBuilder sb = new StringBuilder();
									// Control characters such as line breaks are stripped from the
									// replacement list.
									foreach (char c in accValue)
										if (!Char.IsControl(c))
											sb.Append(c);
									accValue = sb.ToString().ToCharArray();
									//save letter only if the key is a letter or digit
									if (Char.IsLetterOrDigit(key))
										spec.accents.Add(key, accValue);
									break;
								case "SampleText":
									spec.SampleText = xmlReader.ReadString();
									break;
								default:
									break;
							}
						}
					}

				}
			}

			return spec;
		}


	}
}
