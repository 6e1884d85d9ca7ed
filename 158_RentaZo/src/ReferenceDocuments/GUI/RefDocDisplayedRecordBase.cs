/*
 * Wraps a RefDocInfo and turns its fields into values for display: a type icon, a lock icon,
 * language display names and a comma-joined keyword string. Each public setter changes the wrapped
 * info and then passes it to its corpus through UpdateCorpusInfo. The column index constants
 * continue after the checkable record's own indices 0 and 1.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using RentaZo.Common;
using RentaZo.Common.Model;
using RentaZo.Controls;
using RentaZo.Languages;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.CorpusManager;
using RentaZo.Utils.Gui;

namespace RentaZo.ReferenceDocuments.GUI
{
	/// <summary>
	/// Common base class of displayed reference document records. Also defines index constants, to make sure derived classes have their columns in the same order.
	/// </summary>
	public abstract class RefDocDisplayedRecordBase
	{
		public const int NameColumnIdx = 2;
		public const int SourceLangColumnIdx = 3;
		public const int TargetLangColumnIdx = 4;
		public const int DescriptionColumnIdx = 5;
		public const int KeyWordsColumnIdx = 6;

		/// <summary>
		/// The setters change this object in place and then hand it to the corpus.
		/// </summary>
		protected RefDocInfo info;

		public RefDocDisplayedRecordBase(RefDocInfo docInfo)
		{
			info = docInfo;
		}

		public RefDocInfo GetInfo()
		{
			return info;
		}

		/// <summary>
		/// Replaces the wrapped info without calling UpdateCorpusInfo, so nothing is sent to the
		/// corpus.
		/// </summary>
		public void SetInfo(RefDocInfo value)
		{
			info = value;
		}

		public bool GetReadonlyFlag()
		{
			return info.ReadOnly;
		}

		public void SetReadonlyFlag(bool b)
		{
			info.ReadOnly = b;
			UpdateCorpusInfo();
		}
						
		/// <summary>
		/// Finds the corpus from the info's own MyCorpusInfo and hands it the whole updated info.
		/// </summary>
		protected void UpdateCorpusInfo()
		{
			CorpusFunctions.GetCorpus(info.MyCorpusInfo).UpdateDocumentInfo(info);
		}

		public Image GetDocType()
		{
			switch (info.DocType)
			{
				case RefDocType.Bilingual:
					return ImageProviderProxy.GetImage(ImageName.Bilingual);

				case RefDocType.Monolingual:
					return ImageProviderProxy.GetImage(ImageName.Monolingual);

				case RefDocType.Alignment:
					return ImageProviderProxy.GetImage(ImageName.Alignment);

				case RefDocType.Binary:
					return ImageProviderProxy.GetImage(ImageName.ReferenceDocumentReferenceFile);

				// Any type other than the four listed throws, which surfaces when a grid reads the
				// DocType column.
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		public Image GetReadOnly()
		{
			if (info.ReadOnly)
			{
				return ImageProviderProxy.GetImage(ImageName.Lock);
			}

			return ImageProviderProxy.GetImage(ImageName.Unlock);
		}

		public string GetName()
		{
			return info.Name;
		}

		public string GetSourceLang()
		{
			// Builds a new Language from the code on every read.
			return new Language(info.SourceLangCode).DisplayName;
		}

		public string GetTargetLang()
		{
			return new Language(info.TargetLangCode).DisplayName;
		}

		public string GetKeyWords()
		{
			// For the keywords ["a", "b"] the loop builds "a, b, " and Substring drops the
			// trailing ", " to give "a, b". A null or empty list yields an empty string.
			string s = string.Empty;
			if (info.KeyWords != null)
			{
				foreach (string keyword in info.KeyWords)
				{
					s += keyword + ", ";
				}
				if (s.Length > 0)
				{
					s = s.Substring(0, s.Length - 2);
				}
			}

			return s;
		}

		public void SetKeyWords(string value)
		{
			info.KeyWords = GetKeyWordListFromString(value);
			UpdateCorpusInfo();
		}

		public string GetDescription()
		{
			return info.Description;
		}

		public void SetDescription(string value)
		{
			info.Description = value;
			UpdateCorpusInfo();
		}
		
		/// <summary>
		/// Converts the string into a List for KeyWords, splitting at commas and semicolons and dropping empty and duplicate entries.
		/// </summary>
		/// <param name="keyWordString">the keywordstring, which may contain 0 or more keywords</param>
		/// <returns></returns>
		public static List<string> GetKeyWordListFromString(string keyWordString)
		{
			List<string> keyWordList = new List<string>();
			if (string.IsNullOrEmpty(keyWordString))
				return keyWordList;

			// For example, "x; y,,x " splits into "x", " y", "" and "x ", which trim to x, y,
			// empty and x. The empty entry and the repeated x are skipped, giving [x, y]. Contains
			// is case-sensitive, so "X" and "x" are both kept.
			foreach (string token in keyWordString.Split(new char[] { ',', ';' }))
			{
				string cleanToken = token.Trim();
				if (string.IsNullOrEmpty(cleanToken) || keyWordList.Contains(cleanToken))
					continue;

				keyWordList.Add(cleanToken);
			}
			return keyWordList;
		}
	}
}
