namespace RentaZo.DocConverters.OpenXML.Framework
{
    /// <summary>
    /// Progress of an OpenXML import (no part held it; written from the DOCX converter's calls): the first
    /// half goes over the passes of ProcessFile (one step each), the second over the characters that the
    /// XML import reads (CurrentStepProgress of HandleFileOpened's total).
    /// </summary>
    public class ProgressHandler
    {
        private int passes = 1;
        private int passesDone;
        private bool importing;

        public ProgressHandler(bool createPreview) { }

        public int MaxProgress => 100;
        public int CurrentStepProgress { get; set; }
        public int CurrentStepMaxProgress { get; set; } = 1;

        public int Progress
        {
            get
            {
                double step = CurrentStepMaxProgress > 0 ? System.Math.Min(1.0, (double)CurrentStepProgress / CurrentStepMaxProgress) : 0;
                return importing ? 50 + (int)(50 * step) : (int)(50.0 * System.Math.Min(passesDone, passes) / passes);
            }
        }

        /// <summary>Each listed file is one pass; the two weights of the original are not used here.</summary>
        public void SetPreprocessableFiles(string tempFolder, string[] files, int preprocessWeight, int importWeight)
        {
            passes = System.Math.Max(1, files.Length);
            passesDone = 0;
        }

        internal void PassFinished() => passesDone++;

        public void HandleFileOpened(int total)
        {
            importing = true;
            CurrentStepProgress = 0;
            CurrentStepMaxProgress = total;
        }

        public void ImportFinished() => CurrentStepProgress = CurrentStepMaxProgress;
    }
}
