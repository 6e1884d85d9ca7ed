using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using RentaZo.Application;
using RentaZo.Common.ResFx;
using RentaZo.Controls.ResFx;
using RentaZo.TranslationEnvironment;
using RentaZo.TranslationEnvironment.SegmentationRules;

namespace RentaZo.Project
{
	/// <summary>
	/// Written from its callers (no part holds it): opens the source language's segmentation rules of
	/// the current project for the abbreviation screens, and adds abbreviations to their custom lists.
	/// </summary>
	public static class AbbreviationsHelper
	{
		private const string SegRulesResourceType = "SegRules";

		/// <summary>
		/// Opens the project's segmentation rules of <paramref name="sourceLangCode"/> as source rules,
		/// and gives their custom lists split into items and the names of those lists (empty when the
		/// rules can't be opened; the error is reported by then). The caller disposes the handler.
		/// </summary>
		public static void CreateSegmentationDataForAddAbbr(string sourceLangCode, out SegmentationHandler segHandler,
			out ListContainer customLists, out List<string> abbrListNames)
		{
			customLists = null;
			abbrListNames = new List<string>();
			segHandler = new SegmentationHandler();

			ResourceRef segRule = getSegRuleRef(sourceLangCode);
			if (segRule == null || !SegmentationRuleHelper.OpenSegRule(segRule, false, segHandler))
				return;
			segHandler.UpdateSourceRegexList();

			customLists = SegmentationRuleHelper.CreateCustomLists(segHandler);
			foreach (object name in customLists.Names)
				abbrListNames.Add(name.ToString());
		}

		/// <summary>
		/// Like <see cref="CreateSegmentationDataForAddAbbr"/>, and also gives the finder the source
		/// sentence rules (without exceptions) and the items of every custom list, so that words
		/// already listed are not offered again.
		/// </summary>
		public static void CreateSegmentationDataForFindAbbr(string sourceLangCode, out SegmentationHandler segHandler,
			out ListContainer customLists, out List<string> listNames, out List<Regex> segRules, out string[][] existingLists)
		{
			CreateSegmentationDataForAddAbbr(sourceLangCode, out segHandler, out customLists, out listNames);
			segRules = new List<Regex>();
			existingLists = new string[0][];
			if (customLists == null)
				return;

			ListContainer regexList = segHandler.RulePreprocesser.CreateRegexList(segHandler.SourceSentenceMatchPatterns,
				segHandler.SourceRegexExtensionNames, segHandler.SourceCaseSensitiveAbbr, RegexOptions.Compiled);
			segRules = SegmentationRuleHelper.GetRules(regexList);
			ListContainer lists = customLists;
			existingLists = listNames.Select(name => SegmentationRuleHelper.GetAbbreviations(lists, name).ToArray()).ToArray();
		}

		/// <summary>
		/// Adds the abbreviations that are not in it yet to the custom list <paramref name="listName"/>,
		/// and saves the segmentation rules of <paramref name="sourceLangCode"/>, so that resegmenting
		/// uses them. False when the list is not there.
		/// </summary>
		public static bool AddAbbreviations(SegmentationHandler segHandler, ListContainer customLists, string sourceLangCode,
			string listName, List<string> abbreviations)
		{
			if (segHandler == null || customLists == null || listName == null)
				return false;
			int listIndex = customLists.FindName(listName);
			if (listIndex < 0)
				return false;

			ListContainer list = (ListContainer)customLists.List[listIndex];
			bool changed = false;
			foreach (string abbreviation in abbreviations)
			{
				string item = abbreviation.Trim();
				if (item.Length == 0 || list.FindElement(item) >= 0)
					continue;
				list.Add(item);
				changed = true;
			}
			if (!changed)
				return true;

			SegmentationRulesData data = segHandler.SourceSegmentationRulesData;
			data.RegexExtensionNames = segHandler.RulePreprocesser.ConcatTransform(customLists, false);
			// Compiles the changed lists first: a list item that makes an invalid expression throws
			// here, before anything is saved.
			segHandler.UpdateSourceRegexList();

			ResourceRef segRule = getSegRuleRef(sourceLangCode);
			ClientResourceManager.Instance.SaveData(segRule.Url, SegRulesResourceType, segRule.Guid, data);
			return true;
		}

		private static ResourceRef getSegRuleRef(string langCode)
		{
			ProjectDocument project = ClientApplication.Instance.CurrentProjectDocument;
			if (project == null)
				return null;
			return project.SegmentationRuleResources.GetSingleResource(langCode);
		}
	}
}
