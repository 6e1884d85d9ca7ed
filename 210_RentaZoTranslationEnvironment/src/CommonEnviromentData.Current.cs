namespace RentaZo.TranslationEnvironment
{
    public class CommonEnviromentData
    {
        /// <summary>
        /// Single-language mode unless set otherwise.
        /// </summary>
        public bool IsMultilingual = false;
        public byte GoodMatchThreshold;

        /// <summary>The user's name (183's older copy held it; 120's user information page sets it).</summary>
        public string UserName = string.Empty;

        public CommonEnviromentData()
        {
        }
    }
}
