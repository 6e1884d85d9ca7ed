using System;
using System.IO;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using System.Resources;
using System.Text;
using System.Text.RegularExpressions;
using System.Globalization;
using RentaZo.Common;



namespace RentaZo.Common.ResFx
{
	/// <summary>
	/// Summary description for TmxParserBase.
	/// </summary>
	public abstract class TmxParserBase
	{
		protected string tempName = Bridarix.Utils.TempPathHelper.GetTempFileNameC();

		protected string fileToImport;
		protected Stream sourceStream;
		protected string logFilePath;

		protected XmlTextReader reader;

		protected IProgressContext progressContext;

		protected string tmCreationTool;
		protected string tmOrigFormat;
		protected string tmName;
		protected string tmxSourceLang;

		protected int tmxMajorVersion;
		protected int tmxMinorVersion;

		protected string tmxMetaClient;
		protected string tmxMetaProject;
		protected string tmxMetaDomain;
		protected string tmxMetaSubject;
		protected string tmxMetaDescription;

		protected string tmxTargetLang;    // we store it, even if we do not use it anywhere ...

		/// <summary>
		/// Counts the number of entries in the TMX-file.
		/// Imports should be done with fast-bulk method
		/// if the TMX file countains more than 20000 entries.
		/// </summary>
		private int importedEntryCount = 0;

		/// <summary>
		/// Indicates if the TMX file should be imported with the fast-bulk method.
		/// </summary>
		public bool FastBulkMethodNeeded
		{
			get
			{
				return importedEntryCount > 20000;
			}
		}

		protected TmxParserBase( string fileToImport )
		{
			this.fileToImport = fileToImport;
		}

		protected TmxParserBase( Stream inputStream )
		{
			this.fileToImport = null;       // clear this, fileToImport will be set using the output of PrefilterTMXFromCam
			this.sourceStream = inputStream;
		}

		public void SetProgressContext( IProgressContext progressContext )
		{
			this.progressContext = progressContext;
		}

		/// <summary>
		/// Expects the reader to be positioned on the root tu-file element, since the version
		/// attribute is read from the current node. A missing version attribute would make Split
		/// throw; unparsable parts leave the version fields at zero.
		/// </summary>
		protected virtual void readTMX( bool onlyHeader )
		{
			bool alreadyRead = false;
			string version = reader.GetAttribute( "version" );
			string[] v = version.Split( '.' );
			for (int i = 0; i < v.Length; ++i)
			{
				if (i == 0)
				{
					Int32.TryParse( v[i], out tmxMajorVersion );
				}
				else if (i == 1)
				{
					Int32.TryParse( v[i], out tmxMinorVersion );
				}
				// ignore all the other parts of the version.
				if (i >= 2) break;
			}

			// Element handlers that call skip() leave the reader already on the next node, so
			// alreadyRead stops readElement from advancing a second time and losing a sibling.
			while (readElement( alreadyRead ))
			{
				if (progressContext.IsCancelled)
				{
					return;
				}
				alreadyRead = false;
				switch (reader.Name)
				{
					case "header":
						readHeader();
						break;
					case "body":
						// A header-only pass stops at body, so the potentially large list of
						// entries is never parsed.
						if (onlyHeader) return;
						readBody();
						break;
					default:
						skip();
						alreadyRead = true;
						break;
				}
			}
		}

		protected virtual void readHeader()
		{
			// read attributes
			tmxSourceLang = reader.GetAttribute( "srclang" );
			tmCreationTool = reader.GetAttribute( "creationtool" );
			tmOrigFormat = reader.GetAttribute( "o-tmf" );
			// end read attributes
			if (reader.IsEmptyElement) return;
			bool alreadyRead = false;
			while (readElement( alreadyRead ))
			{
				string propValue;
				if (progressContext.IsCancelled)
				{
					return;
				}
				alreadyRead = false;
				switch (reader.Name)
				{
					case "prop":
						propValue = reader.GetAttribute( "type" );
						// Empty props or props without a type have no text to read, so they are
						// skipped whole.
						if (reader.IsEmptyElement || propValue == null)
						{
							skip();
							alreadyRead = true;
							break;
						}
						switch (propValue.ToLowerInvariant())
						{
							case "name":
								// Moves onto the text node to read its value; the second Read
								// steps past it, and skip() below then finishes the element.
								reader.Read();
								tmName = reader.Value;
								if (reader.NodeType != XmlNodeType.EndElement) reader.Read();
								break;

							case "defclient":
								reader.Read();
								tmxMetaClient = reader.Value;
								if (reader.NodeType != XmlNodeType.EndElement) reader.Read();
								break;

							case "defproject":
								reader.Read();
								tmxMetaProject = reader.Value;
								if (reader.NodeType != XmlNodeType.EndElement) reader.Read();
								break;

							case "defdomain":
								reader.Read();
								tmxMetaDomain = reader.Value;
								if (reader.NodeType != XmlNodeType.EndElement) reader.Read();
								break;

							case "defsubject":
								reader.Read();
								tmxMetaSubject = reader.Value;
								if (reader.NodeType != XmlNodeType.EndElement) reader.Read();
								break;

							case "description":
								reader.Read();
								tmxMetaDescription = reader.Value;
								if (reader.NodeType != XmlNodeType.EndElement) reader.Read();
								break;

							case "targetlang":
								reader.Read();
								tmxTargetLang = reader.Value;
								if (reader.NodeType != XmlNodeType.EndElement) reader.Read();
								break;

							default:
								break;
						}
						skip();
						alreadyRead = true;
						break;
					case "note":
						//we do not support notes in properties here
						skip();
						alreadyRead = true;
						break;
					case "ude":
						skip();
						alreadyRead = true;
						break;
					default:
						break;
				}
			}
		}

		/// <summary>
		/// Only tu elements are handed to the derived class; any other child of body is skipped
		/// with its subtree.
		/// </summary>
		protected virtual void readBody()
		{
			bool alreadyRead = false;
			while (readElement( alreadyRead ))
			{
				if (progressContext.IsCancelled)
				{
					return;
				}
				alreadyRead = false;
				switch (reader.Name)
				{
					case "tu":
						readTU();
						break;
					default:
						skip();
						alreadyRead = true;
						break;
				}
			}
		}

		abstract protected void readTU();

		/// <summary>
		/// Read a tag. Return false if no more tags are there.
		/// </summary>
		protected virtual bool readElement( bool alreadyRead )
		{
			updateProgress( false );

			if (!alreadyRead)
			{
				reader.Read();
			}

			do
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						return true;
					case XmlNodeType.EndElement:
						return false;
				}
			}
			while (reader.Read());

			return false;
		}

		protected abstract void updateProgress( bool done = false );

		protected virtual void skip()
		{
			reader.Skip();
		}

		/// <summary>
		/// If the opening tag starting at tagStart is not closed within the line,
		/// additional characters are read from the StreamReader up to and including the closing bracket.
		/// Returns the line extended with the rest of the tag.
		/// </summary>
		private string ensureWholeTag( StreamReader tr, string line, int tagStart )
		{
			if (line.IndexOf( ">", tagStart ) != -1)
			{
				return line;
			}
			// scan the whole opening tag
			StringBuilder tag = new StringBuilder( line );
			tag.Append( '\n' );
			int c = tr.Read();
			while (c != -1)
			{
				tag.Append( (char)c );
				if (c == '>')
				{
					break;
				}
				c = tr.Read();
			}

			return tag.ToString();
		}

		/// <summary>
		/// Examine number and types of languages in the TMX.
		/// This information can be used to know which kind of import need
		/// to be done and also filter is needed.
		/// </summary>
		protected string[] parseLanguages()
		{
			importedEntryCount = 0;
			Hashtable langSet = new Hashtable();
			bool sourceLangDetected = false;
			#region Regex definitions
			//matches srclang="value" definitions
			Regex srcLangRegex = new Regex(@"srclang[ \t\n\r]*=[ \t\n\r]*[""']([^""']+)[""']");
			//matches :lang="value" and " lang="value" definitions
			Regex langRegex = new Regex(@"[ \t\n\r:]lang[ \t\n\r]*=[ \t\n\r]*[""']([^""']+)[""']");
			#endregion

			using (StreamReader tr = new StreamReader(File.OpenRead(tempName)))
			{
				string line;
				while ((line = tr.ReadLine()) != null)
				{
					if (progressContext.IsCancelled)
					{
						return null;
					}
					if (line.IndexOf("</tu>") != -1)
					{
						importedEntryCount++;
					}
					int tmpSegmStart = line.IndexOf("<tuv");
					if (tmpSegmStart != -1)
					{
						line = ensureWholeTag(tr, line, tmpSegmStart);
					}
					int tmpHeaderStart = line.IndexOf("<header");
					if (tmpHeaderStart != -1)
					{
						line = ensureWholeTag(tr, line, tmpHeaderStart);
					}
					if (tmpHeaderStart != -1 || tmpSegmStart != -1)
					{


						// Only the first srclang found counts, normally the one in the header.
						if (!sourceLangDetected)
						{
							Match m = srcLangRegex.Match(line);
							if (m != null && m.Groups.Count == 2)
							{
								string lang = m.Groups[1].Value;
								if (lang != null && lang != "")
								{
									// Only the keys are used; the Hashtable works as a set, so
									// repeated codes collapse.
									langSet[lang.ToLower(System.Globalization.CultureInfo.InvariantCulture)] = null;
									sourceLangDetected = true;
								}
							}
						}

						// The leading whitespace or colon in the pattern means both lang and xml:lang
						// match, but srclang does not.
						MatchCollection mCol = langRegex.Matches(line);
						foreach (Match m in mCol)
						{
							if (m.Groups.Count == 2)
							{
								string lang = m.Groups[1].Value;
								if (lang != null && lang != "")
								{
									langSet[lang.ToLower(System.Globalization.CultureInfo.InvariantCulture)] = null;
								}
							}
						}
					}
				}
			}
			ICollection cold = langSet.Keys;
			List<string> result = new List<string>(cold.Count);
			foreach (string s in cold)
			{
				result.Add(s);
			}
			result.Sort();
			return result.ToArray();
		}
	}
}
