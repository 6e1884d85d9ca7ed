/*
 * Holds the serializable settings for reading and writing text: import and export encodings, BOM
 * handling, line endings, paragraph separation and reference file paths. Encodings are picked by
 * name through a name-to-codepage table that is loaded lazily from an embedded resource set into
 * two parallel lists, kept sorted by name. Setting ImportEncodingString builds the encoding with
 * the current HasBom value, so HasBom has to be set before the name to take effect. ExportEncoding
 * falls back to the import encoding, and then to UTF-8, when it is unset. CopyData makes a deep
 * copy of another instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Runtime.Serialization;
using System.Text;
using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.RegexText
{
	[Serializable]
	public class GeneralSettings
	{
		private Encoding importEncoding = Encoding.UTF8;
		private string importEncodingName = Encoding.UTF8.EncodingName;
		/// <summary>
		/// When serialized data lacks this field, it keeps its default value, false, because field
		/// initializers do not run during deserialization.
		/// </summary>
		[OptionalField]
		private bool hasBom = true;
		private bool overrideImportCodepageFromBOM = true;
        private ParagraphSeparator paragraphSeparator = new ParagraphSeparator();
        private Encoding exportEncoding;
        private string exportEncodingName;
        private NewLineType newLineType;
        private List<string> referenceFilePaths = new List<string>();

		/// <summary>
		/// The encoding to be used to open the txt file.
		/// </summary>
		public Encoding ImportEncoding {
			get { return importEncoding; }
			set { importEncoding = value; }
        }

        public bool HasBom
        {
            get
            {
                return hasBom;
            }

            set
            {
                hasBom = value;
            }
        }

        public string ImportEncodingString {
			get { return importEncodingName; }
			set {
				// A name that is not in the table gives an index of -1, so the lookup throws here,
				// before the try, and the exception is not wrapped as a UserException.
				int codepage = getCodePage (value);
				try {
					// Both fields change only after the encoding is built, so a failure keeps the
					// previous encoding and name.
					this.importEncoding = EncodingHelper.GetEncoding (codepage, this.hasBom);
					this.importEncodingName = value;
				} catch (Exception e) {
                    throw new RentaZo.Common.UserException (ExceptionMessageSources.NotSet, "DocConverters.CodepageNotSupported", e);
                }
			}
		}

		public bool ImportEncodingIsSet {
			get { return importEncoding != null; }
		}

        /// <summary>
        /// If the BOM in the txt file prescribes a different codepage, 
        /// and this flag is checked (set to true),
        /// use the encoding prescribed the BOM to open the txt file.
        /// </summary>
        public bool OverrideImportCodepageFromBOM
        {
			get { return overrideImportCodepageFromBOM; }
			set { overrideImportCodepageFromBOM = value; }
		}

		public Encoding ExportEncoding {
			get {
				// With no export encoding set, this returns the import encoding, and UTF-8 when
				// that is also null.
				if (this.exportEncoding == null)
					return this.importEncoding ?? Encoding.UTF8;
				return this.exportEncoding;
			}
			set { this.exportEncoding = value; }
		}

		public string ExportEncodingString {
			get { return this.exportEncodingName; }
			set {
				// Clearing both fields makes ExportEncoding fall back to the import encoding.
				if (String.IsNullOrEmpty (value)) {
					this.exportEncoding = null;
					this.exportEncodingName = null;
					return;
				} else {
					int codepage = getCodePage (value);
					try {
						// Unlike import, this uses Encoding.GetEncoding directly, so HasBom has no
						// effect on the export encoding.
						this.exportEncoding = Encoding.GetEncoding (codepage);
						this.exportEncodingName = value;
					} catch (Exception e) {
                        throw new RentaZo.Common.UserException (ExceptionMessageSources.NotSet, "DocConverters.CodepageNotSupported", e);
                    }
				}
			}
		}

		public bool ExportEncodingIsSet {
			get { return exportEncoding != null; }
		}

		public NewLineType NewLineType {
			get { return newLineType; }
			set { newLineType = value; }
		}

		public ParagraphSeparator ParagraphSeparator {
			get { return paragraphSeparator; }
			set { paragraphSeparator = value; }
		}

		public List<string> ReferenceFilePaths {
			get { return referenceFilePaths; }
			set { referenceFilePaths = value; }
		}

		/// <summary>
		/// These are parallel lists: the encoding name at index i pairs with the codepage number
		/// string at the same index.
		/// </summary>
		ArrayList codePageKeys = new ArrayList();
		ArrayList codePageValues = new ArrayList();

		public ArrayList CodePageKeys {
			get { return codePageKeys; }
			set { codePageKeys = value; }
		}

		public ArrayList CodePageValues {
			get { return codePageValues; }
			set { codePageValues = value; }
		}

		/// <summary>
		/// The result holds all keys followed by all values, so with n entries, index i is a name
		/// and i+n is its codepage. Clearing first keeps repeated calls from adding duplicates.
		/// </summary>
		public ArrayList GenerateCodePages()
		{
			codePageKeys.Clear();
			codePageValues.Clear();

			ResourceManager rm = new ResourceManager ("RentaZo.DocConverters.RegexText.CodePages", Assembly.GetExecutingAssembly ());
			// The empty name selects the invariant culture, and tryParents true lets the lookup
			// fall back to neutral resources.
			CultureInfo info = new CultureInfo("");
			ResourceSet rs = rm.GetResourceSet(info, true, true);
			IDictionaryEnumerator e = rs.GetEnumerator();

			while (e.MoveNext()) {
				insertCodePageSorted (e.Key, e.Value);
			}
			rs.Close ();

			ArrayList list = new ArrayList();
			for (int i = 0; i < codePageKeys.Count; i++) {
				list.Add (codePageKeys [i]);
			}
			for (int i = 0; i < codePageValues.Count; i++) {
				list.Add (codePageValues [i]);
			}
			return list;
		}

		private int getCodePage (string value)
		{
			// The table is filled on first use, so lookups work before GenerateCodePages has been
			// called.
			if (codePageKeys.Count == 0) {
				GenerateCodePages ();
			}
			int index = this.codePageKeys.IndexOf (value);
			string codepage = (string)codePageValues [index];
			int CodePage = Convert.ToInt32 (codepage);
			return CodePage;
		}

		/// <summary>
		/// This is an insertion sort: the key goes before the first existing key that compares
		/// greater, and equal keys land after the existing ones. For example, inserting "B" into
		/// ["A","C"] stops at i=1.
		/// </summary>
		internal void insertCodePageSorted (object key, object val)
		{
			if (codePageKeys.Count == 0) {
				codePageKeys.Add ((string)key);
				codePageValues.Add ((string)val);
				return;
			}
			int i = 0;
			for (; i < codePageKeys.Count; i++) {
				if (((string)codePageKeys [i]).CompareTo ((string)key) > 0) {
					break;
				}
			}
			codePageKeys.Insert (i, (string)key);
			codePageValues.Insert (i, (string)val);
		}

		/// <summary>
		/// The copy shares no list, encoding or separator object with orig, and null lists stay
		/// null.
		/// </summary>
		internal void CopyData (GeneralSettings orig)
		{
			if (orig.codePageKeys != null)
				this.codePageKeys = new ArrayList (orig.codePageKeys);
			else
				this.codePageKeys = null;
			if (orig.codePageValues != null)
				this.codePageValues = new ArrayList (orig.codePageValues);
			else
				this.codePageValues = null;
			if (orig.exportEncoding != null)
				this.exportEncoding = System.Text.Encoding.GetEncoding (orig.exportEncoding.CodePage);
			else
				this.exportEncoding = null;
			this.exportEncodingName = orig.exportEncodingName;
			this.hasBom = orig.hasBom;
			this.importEncoding = EncodingHelper.GetEncoding (orig.importEncoding);
			this.importEncodingName = orig.importEncodingName;
			this.newLineType = orig.newLineType;
			this.overrideImportCodepageFromBOM = orig.overrideImportCodepageFromBOM;
			// A fresh separator keeps later edits to the copy from reaching the original.
			this.paragraphSeparator = new ParagraphSeparator ();
			this.paragraphSeparator.CopyData (orig.paragraphSeparator);
			if (orig.referenceFilePaths != null)
				this.referenceFilePaths = new List<string> (orig.referenceFilePaths);
			else
				this.referenceFilePaths = null;
		}
	}
}
