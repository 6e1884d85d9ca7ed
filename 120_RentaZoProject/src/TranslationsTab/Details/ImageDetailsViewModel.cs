/*
 * View model for the details panel of an image document. An Apply overload copies name, file type,
 * counts, languages, icon, transcript and assignment details from a server or a local document
 * model into properties that notify bound views on change. Both filling constructors just call the
 * matching Apply, so an instance can also be created empty and refilled later by calling Apply
 * again.
 */
using System;
using System.IO;
using System.Windows.Media;

using GalaSoft.MvvmLight;

using RentaZo.Controls.FileTypes;
using RentaZo.Languages;
using RentaZo.Networking.Common.ServerProject;

namespace RentaZo.Project.TranslationsTab.Details {
    internal class ImageDetailsViewModel : ViewModelBase {
        #region DetailProperties

        private string name;
        private string type;
        private string sourceLanguage;
        private string sourceTranscription;
        private ImageSource sourceLangIcon;
        private string targetLanguage;

        private AssignmentDetailsViewModel assignmentDetails;

        private int numOfSegments;
        private int numOfWords;
        private int numOfChars;

        public string Name {
            get {
                return name;
            }

            set {
                // MvvmLight's Set stores the value and raises PropertyChanged only when it differs
                // from the current one; every property below follows this pattern.
                Set(() => Name, ref name, value);
            }
        }

        public string Type {
            get {
                return type;
            }

            set {
                Set(() => Type, ref type, value);
            }
        }

        public int NumOfSegments {
            get {
                return numOfSegments;
            }

            set {
                Set(() => NumOfSegments, ref numOfSegments, value);
            }
        }

        public int NumOfWords {
            get {
                return numOfWords;
            }

            set {
                Set(() => NumOfWords, ref numOfWords, value);
            }
        }

        public int NumOfChars {
            get {
                return numOfChars;
            }

            set {
                Set(() => NumOfChars, ref numOfChars, value);
            }
        }

        public string SourceLanguage {
            get {
                return sourceLanguage;
            }

            set {
                Set(() => SourceLanguage, ref sourceLanguage, value);
            }
        }

        public string SourceTranscription {
            get {
                return sourceTranscription;
            }

            set {
                Set(() => SourceTranscription, ref sourceTranscription, value);
            }
        }

        public ImageSource SourceLangIcon {
            get {
                return sourceLangIcon;
            }

            set {
                Set(() => SourceLangIcon, ref sourceLangIcon, value);
            }
        }

        public string TargetLanguage {
            get {
                return targetLanguage;
            }

            set {
                Set(() => TargetLanguage, ref targetLanguage, value);
            }
        }

        public AssignmentDetailsViewModel AssignmentDetails {
            get {
                return assignmentDetails;
            }

            set {
                Set(() => AssignmentDetails, ref assignmentDetails, value);
            }
        }
        #endregion DetailProperties

        /// <summary>
        /// Leaves every property at its default (null or zero) until Apply is called.
        /// </summary>
        public ImageDetailsViewModel() { }

        public ImageDetailsViewModel(ServerProjectTranslationDocInfo2 model, string srcLangCode) : this() {
            Apply(model, srcLangCode);
        }

        public ImageDetailsViewModel(ProjectTranslationDocumentInfo model, string srcLangCode) : this() {
            Apply(model, srcLangCode);
        }

        /// <summary>
        /// The image check runs before any property is touched, so a rejected model leaves the
        /// previous values in place.
        /// </summary>
        public void Apply(ServerProjectTranslationDocInfo2 model, string srcLangCode) {
            if (!model.DocumentInfo.IsImage) {
                throw new ArgumentException("Document is not an image", nameof(model));
            }

            Name = model.Name;
            // Path.GetExtension keeps the leading dot, e.g. "scan.png" gives ".png", and gives an
            // empty string when there is no extension; the same value feeds both the type text and
            // the icon lookup.
            var extension = Path.GetExtension(model.SourceFilePath);
            Type = getTypeDescription(extension);
            NumOfSegments = model.ProgressInfo.SegmentsAll;
            NumOfWords = model.ProgressInfo.WordsAll;
            NumOfChars = model.ProgressInfo.CharsAll;

            // The source language comes from the caller because only the target language code is
            // read from the model.
            SourceLanguage = new Language(srcLangCode).DisplayName;
            TargetLanguage = new Language(model.TargetLangCode).DisplayName;

            SourceLangIcon = getTypeIcon(extension);
            SourceTranscription = model.DocumentInfo.ImageInfo.Transcript.ToString();
            // Empty or whitespace-only transcripts are replaced by the localized no-transcription
            // text, so the property can change twice in one call.
            if (string.IsNullOrWhiteSpace(SourceTranscription)) {
                SourceTranscription = LocalizedStrings.NoTranscription;
            }

            // Assignment details are built from the same model, replacing any earlier instance.
            AssignmentDetails = new AssignmentDetailsViewModel(model);
        }

        public void Apply(ProjectTranslationDocumentInfo model, string srcLangCode) {
            // Here the image flag and the counts sit on the model itself, while the transcript is
            // still read from its DocumentInfo.
            if (!model.IsImage) {
                throw new ArgumentException("Document is not an image", nameof(model));
            }

            Name = model.Name;
            var extension = Path.GetExtension(model.SourceFilePath);
            Type = getTypeDescription(extension);
            NumOfSegments = model.AllSegmentCount;
            NumOfWords = model.AllWordCount;
            NumOfChars = model.AllCharCount;

            SourceLanguage = new Language(srcLangCode).DisplayName;
            TargetLanguage = new Language(model.TargetLangCode).DisplayName;

            SourceLangIcon = getTypeIcon(extension);
            SourceTranscription = model.DocumentInfo.ImageInfo.Transcript.ToString();
            if (string.IsNullOrWhiteSpace(SourceTranscription)) {
                SourceTranscription = LocalizedStrings.NoTranscription;
            }

            AssignmentDetails = new AssignmentDetailsViewModel(model);
        }

        /// <summary>
        /// Builds text such as ".PNG (description)" from ".png": the extension is upper-cased with
        /// the current culture and followed by the descriptor's description in parentheses.
        /// </summary>
        private static string getTypeDescription(string extension) {
            return $"{extension.ToUpper()} ({FileTypeManager.Instance.GetFileTypeDescriptor(extension).Description})";
        }

        /// <summary>
        /// Returns the file-type descriptor's icon, which Apply stores in SourceLangIcon.
        /// </summary>
        private static ImageSource getTypeIcon(string extension) {
            return FileTypeManager.Instance.GetFileTypeDescriptor(extension).Icon;
        }
    }
}
