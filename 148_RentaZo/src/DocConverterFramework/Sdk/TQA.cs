using System;
using System.Collections.Generic;
using System.Xml;
using RentaZo.CoreStructures;

namespace RentaZo.DocConverterFramework.Sdk
{
    /* EXAMPLE: TRANSLATION QUALITY ASSESSMENT SECTION FROM A .SDLPPX FILE (CONTENT.SDLXLIFF)

    <SettingsGroup Id="TranslationQualityAssessmentSettings">
      <Setting Id="AssessmentCategories">
        <Category>
          <Description>The overall fluency and readability of the translation.</Description>
          <Id>b87d1539-5a77-4204-9a9d-05b41c3a7bf0</Id>
          <Name>Fluency</Name>
          <SubCategories>
            <SubCategory>
              <Abbreviation>Grammar</Abbreviation>
              <CommentHint>If possible, describe what was wrong (word order, incorrect use of any part of speech, etc.).</CommentHint>
              <CommentRequired>false</CommentRequired>
              <Description>There were instances of poor grammar (wrong word order, incorrect use of any part of speech, etc.) in the translation.</Description>
              <Id>739e8b50-e6a9-4960-9033-a5e903656b14</Id>
              <Name>Grammar</Name>
              <SubCategories />
            </SubCategory>
            <SubCategory>
              <Abbreviation>Spelling</Abbreviation>
              <CommentHint>If possible, identify which words were misspelled.</CommentHint>
              <CommentRequired>false</CommentRequired>
              <Description>There were instances of incorrectly spelled words in the translation.</Description>
              <Id>91d8f40b-6ce7-4b62-b268-c188d9c20293</Id>
              <Name>Spelling</Name>
              <SubCategories />
            </SubCategory>
            <SubCategory>
              <Abbreviation>Style</Abbreviation>
              <CommentHint>If possible, indicate whether the wrong tone was used, the wrong persona, or the locale conventions were not followed.</CommentHint>
              <CommentRequired>false</CommentRequired>
              <Description>There were instances when the style of the translation did not match the content—using the wrong tone, the wrong persona, or not following the locale conventions.</Description>
              <Id>c7352908-de56-4a06-ae78-9f6e30da1167</Id>
              <Name>Style</Name>
              <SubCategories />
            </SubCategory>
          </SubCategories>
        </Category>
      // (...)
    </SettingsGroup>
    */

    public class TQA
    {
        private Dictionary<Guid, TQACategory> categories;
        private Dictionary<Guid, TQASeverity> severities;
        private Dictionary<String, int> indexedSeverityNames;
        private List<TQAScore> scores;

        public bool TQAFound;


        public TQA()
        {
            this.categories = new Dictionary<Guid, TQACategory>();
            this.severities = new Dictionary<Guid, TQASeverity>();
            this.scores = new List<TQAScore>();
        }



        /* Translation quality assessment (TQA) section reading/analysis */

        public void ImportTranslationQualityAssessmentSettings(XmlElement settingsGroup)
        {
            if (settingsGroup.Name != "SettingsGroup" || settingsGroup.GetAttribute("Id") != "TranslationQualityAssessmentSettings")
            {
                throw new Exception("SettingsGroup element mismatch!");
            }

            this.TQAFound = true;
            foreach (XmlElement element in settingsGroup)
            {
                switch (element.GetAttribute("Id"))
                {
                    case "AssessmentCategories":
                        this.readTQACategories(element);
                        break;
                    case "AssessmentSeverities":
                        this.readTQASeverities(element);
                        break;
                    case "AssessmentScores":
                        this.readTQAScores(element);
                        break;
                }
            }
        }

        /// <summary>
        /// TQA categories and subcategories initialization from the corresponding section of the file to be imported
        /// </summary>
        /// <param name="assessmentCategories"></param>
        private void readTQACategories(XmlElement assessmentCategories)
        {
            if (assessmentCategories.GetAttribute("Id") != "AssessmentCategories" || assessmentCategories.LocalName != "Setting")
            {
                throw new Exception("Wrong element, cannot read assessment categories!");
            }

            XmlNodeList categoriesList = assessmentCategories.GetElementsByTagName("Category");
            foreach (XmlElement element in categoriesList)
            {
                TQACategory cat = new TQACategory(element);
                categories.Add(cat.Id, cat);
            }
        }

        /// <summary>
        /// TQA severity initialization from the corresponding section of the imported file
        /// </summary>
        /// <param name="assessmentSeverities"></param>
        private void readTQASeverities(XmlElement assessmentSeverities)
        {
            if (assessmentSeverities.GetAttribute("Id") != "AssessmentSeverities" || assessmentSeverities.LocalName != "Setting")
            {
                throw new Exception("Wrong element, cannot read assessment severities!");
            }

            XmlNodeList severityList = assessmentSeverities.GetElementsByTagName("Severity");
            foreach (XmlElement element in severityList)
            {
                TQASeverity sev = new TQASeverity(element);
                severities.Add(sev.Id, sev);
            }
        }

        /// <summary>
        /// TQA scores initiialization from the corresponding section of the file to be imported
        /// </summary>
        /// <param name="assessmentScores"></param>
        private void readTQAScores(XmlElement assessmentScores)
        {
            if (assessmentScores.GetAttribute("Id") != "AssessmentScores" || assessmentScores.LocalName != "Setting")
            {
                throw new Exception("Wrong element, cannot read assessment scores!");
            }

            XmlNodeList scoreList = assessmentScores.GetElementsByTagName("Score");
            foreach (XmlElement element in scoreList)
            {
                TQAScore score = new TQAScore(element);
                scores.Add(score);
            }
        }
        /// <summary>
        /// TQAModel for RentaZoSettings.LQATable
        /// </summary>
        /// <returns></returns>
        public LQAModel BuildLQAModelFromPackage(string projectName)
        {
            LQAModel model = new LQAModel(projectName, Guid.NewGuid(), true, true, getSeverityLevelNames(), false);

            // eliminate scores for (sub)categories or severities who are absent from the translation project category/severity lists
            this.scores.RemoveAll(score => !this.tqaSeverityExistsInProject(score.SeverityId) || !this.tqaCategoryExistsInProject(score.CategoryId));
            // sort scores for ordering by category (first) and severity (second)
            this.scores.Sort((x, y) => {
                if (x.CategoryId.ToString() != y.CategoryId.ToString()) {
                    return x.CategoryId.ToString().CompareTo(y.CategoryId.ToString());
                }
                return this.GetSeverityIndex(x.SeverityId).CompareTo(this.GetSeverityIndex(y.SeverityId));
            });

            foreach (TQAScore score in this.scores)
            {
                string cat = "";
                string subCat = "";
                string comment = "";
                int sev = this.GetSeverityIndex(score.SeverityId);
                int scoreVal = score.ScoreValue;

                this.GetCategoryInfo(score.CategoryId, ref cat, ref subCat, ref comment); // subCat stays empty if score refers to a category (and not a subcategory)

                model.AddModelEnrty(cat, subCat, comment, sev, scoreVal);
            }

            return model;
        }

        /// <summary>
        /// Returns a list of the project's severity level names which has to be ordered now
        /// </summary>
        /// <returns></returns>
        private List<string> getSeverityLevelNames()
        {
            List<string> severityNames = new List<string>();
            int i = 0;

            this.indexedSeverityNames = new Dictionary<string, int>();

            List<TQASeverity> severityList = new List<TQASeverity>(severities.Values);

            severityList.Sort((a, b) => { return a.Order.CompareTo(b.Order); });

            foreach (TQASeverity sev in severityList) {
                severityNames.Add(sev.Name);
                indexedSeverityNames.Add(sev.Name, i);
                ++i;
            }

            return severityNames;
        }

        /// <summary>
        /// Checks if the TQA category or subcategory exists in the project
        /// </summary>
        /// <param name="categoryId"></param>
        /// <returns></returns>
        private bool tqaCategoryExistsInProject(Guid categoryId)
        {
            if (categories.ContainsKey(categoryId))
            {
                return true;
            }

            foreach (TQACategory cat in categories.Values)
            {
                if (cat.GetSubCategory(categoryId) != null)
                {
                    return true;
                }
            }
            return false;
        }

        public void GetCategoryInfo(Guid categoryId, ref string category, ref string subCategory, ref string comment)
        {
            bool found = false;
            if (categories.ContainsKey(categoryId)) {
                category = categories[categoryId].Name;
                comment = categories[categoryId].Description;
                found = true;
            } else {
                foreach (TQACategory cat in categories.Values) {
                    TQACategory subCat = cat.GetSubCategory(categoryId);
                    if (subCat != null) {
                        category = cat.Name;
                        subCategory = subCat.Name;
                        comment = subCat.Description;
                        found = true;
                        break;
                    }
                }
            }
            if (found == false) {
                throw new Exception("TQA category not found for the given TQA score!");
            }
        }

        public Guid GetCategoryGuid(string catName, string subCatName)
        {
            if (!String.IsNullOrEmpty(subCatName)) {
                foreach (TQACategory cat in categories.Values) {
                    if (cat.Name.Equals(catName)) {
                        return cat.GetSubCategoryGuid(subCatName);
                    }
                }
                throw new Exception("TQA subcategory not found!");
            }

            foreach (TQACategory cat in categories.Values) {
                if (cat.Name.Equals(catName)) {
                    return cat.Id;
                }
            }
            throw new Exception("TQA category not found!");
        }

        /// <summary>
        /// Checks if the TQA severity level exists in the project
        /// </summary>
        /// <param name="severityGuid"></param>
        /// <returns></returns>
        private bool tqaSeverityExistsInProject(Guid severityGuid)
        {
            return (severities.ContainsKey(severityGuid) && indexedSeverityNames.ContainsKey(severities[severityGuid].Name));
        }

        public int GetSeverityIndex(Guid severityGuid)
        {
            if (this.tqaSeverityExistsInProject(severityGuid)) {
                return indexedSeverityNames[severities[severityGuid].Name];
            }
            throw new Exception("TQA severity not found!");
        }

        public Guid GetSeverityGuid(string name)
        {
            foreach (TQASeverity sev in severities.Values) {
                if (sev.Name.Equals(name))
                    return sev.Id;
            }
            throw new Exception("TQA severity not foud!");
        }
    }
}
