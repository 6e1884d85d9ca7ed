/*
 * Holds one attribute as a name and value pair that the constructor sets once and that read-only
 * properties expose afterwards.
 */
namespace RentaZo.DocConverters.XLIFF
{
    class XLIFFAtt
    {
        private string name;
        private string val;

        public XLIFFAtt(string name, string val)
        {
            this.name = name;
            this.val = val;
        }

        public string Name
        {
            get { return name; }
        }

        public string Value
        {
            get { return val; }
        }
    }
}
