namespace RentaZo.CoreStructures
{
    /// <summary>
    /// Holds what has been learned about a web-localization preview for one document: the project,
    /// target language, unit id and the best URL found so far.
    /// </summary>
    public class ELPreviewHelper
    {
        public string ProjectId { get; private set; }
        public string TargetLangCode { get; private set; }
        public ELTransUnitId TransUnitId { get; private set; }

        private string groupUrl;
        private string transUnitUrl;

        /// <summary>
        /// Gets the best Easyling preview URL we have so far.
        /// 
        /// The preferred one is an URL for the translation unit, but that's only available
        /// for RentaZo to RentaZo translation. Use the less precise page URL if we don't have that.
        /// 
        /// If we haven't found an URL yet, we'll just return an empty string.
        /// </summary>
       public string Url
        {
            get
            {
                // The unit URL always wins over the group URL, whatever order the setters were
                // called in.
                if (!string.IsNullOrEmpty(transUnitUrl))
                {
                    return transUnitUrl;
                }
                else if (!string.IsNullOrEmpty(groupUrl))
                {
                    return groupUrl;
                }

                return string.Empty;
            }
        }
        /// <summary>
        /// Values for sharing:
        /// true: easyling tool found or not
        /// false: though a preview URL is given, the tool is not present
        /// </summary>
        public bool EasylingToolFound
        {
            get; set;
        }

        /// <summary>
        /// Use this value in RentaZo to TranStudio translation with Easyling preview: if the source
        /// document doesn't have any Easyling ids, don't create an Easyling preview.
        /// </summary>
        public bool CreateEasylingPreview
        {
            get; set;
        }
     

        public ELPreviewHelper()
        {
            ProjectId = null;
            TargetLangCode = null;
            TransUnitId = null;
            this.groupUrl = null;
            this.transUnitUrl = null;
            this.EasylingToolFound = false;
            this.CreateEasylingPreview = false;
        }
        
        public void SetProjectIdAndTargetLang(string projectId, string targetLangCode)
        {
            // Setting the project and language is what marks the tool as found; nothing else sets
            // this flag to true.
            EasylingToolFound = true;
            this.ProjectId = projectId;
            this.TargetLangCode = targetLangCode;
        }

        public void SetGroupUrl(string groupUrl)
        {
            this.groupUrl = groupUrl;
        }

        public void SetTransUnitIdAndUrl(string transUnitId, string transUnitUrl)
        {
            // The id string is parsed into a raw id and an optional "#n" index.
            this.TransUnitId = new ELTransUnitId(transUnitId);
            this.transUnitUrl = transUnitUrl;
        }

        /// <summary>
        /// When a translation unit has been found we should forget about the group URL -
        /// usually it's not accessible anyway, we overwrote it with the more complete and friendlier
        /// translation unit URL.
        /// 
        /// If only the group URL has been found (MQ to TS), we still need to keep it.
        /// </summary>
        public void ResetGroupUrl()
        {
            // Only the group URL is cleared; the unit URL and unit id stay as they were.
            this.groupUrl = null;
        }
    }

}
