using System;

namespace RentaZo.Networking.Common.ServerProject
{
    /// <summary>
    /// Which analysis reports are made for documents coming from a content source.
    /// </summary>
    [Serializable]
    public class ContentSourceReportOptions
    {
        protected bool calculateAnalysis;
        protected bool useProjectTMsAndCorpora;
        protected bool calculateHomogenity;
        protected bool includeLockedRows;
        protected bool sendAnalysisReport;
        protected bool calculatePostTransAnalysis;
        protected double tagWordWeight;
        protected double tagCharWeight;

        public bool CalculateAnalysis { get => calculateAnalysis; set => calculateAnalysis = value; }
        public bool UseProjectTMsAndCorpora { get => useProjectTMsAndCorpora; set => useProjectTMsAndCorpora = value; }
        public bool CalculateHomogenity { get => calculateHomogenity; set => calculateHomogenity = value; }
        public bool IncludeLockedRows { get => includeLockedRows; set => includeLockedRows = value; }
        public bool SendAnalysisReport { get => sendAnalysisReport; set => sendAnalysisReport = value; }
        public bool CalculatePostTransAnalysis { get => calculatePostTransAnalysis; set => calculatePostTransAnalysis = value; }
        public double TagWordWeight { get => tagWordWeight; set => tagWordWeight = value; }
        public double TagCharWeight { get => tagCharWeight; set => tagCharWeight = value; }
    }
}
