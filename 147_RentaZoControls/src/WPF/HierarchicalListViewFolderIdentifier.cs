namespace RentaZo.Controls.WPF
{
    /// <summary>
    /// Identifies a folder by path plus parent language code, both compared ignoring case.
    /// </summary>
    public class HierarchicalListViewFolderIdentifier
    {
        public readonly string Path;
        public readonly string ParentLanguageCode;
     
        public HierarchicalListViewFolderIdentifier(string path, string parentLanguageCode)
        {
            Path = path;
            ParentLanguageCode = parentLanguageCode;
        }

        /// <summary>
        /// Path and ParentLanguageCode must be non-null here, or Equals throws.
        /// </summary>
        public override bool Equals(object obj)
        {
            var folderViewModel = obj as HierarchicalListViewFolderIdentifier;
            if (folderViewModel == null)
            {
                return false;
            }

            return Path.Equals(folderViewModel.Path, System.StringComparison.InvariantCultureIgnoreCase) &&
                            ParentLanguageCode.Equals(folderViewModel.ParentLanguageCode, System.StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// The hash is built ignoring case, as Equals does, so two equal
        /// identifiers that differ only in case hash the same.
        /// </summary>
        public override int GetHashCode()
        {
            return System.StringComparer.InvariantCultureIgnoreCase.GetHashCode(string.Format("{0}-{1}", Path, ParentLanguageCode));
        }
    }
}
