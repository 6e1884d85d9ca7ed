namespace RentaZo.TranslationEnvironment
{
    public class CommonEnviromentData
    {
        /// <summary>
        /// Single-language mode unless set otherwise.
        /// </summary>
        public bool IsMultilingual = false;
        public byte GoodMatchThreshold;

        public CommonEnviromentData()
        {
        }
    }
}
