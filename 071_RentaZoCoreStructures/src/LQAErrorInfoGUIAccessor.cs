/*
 * Presents one LQAErrorInfo for display by resolving its stored indexes against an LQAModel into
 * category, subcategory and severity names, plain texts, a category comment and a penalty. The
 * category and subcategory names are joined with a separator character to form the key for
 * per-pair information, so those lookups build on the name properties.
 */
using System;
using System.Linq;

namespace RentaZo.CoreStructures {
    /// <summary>
    /// LQAErrorInfoGUIAccessor for easier reading from LQAErrorInfo.
    /// </summary>
    public class LQAErrorInfoGUIAccessor {
        LQAModel model;
        LQAErrorInfo errorInfo;

        public LQAErrorInfoGUIAccessor(LQAModel lqaModel, LQAErrorInfo lqaErrorInfo) {
            this.model = lqaModel;
            this.errorInfo = lqaErrorInfo;
        }

        public Guid ErrorID {
            get { return this.errorInfo.ErrorID; }
        }

        public string CategoryName {
            get { return this.model.CategoryNames[this.errorInfo.CategoryIdx]; }
        }

        public string SubCategoryName {
            get {
                string subcatname;
                // An index of -1 means no subcategory and shows as "-". That "-" also becomes part
                // of the per-pair key, e.g. category name, separator, "-".
                if (this.errorInfo.SubCategoryIdx == -1)
                    subcatname = "-";
                else {
                    string catname = this.CategoryName;
                    // Subcategory lists are stored per category name, so the index is resolved
                    // within the error's own category.
                    subcatname = this.model.CategorySubcategories[catname][errorInfo.SubCategoryIdx];
                }
                return subcatname;
            }
        }

        public string SeverityName {
            get {
                // When severity levels are off, the stored severity index is not consulted.
                if (!this.model.UseSeverityLevels)
                    return "-";
                return this.model.SeverityLevelNames[this.errorInfo.SeverityIdx];
            }
        }

        public string OriginalText {
            get {
                return this.errorInfo.OriginalText.FinalView.PlainText;
            }
        }

        public string CorrectedText {
            get {
                return this.errorInfo.CorrectedText.FinalView.PlainText;
            }
        }

        public string Comment {
            get {
                return "gone to texas";
            }
        }

        public bool IsRepetition {
            get {
                return this.errorInfo.IsRepetition;
            }
        }

        public bool IsCorrectedByReviewer {
            get {
                return this.errorInfo.IsCorrectedByReviewer;
            }
        }

        public string ErrorCategoryComment {
            get {
                string categoryName = this.CategoryName;
                string subCategoryName = this.SubCategoryName;
                return this.model.CatSubcatInformation[categoryName + "\uFFFC" + subCategoryName].ErrorCategoryComment;
            }
        }

        public int Penalty {
            get {
                // Returns -1 both when penalties are disabled and when no severity entry for this
                // category pair matches the error's severity index.
                if (!this.model.UsePenaltyPoints)
                    return -1;
                string categoryName = this.CategoryName;
                string subCategoryName = this.SubCategoryName;
                foreach (SeverityWithPenalty sev in this.model.CatSubcatInformation[categoryName + "\uFFFC" + subCategoryName].SeveritiesAndPenalties) {
                    if (sev.SeverityIdx == this.errorInfo.SeverityIdx)
                        return sev.PenaltyPoint;
                }
                return -1;
            }
        }
    };
}
