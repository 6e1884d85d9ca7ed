/*
 * Holds the editor's user preferences (fonts, text and tag colours, proofing toggles, alternating
 * row colours, lookup hit order and disabled hit types) as one process-wide object that is read
 * from and written to an XML file under the user's application data folder. Instance loads the
 * file for the current colour scheme on first use, or builds and saves defaults when nothing
 * loads. Almost every property setter calls Save, which writes the whole object back at once. A
 * static flag stops those saves while the file is being deserialized or defaults are being reset.
 * Hit lists are kept twice: as comma-separated strings that are serialized, and as lazily parsed
 * lists that are not.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Bridarix.Utils;
using Bridarix.Utils.Application;
using RentaZo.Common;
using RentaZo.Common.Application;
using DesignHelper = RentaZo.Common.DesignHelper;

namespace RentaZo.Controls.Application.UserSettings
{
	/// <summary>
	/// Contains option info for the editor configuration dialog.
	/// </summary>
	public class EditboxOptions
	{
		private static EditboxOptions instance;
		private static readonly object syncRoot = new object();

		/// <summary>
		/// Each colour scheme has its own file, so default and inverted schemes keep separate
		/// settings; ConfigPath picks one of these two paths.
		/// </summary>
		private static readonly string defaultThemeConfigPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + AppDefines.ClientAppDirName + "\\Preferences-editor.xml";
		private static readonly string invertedThemeConfigPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + AppDefines.ClientAppDirName + "\\Preferences-editor-inverted.xml";

		/// <summary>
		/// XmlAnyElement collects elements in the file that match no member here, so they are kept
		/// and written back on the next Save.
		/// </summary>
		[XmlAnyElement]
		public System.Xml.XmlElement[] __forwardCompatibleElements;

		/// <summary>
		/// Shared by all instances: true while loadData deserializes or ResetDefaults runs, so
		/// setters invoked during that time do not write a half-built object to disk.
		/// </summary>
		[XmlIgnore]
		private static bool justBeingInitialised = false;

		public ExtendedAppearanceOptions ExtendedAppearanceOptions40 = new ExtendedAppearanceOptions();

		#region Editor text attribute colors

		private static Color DefTextColorArgb = Color.Black;
		private static Color DefTagColorArgb = Color.Purple;
		private static Color DefITagFillColor = Color.FromArgb(150, 160, 195);
		[XmlIgnore]
		public static Color DefSpecialITagFillColor = Color.FromArgb(200, 80, 80);
		private static Color DefITagTextColor = Color.White;
		#endregion

		#region Fonts

		/// <summary>
		/// Colours are persisted as ARGB integers in public fields; the Color properties further
		/// down are XmlIgnore wrappers that convert on each get and set.
		/// </summary>
		public int iTextColorArgb = DefTextColorArgb.ToArgb();
		public int iTagColorArgb = DefTagColorArgb.ToArgb();
		public int iITagFillColor = DefITagFillColor.ToArgb();
		public int iSpecialITagFillColor = DefSpecialITagFillColor.ToArgb();
		public int iITagTextColorArgb = DefITagTextColor.ToArgb();

		private static string DefEditorFontFamilyAlfa = "Tahoma";
		private static string DefEditorFontFamilyChinese = "SimSun";
		private static string DefEditorFontFamilyJapanese = "MS UI Gothic";
		private static string DefEditorFontFamilyKorean = "Batang";
		public string EditorFontFamilyDevanagari = null;
		public string EditorFontFamilyTamil = null;
		public string EditorFontFamilyBengali = null;
		public string EditorFontFamilyTelugu = null;
		public string EditorFontFamilyKannada = null;

		private static float DefEditorFontSizeAlfa = 10.0f;
		private static float DefEditorFontSizeCcjk = 11.0f;
		private static float DefResultsFontSizeAlfa = 9.0f;
		private static float DefResultsFontSizeCcjk = 10.0f;
		private static float DefCompareFontSizeAlfa = 9.0f;
		private static float DefCompareFontSizeCcjk = 10.0f;

		private string editorFontFamilyAlfa = DefEditorFontFamilyAlfa;
		private string editorFontFamilyChinese = DefEditorFontFamilyChinese;
		private string editorFontFamilyJapanese = DefEditorFontFamilyJapanese;
		private string editorFontFamilyKorean = DefEditorFontFamilyKorean;
		private float editorFontSizeAlfa = DefEditorFontSizeAlfa;
		private float editorFontSizeCcjk = DefEditorFontSizeCcjk;

		private float resultsFontSizeAlfa = DefResultsFontSizeAlfa;
		private float resultsFontSizeCcjk = DefResultsFontSizeCcjk;
		private float compareFontSizeAlfa = DefCompareFontSizeAlfa;
		private float compareFontSizeCcjk = DefCompareFontSizeCcjk;

		#endregion

		#region Other

		private static bool DefShowNonPrintingCharacters = false;

		private bool showNonPrintingCharacters = DefShowNonPrintingCharacters;
		private bool smartQuotesEnabled = true;
		private bool twoCaps = true;
		private bool firstLetterOfTarget = true;
		private bool firstLetterOnlyIfSource = true;
		private bool wrongCapsLock = true;

		private InlineTagShowState inlineTagShowState = InlineTagShowState.Medium;
		private bool highlightCurrentCell = true;

		#endregion

		#region Zebra rows

		public enum AlternatingRowModeEnum
		{
			None,
			Fixed,
			Opacity
		}

		[XmlIgnore]
		public static EditboxOptions.AlternatingRowModeEnum DefAlternatingRowMode = EditboxOptions.AlternatingRowModeEnum.None;

		[XmlIgnore]
		public static Color DefAlternatingRowsFixedColor = Color.FromArgb(248, 248, 248);

		[XmlIgnore]
		public static Color DefAlternatingRowsOpacityColor = Color.Black;

		[XmlIgnore]
		public static int DefAlternatingRowsOpacity = 8;

		public EditboxOptions.AlternatingRowModeEnum alternatingRowMode = EditboxOptions.DefAlternatingRowMode;     // notice that this cannot be a property because of the serialization

		public int iAlternatingRowsFixedColor = EditboxOptions.DefAlternatingRowsFixedColor.ToArgb();

		public int iAlternatingRowsOpacityColor = EditboxOptions.DefAlternatingRowsOpacityColor.ToArgb();

		public int alternatingRowsOpacity = EditboxOptions.DefAlternatingRowsOpacity;

		#endregion Zebra

		#region Hit order and disabled hit types

		/// <summary>
		/// Eight entries; HitOrderExList replaces any stored order whose length differs from this
		/// count with a copy of this list.
		/// </summary>
		private static readonly List<HitOrderEnumEx> DefHitOrder = new List<HitOrderEnumEx>(
			new[]
			{
				HitOrderEnumEx.ManualMT,

				HitOrderEnumEx.TM,
				HitOrderEnumEx.TB,
				HitOrderEnumEx.NonTranslatable,
				HitOrderEnumEx.VeldeViklation,
				HitOrderEnumEx.FragAss,
				HitOrderEnumEx.MT,
				
				HitOrderEnumEx.LSC

			});

		#endregion Hit order and disabled hit types

		/// <summary>
		/// XmlSerializer needs a public parameterless constructor; all defaults come from the field
		/// initializers.
		/// </summary>
		public EditboxOptions()
		{
		}

		#region Editor text attribute color proeprties

		[XmlIgnore]
		public Color TextColorArgb
		{
			get { return Color.FromArgb(iTextColorArgb); }
			// Every colour setter stores the ARGB value and then writes the file immediately.
			set { iTextColorArgb = value.ToArgb(); Save(); }
		}

		[XmlIgnore]
		public Color TagColorArgb
		{
			get { return Color.FromArgb(iTagColorArgb); }
			set { iTagColorArgb = value.ToArgb(); Save(); }
		}

		[XmlIgnore]
		public Color ITagFillColor
		{
			get { return Color.FromArgb(iITagFillColor); }
			set { iITagFillColor = value.ToArgb(); Save(); }
		}

		[XmlIgnore]
		public Color SpecialITagFillColor
		{
			get { return Color.FromArgb(iSpecialITagFillColor); }
			set { iSpecialITagFillColor = value.ToArgb(); Save(); }
		}

		[XmlIgnore]
		public Color ITagTextColor
		{
			get { return Color.FromArgb(iITagTextColorArgb); }
			set { iITagTextColorArgb = value.ToArgb(); Save(); }
		}
		#endregion

		#region Font properties

		public string EditorFontFamilyAlfa
		{
			get { return editorFontFamilyAlfa; }
			// Null or empty input restores the default family, e.g. "" becomes "Tahoma", so the
			// stored family is never empty; the same rule applies to the Chinese, Japanese and
			// Korean setters below.
			set
			{
				if (string.IsNullOrEmpty(value))
				{
					editorFontFamilyAlfa = DefEditorFontFamilyAlfa;
				}
				else
				{
					editorFontFamilyAlfa = value;
				}

				Save();
			}
		}

		public string EditorFontFamilyChinese
		{
			get { return editorFontFamilyChinese; }
			set
			{
				if (string.IsNullOrEmpty(value))
				{
					editorFontFamilyChinese = DefEditorFontFamilyChinese;
				}
				else
				{
					editorFontFamilyChinese = value;
				}

				Save();
			}
		}

		public string EditorFontFamilyJapanese
		{
			get { return editorFontFamilyJapanese; }
			set
			{
				if (string.IsNullOrEmpty(value))
				{
					editorFontFamilyJapanese = DefEditorFontFamilyJapanese;
				}
				else
				{
					editorFontFamilyJapanese = value;
				}

				Save();
			}
		}

		public string EditorFontFamilyKorean
		{
			get { return editorFontFamilyKorean; }
			set
			{
				if (string.IsNullOrEmpty(value))
				{
					editorFontFamilyKorean = DefEditorFontFamilyKorean;
				}
				else
				{
					editorFontFamilyKorean = value;
				}

				Save();
			}
		}

		#region other fonts related

		public EditorFonts OtherFonts = new EditorFonts();

		/// <summary>
		/// Writes the file only when SetFontFamily reports true.
		/// </summary>
		public void SetOtherFontFamily(string script, string ffamily)
		{
			if(OtherFonts.SetFontFamily(script, ffamily))
				Save();
		}

		/// <summary>
		/// Pairs with RestoreOtherFontsTemp, which restores the fonts held here and then saves.
		/// </summary>
		public void SaveOtherFontsTemp()
		{
			if (OtherFonts != null)
				OtherFonts.SaveFontsTemp();
		}
		public void RestoreOtherFontsTemp()
		{
			if (OtherFonts != null)
				OtherFonts.RestoreFontsTemp();
			// Runs even when OtherFonts is null.
			Save();
		}

		/// <summary>
		/// When OtherFonts has no font for the language code, or returns an empty one, the
		/// Latin-script editor family is used instead.
		/// </summary>
		public string LangCodeToFont(string langCode)
		{
			string font = OtherFonts.LangCodeToFont(langCode);
			if (string.IsNullOrEmpty(font))
				font = EditorFontFamilyAlfa;
			return font;
		}
		#endregion other fonts related
		public float EditorFontSizeAlfa
		{
			get { return editorFontSizeAlfa; }
			set
			{
				// Font size setters accept any value without range checks and save straight away.
				editorFontSizeAlfa = value;

				Save();
			}
		}

		public float EditorFontSizeCcjk
		{
			get { return editorFontSizeCcjk; }
			set
			{
				editorFontSizeCcjk = value;

				Save();
			}
		}

		public float ResultsFontSizeAlfa
		{
			get { return resultsFontSizeAlfa; }
			set
			{
				resultsFontSizeAlfa = value;

				Save();
			}
		}

		public float ResultsFontSizeCcjk
		{
			get { return resultsFontSizeCcjk; }
			set
			{
				resultsFontSizeCcjk = value;

				Save();
			}
		}

		public float CompareFontSizeAlfa
		{
			get { return compareFontSizeAlfa; }
			set
			{
				compareFontSizeAlfa = value;

				Save();
			}
		}

		public float CompareFontSizeCcjk
		{
			get { return compareFontSizeCcjk; }
			set
			{
				compareFontSizeCcjk = value;

				Save();
			}
		}

		#endregion

		#region Other properties

		public bool ShowNonPrintingCharacters
		{
			get { return showNonPrintingCharacters; }
			set
			{
				// Unlike the other setters, this one writes the file only when the value actually
				// changes.
				bool changed = showNonPrintingCharacters != value;

				showNonPrintingCharacters = value;

				if (changed)
				{
					Save();
				}
			}
		}

		public bool SmartQuotesEnabled
		{
			get { return smartQuotesEnabled; }
			set
			{
				smartQuotesEnabled = value;

				Save();
			}
		}

		public bool TwoCaps
		{
			get { return twoCaps; }
			set
			{
				twoCaps = value;

				Save();
			}
		}

		public bool FirstLetterOfTarget
		{
			get { return firstLetterOfTarget; }
			set
			{
				firstLetterOfTarget = value;

				Save();
			}
		}

		public bool FirstLetterOnlyIfSource
		{
			get { return firstLetterOnlyIfSource; }
			set
			{
				firstLetterOnlyIfSource = value;

				Save();
			}
		}

		public bool WrongCapsLock
		{
			get { return wrongCapsLock; }
			set
			{
				wrongCapsLock = value;

				Save();
			}
		}

		#endregion

		#region Hit order and disabled hit types
		/// <summary>
		/// Older stored order; it is read only as a fallback when HitOrderEx cannot be parsed.
		/// </summary>
		public List<HitOrderEnum> HitOrder
		{
			get { return hitOrder; }
			set
			{
				hitOrder = value;

				Save();
			}
		}

		/// <summary>
		/// Built once from HitOrderEx and cached; later reads return the cached list until the
		/// setter replaces it.
		/// </summary>
		[XmlIgnore]
		public List<HitOrderEnumEx> HitOrderExList
		{
			get
			{
				if (hitOrderExList == null)
				{
					try
					{
						hitOrderExList = new List<HitOrderEnumEx>();
						// An empty HitOrderEx is not null, so it reaches Split, which yields one
						// empty part; Int32.Parse then throws and control passes to the catch
						// block.
						if (HitOrderEx != null)
						{
							foreach (var part in HitOrderEx.Split(new char[] { ',' }))
							{
								int current = Int32.Parse(part);
								hitOrderExList.Add((HitOrderEnumEx)current);
							}
						}
					}
					catch (Exception)
					{
						// Falls back to the older HitOrder list only when there is one. An unknown
						// HitOrderEnum value throws ArgumentOutOfRangeException from here.
						if (HitOrder != null)
							fillHitOrderExListFromHitOrder();
					}

					// Applied after the parse and after the fallback, so a list of the wrong
					// length always becomes the default order and its string form is rebuilt. A
					// legacy HitOrder of TM, TB, ForbiddenTerm, VeldeViklation, FragAssMT and LSC
					// expands to 8 entries and passes this check.
					if (hitOrderExList.Count != DefHitOrder.Count)
					{
						hitOrderExList = new List<HitOrderEnumEx>(DefHitOrder);
						fillHitOrderExString();
					}
				}

				return hitOrderExList;
			}
			set
			{
				// The list is stored as given, with no length check; the string form is rebuilt
				// and saved.
				hitOrderExList = value;
				fillHitOrderExString();

				Save();
			}
		}

		[XmlIgnore]
		public List<HitOrderEnumEx> DisabledHitTypesList
		{
			get
			{
				if (disabledHitTypesList == null)
				{
					// Null or empty string means no hit type is disabled.
					if (string.IsNullOrEmpty(DisabledHitTypes))
					{
						disabledHitTypesList = new List<HitOrderEnumEx>();
					}
					else
					{
						try
						{
							disabledHitTypesList = new List<HitOrderEnumEx>();
							foreach (var part in DisabledHitTypes.Split(new char[] { ',' }))
							{
								int current = Int32.Parse(part);
								disabledHitTypesList.Add((HitOrderEnumEx)current);
							}
						}
						catch (Exception)
						{
							// Any malformed part discards everything parsed so far, leaving no
							// type disabled.
							disabledHitTypesList = new List<HitOrderEnumEx>();
						}
					}
				}

				return disabledHitTypesList;
			}
			set
			{
				// The string form is rebuilt before Save, since only the string is serialized.
				disabledHitTypesList = value;
				fillDisabledHitTypesString();
				Save();
			}
		}

		#region Hit order and disabled hit type strings
		/// <summary>
		/// Writes each value followed by a comma and then drops the final comma, e.g. values 3 and
		/// 5 give "3,5," and then "3,5". An empty list is handled first because removing a
		/// character from an empty builder would throw.
		/// </summary>
		private void fillHitOrderExString()
		{
			if (hitOrderExList.Count == 0)
			{
				HitOrderEx = "";
				return;
			}

			var builder = new StringBuilder();
			foreach (var type in hitOrderExList)
			{
				builder.AppendFormat("{0},", (int)type);
			}

			builder.Remove(builder.Length - 1, 1);
			HitOrderEx = builder.ToString();
		}

		/// <summary>
		/// Converts the older order into the extended one: each old value maps to one new value,
		/// except FragAssMT, which expands to FragAss, MT and ManualMT in that order. Any other
		/// value throws ArgumentOutOfRangeException.
		/// </summary>
		private void fillHitOrderExListFromHitOrder()
		{
			hitOrderExList.Clear();
			foreach (var type in HitOrder)
			{
				switch (type)
				{
					case HitOrderEnum.TM:
						hitOrderExList.Add(HitOrderEnumEx.TM);
						break;
					case HitOrderEnum.TB:
						hitOrderExList.Add(HitOrderEnumEx.TB);
						break;
					case HitOrderEnum.ForbiddenTerm:
						hitOrderExList.Add(HitOrderEnumEx.NonTranslatable);
						break;
					case HitOrderEnum.VeldeViklation:
						hitOrderExList.Add(HitOrderEnumEx.VeldeViklation);
						break;
					case HitOrderEnum.FragAssMT:
						hitOrderExList.Add(HitOrderEnumEx.FragAss);
						hitOrderExList.Add(HitOrderEnumEx.MT);
						hitOrderExList.Add(HitOrderEnumEx.ManualMT);
						break;
					case HitOrderEnum.LSC:
						hitOrderExList.Add(HitOrderEnumEx.LSC);
						break;
					default:
						throw new ArgumentOutOfRangeException();
				}
			}

			fillHitOrderExString();
		}

		/// <summary>
		/// Same format as fillHitOrderExString; an empty list gives an empty string because the
		/// trailing comma is removed only when something was written.
		/// </summary>
		private void fillDisabledHitTypesString()
		{
			StringBuilder builder = new StringBuilder();
			foreach (HitOrderEnumEx type in disabledHitTypesList)
			{
				builder.AppendFormat("{0},", (int)type);
			}

			if (builder.Length > 0)
			{
				builder.Remove(builder.Length - 1, 1);
			}

			DisabledHitTypes = builder.ToString();
		}
		#endregion

		#endregion

		/// <summary>
		/// Uses the file when it loads; otherwise resets to defaults and saves so a file exists
		/// afterwards.
		/// </summary>
		private static EditboxOptions createInstance()
		{
			EditboxOptions newOptions = loadData();
			if (newOptions == null)
			{
				newOptions = new EditboxOptions();
				newOptions.doResetDefaults();
				newOptions.Save();
			}

			// Hands this object's Save to the nested appearance options as their SaveData
			// delegate, so their changes can be persisted through the same file.
			newOptions.ExtendedAppearanceOptions40.SaveData = newOptions.Save;

			return newOptions;
		}

		/// <summary>
		/// Double-checked locking: the unlocked null test avoids taking the lock once the instance
		/// exists, and the second test inside the lock stops two threads from each creating one.
		/// </summary>
		public static EditboxOptions Instance
		{
			get
			{
				if (instance == null)
				{
					lock (syncRoot)
					{
						if (instance == null)
							instance = createInstance();
					}
				}
				return instance;
			}
		}

		public static string ConfigPath
		{
			get
			{
				// Any scheme other than Inverted uses the default file.
				if (UIColorSchemeManager.UIColorScheme != UIColorScheme.Inverted)
				{
					return defaultThemeConfigPath;
				}
				else
				{
					return invertedThemeConfigPath;
				}
			}
		}

		/// <summary>
		/// Serializes the entire object, not only the changed value, to the file for the current
		/// scheme.
		/// </summary>
		public void Save()
		{
			// In the designer no file is ever written.
			if (DesignHelper.IsDesigning())
				return;

			if (justBeingInitialised)
				return;

			string path = ConfigPath;

			try
			{
				SerializationHelper.SerializeXML(this, path);
			}
			catch (Exception ex)
			{
				
				// Save errors are not rethrown; they are wrapped with a localized message and
				// passed to the application's exception handler.
				string message = RentaZoResourceManager.Instance.GetString("Common.UserApplicationData.Save");
				RentazoAppException nex = new RentazoAppException(message, ex);
				Bridarix.Utils.Application.ExceptionHandler.Instance.ProcessException(nex, true);
			}
		}

		/// <summary>
		/// Returns null when the file is missing or cannot be deserialized, and createInstance then
		/// builds defaults. Setting justBeingInitialised around deserialization matters because
		/// XmlSerializer assigns public properties such as EditorFontFamilyAlfa through their
		/// setters, each of which calls Save.
		/// </summary>
		private static EditboxOptions loadData()
		{
			if (DesignHelper.IsDesigning())
				return new EditboxOptions();

			justBeingInitialised = true;
			EditboxOptions myData = null;

			string path = ConfigPath;

			if (SafeSaveLoadFileStream.FileExists(path))
			{
				myData = SerializationHelper.DeserializeXMLFallbackToNullOnError<EditboxOptions>(path);
			}

			justBeingInitialised = false;

			return myData;
		}

		#region Hit order and disabled hit types
		/// <summary>
		/// HitOrderExList as string list.
		/// </summary>
		public string HitOrderEx = "";
		/// <summary>
		/// Parsed cache of HitOrderEx, filled on first read of HitOrderExList.
		/// </summary>
		private List<HitOrderEnumEx> hitOrderExList;

		/// <summary>
		/// Disabled hit types as string list.
		/// </summary>
		public string DisabledHitTypes = "";
		/// <summary>
		/// Parsed cache of DisabledHitTypes, filled on first read of DisabledHitTypesList.
		/// </summary>
		private List<HitOrderEnumEx> disabledHitTypesList;
		private List<HitOrderEnum> hitOrder;

		#endregion


		#region Other properties
		private const double invFactor = -0.8;
		private const double addFactor = +0.9;
		public InlineTagShowState InlineTagShowState
		{
			get { return inlineTagShowState; }
			set
			{
				inlineTagShowState = value;

				Save();
			}
		}

		public bool HighlightCurrentCell
		{
			get { return highlightCurrentCell; }
			set
			{
				highlightCurrentCell = value;

				Save();
			}
		}
		#endregion // Other properties

		#region Do reset default

		/// <summary>
		/// Assigns backing fields directly, but AlternatingRowMode and AlternatingRowsOpacity go
		/// through setters that call Save, so whether those calls write depends on the caller
		/// having set justBeingInitialised.
		/// </summary>
		private void doResetDefaults()
		{
			editorFontFamilyAlfa = DefEditorFontFamilyAlfa;
			editorFontSizeAlfa = DefEditorFontSizeAlfa;
			editorFontFamilyChinese = DefEditorFontFamilyChinese;
			editorFontFamilyJapanese = DefEditorFontFamilyJapanese;
			editorFontFamilyKorean = DefEditorFontFamilyKorean;
			editorFontSizeCcjk = DefEditorFontSizeCcjk;
			OtherFonts.ResetDefaults();
			resultsFontSizeAlfa = DefResultsFontSizeAlfa;
			resultsFontSizeCcjk = DefResultsFontSizeCcjk;
			compareFontSizeAlfa = DefCompareFontSizeAlfa;
			compareFontSizeCcjk = DefCompareFontSizeCcjk;
			iTextColorArgb = DefTextColorArgb.ToArgb();
			iTagColorArgb = DefTagColorArgb.ToArgb();
			iSpecialITagFillColor = DefSpecialITagFillColor.ToArgb();
			showNonPrintingCharacters = DefShowNonPrintingCharacters;
			highlightCurrentCell = true;
			AlternatingRowMode = DefAlternatingRowMode;
			iAlternatingRowsFixedColor = DefAlternatingRowsFixedColor.ToArgb();
			iAlternatingRowsOpacityColor = DefAlternatingRowsOpacityColor.ToArgb();
			AlternatingRowsOpacity = DefAlternatingRowsOpacity;

			// A fresh copy, so later edits to the list cannot change DefHitOrder.
			hitOrderExList = new List<HitOrderEnumEx>(DefHitOrder);
			fillHitOrderExString();

			disabledHitTypesList = new List<HitOrderEnumEx>();
			fillDisabledHitTypesString();

			ExtendedAppearanceOptions40.ResetDefaults();
		}

		/// <summary>
		/// Grid colours are passed through GetSchemeAwareColor, so in a non-default scheme the
		/// reset values are inverted versions of the defaults. This method has no final Save; the
		/// AlternatingRowMode and AlternatingRowsOpacity setters inside it call Save.
		/// </summary>
		public void ResetGridSettings()
		{
			editorFontFamilyAlfa = DefEditorFontFamilyAlfa;
			editorFontSizeAlfa = DefEditorFontSizeAlfa;
			editorFontFamilyChinese = DefEditorFontFamilyChinese;
			editorFontFamilyJapanese = DefEditorFontFamilyJapanese;
			editorFontFamilyKorean = DefEditorFontFamilyKorean;
			editorFontSizeCcjk = DefEditorFontSizeCcjk;
			iTextColorArgb = DefTextColorArgb.ToArgb();
			iTagColorArgb = GetSchemeAwareColor(DefTagColorArgb).ToArgb();
			iSpecialITagFillColor = GetSchemeAwareColor(DefSpecialITagFillColor).ToArgb();
			iITagTextColorArgb = GetSchemeAwareColor(DefITagTextColor).ToArgb();
			iITagFillColor = GetSchemeAwareColor(DefITagFillColor).ToArgb();
			highlightCurrentCell = true;
			AlternatingRowMode = DefAlternatingRowMode;
			iAlternatingRowsFixedColor = DefAlternatingRowsFixedColor.ToArgb();
			iAlternatingRowsOpacityColor = DefAlternatingRowsOpacityColor.ToArgb();
			AlternatingRowsOpacity = DefAlternatingRowsOpacity;

			ExtendedAppearanceOptions40.ResetGridSettings();
		}

		/// <summary>
		/// Resets result and compare font sizes, the hit order and the disabled hit types; it
		/// assigns fields only and calls no Save itself.
		/// </summary>
		public void ResetLookupResultsSettings()
		{
			resultsFontSizeAlfa = DefResultsFontSizeAlfa;
			resultsFontSizeCcjk = DefResultsFontSizeCcjk;
			compareFontSizeAlfa = DefCompareFontSizeAlfa;
			compareFontSizeCcjk = DefCompareFontSizeCcjk;

			hitOrderExList = new List<HitOrderEnumEx>(DefHitOrder);
			fillHitOrderExString();

			disabledHitTypesList = new List<HitOrderEnumEx>();
			fillDisabledHitTypesString();

			ExtendedAppearanceOptions40.ResetLookupResultsSettings();
		}

		/// <summary>
		/// In the Default scheme the colour is returned unchanged; in every other scheme
		/// InvertedColorsHelper converts it.
		/// </summary>
		private Color GetSchemeAwareColor(Color color)
		{
			return UIColorSchemeManager.UIColorScheme == UIColorScheme.Default ? color :
				InvertedColorsHelper.ToInvertedColor(color);
		}

		public void ResetTrackedChangesSettings()
		{
			ExtendedAppearanceOptions40.ResetTrackedChangesSettings();
		}

		/// <summary>
		/// The flag suppresses saves from setters called inside doResetDefaults, so the file is
		/// written once, after all values are reset.
		/// </summary>
		public void ResetDefaults()
		{
			justBeingInitialised = true;
			doResetDefaults();
			justBeingInitialised = false;
			Save();
		}
		#endregion // Do reset default

		/// <summary>
		/// Replaces the shared instance with one loaded from the file at the current ConfigPath, so
		/// after a scheme change the other file is read. References held to the old object are not
		/// updated.
		/// </summary>
		internal void RecreateInstance()
		{
			lock (syncRoot)
			{
				instance = createInstance();
			}
		}

		#region AlternatingRows

		/// <summary>
		/// XmlIgnore here because the public alternatingRowMode field is what gets serialized; the
		/// setter writes the file on every assignment.
		/// </summary>
		[XmlIgnore]
		public EditboxOptions.AlternatingRowModeEnum AlternatingRowMode
		{
			get
			{
				return this.alternatingRowMode;
			}
			set
			{
				this.alternatingRowMode = value;
				this.Save();
			}
		}

		[XmlIgnore]
		public Color AlternatingRowsFixedColor
		{
			get
			{
				return Color.FromArgb(this.iAlternatingRowsFixedColor);
			}
			set
			{
				this.iAlternatingRowsFixedColor = value.ToArgb();
				this.Save();
			}
		}

		[XmlIgnore]
		public Color AlternatingRowsOpacityColor
		{
			get
			{
				return Color.FromArgb(this.iAlternatingRowsOpacityColor);
			}
			set
			{
				this.iAlternatingRowsOpacityColor = value.ToArgb();
				this.Save();
			}
		}

		/// <summary>
		/// The opacity value is stored as given, with no range check.
		/// </summary>
		[XmlIgnore]
		public int AlternatingRowsOpacity
		{
			get
			{
				return this.alternatingRowsOpacity;
			}
			set
			{
				this.alternatingRowsOpacity = value;
				this.Save();
			}
		}
		#endregion AlternatingRows
	}
}
