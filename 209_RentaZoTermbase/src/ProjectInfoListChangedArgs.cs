/*
 * Event data telling listeners whether a project's target termbase changed and, optionally, for
 * which target language; both values are fixed once constructed.
 */
namespace RentaZo.Termbase
{
    public class ProjectInfoListChangedArgs
    {
        public bool TargetTBChanged { get; private set; }

        public string TargetLanguage { get; private set; }

        public ProjectInfoListChangedArgs( bool targetTbChanged, string targetLanguage = null )
        {
            TargetTBChanged = targetTbChanged;
            TargetLanguage = targetLanguage;
        }
    }

}
