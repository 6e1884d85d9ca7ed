using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace RentaZo.Controls.PreviewFramework.InternalPreview
{
    /// <summary>
    /// Where each segment part (structural label) of a document is shown in its preview: the preview folder's preview
    /// files (*.htmlp, as the filters' preview creators write them) mark each label's text with a span whose data-labIdx
    /// attribute is the label (the mark PreviewFileHelper replaces). A label found in several files is shown from the
    /// first. Without any preview file the content is not valid.
    /// (In no part of the first commit: written from its caller, RentaZoPreviewControl.)
    /// </summary>
    public class SegPartPreviewLocationContainer
    {
        public const string PreviewFilePattern = "*.htmlp";

        private static readonly Regex labelAttribute = new Regex("data-labIdx\\s*=\\s*[\"'](\\d+)[\"']", RegexOptions.Compiled);

        private readonly Dictionary<int, string> fileOfLabel = new Dictionary<int, string>();
        private readonly List<int> labels = new List<int>();

        private SegPartPreviewLocationContainer()
        {
        }

        public static SegPartPreviewLocationContainer LoadContainer(string previewFolderPath)
        {
            var container = new SegPartPreviewLocationContainer();
            string[] files = Directory.GetFiles(previewFolderPath, PreviewFilePattern).OrderBy(f => f).ToArray();
            container.HasValidContent = files.Length > 0;
            foreach (string file in files)
            {
                foreach (Match match in labelAttribute.Matches(File.ReadAllText(file, Encoding.UTF8)))
                {
                    int label = int.Parse(match.Groups[1].Value);
                    if (container.fileOfLabel.ContainsKey(label))
                        continue;
                    container.fileOfLabel.Add(label, file);
                    container.labels.Add(label);
                }
            }
            return container;
        }

        public bool HasValidContent { get; private set; }

        /// <summary>The labels the preview files show, in the order they appear.</summary>
        public IEnumerable<int> SegmentPartsInPreview
        {
            get { return labels; }
        }

        /// <summary>The preview file that shows the label, null if none does.</summary>
        public string GetPreviewFile(int structuralLabel)
        {
            string file;
            return fileOfLabel.TryGetValue(structuralLabel, out file) ? file : null;
        }
    }
}
