/*
 * Holds one LQA model: its severity level names, whether severities and penalty points are used,
 * the category and subcategory entries with their severities and penalties, the pass/fail
 * criterion and the mapping from QA warnings to categories. Entries are added through
 * AddModelEnrty, which validates them first. The model keeps three structures in step:
 * CategoryNames, CategorySubcategories (one list per category) and CatSubcatInformation, keyed by
 * category plus separator plus subcategory. Other code refers to parts of the model by position in
 * these lists. The display-string methods produce the text choices for pass/fail rules and QA
 * mappings, and AddPassFailRule and AddQAtoLAQMapping turn a chosen string back into those
 * indices. CompactSave and the ByteBuffer constructor write and read the fields in one fixed
 * order, and Clone and the ISerializable members are both built on that round trip.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;

namespace RentaZo.CoreStructures
{
    /// <summary>
    /// An LQA model defines how an LQA process should be done:
    /// How translation units should be marked as bad (with what category, subcategory, and severity values),
    /// if severity levels should be used or not,
    /// if penalty points should be counted or not.
    /// 
    /// In rentaZo every LQA session needs to assign an LQA Model by which they should be performed.
    /// If there is no LQA Model that would be suitable for an LQA project, one can be made.
    /// </summary>
    public class LQAModel : ICompactSerializable, ISerializable
    {
        /// <summary>
        /// This is the first item of the pass/fail rule choices. AddPassFailRule matches it before
        /// any severity or category name, so it takes priority over a severity or category with the
        /// same text.
        /// </summary>
        public const string GenericErrorName = "generic error";
        /// <summary>
        /// This character joins a category and a subcategory name in CatSubcatInformation keys.
        /// Because a separator follows the category, "Style" plus separator is never a prefix of a
        /// key for "Styles".
        /// </summary>
        public const string SEPARATORCHAR = "\uFFFC"; // Unicode Object Replacement Character

        /// <summary>
        /// When this is Guid.Empty and Name is empty, the model counts as the default empty model.
        /// HasSameContentWithoutGUID ignores this field.
        /// </summary>
        public readonly Guid RevisionID;
		public readonly string Name = "";

		public readonly bool UseSeverityLevels;
		public readonly bool UsePenaltyPoints;
        /// <summary>
        /// SeverityIdx values across the model are positions in this list, so its order is
        /// significant. It stays empty unless severity levels are enabled in the constructor.
        /// </summary>
        public readonly List<String> SeverityLevelNames = new List<string>();

		public readonly bool RequiresReviewerCommenting;

        /// <summary>
        /// A category's position in this list is the category index used by LQAErrorInfo, pass/fail
        /// rules and QA mapping items. Reordering it would change what those indices point to.
        /// </summary>
        public List<string> CategoryNames = new List<string>();
        /// <summary>
        /// Every name in CategoryNames gets a key here at the same time it is added. An empty list
        /// means the category's entries have no subcategory. Positions in a list are the
        /// subcategory indices.
        /// </summary>
        public Dictionary<string,List<string>> CategorySubcategories = new Dictionary<string, List<string>>();
        /// <summary>
        /// Keys are category + SEPARATORCHAR + subcategory, or category + SEPARATORCHAR alone for
        /// an entry without a subcategory. For example, "Accuracy", SEPARATORCHAR, "Terminology".
        /// </summary>
        public Dictionary<string, CatSubcatDescriptor> CatSubcatInformation = new Dictionary<string, CatSubcatDescriptor>();

        public PassFailCriteria PassFailCriterion = new PassFailCriteria();

        /// <summary>
        /// Each item links one QA warning ID to a category index and a subcategory index, with -1
        /// when there is no subcategory. AddQAtoLAQMapping allows only one item per warning ID.
        /// </summary>
        public List<QALQAMappingItem> QAtoLQAMapping = new List<QALQAMappingItem>();

        public LQAModel(string name, Guid guid, bool useSeverityLevels, bool usePenaltyPoints, IEnumerable<string> severityLevelNames, bool requiresReviewerCommenting)
        {
            // Severity names are copied only when severity levels are used. The null passed by the
            // default empty model is therefore never enumerated.
            Name = name;
            RevisionID = guid;

            if(useSeverityLevels)
                foreach (string nevszint in severityLevelNames)
                {
                    SeverityLevelNames.Add(nevszint);
                }

            UsePenaltyPoints = usePenaltyPoints;
            UseSeverityLevels = useSeverityLevels;

			// The AveragePenalty type is based on penalty points, so a model without them is
			// switched to a rule-list criterion.
			if(!usePenaltyPoints)
				PassFailCriterion.CritDefType = CriteriaDefinitionType.RuleList;

			RequiresReviewerCommenting = requiresReviewerCommenting;
        }

		/// <summary>
		/// This is one shared instance. Its public lists can be changed, and any such change would
		/// be seen by every caller of GetDefaultEmptyModel.
		/// </summary>
		private static LQAModel defaultEmptyModel = new LQAModel("", Guid.Empty, false, false, null, false);
		/// <summary>
		/// Returns the default empty model, e.g. the default input value of a ComboBox. It is not a model created on LQA Model Management page.
		/// </summary>
		public static LQAModel GetDefaultEmptyModel()
		{
			return defaultEmptyModel;
		}

        /// <summary>
        /// This is true for any model with an empty GUID and a null or empty Name, not only for the
        /// shared instance. CompactSave then writes only a marker flag for it.
        /// </summary>
        public bool IsDefaultEmptyModel
        {
            get
            {
                return RevisionID == Guid.Empty && string.IsNullOrEmpty(Name);
            }
        }

        /// <summary>
        /// Returns true if no error categories were added to the model yet, that is, it's a kind of 'default empty' model that could be initiated on the LQA Model Management page.
        /// </summary>
        public bool IsEmptyModel
        {
            get
            {
                // All three collections must be empty. A model with only severity names, a
                // pass/fail criterion or QA mappings still counts as empty.
                return CategoryNames.Count == 0 && CategorySubcategories.Count == 0 && CatSubcatInformation.Count == 0;
            }
        }

        /// <summary>
        /// Adds an entry to the model. If subcatName is null or empty string, it will be added as a model entry without subcategory. Otherwise it will be added as a model entry with the given subcategory.
        /// If the model includes penalty points, penaltyPoints should be 0 or positive integer. Otherwise the model is not valid. Values of -1 or lower will result in model not being added.
        /// If the model includes severity levels, severityIdx must be 0 or positive integer that must reference an existing severity level in the actual LQAModel.
        /// Values of -1 or lower will result in model not being added.
        /// </summary>
        public bool AddModelEnrty(string catName, string subcatName, string comment = "", int severityIdx = -1, int penaltyPoints = -1)
        {
            // Validation runs before any default is applied, so a model with penalty points
            // rejects the default penaltyPoints of -1. A model with severity levels likewise
            // rejects the default severityIdx of -1.
            if (!isModelEnrtyOKForAdding(catName, subcatName, severityIdx, penaltyPoints))
                return false;

            // A null subcategory is turned into "", so it produces the same key as an empty one.
            if (subcatName == null)
                subcatName = "";

            // In a model that does not use them, penalty and severity values are forced to -1, so
            // every stored pair uses -1 for an unused value.
            if(!UsePenaltyPoints)
                penaltyPoints = -1;

            if(!UseSeverityLevels)
                severityIdx = -1;

            if(comment == null)
                comment = "";

            // The category name and its subcategory list are added together, which keeps the key
            // lookups in the other methods from failing.
            if (!CategoryNames.Contains(catName))
            {
                CategoryNames.Add(catName);
                CategorySubcategories.Add(catName,new List<string>());
            }

            if (subcatName != "")
            {
                List<String> subcategories = CategorySubcategories[catName];
                if(!subcategories.Contains(subcatName))	
                    subcategories.Add(subcatName);
                
            }


            // For catName "Style" and subcatName "", the key is "Style" followed by the separator.
            // This is the same key that GetModelEntries and checkModelContaints build for a
            // category without subcategories.
            string dictKeyString = catName+SEPARATORCHAR+subcatName;
            if(!CatSubcatInformation.ContainsKey(dictKeyString))
            {
                // The comment is kept only from the first addition of this category/subcategory.
                // Later additions with a different comment leave it unchanged.
                CatSubcatInformation.Add(dictKeyString,new CatSubcatDescriptor(comment));
            }

            List<SeverityWithPenalty> severitiesWithPenalties = CatSubcatInformation[dictKeyString].SeveritiesAndPenalties;
            // An identical severity/penalty pair already present makes the call return false. For
            // example, in a model without severity levels, every pair is (-1, penalty), so only a
            // pair with a new penalty value passes this check.
            if(severitiesWithPenalties.Find(u=>u.PenaltyPoint==penaltyPoints && u.SeverityIdx==severityIdx)==null)
            {
                severitiesWithPenalties.Add(new SeverityWithPenalty(severityIdx,penaltyPoints));
            }
            else
                return false;
            return true;

        }

        /// <summary>
        /// Builds one entry per subcategory, or a single entry with SubcategoryName "" for a
        /// category without subcategories. Entries follow category order and then subcategory
        /// insertion order. Each descriptor and pair is newly created, so changing the result does
        /// not change the model.
        /// </summary>
        public List<ModelEntry> GetModelEntries()
        {
            List<ModelEntry> entries = new List<ModelEntry>();

            foreach (string catName in CategoryNames)
            {
                // An entry stored under the blank-subcategory key of a category that also has
                // subcategories is not listed here.
                if (CategorySubcategories[catName].Count > 0)
                {
                    foreach (string subcatName in CategorySubcategories[catName])
                    {
                        ModelEntry currentModelEntry = new ModelEntry();
                        currentModelEntry.CategoryName = catName;
                        currentModelEntry.SubcategoryName = subcatName;
                        currentModelEntry.CatSubcatDescriptor = new CatSubcatDescriptor(CatSubcatInformation[catName + SEPARATORCHAR + subcatName].ErrorCategoryComment);
                        foreach (SeverityWithPenalty svp in CatSubcatInformation[catName + SEPARATORCHAR + subcatName].SeveritiesAndPenalties)
                        {
                            currentModelEntry.CatSubcatDescriptor.SeveritiesAndPenalties.Add(new SeverityWithPenalty(svp.SeverityIdx, svp.PenaltyPoint));
                        }
                        entries.Add(currentModelEntry);
                    }
                }
                else
                {
                    ModelEntry currentModelEntry = new ModelEntry();
                    currentModelEntry.CategoryName = catName;
                    currentModelEntry.SubcategoryName = "";
                    currentModelEntry.CatSubcatDescriptor = new CatSubcatDescriptor(CatSubcatInformation[catName + SEPARATORCHAR].ErrorCategoryComment);
                    foreach (SeverityWithPenalty svp in CatSubcatInformation[catName + SEPARATORCHAR].SeveritiesAndPenalties)
                    {
                        currentModelEntry.CatSubcatDescriptor.SeveritiesAndPenalties.Add(new SeverityWithPenalty(svp.SeverityIdx, svp.PenaltyPoint));
                    }
                    entries.Add(currentModelEntry);
                }
            }
            return entries;
        }



        /// <summary>
        /// This returns true either when the category is new or when the entry adds something new.
        /// With severity levels, "something new" means a severity index not yet used for that
        /// category/subcategory. Without severity levels, an existing category/subcategory is
        /// refused outright. Index and penalty ranges are checked first, whatever the category.
        /// </summary>
        private bool isModelEnrtyOKForAdding(string catName, string subcatName, int severityIdx, int penaltyPoints)
        {
            if (UseSeverityLevels)
            {
                // For example, with two severity names, only indices 0 and 1 pass.
                if (severityIdx < 0 || severityIdx >= SeverityLevelNames.Count)
                    return false;
            }
            if (UsePenaltyPoints)
            {
                if (penaltyPoints < 0)
                    return false;
            }

            // A new category cannot collide with anything, so only the range checks above apply.
            if (!CategoryNames.Contains(catName))
                return true;

            List<String> subcategories = CategorySubcategories[catName];
            if (subcategories.Count > 0)
            {
                foreach (string subcatNameItem in subcategories)
                {
                    if (subcatNameItem == subcatName)
                    {
                        if (!UseSeverityLevels) // have to check this before the foreach
                            return false;
                        // In this branch subcatName is known to be a stored subcategory, so the
                        // key exists.
                        foreach (SeverityWithPenalty sevpenalt in CatSubcatInformation[catName + SEPARATORCHAR + subcatName].SeveritiesAndPenalties)
                        {
                            if (sevpenalt.SeverityIdx == severityIdx)
                                return false;
                        }
                        return true;
                    }
                }
                    
            }
            else // no subcategories - just an add entry without a subcategory
            {
                // A category that has no subcategories yet refuses a second plain entry without
                // severity levels, or one whose severity it already holds.
                if (subcatName == null || subcatName == "")
                {
                    if (!UseSeverityLevels)
                        return false;
                    foreach (SeverityWithPenalty sevpenalt in CatSubcatInformation[catName + SEPARATORCHAR].SeveritiesAndPenalties)
                    {
                        if (sevpenalt.SeverityIdx == severityIdx)
                            return false;
                    }
                }
                    
            }
            return true;
        }


        /// <summary>
        /// Reports whether an error's category index, subcategory index and severity index point to
        /// an entry of this model.
        /// </summary>
        public bool CheckModelContaints(LQAErrorInfo errorInfo)
        {
            return checkModelContaints(errorInfo.CategoryIdx, errorInfo.SubCategoryIdx, errorInfo.SeverityIdx);
        }

        /// <summary>
        /// A subCatIdx of -1 is only valid for a category without subcategories. A category with
        /// subcategories requires one of them. Indices outside the lists return false instead of
        /// throwing.
        /// </summary>
        private bool checkModelContaints(int catIdx, int subCatIdx, int severityIdx)
        {
            if (catIdx < 0 || catIdx >= CategoryNames.Count)
                return false;

            string catName = CategoryNames[catIdx];
            List<String> subcategories = CategorySubcategories[catName];
            string subcatName;

            if (subCatIdx == -1)
            {
                if (subcategories.Count > 0)
                    return false;
                else
                    subcatName = "";
            }
            else
            {
                if (subCatIdx < 0 || subCatIdx >= subcategories.Count)
                    return false;
                else
                    subcatName = subcategories[subCatIdx];
            }

            // Without severity levels, the category/subcategory match alone is enough and
            // severityIdx is ignored.
            if (!UseSeverityLevels)
                return true;

            foreach (SeverityWithPenalty severityWithPenalty in CatSubcatInformation[catName + SEPARATORCHAR + subcatName].SeveritiesAndPenalties)
            {
                if (severityWithPenalty.SeverityIdx == severityIdx)
                {
                    // With penalty points, the matching pair must also hold a penalty of 0 or
                    // more.
                    if (!UsePenaltyPoints)
                        return true;
                    else
                        return severityWithPenalty.PenaltyPoint >= 0;
                }
                    
            }
            return false;
        }

        /// <summary>
        /// Builds the choices for pass/fail rules. The result starts with "generic error", then the
        /// severity names, then a sorted list of category names and "category - severity" pairs.
        /// For example, with severities ["minor","major"] and category "Style" having a minor
        /// entry, the result is ["generic error","major","minor","Style","Style - minor"]. Severity
        /// names come out in reverse order because each one is inserted at position 0.
        /// </summary>
        public List<String> ListCategorySeverityValuesForPassFailCriterionRules()
        {
            HashSet<string> categorySeverityPairs = new HashSet<string>();
            foreach (string catName in CategoryNames)
            {
                categorySeverityPairs.Add(catName);
                if (UseSeverityLevels)
                {
                    foreach (KeyValuePair<string,CatSubcatDescriptor> kvp in CatSubcatInformation)
                    {
                        // Key prefix matching gathers every subcategory entry of the category,
                        // plus its blank-subcategory entry.
                        string catstring = catName + SEPARATORCHAR;
                        if (kvp.Key.IndexOf(catstring) == 0)
                        {
                            foreach (SeverityWithPenalty sevpenalt in kvp.Value.SeveritiesAndPenalties)
                            {
                                // Each stored SeverityIdx is used as a position in
                                // SeverityLevelNames. The HashSet drops the duplicates that
                                // several subcategories sharing a severity would produce.
                                string concatstring = catName + " - " + SeverityLevelNames[sevpenalt.SeverityIdx];
                                if (!categorySeverityPairs.Contains(concatstring) && isSeverityCheckedForCategoryNames(catName, SeverityLevelNames[sevpenalt.SeverityIdx]))
                                    categorySeverityPairs.Add(concatstring);
                            }

                        }
                    }

                }
                    
            }
            
            // Only the category part is sorted. The prefix items are inserted after sorting so
            // that they stay in front.
            List<string> plainList = categorySeverityPairs.ToList<string>();
            plainList.Sort();
            if (UseSeverityLevels)
            {
                foreach (String severityLevelName in SeverityLevelNames)
                {
                    plainList.Insert(0, severityLevelName);
                }
            }
            plainList.Insert(0, GenericErrorName);
            return plainList;

        }

        /// <summary>
        /// Parses errorType, which is one of the strings produced by
        /// ListCategorySeverityValuesForPassFailCriterionRules, back into indices on a new rule. It
        /// tries, in this order, the generic error name, a severity name, a category name and then
        /// "category - severity". It returns true only if the rule was added, and false for unknown
        /// strings and for rules already present.
        /// </summary>
        public bool AddPassFailRule(int numOfErrors, string errorType, int numOfTextUnits, TextUnitType textUnitType)
        {
            // The rule starts with -1 for the two middle arguments. The branches below fill in
            // SeverityIdx or CategoryIdx as errorType is matched.
            CritDefinitionRule critDefinitionRule = new CritDefinitionRule(numOfErrors, -1, -1, numOfTextUnits, textUnitType);

            if (errorType == GenericErrorName)
            {
                if (!modelContainsPassFailRule(critDefinitionRule))
                {
                    PassFailCriterion.CritDefinitionRules.Add(critDefinitionRule);
                    return true;
                }
                return false;
            }

            // A severity name is matched before category names, so a category that shares its name
            // with a severity cannot be chosen here.
            if (UseSeverityLevels)
            {
                for (int i = 0; i < SeverityLevelNames.Count; i++)
                {
                    if (errorType == SeverityLevelNames[i])
                    {
                        critDefinitionRule.SeverityIdx = i;
                        if (!modelContainsPassFailRule(critDefinitionRule))
                        {
                            PassFailCriterion.CritDefinitionRules.Add(critDefinitionRule);
                            return true;
                        }
                        return false;
                    }
                }
            }

            // The value -1 here marks that no category has been found yet, and it is tested after
            // the loop.
            critDefinitionRule.CategoryIdx = -1;
            for (int i = 0; i < CategoryNames.Count; i++)
            {
                if (errorType == CategoryNames[i])
                {
                    critDefinitionRule.CategoryIdx = i;
                    if (!modelContainsPassFailRule(critDefinitionRule))
                    {
                        PassFailCriterion.CritDefinitionRules.Add(critDefinitionRule);
                        return true;
                    }
                    return false;
                }

                // Only the first category whose name plus " - " starts errorType is taken. The
                // severity part is checked afterwards.
                if (UseSeverityLevels)
                {
                    string catName = CategoryNames[i] + " - ";
                    if (errorType.IndexOf(catName) == 0)
                    {
                        critDefinitionRule.CategoryIdx = i;
                        break; //from this point, we know the category index. At this step the errorType string might not match with exactly one of the combined CategoryName-SeverityLevel conbined values. Example: 'Punctuation - minor and major'
                    }

                }
            }

            if (critDefinitionRule.CategoryIdx == -1)
                return false;

            // The 3 skips the " - " between the two names. For example, "Punctuation - minor"
            // gives "minor", while "Punctuation - minor and major" gives "minor and major", which
            // matches no severity and ends in false.
            string sevname = errorType.Substring(CategoryNames[critDefinitionRule.CategoryIdx].Length + 3);
            critDefinitionRule.SeverityIdx = -1;
            for (int i = 0; i < SeverityLevelNames.Count; i++)
            {
                if (sevname == SeverityLevelNames[i])
                {
                    critDefinitionRule.SeverityIdx = i;
                    break;
                }
            }
            if (critDefinitionRule.SeverityIdx == -1)
                return false;

            // The pair is accepted only when some entry of that category actually uses that
            // severity, which mirrors the filter used when the choices were listed.
            if (isSeverityCheckedForCategory(critDefinitionRule.CategoryIdx, critDefinitionRule.SeverityIdx))
            {
                if (!modelContainsPassFailRule(critDefinitionRule))
                {
                    PassFailCriterion.CritDefinitionRules.Add(critDefinitionRule);
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Two rules count as the same when their category, severity, error count, text unit count
        /// and text unit type all match.
        /// </summary>
        private bool modelContainsPassFailRule(CritDefinitionRule rule)
        {
            bool containsError = false;
            foreach (CritDefinitionRule item in PassFailCriterion.CritDefinitionRules)
            {
                if (item.CategoryIdx == rule.CategoryIdx && item.NumOfErrors == rule.NumOfErrors && item.NumOfTextUnits == rule.NumOfTextUnits && item.SeverityIdx == rule.SeverityIdx && item.TextUnitType == rule.TextUnitType)
                {
                    containsError = true;
                    break;
                }
            }
            return containsError;
        }


        /// <summary>
        /// Converts names to indices and returns false if either name is unknown.
        /// </summary>
        private bool isSeverityCheckedForCategoryNames(string catName, string sevName)
        {
            int catIdx = CategoryNames.FindIndex(u => u == catName);
            if (catIdx == -1)
                return false;
            int sevIdx = SeverityLevelNames.FindIndex(u => u == sevName);
            if (sevIdx == -1)
                return false;
            return isSeverityCheckedForCategory(catIdx, sevIdx);
        }

        /// <summary>
        /// Returns true when any entry of the category, whether under a subcategory or with a blank
        /// subcategory, holds the given severity index.
        /// </summary>
        private bool isSeverityCheckedForCategory(int catIdx, int sevIdx)
        {
            if (catIdx < 0 || catIdx >= CategoryNames.Count)
                return false;
            if (sevIdx < 0 || catIdx >= CategoryNames.Count)
                return false;
            if (!CategorySubcategories.ContainsKey(CategoryNames[catIdx]))
                return false;
            
            string catKeyString = CategoryNames[catIdx] + SEPARATORCHAR;
            // For a category with subcategories, only the subcategory keys are searched, not the
            // blank-subcategory key.
            if (CategorySubcategories[CategoryNames[catIdx]].Count > 0)
            {
                foreach (string subcatName in CategorySubcategories[CategoryNames[catIdx]])
                {
                    string key = catKeyString + subcatName;
                    foreach (SeverityWithPenalty sevpenalt in CatSubcatInformation[key].SeveritiesAndPenalties)
                    {
                        if (sevpenalt.SeverityIdx == sevIdx)
                            return true;
                    }
                        
                }
            }
            else // no subcategories - blank subcategory name
            {
                foreach (SeverityWithPenalty sevpenalt in CatSubcatInformation[catKeyString].SeveritiesAndPenalties)
                {
                    if (sevpenalt.SeverityIdx == sevIdx)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Builds the sorted choices for QA mapping. A category without subcategories appears as
        /// its own name, and each subcategory appears as "category - subcategory".
        /// AddQAtoLAQMapping parses the same format.
        /// </summary>
        public List<String> ListCategorySubcategoryValuesForQAMapping()
        {
            HashSet<string> categorySubcategoryList = new HashSet<string>();
            foreach (string catName in CategoryNames)
            {
                if(CategorySubcategories[catName].Count == 0)
                    categorySubcategoryList.Add(catName);
                else
                {
                    foreach (string s in CategorySubcategories[catName])
                    {
                        categorySubcategoryList.Add(catName + " - " + s);
                    }
                }
            }

            List<string> plain = categorySubcategoryList.ToList<string>();
            plain.Sort();
            return plain;
            
        }

        /// <summary>
        /// Finds the category, or the category and subcategory, whose display string equals
        /// LQAErrorCatSubcatName, and stores the mapping with subcategory index -1 for a plain
        /// category. It returns false when no string matches or when the warning ID is already
        /// mapped.
        /// </summary>
        public bool AddQAtoLAQMapping(int QAwarningID, string LQAErrorCatSubcatName)
        {
            for (int i = 0; i < CategoryNames.Count; i++)
            {
                // A plain category name is checked before that category's subcategory strings.
                if (LQAErrorCatSubcatName == CategoryNames[i])
                {
                    return AddMappingItemIfNoSimilarExists(QAwarningID, i, -1);
                }

                List<String> subcategories = CategorySubcategories[CategoryNames[i]];
                for (int j = 0; j < subcategories.Count; j++)
                {
                    if (LQAErrorCatSubcatName == CategoryNames[i] + " - " + subcategories[j])
                    {
                        return AddMappingItemIfNoSimilarExists(QAwarningID, i, j);
                    }
                }

            }



            return false;
        }

        /// <summary>
        /// The duplicate check looks only at the warning ID, so a second mapping for the same ID is
        /// refused even when its target differs.
        /// </summary>
        private bool AddMappingItemIfNoSimilarExists(int QAwarningID, int catIdx, int subcatIdx)
        {
            foreach (QALQAMappingItem item in QAtoLQAMapping)
            {
                if (item.QAErrorWarningID == QAwarningID)
                    return false;
            }
            QAtoLQAMapping.Add(new QALQAMappingItem(QAwarningID, catIdx, subcatIdx));
            return true;
        }

        /// <summary>
        /// Pass -1 as subCatIdx for a category without subcategories. Out-of-range indices or a
        /// missing key throw instead of returning null. The list returned is the model's own list,
        /// so changes to it change the model.
        /// </summary>
        public List<SeverityWithPenalty> GetPenaltyPointsForCatgeorySubcategory(int catIdx, int subCatIdx)
        {
            StringBuilder combinedString = new StringBuilder();
            string catString = CategoryNames[catIdx] + SEPARATORCHAR;

            combinedString.Append(catString);
            if (subCatIdx != -1)
            {
                combinedString.Append(CategorySubcategories[CategoryNames[catIdx]][subCatIdx]);
            }

            return CatSubcatInformation[combinedString.ToString()].SeveritiesAndPenalties;

        }

        /// <summary>
        /// Compares everything except RevisionID. Category names and each subcategory list are
        /// compared without regard to order. Severity names, descriptor pairs, QA mappings and
        /// pass/fail rules must match in order, because their positions are used as indices.
        /// </summary>
        public bool HasSameContentWithoutGUID(LQAModel other)
        {
            if (Name != other.Name)
                return false;
            if (UseSeverityLevels != other.UseSeverityLevels)
                return false;
            if (UsePenaltyPoints != other.UsePenaltyPoints)
                return false;

            if (RequiresReviewerCommenting != other.RequiresReviewerCommenting)
                return false;

            if (!hasSameContent(CategoryNames, other.CategoryNames))
                return false;

            if (SeverityLevelNames.Count != other.SeverityLevelNames.Count)
                return false;
            for (int i = 0; i < SeverityLevelNames.Count; i++)
            {
                if (SeverityLevelNames[i] != other.SeverityLevelNames[i])
                    return false;
            }


            if (CategorySubcategories.Count != other.CategorySubcategories.Count)
                return false;
            foreach (string key in CategorySubcategories.Keys)
            {
                if (!other.CategorySubcategories.Keys.Contains(key))
                    return false;
                if (!hasSameContent(CategorySubcategories[key], other.CategorySubcategories[key]))
                    return false;
            }


            // Keys are looked up in the other model, so the two dictionaries may hold their keys
            // in a different order.
            if (CatSubcatInformation.Count != other.CatSubcatInformation.Count)
                return false;

            foreach (string key in CatSubcatInformation.Keys)
            {
                if (!other.CatSubcatInformation.Keys.Contains(key))
                    return false;
                if (!CatSubcatInformation[key].Equals(other.CatSubcatInformation[key]))
                    return false;
            }

            if (QAtoLQAMapping.Count != other.QAtoLQAMapping.Count)
                return false;
            for (int i = 0; i < QAtoLQAMapping.Count; i++)
            {
                if (!QAtoLQAMapping[i].Equals(other.QAtoLQAMapping[i]))
                    return false;
            }

            if (!PassFailCriterion.Equals(other.PassFailCriterion))
                return false;

            return true;
            
            
        }

        /// <summary>
        /// Lists of equal length pass when every item of the second list occurs in the first. For
        /// example, ["a","b"] and ["b","a"] count as the same.
        /// </summary>
        private bool hasSameContent(List<string> one, List<string> other)
        {
            if (one.Count != other.Count)
                return false;
            HashSet<string> hashSet = new HashSet<string>();
            foreach (string stringInOne in one)
            {
                hashSet.Add(stringInOne);
            }
            foreach (string stringInOther in other)
            {
                if (!hashSet.Contains(stringInOther))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Makes a copy by saving to a buffer, rewinding it and loading a new model. The copy
        /// shares no collections with this model.
        /// </summary>
        public LQAModel Clone()
        {
            ByteBuffer buf = new ByteBuffer(8192);
            this.CompactSave(buf);
            buf.Reset();
            return new LQAModel(buf);
        }

        #region ICompactSerializable Members

        /// <summary>
        /// Writes flags, GUID, severity names, category names, subcategory lists, descriptors, the
        /// pass/fail criterion, QA mappings and, if flag 5 is set, the name. The ByteBuffer
        /// constructor reads these in the same order, so any change must be made in both places.
        /// </summary>
        public void CompactSave(ByteBuffer buf)
        {
            CompactSerializationHelper serializationHelper = new CompactSerializationHelper(buf, false, false);
            // A default empty model is written as flag 1 only. Its categories and other content
            // are not saved.
            if (IsDefaultEmptyModel)
            {
                serializationHelper.SetFlag(1);
                serializationHelper.SaveFlags();
                return;
            }


            // Flag numbers are shared with the reader: 2 for severity levels, 3 for penalty
            // points, 4 for reviewer commenting and 5 for a non-empty name.
            if(UseSeverityLevels)
                serializationHelper.SetFlag(2);
            if(UsePenaltyPoints)
                serializationHelper.SetFlag(3);
            if(RequiresReviewerCommenting)
                serializationHelper.SetFlag(4);
			if(!string.IsNullOrEmpty(Name))
				serializationHelper.SetFlag(5);

            serializationHelper.SaveFlags();

            buf.WriteGUID(RevisionID);


            buf.CompactSaveArray(SeverityLevelNames, false);

            buf.CompactSaveArray(CategoryNames, false);

            // Each dictionary is written as a count followed by key/value pairs, so the reader
            // knows how many pairs to read.
            buf.WriteCompactNumber(CategorySubcategories.Keys.Count);
            foreach (string key in CategorySubcategories.Keys)
            {
                buf.WriteString(key);
                buf.CompactSaveArray(CategorySubcategories[key], false);
            }

            buf.WriteCompactNumber(CatSubcatInformation.Keys.Count);
            foreach (string key in CatSubcatInformation.Keys)
            {
                buf.WriteString(key);
                CatSubcatInformation[key].CompactSave(buf);
            }

            

            PassFailCriterion.CompactSave(buf);

            buf.CompactSaveArray(QAtoLQAMapping, false);

            // The name comes last and is present only under flag 5. A model without it reads back
            // with the initializer value "".
            if(!string.IsNullOrEmpty(Name))
                buf.WriteString(Name);

        //skip here - currently none
        }


        //connstructor
        public LQAModel(ByteBuffer buf)
        {
            // Field initializers have already run, so on the flag 1 path the model keeps an empty
            // name, empty collections and a new pass/fail criterion.
            CompactSerializationHelper serializationHelper = new CompactSerializationHelper(buf);
            if (serializationHelper.IsFlagSet(1))
            {
                RevisionID = Guid.Empty;
                return;
            }
            // These readonly flags can be set only here, which is why loading is done in a
            // constructor.
            UseSeverityLevels = serializationHelper.IsFlagSet(2);
            UsePenaltyPoints = serializationHelper.IsFlagSet(3);
            RequiresReviewerCommenting = serializationHelper.IsFlagSet(4);
			

            RevisionID = buf.ReadGUID();

            SeverityLevelNames = buf.CreateAndCompactLoadArray<string>(false, b => b.ReadString()).ToList();

            CategoryNames = buf.CreateAndCompactLoadArray<string>(false, b => b.ReadString()).ToList();
            CategorySubcategories = new Dictionary<string, List<string>>();
            
            int numofval = buf.ReadCompactNumber();
            for (int i = 0; i < numofval; i++)
            {
                string key = buf.ReadString();
                List<string> value = buf.CreateAndCompactLoadArray<string>(false, b => b.ReadString()).ToList();
                CategorySubcategories.Add(key, value);
            }

            CatSubcatInformation = new Dictionary<string, CatSubcatDescriptor>();

            numofval = buf.ReadCompactNumber();
            for (int i = 0; i < numofval; i++)
            {
                string key = buf.ReadString();
                CatSubcatDescriptor catsubcatdesc = new CatSubcatDescriptor(buf);
                CatSubcatInformation.Add(key, catsubcatdesc);
            }

            PassFailCriterion = new PassFailCriteria(buf);

            QAtoLQAMapping = buf.CreateAndCompactLoadArray(false, b => new QALQAMappingItem(b)).ToList();


            // A name is read only when flag 5 was saved.
            if (serializationHelper.IsFlagSet(5))
            {
                Name = buf.ReadString();
            }

            serializationHelper.GetSkipBytes_SkipToEndOfSkipRegion();
        }
        #endregion

        #region ISerializable Members

        /// <summary>
        /// Standard .NET serialization is handled by storing the compact bytes under one entry. The
        /// deserialization constructor below reads the same "compactbytes" name, so the two must
        /// match.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            byte[] bytes = ByteBuffer.CompactSaveAndGetBytes(this);
            info.AddValue("compactbytes", bytes);
        }

        //for ISerializable this time
        public LQAModel(SerializationInfo info, StreamingContext context) 
            : this(new ByteBuffer((byte[])info.GetValue("compactbytes", typeof(byte[])))){ }

        #endregion
     
    }




    /// <summary>
    /// Represents a severity level value of an LQA model entry. Penalty points should be given as an integer zero or higher. Other values will be ignored.
    /// </summary>
	[Serializable]
    public class SeverityWithPenalty : ICompactSerializable
    {
        /// <summary>
        /// Position in the model's SeverityLevelNames, or -1 when severity levels are not used.
        /// </summary>
        public int SeverityIdx;
        /// <summary>
        /// Penalty points of 0 or more, or -1 when penalty points are not used.
        /// </summary>
        public int PenaltyPoint;

        public SeverityWithPenalty() { }

        public SeverityWithPenalty(int severityIdx, int penaltyPoint)
        {
            SeverityIdx = severityIdx;
            PenaltyPoint = penaltyPoint;
        }

        #region ICompactSerializable Members

        public SeverityWithPenalty(ByteBuffer buf)
        {
            // The stored value is one higher than the field, so -1 is stored as 0. For example, a
            // stored 3 gives an index of 2.
            SeverityIdx = buf.ReadCompactNumber() - 1;
            PenaltyPoint = buf.ReadCompactNumber() - 1;
        }

        public void CompactSave(ByteBuffer buf)
        {
            // Adding 1 matches the subtraction in the loading constructor above.
            buf.WriteCompactNumber(SeverityIdx + 1);
            buf.WriteCompactNumber(PenaltyPoint + 1);
        }

        #endregion
    }


    /// <summary>
    /// Contains information about how model entries should be interpereted in the LQA model.
    /// In the model entries are added as CatSubcatDescriptor objects with zero to many severity levels and zero to many values for each severity level.
    /// </summary>
	[Serializable]
    public class CatSubcatDescriptor : ICompactSerializable
    {
        /// <summary>
        /// The comment given on the first addition of this category/subcategory.
        /// </summary>
        public string ErrorCategoryComment;
        /// <summary>
        /// One pair per stored severity and penalty combination, kept in the order they were added.
        /// </summary>
        public List<SeverityWithPenalty> SeveritiesAndPenalties;

        public CatSubcatDescriptor() { }

        #region ICompactSerializable Members

        public CatSubcatDescriptor(ByteBuffer buf)
        {
            ErrorCategoryComment = buf.ReadString();
            SeveritiesAndPenalties = buf.CreateAndCompactLoadArray<SeverityWithPenalty>(false, b => new SeverityWithPenalty(b)).ToList();
        }

        /// <summary>
        /// Starts with an empty pair list, which AddModelEnrty and GetModelEntries then fill.
        /// </summary>
        public CatSubcatDescriptor(string errorCategoryComment)
        {
            ErrorCategoryComment = errorCategoryComment;
            SeveritiesAndPenalties = new List<SeverityWithPenalty>();
        }

        public void CompactSave(ByteBuffer buf)
        {
            buf.WriteString(ErrorCategoryComment);
            buf.CompactSaveArray(SeveritiesAndPenalties, false);

        }

        #endregion

        public override bool Equals(object obj)
        {
            return Equals(obj as CatSubcatDescriptor);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// The pair lists must match item by item in the same order. The same pairs in a different
        /// order count as different.
        /// </summary>
        public bool Equals(CatSubcatDescriptor other)
        {
            if (ErrorCategoryComment != other.ErrorCategoryComment)
                return false;
            if (SeveritiesAndPenalties.Count != other.SeveritiesAndPenalties.Count)
                return false;
            for (int i = 0; i < SeveritiesAndPenalties.Count; i++)
            {
                if (SeveritiesAndPenalties[i].PenaltyPoint != other.SeveritiesAndPenalties[i].PenaltyPoint)
                    return false;
                if (SeveritiesAndPenalties[i].SeverityIdx != other.SeveritiesAndPenalties[i].SeverityIdx)
                    return false;
            }
            return true;
        }
    }


    /// <summary>
    /// Represents a valid entry in an LQA model.
    /// </summary>
    [Serializable]
    public class ModelEntry
    {
        /// <summary>
        /// The category name, as stored in the model's CategoryNames.
        /// </summary>
        public string CategoryName;
        /// <summary>
        /// The value "" marks an entry without a subcategory.
        /// </summary>
        public string SubcategoryName;
        public CatSubcatDescriptor CatSubcatDescriptor;
    }


    /// <summary>
    /// LQA formula based on an LQA model to see if translated content is acceptable or not. There are two kinds of formula implemented.
    /// In CriteriaDefinitionType.AveragePenalty type number of errors counting resolves into (positive or negative) penalty points,
    /// calculated to a percentage of the actual assignment (penaltyPoints/TextUnit).
    /// In CriteriaDefinitionType.RuleList type some rules must be defined.
    /// These rules are availlable in three versions:
    /// the most general is that number of x units are allowed, that is, in m text units at most x errors are allowed (no additional error type/severity is checked).
    /// Then rule map be used with error category and severity type, meaning: in m text unit at most x errors with error category and severity type are allowed.
    /// It is recommended that the m value is a multiple of 100 for both text unit types.
    /// </summary>
	[Serializable]
    public class PassFailCriteria : ICompactSerializable
    {
        /// <summary>
        /// Saved as flag 1 rather than as a separate field.
        /// </summary>
        public bool CountMultipleErrorOccuranceAsOne;
        /// <summary>
        /// The LQAModel constructor sets this to RuleList for models without penalty points.
        /// </summary>
        public CriteriaDefinitionType CritDefType;
        public int PenaltyPointsNominator;
        public int PenaltyPointPerWordsDenominator;
        public float NormalizedPenaltyScoreLimit;
        /// <summary>
        /// Rules added by LQAModel.AddPassFailRule, which refuses duplicates.
        /// </summary>
        public List<CritDefinitionRule> CritDefinitionRules = new List<CritDefinitionRule>();

        public PassFailCriteria() { }

        #region ICompactSerializable Members

        /// <summary>
        /// Reads, in order: flags, definition type, the two penalty numbers, the limit and the
        /// rules. This is the same order that CompactSave writes.
        /// </summary>
        public PassFailCriteria(ByteBuffer buf)
        {
            CompactSerializationHelper serializationHelper = new CompactSerializationHelper(buf);


            CountMultipleErrorOccuranceAsOne = serializationHelper.IsFlagSet(1);

            // The enum is stored as its integer value, so changing the numeric values of
            // CriteriaDefinitionType would change how saved data is read.
            CritDefType = (CriteriaDefinitionType)buf.ReadCompactNumber();
            PenaltyPointsNominator = buf.ReadCompactNumber();
            PenaltyPointPerWordsDenominator = buf.ReadCompactNumber();
            NormalizedPenaltyScoreLimit = buf.ReadFloat();
            CritDefinitionRules = buf.CreateAndCompactLoadArray<CritDefinitionRule>(false, b => new CritDefinitionRule(b)).ToList();

            serializationHelper.GetSkipBytes_SkipToEndOfSkipRegion();
        }

        /// <summary>
        /// The write order here must match the loading constructor above.
        /// </summary>
        public void CompactSave(ByteBuffer buf)
        {
            CompactSerializationHelper serializationHelper = new CompactSerializationHelper(buf, false, false);
            if (CountMultipleErrorOccuranceAsOne)
                serializationHelper.SetFlag(1);
            serializationHelper.SaveFlags();

            buf.WriteCompactNumber((int)CritDefType);
            buf.WriteCompactNumber(PenaltyPointsNominator);
            buf.WriteCompactNumber(PenaltyPointPerWordsDenominator);
            buf.WriteFloat(NormalizedPenaltyScoreLimit);
            buf.CompactSaveArray(CritDefinitionRules, false);

        }

        #endregion

        public override bool Equals(object obj)
        {
            return Equals(obj as PassFailCriteria);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Equality requires exact matches, including exact equality of the float limit, and the
        /// same rules in the same order.
        /// </summary>
        public bool Equals(PassFailCriteria other)
        {
            if (CountMultipleErrorOccuranceAsOne != other.CountMultipleErrorOccuranceAsOne || CritDefType != other.CritDefType
                || PenaltyPointsNominator != other.PenaltyPointsNominator || PenaltyPointPerWordsDenominator != other.PenaltyPointPerWordsDenominator
                || NormalizedPenaltyScoreLimit != other.NormalizedPenaltyScoreLimit)
                return false;

            if (CritDefinitionRules.Count != other.CritDefinitionRules.Count)
                return false;
            for (int i = 0; i < CritDefinitionRules.Count; i++)
            {
                if (!CritDefinitionRules[i].Equals(other.CritDefinitionRules[i]))
                    return false;
            }
            return true;
        }
    }
}
